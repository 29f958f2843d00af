/*
 * A mutable holder for one license entry: a name, an optional expiry, a key, a signature and a
 * trial flag, with no checks in any setter.
 */
using System;

class LicenseRecord2
{
    string name;
    /// <summary>
    /// The setter stores null as given; nothing here interprets a missing expiry.
    /// </summary>
    DateTime? expiryDate;
    string key;
    string signature;
    bool isTrial;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public DateTime? ExpiryDate
    {
        get { return expiryDate; }
        set { expiryDate = value; }
    }

    public string Key
    {
        get { return key; }
        set { key = value; }
    }

    public string Signature
    {
        get { return signature; }
        set { signature = value; }
    }

    public bool IsTrial
    {
        get { return isTrial; }
        set { isTrial = value; }
    }
}
