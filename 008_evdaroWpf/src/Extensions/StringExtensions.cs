/*
 * Puts a string on the clipboard, retrying up to five times with a 100 ms pause after each
 * failure; returns whether it succeeded.
 */
using System.Windows;
namespace evdaro.Wpf.Extensions;

public static class StringExtensions
{
    public static bool CopyToClipboard(this string str)
    {
        const int maxTries = 5;
        const int sleepPeriod = 100;
        for (int i = 0; i < maxTries; i++)
        {
            try
            {
                Clipboard.SetDataObject(str, false);
                return true;
            }
            catch (Exception ex)
            {

            }
            Thread.Sleep(sleepPeriod);
        }
        return false;
    }
}
