using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Writes licences in the binary form that License3 reads: the prefix (salt), then the licence
/// records as a bit stream, the verifier record and the end marker; everything after the prefix is
/// scrambled with the prefix. Body is the unscrambled record bytes that the signature covers;
/// Packed is the whole text before encoding, with the signature appended.
/// </summary>
internal sealed class LicenseFile
{
    public byte[] Prefix { get; set; }

    public ISignatureVerifier Root { get; set; }

    public byte[] Signature { get; set; }

    public byte[] Body { get; private set; }

    public byte[] Packed { get; private set; }

    public void Serialize(IEnumerable<ILicense> licenses)
    {
        byte[] prefix = Prefix ?? new byte[0];
        using MemoryStream stream = new MemoryStream();
        int bodyEnd;
        using (BitStreamWriter writer = new BitStreamWriter(stream, Encoding.UTF8, true))
        {
            writer.WriteBytes(prefix);
            foreach (ILicense license in licenses)
            {
                WriteLicense(writer, license);
            }
            if (Root != null)
            {
                writer.WriteBits(13, 4);
                writer.WriteString(Root.AlgorithmName);
                if (Root is ILicenseEventSink sink)
                {
                    writer.Flush();
                    using MemoryStream keyStream = new MemoryStream();
                    using (BinaryWriter keyWriter = new BinaryWriter(keyStream, Encoding.UTF8, true))
                    {
                        sink.OnLicenseAdded(keyWriter);
                    }
                    writer.WriteLengthPrefixedBytes(keyStream.ToArray());
                }
            }
            writer.WriteBits(0, 4);
            writer.Flush();
            bodyEnd = (int)stream.Length;
            writer.WriteLengthPrefixedBytes(Signature);
            writer.Flush();
        }
        byte[] raw = stream.ToArray();
        Body = raw.AsSpan(prefix.Length, bodyEnd - prefix.Length).ToArray();
        if (prefix.Length > 0)
        {
            CommonHelpers.XorBytes(raw, prefix, prefix.Length, raw.Length - prefix.Length);
        }
        Packed = raw;
    }

    private static void WriteLicense(BitStreamWriter writer, ILicense license)
    {
        writer.WriteBits(14, 4);
        WriteMask(writer, 8, license.Product != null, license.IssueDate.HasValue, license.ExpiryDate.HasValue, license.Type != null, license.LastValidatedDate.HasValue, license.LicenseVersion.HasValue);
        if (license.Product != null) writer.WriteString(license.Product);
        if (license.IssueDate.HasValue) writer.WriteDateTime(license.IssueDate.Value);
        if (license.ExpiryDate.HasValue) writer.WriteDateTime(license.ExpiryDate.Value);
        if (license.Type != null) writer.WriteString(license.Type);
        if (license.LastValidatedDate.HasValue) writer.WriteDateTime(license.LastValidatedDate.Value);
        if (license.LicenseVersion.HasValue) writer.WriteInt32(license.LicenseVersion.Value);

        Babel.Licensing.Licensee licensee = license.Licensee;
        if (licensee != null)
        {
            writer.WriteBits(10, 4);
            WriteMask(writer, 6, licensee.Id != null, licensee.Name != null, licensee.Country != null, licensee.Company != null, licensee.Email != null, licensee.Data != null);
            if (licensee.Id != null) writer.WriteString(licensee.Id);
            if (licensee.Name != null) writer.WriteString(licensee.Name);
            if (licensee.Country != null) writer.WriteString(licensee.Country);
            if (licensee.Company != null) writer.WriteString(licensee.Company);
            if (licensee.Email != null) writer.WriteString(licensee.Email);
            if (licensee.Data != null) writer.WriteLengthPrefixedBytes(licensee.Data);
        }

        ProductSettings product = license.Restrictions;
        if (product != null)
        {
            writer.WriteBits(4, 4);
            WriteMask(writer, 6, product.ProductId != null, product.Name != null, product.ProductCompany != null, product.ProductCategory != null, product.ProductChannel != null, product.ProductTag != null);
            if (product.ProductId != null) writer.WriteString(product.ProductId);
            if (product.Name != null) writer.WriteString(product.Name);
            if (product.ProductCompany != null) writer.WriteString(product.ProductCompany);
            if (product.ProductCategory != null) writer.WriteString(product.ProductCategory);
            if (product.ProductChannel != null) writer.WriteString(product.ProductChannel);
            if (product.ProductTag != null) writer.WriteString(product.ProductTag);
        }

        foreach (string feature in license.Features)
        {
            ConnectionSettings3 settings = ConnectionSettings3.Parse(feature);
            writer.WriteBits(12, 4);
            WriteMask(writer, 3, settings.UserName != null, settings.Database != null, settings.Password != null);
            writer.WriteString(settings.Host);
            if (settings.UserName != null) writer.WriteString(settings.UserName);
            if (settings.Database != null) writer.WriteString(settings.Database);
            if (settings.Password != null) writer.WriteString(settings.Password);
        }

        foreach (string note in license.Tags)
        {
            writer.WriteBits(5, 4);
            writer.WriteString(note);
        }

        foreach (NameValueNode node in license.Components)
        {
            writer.WriteBits(6, 4);
            WriteMask(writer, 2, node.Tag != null, node.Name != null);
            if (node.Tag != null) writer.WriteString(node.Tag);
            if (node.Name != null) writer.WriteString(node.Name);
            writer.WriteLengthPrefixedBytes(Encoding.UTF8.GetBytes(node.Value ?? string.Empty));
        }

        foreach (KeyedNode node in license.Signatures)
        {
            writer.WriteBits(7, 4);
            WriteMask(writer, 5, node.Title != null, node.ExpiresAt.HasValue, node.Group != null, node.Key != null, node.Payload != null);
            writer.WriteString(node.Name);
            if (node.Title != null) writer.WriteString(node.Title);
            if (node.ExpiresAt.HasValue) writer.WriteDateTime(node.ExpiresAt.Value);
            if (node.Group != null) writer.WriteString(node.Group);
            if (node.Key != null) writer.WriteLengthPrefixedBytes(node.Key);
            if (node.Payload != null) writer.WriteLengthPrefixedBytes(node.Payload);
        }

        foreach (PackageBase package in license.Extensions)
        {
            writer.WriteBits(11, 4);
            WritePackage(writer, package);
        }
    }

