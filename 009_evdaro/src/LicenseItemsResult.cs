/*
 * Reports a set of license items with an availability flag, an optional count, an expiry in days
 * and a message, each behind a plain field accessor.
 */
using System.Collections.Generic;

#nullable enable

internal class LicenseItemsResult
{
    /// <summary>
    /// Defaults to false until a caller sets it.
    /// </summary>
    private bool isAvailable;

    private int? itemCount;

    private string? message;

    /// <summary>
    /// Left unassigned, so Items is null until set; ItemCount is stored separately and may differ
    /// from the list length.
    /// </summary>
    private List<LicenseItem> items;

    private int? expiresInDays;

    public bool IsAvailable
    {
        get
        {
            return isAvailable;
        }
        set
        {
            isAvailable = value;
        }
    }
    public int? ItemCount
    {
        get
        {
            return itemCount;
        }
        set
        {
            itemCount = value;
        }
    }
    public string? Message
    {
        get
        {
            return message;
        }
        set
        {
            message = value;
        }
    }
    public List<LicenseItem> Items
    {
        get
        {
            return items;
        }
        set
        {
            items = value;
        }
    }
    public int? ExpiresInDays
    {
        get
        {
            return expiresInDays;
        }
        set
        {
            expiresInDays = value;
        }
    }
}
