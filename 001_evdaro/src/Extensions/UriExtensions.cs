/*
 * Opens a URI through the operating system shell using the open verb.
 */
namespace evdaro.Extensions;
public static class UriExtensions
{
    public static void StartBrowser(this Uri uri)
    {
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.ToString())
        {
            UseShellExecute = true,
            Verb = "open"
        });
    }
}
