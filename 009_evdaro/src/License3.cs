/*
 * Turns a license text string into a list of license entries, plus the signed payload bytes and a
 * trailing signature block. Load strips control characters and hyphens and picks a Base32 or
 * Ascii85 codec if none was given. It decodes the text to bytes and passes the leading header
 * bytes to CommonHelpers.XorBytes over the rest of the buffer. A bit reader then walks a series of
 * 4-bit record tags: tags 1, 9 and 14 start a new entry, and the other tags add attributes,
 * restrictions, notes or signature-verifier parameters to the current one. The optional resolver
 * supplies components, activations, custom restrictions and verifiers by name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using Babel.Licensing;

internal sealed class License3 : ILicenseCollection
{
    #region Private Fields
    /// <summary>
    /// Optional resolver. When it is null, decodeRestriction and decodeRestrictionV2 build plain
    /// nodes and getCustomFunctionDevice returns null.
    /// </summary>
    private ILicenseResolver manager;
    /// <summary>
    /// Codec used to turn text into bytes. If it is null at the first Load,
    /// ValidateLicenseTextFormat picks one and keeps it for later calls.
    /// </summary>
    private BaseCodec validator;
    /// <summary>
    /// Verifier set by the last tag 13 record and exposed as Component. The next tag 13 reuses it
    /// only when the algorithm name matches.
    /// </summary>
    private ISignatureVerifier licenseType;
    /// <summary>
    /// Replaced only when Load succeeds, so a failed Load leaves the previous entries in place.
    /// </summary>
    private List<ILicense> licenseDTOs;

    /// <summary>
    /// Length-prefixed block read right after the payload. Signature and RawSignature both return
    /// this same array.
    /// </summary>
    private byte[] publicKeyNode;
    /// <summary>
    /// Bytes from the end of the header up to the byte-aligned end of the records, taken after the
    /// header mask was applied.
    /// </summary>
    private byte[] nodeData;

    /// <summary>
    /// Backing field for HeaderLength.
    /// </summary>
    private int _offset;

    #endregion

    #region Constructors

    /// <summary>
    /// Passes a null codec, so the codec is chosen from the text on the first Load.
    /// </summary>
    public License3(ILicenseResolver manager)
        : this(manager, null)
    {
    }

    public License3(ILicenseResolver manager, BaseCodec validator)
    {
        // HeaderLength starts at License2.DefaultSize. A caller may change it before Load; setting
        // 0 skips the header mask entirely.
        this.HeaderLength = License2.DefaultSize;
        this.manager = manager;
        this.validator = validator;
        this.licenseDTOs = new List<ILicense>();
    }

    #endregion

    #region Internal Methods

    public ISignatureVerifier Component
    {
        get { return licenseType; }
    }

    public byte[] Signature
    {
        get { return publicKeyNode; }
    }

    public byte[] Payload
    {
        get { return nodeData; }
    }

    public byte[] RawSignature
    {
        get { return publicKeyNode; }
    }

    public bool HasSignature
    {
        // True only for a non-null, non-empty signature block.
        get { return !(publicKeyNode == null) && publicKeyNode.Length != 0; }
    }

    /// <summary>
    /// Number of leading decoded bytes that act as the mask key and are skipped before the first
    /// record tag.
    /// </summary>
    public int HeaderLength
    {
        get { return _offset; }
        set { _offset = value; }
    }

    #endregion

    #region Public Methods

    public IList<ILicense> LicenseItems
    {
        get { return licenseDTOs; }
    }

    #endregion

    #region license interface members

    /// <summary>
    /// The interface view returns the same list as LicenseItems.
    /// </summary>
    IEnumerable<ILicense> ILicenseCollection.Licenses
    {
        get { return LicenseItems; }
    }

    #endregion

    #region License decoding

    /// <summary>
    /// Decodes into a fresh list and swaps it in only on success. Component may still have been
    /// changed by a tag 13 record before a later failure.
    /// </summary>
    public void Load(string licenseFormat)
    {
        if (licenseFormat == null)
        {
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(46175), 62843));
        }

        List<ILicense> nodes = new List<ILicense>();

        try
        {
            decodeLicenseText(nodes, licenseFormat);
            licenseDTOs = nodes;
        }
        catch (Exception ex)
        {
            // A LicenseException passes through unchanged. Any other exception, such as a codec or
            // end-of-stream error, is handed to StatusCodes.Code4.crm and its result is thrown.
            if (ex is LicenseException)
            {
                throw;
            }
            else
            {
                throw StatusCodes.Code4.crm(ex);
            }
        }
    }

    private void decodeLicenseText(List<ILicense> nodes, string licenseFormat)
    {
        string licenseText = ValidateLicenseTextFormat(licenseFormat);
        DecodeNodes(nodes, licenseText);
    }

    /// <summary>
    /// Check if license text format is valid,
    /// it will perform to clean up license text.
    /// </summary>
    string ValidateLicenseTextFormat(string licenseFormat)
    {
        // Drops every control character and every '-', so "AB-CD\r\nEF" becomes "ABCDEF".
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < licenseFormat.Length; i++)
        {
            char text = licenseFormat[i];
            if (!char.IsControl(text) && text != '-')
            {
                builder.Append(text);
            }
        }

        string licenseText = builder.ToString();

        // Detection runs only when no codec is set. The Base32 check looks at the cleaned text,
        // while the Ascii85 check looks at the original input.
        if (this.validator == null)
        {
            if (Base32Codec.IsValidText(licenseText))
            {
                this.validator = new Base32Codec();
            }
            else if (Ascii85Codec.IsValidString(licenseFormat))
            {
                this.validator = new Ascii85Codec();
            }
            else
            {
                throw new LicenseException(LicenseStatus.BadLicenseFormat);
            }
        }

        // If the codec accepts '-' as a data character, the input is returned without stripping,
        // so hyphens and control characters reach the decoder.
        if (this.validator.IsValidChar('-'))
        {
            return licenseFormat;
        }

        return licenseText;
    }

    private void DecodeNodes(IList<ILicense> nodes, string licenseText)
    {
        byte[] rawLicense = this.validator.Decode(licenseText);

        // At least one byte must follow the header. With HeaderLength 4, a 4-byte result is
        // rejected and a 5-byte result is accepted.
        if (rawLicense.Length <= HeaderLength)
        {
            throw new LicenseException(LicenseStatus.BadLicenseFormat);
        }

        // The first HeaderLength bytes are copied out and passed as the key for the remaining
        // bytes, so the records are read from the result of CommonHelpers.XorBytes.
        if (HeaderLength > 0)
        {
            byte[] headerKey = new byte[HeaderLength];
            Array.Copy(rawLicense, headerKey, HeaderLength);
            CommonHelpers.XorBytes(rawLicense, headerKey, HeaderLength, rawLicense.Length - HeaderLength);
        }

        License2 nodeDTO;

        using (BitStreamReader reader = new BitStreamReader(new MemoryStream(rawLicense)))
        {
            // Skips the header so the first 4-bit tag is read from the byte just after it.
            reader.ReadBytes(HeaderLength);

            // A tag of 0 ends the record list.
            int type = (int)reader.ReadBits(4);
            // Gives attribute tags a target even before any start tag. Because pending starts
            // true, this initial entry is added after the first record unless that record is a
            // start tag, which replaces it.
            nodeDTO = new License2(licenseText);
            bool pending = true;

            while (type != 0)
            {
                // Set only by tag 9, which ends the loop without reading another tag.
                bool last = false;

                switch (type)
                {
                    // Tag 1 starts a new entry with the 4-bit attribute form.
                    case 1:
                        nodeDTO = new License2(licenseText);
                        decodeAttribute(nodeDTO, reader);
                        pending = true;
                        break;
                    case 2:
                        decodeAttributeV4(nodeDTO, reader);
                        break;
                    case 3:
                        decodeAttributeV6(nodeDTO, reader);
                        break;
                    case 4:
                        decodeProductAttribute(nodeDTO, reader);
                        break;
                    case 5:
                        decodeNote(nodeDTO, reader);
                        break;
                    case 6:
                        decodeRestriction(nodeDTO, reader);
                        break;
                    case 7:
                        decodeRestrictionV2(nodeDTO, reader);
                        break;
                    case 8:
                        decodeRestrictionV3(nodeDTO, reader);
                        break;
                    // Tag 9 starts a new entry in the compact form and is always the final record.
                    case 9:
                        nodeDTO = new License2(licenseText);
                        decodeAttributeV3(nodeDTO, reader);
                        pending = true;
                        last = true;
                        break;
                    case 10:
                        decodeAttributeExtended(nodeDTO, reader);
                        break;
                    case 11:
                        decodeRestrictionV4(nodeDTO, reader);
                        break;
                    case 12:
                        decodeAttributeV5(nodeDTO, reader);
                        break;
                    case 13:
                        decodeDigitalSignatureTokenParams(nodeDTO, reader);
                        break;
                    case 14:
                        // Tag 14 starts a new entry with the 8-bit attribute form.
                        nodeDTO = new License2(licenseText);
                        decodeAttributeV2(nodeDTO, reader);
                        pending = true;
                        break;
                    // Any tag above 14 is rejected as a format error.
                    default:
                        throw new LicenseException(LicenseStatus.BadLicenseFormat);
                }

                // Each new entry is added exactly once, right after the record that created it.
                // Later attribute records change it in place.
                if (pending)
                {
                    nodes.Add(nodeDTO);
                    pending = false;
                }

                if (last)
                {
                    break;
                }

                type = (int)reader.ReadBits(4);
            }

            // getOffset aligns the reader and also reads the signature. With HeaderLength 4 and an
            // aligned position of 20, bytes 4 through 19 (16 bytes) become the payload.
            int length = this.getOffset(nodeDTO, reader) - HeaderLength;

            nodeData = new byte[length];
            Array.Copy(rawLicense, HeaderLength, nodeData, 0, length);
        }
    }

    private void decodeAttribute(License2 license, BitStreamReader reader)
    {
        // The fields are read in bit order, and a clear bit consumes nothing. For a mask of 10
        // (0b1010), the issue date is read, then the type.
        int licenseNodeAttrs = (int)reader.ReadBits( 4 );

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            license.Product2 = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            license.IssueDate = new DateTime?(reader.ReadDateTime() );

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            license.ExpiryDate2 = new DateTime?(reader.ReadDateTime() );

        if ( isNthBitSet( licenseNodeAttrs, 3 ) )
            license.Type = reader.ReadString();
    }

    private void decodeAttributeV2(License2 license, BitStreamReader reader)
    {
        // Same first four fields as decodeAttribute. Bit 4 adds a support end date and bit 5 a
        // seat count; bits 6 and 7 read nothing.
        int licenseNodeAttrs = (int)reader.ReadBits( 8 );

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            license.Product2 = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            license.IssueDate = new DateTime?(reader.ReadDateTime() );

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            license.ExpiryDate2 = new DateTime?(reader.ReadDateTime() );

        if ( isNthBitSet( licenseNodeAttrs, 3 ) )
            license.Type = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 4 ) )
            license.SupportEndDate = new DateTime?(reader.ReadDateTime() );

        if ( isNthBitSet( licenseNodeAttrs, 5 ) )
            license.SeatCount = new int?(reader.ReadInt32() );
    }

    private void decodeAttributeV3(License2 license, BitStreamReader reader)
    {
        int licenseNodeAttrs = (int)reader.ReadBits( 4 );

        // In the compact form the product is a variable-length unsigned number stored as its
        // decimal string.
        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            license.Product2 = reader.ReadVarUInt().ToString();

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            license.ExpiryDate2 = new DateTime?(reader.ReadDate16() );

        // The ExpiryPolicy is added to Entries only when bit 2 supplied MaxDays.
        ExpiryPolicy partnerLimit = new ExpiryPolicy();
        bool hasLimit = isNthBitSet( licenseNodeAttrs, 2 );

        if ( hasLimit )
            partnerLimit.MaxDays = new int?((int)reader.ReadVarUInt() );

        if ( hasLimit )
            license.Entries.Add(partnerLimit);

        if ( isNthBitSet( licenseNodeAttrs, 3 ) )
            license.Type = reader.ReadString();
    }

    private void decodeAttributeV4(License2 license, BitStreamReader reader)
    {
        // All four strings are always read, in a fixed order. The string form of
        // ConnectionSettings3 is kept only if it is not empty.
        string resource = reader.ReadString();
        string options = reader.ReadString();

        string scope = new ConnectionSettings3(resource, options){ Database = reader.ReadString(), Password = reader.ReadString()}.ToString();

        if ( !string.IsNullOrEmpty( scope ) )
            license.Tags2.Add( scope );
    }

    private void decodeAttributeV5(License2 license, BitStreamReader reader)
    {
        // The first string is always read. The three mask bits add the user name, database and
        // password, in that order.
        int licenseNodeAttrs = (int)reader.ReadBits( 3 );
        ConnectionSettings3 stream = new ConnectionSettings3(reader.ReadString());

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            stream.UserName = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            stream.Database = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            stream.Password = reader.ReadString();

        string scope = stream.ToString();

        if (!string.IsNullOrEmpty(scope))
            license.Tags2.Add(scope);
    }

    private void decodeAttributeV6(License2 license, BitStreamReader reader)
    {
        // Licensee is always replaced, even with mask 0, which leaves an empty Licensee.
        int licenseNodeAttrs = (int)reader.ReadBits( 4 );

        Licensee licensee = new Licensee();

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            licensee.mto = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            licensee.Name = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            licensee.mtr = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 3 ) )
            licensee.mtp = reader.ReadString();

        license.Licensee = licensee;
    }

    private void decodeAttributeExtended(License2 license, BitStreamReader reader)
    {
        // Same as decodeAttributeV6 with two more bits. Bit 5 reads a length-prefixed byte block
        // rather than a string.
        int licenseNodeAttrs = (int)reader.ReadBits( 6 );

        Licensee licensee = new Licensee();

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            licensee.mto = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            licensee.Name = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            licensee.mtr = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 3 ) )
            licensee.mtp = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 4 ) )
            licensee.mtq = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 5 ) )
            licensee.mts = reader.ReadLengthPrefixedBytes();

        license.Licensee = licensee;
    }

    private void decodeProductAttribute(License2 license, BitStreamReader reader)
    {
        // A 6-bit mask picks which product fields follow. Source is always replaced.
        int licenseNodeAttrs = (int)reader.ReadBits( 6 );

        ProductSettings product = new ProductSettings();

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            product.ProductId = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            product.Name = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            product.ProductCompany = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 3 ) )
            product.ProductCategory = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 4 ) )
            product.ProductChannel = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 5 ) )
            product.ProductTag = reader.ReadString();

        license.Source = product;
    }

    private void decodeNote(License2 license, BitStreamReader reader)
    {
        string note = reader.ReadString();

        // Empty notes are dropped.
        if ( !string.IsNullOrEmpty( note ) )
            license.Notes.Add( note );
    }

    private void decodeRestriction(License2 license, BitStreamReader reader)
    {
        // Bit 0 supplies the Tag string and bit 1 the component name, which stays empty when
        // absent. The value bytes are always read and decoded as UTF-8.
        int licenseNodeAttrs = (int)reader.ReadBits(2);
        string random = null;

        if ( isNthBitSet(licenseNodeAttrs, 0 ) )
            random = reader.ReadString();

        string randomFunctionAlg = string.Empty;

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            randomFunctionAlg = reader.ReadString();

        byte[] model = reader.ReadLengthPrefixedBytes();
        string value = System.Text.Encoding.UTF8.GetString(model, 0, model.Length);
        NameValueNode licenseRestrictionType;

        // With a resolver the name selects a node from it; otherwise a plain NameValueNode carries
        // the name.
        if ( manager != null )
        {
            licenseRestrictionType = manager.ResolveComponent( randomFunctionAlg );
        }
        else
        {
            licenseRestrictionType = new NameValueNode( randomFunctionAlg );
        }

        licenseRestrictionType.Value = value;
        licenseRestrictionType.Tag = random;

        license.Limits.Add(licenseRestrictionType);
    }

    private void decodeRestrictionV2(License2 license, BitStreamReader reader)
    {
        // The 5-bit mask comes before the identifier string, which is always present. The optional
        // fields follow in bit order.
        int licenseNodeAttrs = (int)reader.ReadBits(5);
        string cpu = reader.ReadString();

        KeyedNode limitValue = null;

        if (manager != null)
        {
            limitValue = manager.ResolveLicense(cpu);
        }
        else
        {
            limitValue = new KeyedNode(cpu);
        }

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            limitValue.Title = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            limitValue.ExpiresAt = new DateTime?(reader.ReadDateTime());

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            limitValue.Group = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 3 ) )
            limitValue.Key = reader.ReadLengthPrefixedBytes();

        if ( isNthBitSet( licenseNodeAttrs, 4 ) )
            limitValue.Payload = reader.ReadLengthPrefixedBytes();

        license.Activations.Add(limitValue);
    }

    private void decodeRestrictionV3(License2 license, BitStreamReader reader)
    {
        PackageBase restriction = null;
        int restrictionType = (int)reader.ReadBits( 3 );

        // A 3-bit sub-tag picks the restriction kind. A value of 0 reads nothing more and adds no
        // entry.
        switch ( restrictionType )
        {
            case 1:
                restriction = decodeNterpriseV4LicenseRestriction( reader );
                break;
            case 2:
                restriction = decodeNtellectV4LicenseRestriction( reader );
                break;
            case 3:
                restriction = decodeNterpriseLicenseRestriction( reader );
                break;
            case 4:
                restriction = decodeNterpriseCorpV4LicenseRestriction( reader );
                break;
            case 5:
                restriction = decodeDateValidationLicenseRestriction( reader );
                break;
            case 6:
                restriction = decodeValidateMachineLicenseRestriction( reader );
                break;
            case 7:
                restriction = decodeCustomRestriction( reader );
                break;
        }

        if ( restriction != null )
            license.Entries.Add(restriction);
    }

    private void decodeRestrictionV4(License2 license, BitStreamReader reader)
    {
        PackageBase restriction = null;
        int restrictionType = (int)reader.ReadBits( 3 );

        // Same dispatch as decodeRestrictionV3. Tags 8 and 11 both route their records through
        // this table.
        switch ( restrictionType )
        {
            case 1:
                restriction = decodeNterpriseV4LicenseRestriction( reader );
                break;
            case 2:
                restriction = decodeNtellectV4LicenseRestriction( reader );
                break;
            case 3:
                restriction = decodeNterpriseLicenseRestriction( reader );
                break;
            case 4:
                restriction = decodeNterpriseCorpV4LicenseRestriction( reader );
                break;
            case 5:
                restriction = decodeDateValidationLicenseRestriction( reader );
                break;
            case 6:
                restriction = decodeValidateMachineLicenseRestriction( reader );
                break;
            case 7:
                restriction = decodeCustomRestriction( reader );
                break;
        }

        if ( restriction != null )
            license.Entries.Add(restriction);
    }

    private PackageBase decodeNterpriseV4LicenseRestriction( BitStreamReader reader )
    {
        // In every restriction sub-decoder, mask bit 0 pulls in the common fields through
        // decodePackageBase before the kind-specific fields.
        int licenseNodeAttrs = (int)reader.ReadBits(3);
        StandardPackage retv = new StandardPackage();

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            decodePackageBase( reader, retv );

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            retv.Title = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            retv.Author = reader.ReadString();

        return retv;
    }

    private PackageBase decodeNtellectV4LicenseRestriction( BitStreamReader reader )
    {
        int licenseNodeAttrs = (int)reader.ReadBits(3);
        AllowedValuesRule retv = new AllowedValuesRule();

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            decodePackageBase( reader, retv );

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            retv.AllowedValues = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            retv.DefaultValue = reader.ReadString();

        return retv;
    }

    private PackageBase decodeNterpriseCorpV4LicenseRestriction( BitStreamReader reader )
    {
        // Bits 1 to 3 are variable-length unsigned counts cast to int. Bit 4 is a 64-bit tick
        // count converted to a TimeSpan.
        int licenseNodeAttrs = (int)reader.ReadBits(6);
        ExpiryPolicy retv = new ExpiryPolicy();

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            decodePackageBase( reader, retv );

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            retv.MaxDays = new int?( (int)reader.ReadVarUInt() );

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            retv.MaxCount = new int?((int)reader.ReadVarUInt() );

        if ( isNthBitSet( licenseNodeAttrs, 3 ) )
            retv.MaxUses = new int?((int)reader.ReadVarUInt() );

        if ( isNthBitSet( licenseNodeAttrs, 4 ) )
            retv.MaxAge = new TimeSpan?(TimeSpan.FromTicks( reader.ReadInt64() ));

        if ( isNthBitSet( licenseNodeAttrs, 5 ) )
            retv.Label = reader.ReadString();

        return retv;
    }

    private PackageBase decodeDateValidationLicenseRestriction( BitStreamReader reader )
    {
        int licenseNodeAttrs = (int)reader.ReadBits(3);
        RoleAccessRule retv = new RoleAccessRule();

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            decodePackageBase( reader, retv );

        // A boolean chooses between two fixed strings for Users.
        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            retv.Users = reader.ReadBoolean() ? StringDecoder.mdm(StringTable.mds(46640), 63648) : StringDecoder.mdm(StringTable.mds(46613), 61948);

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            retv.RequireAuthentication = new bool?( reader.ReadBoolean() );

        return retv;
    }

    private PackageBase decodeValidateMachineLicenseRestriction( BitStreamReader reader )
    {
        int licenseNodeAttrs = (int)reader.ReadBits(4);
        RoleAccessRule retv = new RoleAccessRule();

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            decodePackageBase( reader, retv );

        // Same layout as decodeDateValidationLicenseRestriction, with a different string pair and
        // bit 3 adding Roles.
        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            retv.Users = reader.ReadBoolean() ? StringDecoder.mdm(StringTable.mds(48539), 59390) : StringDecoder.mdm(StringTable.mds(45490), 63182);

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            retv.RequireAuthentication = new bool?( reader.ReadBoolean() );

        if ( isNthBitSet( licenseNodeAttrs, 3 ) )
            retv.Roles = reader.ReadString();

        return retv;
    }

    private PackageBase decodeNterpriseLicenseRestriction( BitStreamReader reader )
    {
        TokenDataRule retv = new TokenDataRule();
        // The mask is read after the object is created, which does not change the stream order.
        int licenseNodeAttrs = (int)reader.ReadBits(3);

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            decodePackageBase( reader, retv );

        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            retv.Token = reader.ReadString();

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            retv.Data = reader.ReadLengthPrefixedBytes();

        return retv;
    }

    private PackageBase decodeCustomRestriction( BitStreamReader reader )
    {
        // The restriction name must not be empty. The resolver then looks it up, and an unknown
        // name throws a LicenseException that includes the name.
        string func = reader.ReadString();

        if (func.Length == 0)
        {
            throw new LicenseException(LicenseStatus.BadRestrictionFormat);
        }

        PackageBase functionDevice = manager.FindLicense(func);

        if (functionDevice == null)
        {
            throw new LicenseException(string.Format(StringDecoder.mdm(StringTable.mds(48570), 57722), func));
        }

        // Only a result that implements ILicenseEventSink reads further data. A 32-bit size
        // follows, and when it is positive the reader aligns to a byte and hands exactly that many
        // bytes to the sink.
        if ( functionDevice is ILicenseEventSink deviceByDefined )
        {
            int size = reader.ReadInt32();

            if (size > 0)
            {
                reader.AlignToByte();

                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream( reader.ReadBytes(size) ) ))
                {
                    deviceByDefined.__n7251274eafa01bbf49e54d46(binaryReader);
                }
            }
        }

        return functionDevice;
    }

    private void decodePackageBase( BitStreamReader reader, PackageBase package )
    {
        int licenseNodeAttrs = (int)reader.ReadBits(3);

        if ( isNthBitSet( licenseNodeAttrs, 0 ) )
            package.Description = reader.ReadString();

        // The boolean is read and discarded so the following fields stay in step with the stream.
        if ( isNthBitSet( licenseNodeAttrs, 1 ) )
            reader.ReadBoolean();

        if ( isNthBitSet( licenseNodeAttrs, 2 ) )
            package.LastBuilt = new DateTime?( reader.ReadDateTime() );
    }

    #endregion

    #region Node training

    private void decodeDigitalSignatureTokenParams(License2 license, BitStreamReader reader)
    {
        // Reuses the current verifier only if its AlgorithmName equals the name read here;
        // otherwise the resolver is asked. If no verifier is found, NotSupportedException is
        // thrown.
        string model = reader.ReadString();

        ISignatureVerifier parameter = Component;

        if (parameter != null)
        {
            if (parameter.AlgorithmName != model)
            {
                parameter = null;
            }
        }

        if (parameter == null)
        {
            parameter = getCustomFunctionDevice(model);
        }

        if (parameter == null)
        {
            throw new NotSupportedException(string.Format(StringDecoder.mdm(StringTable.mds(48402), 59157), model));
        }

        decodePublicKeyNode(parameter, reader);
        // Component is set only after the verifier's parameters were read without error.
        licenseType = parameter;
    }

    private static void decodePublicKeyNode(ISignatureVerifier verifier, BitStreamReader reader)
    {
        // A verifier that is not an ILicenseEventSink consumes no bits, not even the alignment. An
        // empty parameter block is not passed to the sink.
        ILicenseEventSink sink = verifier as ILicenseEventSink;

        if (sink != null)
        {
            reader.AlignToByte();
            byte[] model = reader.ReadLengthPrefixedBytes();

            if (model.Length != 0)
            {
                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream( model ) ))
                {
                    sink.__n7251274eafa01bbf49e54d46(binaryReader);
                }
            }
        }
    }

    private ISignatureVerifier getCustomFunctionDevice( string act )
    {
        // Without a resolver no custom verifier can be found, which makes
        // decodeDigitalSignatureTokenParams throw.
        if ( manager == null )
            return null;

        return manager.LookupKey(act);
    }

    private int getOffset(License2 nodeDTO, BitStreamReader reader)
    {
        reader.AlignToByte();
        // The position is taken before the signature is read, so it marks where the payload ends.
        int position = (int)reader.BaseStream.Position;

        publicKeyNode = reader.ReadLengthPrefixedBytes();

        return position;
    }

    private static bool isNthBitSet(int i, int num)
    {
        // Tests bit num of i. For i = 5 (0b101), num 2 gives true and num 1 gives false.
        return ((i & (1 << num)) != 0);
    }

    #endregion
}
