/*
 * Extracts a single zip entry to disk. ExtractToDirectory resolves the entry's path under the
 * target directory and throws IOException when the resolved path does not start with that
 * directory. It then passes the combined path to Extract, which creates or overwrites the file and
 * copies the entry's stream into it.
 */
using System.IO.Compression;

namespace evdaro.Extensions;

public static class ZipExtensions
{
    /// <summary>
    /// Extract a zip archive entry to a target directory.
    /// </summary>
    public static string ExtractToDirectory(this ZipArchiveEntry entry, string targetDirectory)
    {
        var targetFilename = Path.Combine(targetDirectory, entry.FullName);
        var baseDirectory = Path.GetFullPath(string.IsNullOrEmpty(targetDirectory) ? "." : targetDirectory);
        // A trailing separator is added so that a sibling such as "out2" does not pass the prefix
        // check for "out".
        if (!Path.EndsInDirectorySeparator(baseDirectory))
        {
            baseDirectory += Path.DirectorySeparatorChar;
        }
        var fullTarget = Path.GetFullPath(string.IsNullOrEmpty(targetDirectory) ? Path.Combine(".", entry.FullName) : targetFilename);
        if (!fullTarget.StartsWith(baseDirectory, StringComparison.Ordinal))
        {
            throw new IOException($"Zip entry '{entry.FullName}' is outside the target directory.");
        }
        return Extract(entry, targetFilename);
    }

    /// <summary>
    /// Extract a zip archive entry to a target file path.
    /// </summary>
    public static string Extract(this ZipArchiveEntry entry, string targetFilename)
    {
        using (var stream = entry.Open())
        using (var fileStream = new FileStream(targetFilename, FileMode.Create))
        {
            stream.CopyTo(fileStream);
        }
        return targetFilename;
    }
}
