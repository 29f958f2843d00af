internal partial class LicenseKeyBase : akl
{
    public aln Owner
    {
        get { return kxb; }
    }

    /// <summary>
    /// An identical reference returns true at once; otherwise obj must be a LicenseKeyBase or a
    /// subclass, so null or any other type gives false before IsEqualTo runs.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == (object)this)
        {
            return true;
        }
        LicenseKeyBase other = obj as LicenseKeyBase;
        if (other == null)
        {
            return false;
        }
        return IsEqualTo(other);
    }

    protected bool IsEqualTo(LicenseKeyBase other)
    {
        // object.Equals treats two null owners as equal, and kuw then compares whatever the base
        // type holds.
        return object.Equals(kxb, other.kxb) && kuw(other);
    }

    public override int GetHashCode()
    {
        // Starts from the base hash and XORs in the owner's hash only when an owner is set, so a
        // null owner leaves the base hash unchanged.
        int hash = base.GetHashCode();
        if (kxb != null)
        {
            hash ^= kxb.GetHashCode();
        }
        return hash;
    }
}

internal sealed partial class LicenseKeyWithCode : LicenseKeyBase
{
    public BigInteger Code
    {
        get { return kxl; }
    }

    /// <summary>
    /// A LicenseKeyWithSeries never equals a LicenseKeyWithCode here, because the as cast fails and
    /// false is returned.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == (object)this)
        {
            return true;
        }
        LicenseKeyWithCode other = obj as LicenseKeyWithCode;
        if (other == null)
        {
            return false;
        }
        return IsEqualTo(other);
    }

    private bool IsEqualTo(LicenseKeyWithCode other)
    {
        // The codes must match before the base owner check runs.
        return kxl.Equals(other.kxl) && base.IsEqualTo(other);
    }

    public override int GetHashCode()
    {
        return kxl.GetHashCode() ^ base.GetHashCode();
    }
}

internal sealed partial class LicenseKeyWithSeries : LicenseKeyBase
{
    public BigInteger Series
    {
        get { return kxo; }
    }

    public override bool Equals(object obj)
    {
        if (obj == (object)this)
        {
            return true;
        }
        LicenseKeyWithSeries other = obj as LicenseKeyWithSeries;
        if (other == null)
        {
            return false;
        }
        return IsEqualTo(other);
    }

    private bool IsEqualTo(LicenseKeyWithSeries other)
    {
        // Same pattern as the code key, with the series value compared first.
        return kxo.Equals(other.kxo) && base.IsEqualTo(other);
    }

    public override int GetHashCode()
    {
        return kxo.GetHashCode() ^ base.GetHashCode();
    }
}
