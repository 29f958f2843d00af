using System;

internal sealed class LicenseDefinition
{
    string clProductKey;
    string clProductId;
    int clLicenseId;
    DateTime? clExpiryDate;
    int? clMaxUsers;
    int? clMaxDevices;
    string clDomain;
    string clMachineName;
    string clLicenseInfo;
    ActivationResult5 clEdition;

    public ActivationResult5 Edition { get => clEdition; set => clEdition = value; }
    public string ProductKey { get => clProductKey; set => clProductKey = value; }
    public string ProductId { get => clProductId; set => clProductId = value; }
    public int LicenseId { get => clLicenseId; set => clLicenseId = value; }
    public string LicenseInfo { get => clLicenseInfo; set => clLicenseInfo = value; }
    /// <summary>
    /// Only the date part is kept, so a time of day never shifts expiry.
    /// </summary>
    public DateTime? ExpiryDate { get => clExpiryDate; set { clExpiryDate = value == null ? null : value.Value.Date; } }
    public int? MaxUsers { get => clMaxUsers; set => clMaxUsers = value; }
    public int? MaxDevices { get => clMaxDevices; set => clMaxDevices = value; }
    public string Domain { get => clDomain; set => clDomain = value; }
    public string MachineName { get => clMachineName; set => clMachineName = value; }

    public LicenseDefinition()
    {
    }

    public string GenerateSerial(int max = -1)
    {
        // Signing material comes from ProductId and ProductKey, so both must be set, for instance
        // by ParseSerial, before generating or checking.
        LicenseContainer lg = new LicenseContainer(KeyBlob.Create(ProductId, ProductKey));

        License2 l = new License2 { Product2 = LicenseId.ToString(), Type = LicenseInfo };
        if (ExpiryDate != null)
            l.ExpiryDate2 = ExpiryDate.Value;

        ExpiryPolicy c = new ExpiryPolicy();

        // MaxUsers is written to MaxDays and MaxDevices to MaxUses; IsValid must read them back
        // under the same fields.
        if (MaxUsers != null)
            c.MaxDays = MaxUsers.Value;

        if (MaxDevices != null)
            c.MaxUses = MaxDevices.Value;

        // The policy entry is added only when at least one limit was set.
        if (c.MaxDays != null || c.MaxUses != null)
            l.Entries.Add(c);

        // Empty domain or machine name adds no binding rule.
        if (!string.IsNullOrEmpty(Domain))
        {
            AllowedValuesRule ca = new();
            ca.AllowedValues = Domain;
            l.Entries.Add(ca);
        }

        if (!string.IsNullOrEmpty(MachineName))
        {
            TokenDataRule cn = new();
            cn.Token = MachineName;
            l.Entries.Add(cn);
        }

        lg.AddOrUpdate(l);

        lg.Clear();

        // The export format depends on whether an edition is set.
        string license = lg.Export(Edition != default ? "ColorCode" : nameof(LicenseId));
        // A positive max splits the exported text into groups of that size; the default of -1
        // leaves it ungrouped.
        if (max > 0)
            license = HexGrouping.Group(license, max);

        return license;
    }

    public bool IsValid(string serial)
    {
        if (serial == null)
            throw new ArgumentNullException(nameof(serial));

        var lg = new LicenseContainer(KeyBlob.Create(ProductId, ProductKey));

        lg.Write(serial);
        // The serial counts as valid only if the container is empty after reading it in.
        return lg.IsEmpty();

    }

    public void ParseSerial(KeyOptions options = default)
    {
        
        KeyBlob p = new KeyBlob(options);
        // Replaces ProductId and ProductKey with the loaded key pair, overwriting any earlier
        // values.
        p.LoadKeys();
        ProductId = p.PublicKeyText;
        ProductKey = p.PrivateKeyText;

    }

}
