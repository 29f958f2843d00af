using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

/// <summary>
/// A licence entry that updaters (such as PackageWatcher) can watch; Notify passes its arguments
/// to each of them.
/// </summary>
internal abstract class LicenseNode : ILicenseObserver
{
    private readonly List<ILicenseUpdater> children = new List<ILicenseUpdater>();

    public IEnumerable<ILicenseUpdater> Children => children;

    public void Attach(ILicenseUpdater updater) => children.Add(updater);

    public void Detach(ILicenseUpdater updater) => children.Remove(updater);

    public void Notify(params object[] args)
    {
        foreach (ILicenseUpdater updater in children.ToArray())
        {
            updater.Update(this, args);
        }
    }
}

/// <summary>
/// A named licence feature (a module): optional title, group, key, payload and expiry.
/// </summary>
internal class KeyedNode : LicenseNode
{
    public KeyedNode(string name)
    {
        Name = name;
    }

    public KeyedNode(KeyedNode other) : this(other.Name)
    {
        Title = other.Title;
        Group = other.Group;
        Key = (byte[])other.Key?.Clone();
        Payload = (byte[])other.Payload?.Clone();
        ExpiresAt = other.ExpiresAt;
    }

    public string Name { get; set; }
    public string Title { get; set; }
    public string Group { get; set; }
    public byte[] Key { get; set; }
    public byte[] Payload { get; set; }
    public System.DateTime? ExpiresAt { get; set; }
}

/// <summary>
/// A named licence field (a setting) with its value and an optional tag.
/// </summary>
internal class NameValueNode : LicenseNode
{
    public NameValueNode(string name, string value = null)
    {
        Name = name;
        Value = value;
    }

    public NameValueNode(NameValueNode other) : this(other.Name, other.Value)
    {
        Tag = other.Tag;
    }

    public string Name { get; set; }
    public string Value { get; set; }
    public string Tag { get; set; }
}

/// <summary>
/// The product a licence is for; Name is the edition that XmlLicense compares with the product.
/// </summary>
internal class ProductSettings
{
    public ProductSettings()
    {
    }

    public ProductSettings(ProductSettings other)
    {
        ProductId = other.ProductId;
        Name = other.Name;
        ProductCompany = other.ProductCompany;
        ProductChannel = other.ProductChannel;
        ProductCategory = other.ProductCategory;
        ProductTag = other.ProductTag;
    }

    public string ProductId { get; set; }
    public string Name { get; set; }
    public string ProductCompany { get; set; }
    public string ProductChannel { get; set; }
    public string ProductCategory { get; set; }
    public string ProductTag { get; set; }
}

/// <summary>
/// The extension packages (restrictions) of a licence; each added package gets the owner as its
/// licence.
/// </summary>
internal class LicenseEntryCollection : Collection<PackageBase>
{
    private readonly ILicense owner;

    public LicenseEntryCollection(ILicense owner)
    {
        this.owner = owner;
    }

    public PackageBase Find(string name) => this.FirstOrDefault(p => p.Name == name);

    protected override void InsertItem(int index, PackageBase item)
    {
        item.License = owner;
        base.InsertItem(index, item);
    }

    protected override void SetItem(int index, PackageBase item)
    {
        item.License = owner;
        base.SetItem(index, item);
    }
}
