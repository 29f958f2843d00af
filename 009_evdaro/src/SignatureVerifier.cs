/// <summary>
/// Checks a binary licence's signature against the product key, the public key text of a KeyBlob
/// (elliptic-curve) key.
/// </summary>
internal sealed class SignatureVerifier
{
    public bool Verify(string productKey, byte[] data, byte[] signature)
    {
        return KeyBlob.Create(productKey).Verify(data, signature);
    }
}
