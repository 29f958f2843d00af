using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Adds values of any kind to the JSON nodes of the diagnostic reports. Add always writes the
/// value; AddText and AddValue skip an empty text or a missing value.
/// </summary>
internal static class JsonObjectExtensions
{
    public static void Add(this JsonObject node, string key, object value)
    {
        node[key] = value as JsonNode ?? JsonSerializer.SerializeToNode(value);
    }

    public static void AddText(this JsonObject node, string key, string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            node[key] = value;
        }
    }

    public static void AddValue(this JsonObject node, string key, object value)
    {
        if (value != null)
        {
            node.Add(key, value);
        }
    }

    /// <summary>
    /// Adds a value only when there is one; an empty list or node is left out.
    /// </summary>
    public static void AddEntry(this JsonObject node, string key, object value)
    {
        if (value is System.Collections.IEnumerable items && value is not string && !items.GetEnumerator().MoveNext())
        {
            return;
        }
        node.AddValue(key, value);
    }

    public static void AddVersion(this JsonObject node, string key, int? version)
    {
        if (version.HasValue)
        {
            node[key] = version.Value;
        }
    }

    extension(JsonObject node)
    {
        /// <summary>
        /// Marks a manifest whose statement was given in the legacy (text) form.
        /// </summary>
        public bool IsLegacyFormat
        {
            set => node["IsLegacyFormat"] = value;
        }
    }

    // The report builders use these names for Add and AddText.
    public static void fdt(this JsonObject node, string key, object value) => node.Add(key, value);

    public static void fdv(this JsonObject node, string key, string value) => node.AddText(key, value);
}

/// <summary>
/// A list of report entries (nodes or texts) written as one JSON array.
/// </summary>
internal sealed class DiagnosticInfoList : List<object>
{
}

/// <summary>
/// A 16-byte hash (MD5) of a seed and the data; the same seed and data always give the same bytes
/// and so the same Guid.
/// </summary>
internal sealed class GuidGenerator : HashAlgorithm
{
    private readonly int seed;
    private IncrementalHash hash;

    public GuidGenerator(int seed)
    {
        this.seed = seed;
        HashSizeValue = 128;
        Initialize();
    }

    public byte[] Bytes => Hash;

    public Guid ToGuid() => new Guid(Hash);

    public override void Initialize()
    {
        hash?.Dispose();
        hash = IncrementalHash.CreateHash(HashAlgorithmName.MD5);
        hash.AppendData(BitConverter.GetBytes(seed));
    }

    protected override void HashCore(byte[] array, int ibStart, int cbSize) => hash.AppendData(array, ibStart, cbSize);

    protected override byte[] HashFinal()
    {
        byte[] result = hash.GetHashAndReset();
        hash.AppendData(BitConverter.GetBytes(seed));
        return result;
    }
}

/// <summary>
/// The checksum of a text: SHA-256 under the digest names its caller uses (size, update, final).
/// </summary>
internal sealed class ChecksumEngine : Org.BouncyCastle.Crypto.Digests.Sha256Digest
{
    public int __n957923c790b0975101128516() => GetDigestSize();

    public void __n9ac25e8c9f2269d6ed1fbc15(byte[] input, int offset, int length) => BlockUpdate(input, offset, length);

    public int __n351ff36af45f5b9468ff9f5f(byte[] output, int offset) => DoFinal(output, offset);
}
