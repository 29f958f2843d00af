/*
 * Reports a list of ProductDetail values with paging and completion data; each property only reads
 * or writes its field.
 */
using System.Collections.Generic;

#nullable enable

internal class LicenseListResult
{
    private bool isComplete;

    private int? pageSize;

    private string? message;

    /// <summary>
    /// Not initialized, so Products is null until assigned; the setter stores the caller's list
    /// instance.
    /// </summary>
    private List<ProductDetail> products;

    /// <summary>
    /// A plain int, unlike PageSize, so it starts at zero and an unset total reads the same as an
    /// empty one.
    /// </summary>
    private int totalCount;

    public bool IsComplete
    {
        get
        {
            return isComplete;
        }
        set
        {
            isComplete = value;
        }
    }
    public int? PageSize
    {
        get
        {
            return pageSize;
        }
        set
        {
            pageSize = value;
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
    public List<ProductDetail> Products
    {
        get
        {
            return products;
        }
        set
        {
            products = value;
        }
    }
    public int TotalCount
    {
        get
        {
            return totalCount;
        }
        set
        {
            totalCount = value;
        }
    }
}
