/*
 * Describes a license as six independent values; every property returns or replaces its field with
 * no validation.
 */
#nullable enable

internal class LicenseInfo2
{
    /// <summary>
    /// The string fields are non-nullable but unassigned, so each reads null on a new instance
    /// until set.
    /// </summary>
    private string productCode;

    private string productName;

    private string licenseKey;

    /// <summary>
    /// MaxUsers and ValidDays are nullable, so null can mean unset; zero or negative values are
    /// kept as given.
    /// </summary>
    private int? maxUsers;

    private int? validDays;

    private string edition;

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
    public string ProductName
    {
        get
        {
            return productName;
        }
        set
        {
            productName = value;
        }
    }
    public string LicenseKey
    {
        get
        {
            return licenseKey;
        }
        set
        {
            licenseKey = value;
        }
    }
    public int? MaxUsers
    {
        get
        {
            return maxUsers;
        }
        set
        {
            maxUsers = value;
        }
    }
    public int? ValidDays
    {
        get
        {
            return validDays;
        }
        set
        {
            validDays = value;
        }
    }
    public string Edition
    {
        get
        {
            return edition;
        }
        set
        {
            edition = value;
        }
    }
}
