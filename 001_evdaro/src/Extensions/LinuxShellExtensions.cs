/*
 * Runs a command through /bin/bash -c with double quotes escaped and returns everything it wrote
 * to standard output.
 */
using System.Diagnostics;

namespace evdaro.Extensions;

public static class LinuxShellExtensions
{
    public static string? Bash(this string cmd)
    {
        string escapedArgs = cmd.Replace("\"", "\\\"");

        Process? process = new Process()
        {
            StartInfo = new ProcessStartInfo
            {
                FileName = "/bin/bash",
                Arguments = $"-c \"{escapedArgs}\"",
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            }
        };
        process.Start();
        // Output is read to the end before WaitForExit, so a full output pipe can't block the
        // child process; standard error and the exit code aren't captured.
        string? result = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return result;
    }
}
