/*
 * Holds one licence's data in plain fields and exposes it both through its own properties and
 * through ILicense under other names. Both constructors share Initialize, which gives every
 * collection an empty instance, so those getters do not start out null. LoadFirst parses a text
 * through LicenseFile2 and returns the first licence it yields. Release, or the finalizer if
 * Release never ran, clears the stored key.
 */
using System;
using System.Collections.Generic;

using Babel.Licensing;

internal sealed class License4 : ILicense
{
    private string displayName;
    /// <summary>
    /// Set once when the object is constructed, and exposed read-only through CreatedUtc.
    /// </summary>
    private System.DateTime createdUtc = DateTime.UtcNow;
    private DateTime? issueDate;
    private DateTime? expiryDate;
    private DateTime? supportExpiryDate;
    private Babel.Licensing.Licensee licensee;
    private string type;
    private int? licensedSeats;
    private string licenseKey;
    private ProductSettings edition;
    private ICollection<string> features;
    private ICollection<string> restrictions;
    private ICollection<KeyedNode> products;
    private ICollection<NameValueNode> addons;
    private LicenseEntryCollection components;

    public static License4 LoadFirst(string text)
    {
        if (text is null)
        {
            throw new ArgumentNullException("`text' is null");
        }

        LicenseFile2 serializer = new LicenseFile2();
        serializer.Write(text);
        // Only the first licence is taken. An empty sequence yields null, and a first item that is
        // not a License4 makes the cast throw InvalidCastException.
        IEnumerator<ILicense> enumerator = serializer.ToLicenses().GetEnumerator();
        return enumerator.MoveNext() ? (License4)enumerator.Current : null;
    }

    public string LicenseKey => licenseKey;
    
    public string DisplayName
    {
        get => displayName;
        set => displayName = value;
    }
    
    public string Type
    {
        get => type;
        set => type = value;
    }

    public int? LicensedSeats
    {
        get => licensedSeats;
        set => licensedSeats = value;
    }

    public DateTime CreatedUtc => createdUtc;
    
    public DateTime? IssueDate
    {
        get => issueDate;
        set => issueDate = value;
    }

    public DateTime? ExpiryDate3
    {
        get => expiryDate;
        set => expiryDate = value;
    }

    public DateTime? SupportExpiryDate
    {
        get => supportExpiryDate;
        set => supportExpiryDate = value;
    }

    public Licensee Licensee
    {
        get => licensee;
        set => licensee = value;
    }

    public ProductSettings Edition
    {
        get => edition;
        set => edition = value;
    }

    public ICollection<string> Features2 => features;

    public ICollection<string> Restrictions2 => restrictions;

    public ICollection<KeyedNode> Products => products;

    public ICollection<NameValueNode> Addons => addons;

    public ICollection<PackageBase> Components2 => components;

    /// <summary>
    /// Each flag is recomputed on every read, from whether components.Find returns an entry for the
    /// given name.
    /// </summary>
    public bool HasProductFeature => components.Find("@TRIAL") != null;

    public bool HasAddonFeature => components.Find("@FRAMEWORK") != null;

    // ILicense under the names that the licence store and builder use.
    string ILicense.Product { get => DisplayName; set => DisplayName = value; }
    /// <summary>
    /// LicenseVersion, ExpiryDate, LastValidatedDate and Restrictions are backed by LicensedSeats,
    /// ExpiryDate3, SupportExpiryDate and Edition, so setting a value under either name changes the
    /// same field.
    /// </summary>
    int? ILicense.LicenseVersion { get => LicensedSeats; set => LicensedSeats = value; }
    DateTime? ILicense.ExpiryDate { get => ExpiryDate3; set => ExpiryDate3 = value; }
    DateTime? ILicense.LastValidatedDate { get => SupportExpiryDate; set => SupportExpiryDate = value; }
    ProductSettings ILicense.Restrictions { get => Edition; set => Edition = value; }
    ICollection<string> ILicense.Features => Features2;
    ICollection<string> ILicense.Tags => Restrictions2;
    ICollection<KeyedNode> ILicense.Signatures => Products;
    ICollection<NameValueNode> ILicense.Components => Addons;
    ICollection<PackageBase> ILicense.Extensions => Components2;

    public License4()
    {
        licenseKey = string.Empty;
        Initialize();
    }

    internal License4(string key)
    {
        licenseKey = key;
        Initialize();
    }

    private void Initialize()
    {
        displayName = string.Empty;
        features = new List<string>();
        restrictions = new List<string>();
        products = new List<KeyedNode>();
        addons = new List<NameValueNode>();
        // The entry collection is given this licence when it is created.
        components = new LicenseEntryCollection(this);
    }

    ~License4()
    {
        ReleaseCore(false);
    }

    /// <summary>
    /// After Release the LicenseKey getter returns null. Suppressing finalization keeps the
    /// finalizer from clearing the key a second time.
    /// </summary>
    public void Release()
    {
        ReleaseCore(true);
        GC.SuppressFinalize(this);
    }

    private void ReleaseCore(bool disposing)
    {
        licenseKey = null;
    }
}
