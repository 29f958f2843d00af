/*
 * File-system path helpers and launchers for Explorer. The path checks normalize both sides to
 * absolute paths with backslashes and a trailing backslash before comparing them.
 */
using System.Diagnostics;

namespace evdaro.Extensions;

public static class FileExtensions
{
    public static void OpenExplorerWithFileSelected(this FileInfo fileInfo)
    {
        // The /select switch opens the parent folder with the file highlighted.
        Process.Start("explorer.exe", "/select," + fileInfo.FullName);
    }
    public static void OpenExplorerWithFolder(this DirectoryInfo directoryInfo)
    {
        Process.Start("explorer.exe", "\"" + directoryInfo.FullName + "\"");
    }
    public static bool IsSubPathOf(this string fullDirectory, string baseDirectory)
    {
        var dir = fullDirectory.GetFullPath();
        var path = baseDirectory.GetFullPath();
        // The trailing separator added by GetFullPath keeps C:\data from matching C:\database,
        // since "C:\data\" isn't a prefix of "C:\database\"; case is ignored.
        return dir.StartsWith(path, StringComparison.OrdinalIgnoreCase);
    }

    public static string GetRelativePathOrFullPath(this string fullDirectory, string baseDirectory)
    {
        if (fullDirectory.IsSubPathOf(baseDirectory))
        {
            var dir = fullDirectory.GetFullPath();
            var path = baseDirectory.GetFullPath();
            // The result keeps the trailing backslash: C:\data\x under C:\data gives "x\". Paths
            // outside the base come back as given, not normalized.
            return dir.Replace(path, "");
        }

        return fullDirectory;
    }
    
    public static string GetFullPath(this string path)
    {
        // Relative paths resolve against the current directory.
        return Path.GetFullPath(path.Replace('/', '\\').WithEnding("\\"));
    }
    
    public static string WithEnding(this string str, string ending)
    {
        if (str == null) return ending;
        string result = str;

        // Adds the fewest trailing characters of ending that make the string end with it, reusing
        // overlap: "abc" with "cd" adds only "d".
        for (int i = 0; i <= ending.Length; i++)
        {
            string tmp = result + ending.Right(i);
            if (tmp.EndsWith(ending)) return tmp;
        }
        return result;
    }
    
    public static string Right(this string value, int length)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));
        if (length < 0)
            throw new ArgumentOutOfRangeException(nameof(length), length, "Length is less than zero");
        // Returns the last length characters, or the whole string when it is shorter.
        return (length < value.Length) ? value.Substring(value.Length - length) : value;
    }
}
