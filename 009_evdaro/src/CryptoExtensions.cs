/*
 * Provides extension methods that encrypt or decrypt bytes held in arrays, Base64 strings, Memory,
 * ReadOnlyMemory, Span, ReadOnlySpan and Streams, all of them routed into one shared static
 * TextCipher. Each method first turns its key into bytes, using UTF-8 for string keys and the
 * given bytes for byte keys. It passes those bytes through ComputeHash and hands the result to
 * EncryptBytes or DecryptBytes, so a string key and its UTF-8 bytes give the cipher the same
 * derived key. Memory and span inputs are copied to a fresh array first, and the Base64 variants
 * add an encoding step around the cipher call, done either by Convert or by a caller-supplied
 * BaseCodec. Stream variants read input through an 8192-byte buffer, process each chunk separately
 * and write each result straight out; the ToBytes wrappers collect that output in a MemoryStream.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

internal static class CryptoExtensions
{
    /// <summary>
    /// A single instance is shared by every method and every caller, including concurrent async
    /// calls. The methods pass it a freshly derived key on each call instead of configuring it, so
    /// nothing in this class stores key state on it.
    /// </summary>
    private static TextCipher cipher = new TextCipher();
    /// <summary>
    /// Encrypts an array with a string key: the key is UTF-8 encoded and run through ComputeHash,
    /// and the derived bytes go to the cipher together with the caller's array as it is.
    /// </summary>
    public static byte[] EncryptWithTextKey(this byte[] data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        // UTF-8 gives a non-ASCII key such as "é" two bytes, 0xC3 0xA9, so the same text yields
        // the same derived key whatever the platform's default encoding.
        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        return cipher.EncryptBytes(data, hashedKey);
    }

    /// <summary>
    /// Byte-key counterpart: the key bytes go to ComputeHash directly. Passing
    /// Encoding.UTF8.GetBytes("abc") here therefore gives the cipher the same derived key as
    /// EncryptWithTextKey with "abc".
    /// </summary>
    public static byte[] EncryptWithByteKey(this byte[] data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.EncryptBytes(data, ComputeHash(key));
    }

    /// <summary>
    /// Mirror of EncryptWithTextKey. It must be given the same key text, so that the same UTF-8 and
    /// ComputeHash steps reproduce the derived key that was used when encrypting.
    /// </summary>
    public static byte[] DecryptWithTextKey(this byte[] data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        return cipher.DecryptBytes(data, hashedKey);
    }

    /// <summary>
    /// Pairs with EncryptWithByteKey, and also with EncryptWithTextKey when the key bytes equal the
    /// UTF-8 form of that text, because both routes derive the same key.
    /// </summary>
    public static byte[] DecryptWithByteKey(this byte[] data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.DecryptBytes(data, ComputeHash(key));
    }

    /// <summary>
    /// Encrypts, then Base64-encodes the cipher output with Convert, giving a string that
    /// DecryptFromBase64TextKey reads back with the same key.
    /// </summary>
    public static string EncryptToBase64TextKey(this byte[] data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        // Base64 uses 4 characters per 3 bytes, with padding, so a 10-byte cipher result becomes a
        // 16-character string.
        return System.Convert.ToBase64String(cipher.EncryptBytes(data, hashedKey));
    }

    /// <summary>
    /// Same as EncryptToBase64TextKey, except that the caller's BaseCodec turns the cipher output
    /// into text. Reading it back needs DecryptFromBase64WithTransform with a codec whose Decode
    /// reverses this Encode.
    /// </summary>
    public static string EncryptToBase64WithTransform(this byte[] data, string key, BaseCodec fn)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        // The codec is checked before any key work, so a missing codec fails before the cipher
        // runs.
        if (fn == null)
        {
            throw new System.ArgumentNullException("fn");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        byte[] encrypted = cipher.EncryptBytes(data, hashedKey);
        return fn.Encode(encrypted);
    }

    /// <summary>
    /// Reverses EncryptToBase64TextKey: the text is Base64-decoded with Convert and then decrypted
    /// with the derived key.
    /// </summary>
    public static byte[] DecryptFromBase64TextKey(this string text, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        // Convert.FromBase64String throws FormatException on malformed text and
        // ArgumentNullException on null text. The key is derived first, so these errors come after
        // that work but before the cipher is called.
        byte[] encrypted = System.Convert.FromBase64String(text);
        return cipher.DecryptBytes(encrypted, hashedKey);
    }

    /// <summary>
    /// Codec-based counterpart. Decoding is left entirely to fn.Decode, and its output goes to the
    /// cipher as returned.
    /// </summary>
    public static byte[] DecryptFromBase64WithTransform(this string text, string key, BaseCodec fn)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        if (fn == null)
        {
            throw new System.ArgumentNullException("fn");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        byte[] encrypted = fn.Decode(text);
        return cipher.DecryptBytes(encrypted, hashedKey);
    }

    /// <summary>
    /// The Memory, ReadOnlyMemory, Span and ReadOnlySpan overloads below follow the array versions,
    /// and each copies its data into a new array with ToArray before the cipher sees it.
    /// </summary>
    public static byte[] EncryptMemoryWithTextKey(this System.Memory<byte> data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        // ToArray allocates a copy of data's current length, so the caller's underlying buffer is
        // never the array passed to the cipher. An empty Memory becomes a zero-length array.
        return cipher.EncryptBytes(data.ToArray(), hashedKey);
    }

    /// <summary>
    /// Only the key is checked here. Memory is a struct, so data cannot be null, and a default
    /// Memory&lt;byte&gt; converts to an empty array.
    /// </summary>
    public static byte[] EncryptMemoryWithByteKey(this System.Memory<byte> data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.EncryptBytes(data.ToArray(), ComputeHash(key));
    }

    /// <summary>
    /// Decrypts a Memory slice with a string key, using the same copy and the same key derivation
    /// as the encrypting overload.
    /// </summary>
    public static byte[] DecryptMemoryWithTextKey(this System.Memory<byte> data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        return cipher.DecryptBytes(data.ToArray(), hashedKey);
    }

    public static byte[] DecryptMemoryWithByteKey(this System.Memory<byte> data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.DecryptBytes(data.ToArray(), ComputeHash(key));
    }

    /// <summary>
    /// The ReadOnlyMemory variants match the Memory ones; a read-only view is enough because the
    /// data is only copied here and never written.
    /// </summary>
    public static byte[] EncryptReadOnlyMemoryWithTextKey(this System.ReadOnlyMemory<byte> data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        return cipher.EncryptBytes(data.ToArray(), hashedKey);
    }

    public static byte[] EncryptReadOnlyMemoryWithByteKey(this System.ReadOnlyMemory<byte> data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.EncryptBytes(data.ToArray(), ComputeHash(key));
    }

    public static byte[] DecryptReadOnlyMemoryWithTextKey(this System.ReadOnlyMemory<byte> data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        return cipher.DecryptBytes(data.ToArray(), hashedKey);
    }

    public static byte[] DecryptReadOnlyMemoryWithByteKey(this System.ReadOnlyMemory<byte> data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.DecryptBytes(data.ToArray(), ComputeHash(key));
    }

    /// <summary>
    /// Span extension methods take the span by value, so callers can invoke them on stack-allocated
    /// or sliced buffers. The copy made by ToArray is what reaches the cipher.
    /// </summary>
    public static byte[] EncryptSpanWithTextKey(this System.Span<byte> data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        return cipher.EncryptBytes(data.ToArray(), hashedKey);
    }

    public static byte[] EncryptSpanWithByteKey(this System.Span<byte> data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.EncryptBytes(data.ToArray(), ComputeHash(key));
    }

    public static byte[] DecryptSpanWithTextKey(this System.Span<byte> data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        return cipher.DecryptBytes(data.ToArray(), hashedKey);
    }

    public static byte[] DecryptSpanWithByteKey(this System.Span<byte> data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.DecryptBytes(data.ToArray(), ComputeHash(key));
    }

    /// <summary>
    /// The ReadOnlySpan variants behave like the Span versions, with the same copy before the
    /// cipher call.
    /// </summary>
    public static byte[] EncryptReadOnlySpanWithTextKey(this System.ReadOnlySpan<byte> data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        return cipher.EncryptBytes(data.ToArray(), hashedKey);
    }

    public static byte[] EncryptReadOnlySpanWithByteKey(this System.ReadOnlySpan<byte> data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.EncryptBytes(data.ToArray(), ComputeHash(key));
    }

    public static byte[] DecryptReadOnlySpanWithTextKey(this System.ReadOnlySpan<byte> data, string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        return cipher.DecryptBytes(data.ToArray(), hashedKey);
    }

    public static byte[] DecryptReadOnlySpanWithByteKey(this System.ReadOnlySpan<byte> data, byte[] key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        return cipher.DecryptBytes(data.ToArray(), ComputeHash(key));
    }

    /// <summary>
    /// Streams input to output chunk by chunk and returns the number of bytes written to output,
    /// not the number read from input.
    /// </summary>
    public static long EncryptStreamToStreamWithTextKey(this System.IO.Stream input, System.IO.Stream output, string key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (output == null)
        {
            throw new System.ArgumentNullException("output");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        // The key is derived once before the loop and reused for every chunk.
        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        byte[] buffer = new byte[8192];
        long total = 0L;
        int read;
        // Read may return fewer bytes than the buffer holds, and the loop stops only when it
        // returns 0. For a 20000-byte stream that fills each request, the chunks are 8192, 8192
        // and 3616 bytes, so EncryptBytes runs three times.
        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            // An array of exactly read bytes is needed because EncryptBytes takes a whole array.
            // After a short read, the 8192-byte buffer would still hold leftover bytes from the
            // previous chunk past index read.
            byte[] chunk = new byte[read];
            System.Array.Copy((System.Array)buffer, (System.Array)chunk, read);
            byte[] result = cipher.EncryptBytes(chunk, hashedKey);
            // Each chunk's result is written at once and on its own, so the output is the
            // concatenation of the per-chunk cipher results.
            output.Write(result, 0, result.Length);
            total += result.Length;
        }

        // Neither stream is flushed, closed or rewound here; the caller keeps ownership of both.
        return total;
    }

    /// <summary>
    /// Byte-key stream encryption, with the same loop as the text-key version; the key bytes go to
    /// ComputeHash directly.
    /// </summary>
    public static long EncryptStreamToStreamWithByteKey(this System.IO.Stream input, System.IO.Stream output, byte[] key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (output == null)
        {
            throw new System.ArgumentNullException("output");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(key);
        byte[] buffer = new byte[8192];
        long total = 0L;
        int read;
        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            byte[] chunk = new byte[read];
            System.Array.Copy((System.Array)buffer, (System.Array)chunk, read);
            byte[] result = cipher.EncryptBytes(chunk, hashedKey);
            output.Write(result, 0, result.Length);
            total += result.Length;
        }

        return total;
    }

    /// <summary>
    /// Decrypts the same way, feeding each chunk to DecryptBytes as Read delivers it. The chunk
    /// boundaries come from Read and the 8192-byte buffer, not from any framing in the data.
    /// </summary>
    public static long DecryptStreamToStreamWithTextKey(this System.IO.Stream input, System.IO.Stream output, string key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (output == null)
        {
            throw new System.ArgumentNullException("output");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        byte[] buffer = new byte[8192];
        long total = 0L;
        int read;
        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            byte[] chunk = new byte[read];
            System.Array.Copy((System.Array)buffer, (System.Array)chunk, read);
            byte[] result = cipher.DecryptBytes(chunk, hashedKey);
            output.Write(result, 0, result.Length);
            total += result.Length;
        }

        return total;
    }

    /// <summary>
    /// Byte-key stream decryption, with the same loop and the same return of total bytes written.
    /// </summary>
    public static long DecryptStreamToStreamWithByteKey(this System.IO.Stream input, System.IO.Stream output, byte[] key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (output == null)
        {
            throw new System.ArgumentNullException("output");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(key);
        byte[] buffer = new byte[8192];
        long total = 0L;
        int read;
        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            byte[] chunk = new byte[read];
            System.Array.Copy((System.Array)buffer, (System.Array)chunk, read);
            byte[] result = cipher.DecryptBytes(chunk, hashedKey);
            output.Write(result, 0, result.Length);
            total += result.Length;
        }

        return total;
    }

    /// <summary>
    /// Encrypts a whole stream into memory. The arguments are checked here, so a null argument
    /// fails before the MemoryStream is created.
    /// </summary>
    public static byte[] EncryptStreamToBytesWithTextKey(this System.IO.Stream input, string key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
        {
            EncryptStreamToStreamWithTextKey(input, memory, key);
            // ToArray returns every byte written, whatever the stream's position, and it is called
            // inside the using block before the MemoryStream is disposed.
            return memory.ToArray();
        }
    }

    public static byte[] EncryptStreamToBytesWithByteKey(this System.IO.Stream input, byte[] key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
        {
            EncryptStreamToStreamWithByteKey(input, memory, key);
            return memory.ToArray();
        }
    }

    /// <summary>
    /// Decrypting counterpart, which collects the output of DecryptStreamToStreamWithTextKey into
    /// an array.
    /// </summary>
    public static byte[] DecryptStreamToBytesWithTextKey(this System.IO.Stream input, string key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
        {
            DecryptStreamToStreamWithTextKey(input, memory, key);
            return memory.ToArray();
        }
    }

    public static byte[] DecryptStreamToBytesWithByteKey(this System.IO.Stream input, byte[] key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
        {
            DecryptStreamToStreamWithByteKey(input, memory, key);
            return memory.ToArray();
        }
    }

    /// <summary>
    /// Async counterpart of DecryptStreamToStreamWithTextKey. Because the method is async, the
    /// ArgumentNullExceptions below are stored in the returned Task and surface when it is awaited,
    /// not at the call.
    /// </summary>
    public static async Task<long> DecryptStreamToStreamAsyncWithTextKey(this System.IO.Stream input, System.IO.Stream output, string key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (output == null)
        {
            throw new System.ArgumentNullException("output");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        byte[] buffer = new byte[8192];
        long total = 0L;
        int read;
        // Each ReadAsync is awaited before its chunk is processed, so chunks are handled strictly
        // in order, with at most one read or write pending at a time.
        while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
        {
            byte[] chunk = new byte[read];
            System.Array.Copy((System.Array)buffer, (System.Array)chunk, read);
            byte[] result = cipher.DecryptBytes(chunk, hashedKey);
            // WriteAsync is awaited before the next read, which keeps the output in the same order
            // as the input.
            await output.WriteAsync(result, 0, result.Length);
            total += result.Length;
        }

        return total;
    }

    /// <summary>
    /// Async byte-key encryption, with the same per-chunk loop as the synchronous
    /// EncryptStreamToStreamWithByteKey.
    /// </summary>
    public static async Task<long> EncryptStreamToStreamAsyncWithByteKey(this System.IO.Stream input, System.IO.Stream output, byte[] key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (output == null)
        {
            throw new System.ArgumentNullException("output");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(key);
        byte[] buffer = new byte[8192];
        long total = 0L;
        int read;
        while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
        {
            byte[] chunk = new byte[read];
            System.Array.Copy((System.Array)buffer, (System.Array)chunk, read);
            byte[] result = cipher.EncryptBytes(chunk, hashedKey);
            await output.WriteAsync(result, 0, result.Length);
            total += result.Length;
        }

        return total;
    }

    public static async Task<long> EncryptStreamToStreamAsyncWithTextKey(this System.IO.Stream input, System.IO.Stream output, string key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (output == null)
        {
            throw new System.ArgumentNullException("output");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        byte[] buffer = new byte[8192];
        long total = 0L;
        int read;
        while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
        {
            byte[] chunk = new byte[read];
            System.Array.Copy((System.Array)buffer, (System.Array)chunk, read);
            byte[] result = cipher.EncryptBytes(chunk, hashedKey);
            await output.WriteAsync(result, 0, result.Length);
            total += result.Length;
        }

        return total;
    }

    /// <summary>
    /// Async byte-key decryption; its return value counts decrypted bytes written to output.
    /// </summary>
    public static async Task<long> DecryptStreamToStreamAsyncWithByteKey(this System.IO.Stream input, System.IO.Stream output, byte[] key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (output == null)
        {
            throw new System.ArgumentNullException("output");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        byte[] hashedKey = ComputeHash(key);
        byte[] buffer = new byte[8192];
        long total = 0L;
        int read;
        while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
        {
            byte[] chunk = new byte[read];
            System.Array.Copy((System.Array)buffer, (System.Array)chunk, read);
            byte[] result = cipher.DecryptBytes(chunk, hashedKey);
            await output.WriteAsync(result, 0, result.Length);
            total += result.Length;
        }

        return total;
    }

    /// <summary>
    /// Awaits the async stream-to-stream call into a MemoryStream. As with the other async methods,
    /// its argument exceptions reach the caller through the Task.
    /// </summary>
    public static async Task<byte[]> DecryptStreamToBytesAsyncWithTextKey(this System.IO.Stream input, string key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
        {
            await DecryptStreamToStreamAsyncWithTextKey(input, memory, key);
            // The await completes before ToArray, so every chunk has been written to memory when
            // the array is taken.
            return memory.ToArray();
        }
    }

    public static async Task<byte[]> EncryptStreamToBytesAsyncWithByteKey(this System.IO.Stream input, byte[] key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
        {
            await EncryptStreamToStreamAsyncWithByteKey(input, memory, key);
            return memory.ToArray();
        }
    }

    public static async Task<byte[]> EncryptStreamToBytesAsyncWithTextKey(this System.IO.Stream input, string key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
        {
            // Called with extension syntax here, which resolves to the same static method the
            // other wrappers call directly.
            await input.EncryptStreamToStreamAsyncWithTextKey(memory, key);
            return memory.ToArray();
        }
    }

    public static async Task<byte[]> DecryptStreamToBytesAsyncWithByteKey(this System.IO.Stream input, byte[] key)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        if (key == null)
        {
            throw new System.ArgumentNullException("key");
        }

        using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
        {
            await input.DecryptStreamToStreamAsyncWithByteKey(memory, key);
            return memory.ToArray();
        }
    }

    /// <summary>
    /// Derives the cipher key bytes from data. It creates a new GuidGenerator with argument 0, runs
    /// its ComputeHash over the whole array and returns its Bytes. A fresh instance per call means
    /// no state carries over from one key to the next. data must be non-null because data.Length is
    /// read, and each caller here checks its key first.
    /// </summary>
    internal static byte[] ComputeHash(byte[] data)
    {
        GuidGenerator generator = new GuidGenerator(0);
        generator.ComputeHash(data, 0, data.Length);
        // Bytes is read only after ComputeHash has processed the data, so the returned value
        // reflects this input.
        return generator.Bytes;
    }
}
