/*
 * Holds a named license file's hash and format, an optional issue date, and key and signature
 * bytes.
 */
using System;

internal class SignedLicenseFile
{
    public string Hash { get; set; }
    public string Name { get; set; }
    public string Format { get; set; }
    public DateTime? IssuedOn { get; set; }
    /// <summary>
    /// Arrays are held by reference, so changes made through the returned array show up in this
    /// object.
    /// </summary>
    public byte[] Key { get; set; }
    public byte[] Signature { get; set; }
}
