/// <summary>
/// The fields of the group keys: the group (kxb) of every key, the public value (kxl) and the
/// private value (kxo).
/// </summary>
internal partial class LicenseKeyBase
{
    private readonly aln kxb;

    protected LicenseKeyBase(bool isPrivate, aln owner) : base(isPrivate)
    {
        kxb = owner;
    }
}

internal sealed partial class LicenseKeyWithCode
{
    private readonly BigInteger kxl;

    public LicenseKeyWithCode(BigInteger code, aln owner) : base(false, owner)
    {
        kxl = code;
    }
}

internal sealed partial class LicenseKeyWithSeries
{
    private readonly BigInteger kxo;

    public LicenseKeyWithSeries(BigInteger series, aln owner) : base(true, owner)
    {
        kxo = series;
    }
}

/// <summary>
/// The parts of the machine that a fingerprint is made from.
/// </summary>
[System.Flags]
internal enum HardwareFlags
{
    None = 0,
    Cpu = 1,
    Ipv6 = 2,
    Hdd = 4,
    Mb = 8,
    Bios = 16,
    Os = 32
}
