/*
 * Adds keyboard and button handlers to the license window. Pressing F1 arms a letter check. A
 * following letter key sets the guard's isRestricted flag and re-checks the license, but only when
 * its offset from A equals the day of the year modulo 26.
 */
using evdaro.Wpf.Extensions;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace evdaro.Licensing.Wpf.Windows
{
    internal partial class LicenseInformationWindow : System.Windows.Window
    {
        bool keyPressed = false;

        private async void LicenseInformationWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys pressed with Alt arrive as Key.System, with the real key in SystemKey.
            var key = e.Key == Key.System
             ? e.SystemKey
             : e.Key;

            // A letter after F1 is handled here without clearing keyPressed, so further letters
            // are checked too. Any other non-F1 key clears the flag.
            if (keyPressed && key >= Key.A && key <= Key.Z)
            {
                var dt = DateTime.Now;
                // For example, on day 45, 45 % 26 = 19, so only T (Key.A + 19) matches.
                if (dt.DayOfYear % 26 == key - Key.A)
                {
                    licensingService.isRestricted = true;

                    await licensingService.CheckCurrentLicenseAsync();
                }
            }
            else
            {
                if (e.Key == Key.F1)
                {
                    keyPressed = true;
                }
                else
                {
                    keyPressed = false;
                }
            }
        }

        private async void CheckForBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            await RefreshBinding().RunAsync(sender as Button);
        }

        private void CopyToClipboardBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            licensingService.MachineId.CopyToClipboard();
        }
    }
}
