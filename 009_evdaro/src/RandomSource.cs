/*
 * Wraps one NonceSource and serves random strings, byte arrays, doubles, longs and ranged values,
 * with every public method drawing from that shared source. The default constructor uses
 * NonceSource's own default generator. The seeded constructor builds a SecureRandomProvider over
 * an EntropySource, hands it to NonceSource and then seeds it. AddSeed feeds more seed material
 * into the same source, so later calls draw from the reseeded state.
 */
using System;
using System.Text;

/// <summary>
/// Provides random strings, arrays and numbers.
/// </summary>
internal sealed class RandomSource
{
    private NonceSource source;

    public RandomSource()
    {
        source = new NonceSource();
    }

    public RandomSource(int seed)
    {
        // BitConverter.GetBytes gives the four bytes of the int in machine byte order, so one seed
        // value yields the same seed bytes only on machines with the same endianness.
        byte[] seedBytes = BitConverter.GetBytes(seed);
        IBlockWriter generator = new SecureRandomProvider(new EntropySource());
        source = new NonceSource(generator);
        source.SetSeed(seedBytes);
    }

    public void AddSeed(int seed)
    {
        source.SetSeed(BitConverter.GetBytes(seed));
    }

    /// <summary>
    /// Returns a random string built from the characters of Alphabet.
    /// </summary>
    /// <param name="length">Length of the string.</param>
    public string NextString(int length)
    {
        // Zero or negative lengths are rejected before allocating, so an empty string is never
        // returned.
        if (length <= 0)
            throw new ArgumentOutOfRangeException(StringDecoder.Decode(StringTable.Get(52018), 61150));

        byte[] bytes = new byte[length];
        source.NextBytes(bytes);
        int alphabetLength = Alphabet.Length;
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            int value = bytes[i];
            // Each random byte (0 to 255) picks one character by modulo; for example, with a
            // 10-character alphabet, byte 237 selects index 237 % 10 = 7.
            builder.Append(Alphabet[value % alphabetLength]);
        }
        return builder.ToString();
    }

    public byte[] NextByteArray(int length)
    {
        if (length <= 0)
            throw new ArgumentOutOfRangeException(StringDecoder.Decode(StringTable.Get(54724), 58891));

        byte[] bytes = new byte[length];
        source.NextBytes(bytes);
        return bytes;
    }

    public void FillBytes(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(54761), 63417));
        if (offset < 0)
            throw new ArgumentOutOfRangeException(StringDecoder.Decode(StringTable.Get(54665), 58158));
        // Written as a subtraction rather than offset + count so large values cannot overflow; for
        // example, length 10, offset 4 and count 7 gives 6 < 7 and is rejected.
        if (count < 0 || buffer.Length - offset < count)
            throw new ArgumentOutOfRangeException(StringDecoder.Decode(StringTable.Get(54458), 62807));

        source.NextBytes(buffer, offset, count);
    }

    public double NextDouble()
    {
        return source.NextDouble();
    }

    public double NextUnitDouble()
    {
        return source.NextUnitDouble();
    }

    public long NextLong()
    {
        return source.NextLong();
    }

    public double NextInRange(int minValue, int maxValue)
    {
        return source.Next(minValue, maxValue);
    }

    /// <summary>
    /// Public static and writable, and read again on every NextString call, so changing it changes
    /// the characters of all later strings.
    /// </summary>
    public static string Alphabet = StringDecoder.Decode(StringTable.Get(54372), 61703);
}
