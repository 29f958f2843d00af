// Stand-in for TurboJpegWrapper's TJCompressor: compresses raw BGR/BGRA pixels to JPEG with WPF's JpegBitmapEncoder.
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TurboJpegWrapper;

public enum TJPixelFormat
{
    BGR,
    BGRA,
}

public enum TJSubsamplingOption
{
    Chrominance420,
}

[Flags]
public enum TJFlags
{
    None = 0,
}

public class TJCompressor : IDisposable
{
    /// <summary>
    /// Rows are taken as unpadded; the chroma subsampling is left to the encoder.
    /// </summary>
    public byte[] Compress(IntPtr data, int width, int height, TJPixelFormat pixelFormat, TJSubsamplingOption subsampling, int quality, TJFlags flags)
    {
        var format = pixelFormat == TJPixelFormat.BGR ? PixelFormats.Bgr24 : PixelFormats.Bgra32;
        int stride = width * format.BitsPerPixel / 8;
        var image = BitmapSource.Create(width, height, 96.0, 96.0, format, null, data, stride * height, stride);
        var encoder = new JpegBitmapEncoder { QualityLevel = quality };
        encoder.Frames.Add(BitmapFrame.Create(image));
        using var stream = new MemoryStream();
        encoder.Save(stream);
        return stream.ToArray();
    }

    public void Dispose()
    {
    }
}