    private static void WritePackage(BitStreamWriter writer, PackageBase package)
    {
        switch (package)
        {
            case StandardPackage standard:
                writer.WriteBits(1, 3);
                WriteMask(writer, 3, true, standard.Title != null, standard.Author != null);
                WritePackageBase(writer, package);
                if (standard.Title != null) writer.WriteString(standard.Title);
                if (standard.Author != null) writer.WriteString(standard.Author);
                break;
            case AllowedValuesRule rule:
                writer.WriteBits(2, 3);
                WriteMask(writer, 3, true, rule.AllowedValues != null, rule.DefaultValue != null);
                WritePackageBase(writer, package);
                if (rule.AllowedValues != null) writer.WriteString(rule.AllowedValues);
                if (rule.DefaultValue != null) writer.WriteString(rule.DefaultValue);
                break;
            case TokenDataRule rule:
                writer.WriteBits(3, 3);
                WriteMask(writer, 3, true, rule.Token != null, rule.Data != null);
                WritePackageBase(writer, package);
                if (rule.Token != null) writer.WriteString(rule.Token);
                if (rule.Data != null) writer.WriteLengthPrefixedBytes(rule.Data);
                break;
            case ExpiryPolicy policy:
                writer.WriteBits(4, 3);
                WriteMask(writer, 6, true, policy.MaxDays.HasValue, policy.MaxCount.HasValue, policy.MaxUses.HasValue, policy.MaxAge.HasValue, policy.Label != null);
                WritePackageBase(writer, package);
                if (policy.MaxDays.HasValue) writer.WriteVarUInt((uint)policy.MaxDays.Value);
                if (policy.MaxCount.HasValue) writer.WriteVarUInt((uint)policy.MaxCount.Value);
                if (policy.MaxUses.HasValue) writer.WriteVarUInt((uint)policy.MaxUses.Value);
                if (policy.MaxAge.HasValue) writer.WriteInt64(policy.MaxAge.Value.Ticks);
                if (policy.Label != null) writer.WriteString(policy.Label);
                break;
            case RoleAccessRule rule:
                // The machine rule: its users flag is whether the users are the machine's own.
                writer.WriteBits(6, 3);
                WriteMask(writer, 4, true, rule.Users != null, rule.RequireAuthentication.HasValue, rule.Roles != null);
                WritePackageBase(writer, package);
                if (rule.Users != null) writer.WriteBoolean(rule.Users == StringDecoder.mdm(StringTable.mds(48539), 59390));
                if (rule.RequireAuthentication.HasValue) writer.WriteBoolean(rule.RequireAuthentication.Value);
                if (rule.Roles != null) writer.WriteString(rule.Roles);
                break;
            default:
                writer.WriteBits(7, 3);
                writer.WriteString(package.Name);
                if (package is ILicenseEventSink sink)
                {
                    using MemoryStream data = new MemoryStream();
                    using (BinaryWriter dataWriter = new BinaryWriter(data, Encoding.UTF8, true))
                    {
                        sink.OnLicenseAdded(dataWriter);
                    }
                    writer.WriteInt32((int)data.Length);
                    if (data.Length > 0)
                    {
                        writer.Flush();
                        writer.WriteBytes(data.ToArray());
                    }
                }
                break;
        }
    }

    private static void WritePackageBase(BitStreamWriter writer, PackageBase package)
    {
        DateTime? lastBuilt = package.LastBuilt;
        WriteMask(writer, 3, package.Description != null, false, lastBuilt.HasValue);
        if (package.Description != null) writer.WriteString(package.Description);
        if (lastBuilt.HasValue) writer.WriteDateTime(lastBuilt.Value);
    }

    private static void WriteMask(BitStreamWriter writer, int bits, params bool[] flags)
    {
        long mask = 0;
        for (int i = 0; i < flags.Length; i++)
        {
            if (flags[i])
            {
                mask |= 1L << i;
            }
        }
        writer.WriteBits(mask, bits);
    }
}
