// Stand-in for the Unosquare.FFME video player library (a player, not rebuilt): finds the FFmpeg libraries but plays nothing.
using System.IO;

namespace Unosquare.FFME;

/// <summary>
/// Where the FFmpeg libraries are and whether they were found.
/// </summary>
public static class Library
{
    /// <summary>
    /// The folder that holds the FFmpeg libraries.
    /// </summary>
    public static string FFmpegDirectory { get; set; }

    /// <summary>
    /// The version read from the loaded libraries' file names, or null before they are loaded.
    /// </summary>
    public static string FFmpegVersionInfo { get; private set; }

    /// <summary>
    /// Looks for the FFmpeg codec library in <see cref="FFmpegDirectory"/>; true when it is there.
    /// </summary>
    public static bool LoadFFmpeg()
    {
        if (string.IsNullOrEmpty(FFmpegDirectory) || !Directory.Exists(FFmpegDirectory))
            return false;

        var codec = Directory.GetFiles(FFmpegDirectory, "avcodec*").FirstOrDefault();
        if (codec == null)
            return false;

        FFmpegVersionInfo = Path.GetFileNameWithoutExtension(codec);
        return true;
    }
}
