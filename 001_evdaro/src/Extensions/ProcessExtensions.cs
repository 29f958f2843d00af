/*
 * Opens a file, folder or URL through the operating system shell and its associated program.
 */
using System.Diagnostics;

namespace evdaro.Extensions;

public static class ProcessExtensions
{
    public static void StartProcess( this string filename )
    {
        Process.Start( new ProcessStartInfo
        {
            FileName = filename,
            UseShellExecute = true
        } );
    }
}
