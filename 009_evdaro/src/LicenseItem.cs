/*
 * Describes one item as nine independent values, including sizes, an optional ProductDetail and a
 * LicenseRecord; the properties pass values straight to their fields.
 */
#nullable enable

internal class LicenseItem
{
    /// <summary>
    /// Nullable numbers read null until set, which keeps them distinct from zero.
    /// </summary>
    private int? itemId;

    private int? quantity;

    private int? sequence;

    /// <summary>
    /// Width, Length and Height are stored separately; no unit or combined measure is derived here.
    /// </summary>
    private double? width;

    private double? length;

    private double? height;

    private string? label;

    /// <summary>
    /// Holds a reference only; since ProductDetail keeps a list of LicenseItem, an item and a
    /// detail can refer to each other.
    /// </summary>
    private ProductDetail? detail;

    /// <summary>
    /// Unassigned, so Component is null on a new instance despite its non-nullable type.
    /// </summary>
    private LicenseRecord component;

    public int? ItemId
    {
        get
        {
            return itemId;
        }
        set
        {
            itemId = value;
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
    public int? Sequence
    {
        get
        {
            return sequence;
        }
        set
        {
            sequence = value;
        }
    }
    public double? Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }
    public double? Length
    {
        get
        {
            return length;
        }
        set
        {
            length = value;
        }
    }
    public double? Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }
    public string? Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }
    public ProductDetail? Detail
    {
        get
        {
            return detail;
        }
        set
        {
            detail = value;
        }
    }
    public LicenseRecord Component
    {
        get
        {
            return component;
        }
        set
        {
            component = value;
        }
    }
}
