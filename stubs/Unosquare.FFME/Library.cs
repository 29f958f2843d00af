// Stand-in for the Unosquare.FFME video player library (a player, not rebuilt): the FFmpeg libraries never load here.
namespace Unosquare.FFME;

public static class Library
{
    public static string FFmpegDirectory { get; set; }

    public static string FFmpegVersionInfo { get; }

    /// <summary>
    /// The player is not here, so the answer is always false.
    /// </summary>
    public static bool LoadFFmpeg()
    {
        return false;
    }
}
