/*
 * Describes a product with identity, pricing, release and vendor data plus a list of component
 * items; all fifteen properties pass straight through to their fields, so nothing is validated or
 * derived.
 */
using System;
using System.Collections.Generic;

#nullable enable

internal class ProductDetail
{
    private int? productId;

    /// <summary>
    /// ProductCode, Version and Publisher are non-nullable but unassigned, so each reads null on a
    /// new instance until set.
    /// </summary>
    private string productCode;

    private string? name;

    private string version;

    private string publisher;

    private string? description;

    /// <summary>
    /// Nullable DateTime, so null means no release date was set; no time zone is applied here.
    /// </summary>
    private DateTime? releaseDate;

    /// <summary>
    /// The setter stores the array reference itself, so later writes to that array by a caller
    /// change what Signature returns.
    /// </summary>
    private byte[]? signature;

    /// <summary>
    /// Price and Discount are kept apart; no net price is computed here, and Currency drives no
    /// conversion.
    /// </summary>
    private double? price;

    private double? discount;

    private string? currency;

    /// <summary>
    /// Nullable, so null means unset; zero or negative quantities are stored as given.
    /// </summary>
    private int? quantity;

    private string? region;

    private Vendor? vendor;

    /// <summary>
    /// Not initialized, so Components is null until set; each LicenseItem may point back to a
    /// ProductDetail, so object graphs can form cycles.
    /// </summary>
    private List<LicenseItem> components;

    public int? ProductId
    {
        get
        {
            return productId;
        }
        set
        {
            productId = value;
        }
    }
    public string ProductCode
    {
        get
        {
            return productCode;
        }
        set
        {
            productCode = value;
        }
    }
    public string? Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }
    public string Version
    {
        get
        {
            return version;
        }
        set
        {
            version = value;
        }
    }
    public string Publisher
    {
        get
        {
            return publisher;
        }
        set
        {
            publisher = value;
        }
    }
    public string? Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }
    public DateTime? ReleaseDate
    {
        get
        {
            return releaseDate;
        }
        set
        {
            releaseDate = value;
        }
    }
    public byte[]? Signature
    {
        get
        {
            return signature;
        }
        set
        {
            signature = value;
        }
    }
    public double? Price
    {
        get
        {
            return price;
        }
        set
        {
            price = value;
        }
    }
    public double? Discount
    {
        get
        {
            return discount;
        }
        set
        {
            discount = value;
        }
    }
    public string? Currency
    {
        get
        {
            return currency;
        }
        set
        {
            currency = value;
        }
    }
    public int? Quantity
    {
        get
        {
            return quantity;
        }
        set
        {
            quantity = value;
        }
    }
    public string? Region
    {
        get
        {
            return region;
        }
        set
        {
            region = value;
        }
    }
    public Vendor? Vendor
    {
        get
        {
            return vendor;
        }
        set
        {
            vendor = value;
        }
    }
    public List<LicenseItem> Components
    {
        get
        {
            return components;
        }
        set
        {
            components = value;
        }
    }
}
