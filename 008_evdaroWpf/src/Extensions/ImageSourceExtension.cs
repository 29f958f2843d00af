/*
 * Converts between WPF bitmaps, encoded image bytes, image files and raw pixel buffers. The
 * BitmapSource ToBytes and Save methods encode through a BitmapEncoder, which is a
 * JpegBitmapEncoder when none is given. The ToImageSource overloads either decode encoded bytes or
 * wrap raw pixels, and each returns a frozen bitmap. The IntPtr ToBytes compresses raw pixels with
 * TurboJpegWrapper, except in ARM processes, where it wraps the pixels as a BitmapSource and uses
 * the WPF JPEG encoder instead.
 */
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using evdaro.Extensions;
using System.Buffers;
using System.Numerics;

namespace evdaro.Wpf.Extensions;

public static class ImageSourceExtension
{
    public static Span<byte> ToBytes(this BitmapSource bitmapSource, BitmapEncoder? encoder = null)
    {
        if(encoder is null)
        {
            // A BitmapEncoder can be saved only once, so a caller-supplied encoder must be a fresh
            // one for each call.
            encoder = new JpegBitmapEncoder();
        }
        using var memoryStream = new MemoryStream();

        // create frame from the writable bitmap and add to encoder
        var frame = BitmapFrame.Create(bitmapSource);

        encoder.Frames.Add(frame);
        encoder.Save(memoryStream);
        // ToArray copies the encoded bytes out before the stream is disposed, and the array
        // converts implicitly to the returned Span.
        return memoryStream.ToArray();
    }

    public static void Save(this BitmapSource bitmapSource, string filename, BitmapEncoder? encoder = null)
    {
        if (encoder is null)
        {
            encoder = new JpegBitmapEncoder();
        }
        using var fileStream = new FileStream(filename, FileMode.Create);

        // create frame from the writable bitmap and add to encoder
        var frame = BitmapFrame.Create(bitmapSource);
        encoder.Frames.Add(frame);
        encoder.Save(fileStream);
    }

    public static BitmapImage ToImageSource(this byte[] bytes)
    {
        BitmapImage? bitmapImage = null;
        using (var ms = new MemoryStream(bytes))
        {
            bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.CreateOptions = BitmapCreateOptions.None;
            // OnLoad reads the whole stream during EndInit, so the MemoryStream can be disposed
            // when the using block ends. Freeze makes the image immutable and usable from other
            // threads.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.UriSource = null;
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();
            bitmapImage.Freeze();
        }
        return bitmapImage;
    }

    public static BitmapSource? ToImageSource(this byte[] data, int width, int height, PixelFormat pixelFormat, int bufferSize)
    {
        if (data.Length == 0)
        {
            return null;
        }
        // The stride is the number of bytes per row, with no row padding. For example, width 640
        // at 24 bits per pixel gives 640*24/8 = 1920.
        int stride = width * pixelFormat.BitsPerPixel / 8;
        var image = BitmapSource.Create(width, height, 96.0, 96.0, pixelFormat, null,
            data, stride);
        image.Freeze();
        return image;
    }

    public static BitmapSource? ToImageSource(this IntPtr data, int width, int height, PixelFormat pixelFormat, int bufferSize)
    {
        // A zero pointer yields null instead of a bitmap.
        if (data is 0)
        {
            return null;
        }
        int stride = width * pixelFormat.BitsPerPixel / 8;
        // bufferSize must cover height*stride bytes. For example, 480 rows of 1920 bytes need
        // 921600.
        var image = BitmapSource.Create(width, height, 96.0, 96.0, pixelFormat, null,
            data, bufferSize, stride);
        image.Freeze();
        return image;
    }

    [Obsolete("Use libjpeg-turbo overload")]
    public static Span<byte> ToBytes(this IntPtr data, int bufferSize, int width, int height, PixelFormat pixelFormat, BitmapEncoder? encoder = null)
    {
        return ToImageSource(data, width, height, pixelFormat, bufferSize)!.ToBytes(encoder);
    }
    public static Span<byte> ToBytes(this IntPtr data, int bufferSize, int width, int height, int bitCount, int quality = 80)
    {
        try
        {            
            // When bitCount is 24 the pixels are treated as Bgr24; any other value is treated as
            // Bgra32.
            if (Environment.IsProcessArm)
            {
                return ToImageSource(data, width, height, bitCount == 24 ? PixelFormats.Bgr24 : PixelFormats.Bgra32, bufferSize)!.ToBytes();                
            }
            using var compressor = new TurboJpegWrapper.TJCompressor();
            // 4:2:0 subsampling halves the colour resolution in both directions. quality runs from
            // 0 to 100 and defaults to 80.
            return compressor.Compress(data, width, height, bitCount == 24 ? TurboJpegWrapper.TJPixelFormat.BGR :
                TurboJpegWrapper.TJPixelFormat.BGRA, TurboJpegWrapper.TJSubsamplingOption.Chrominance420, quality, TurboJpegWrapper.TJFlags.None);
        }
        catch (Exception ex)
        {
            // On any failure null is returned, which converts to an empty Span.
            return null;
        }
    }
}
