/*
 * Snapshot of a LicenseActivation's token, expiry, validity span and user and device limits; only
 * License stays writable, through an internal setter, and starts null.
 */
using System;

internal class LicenseTokenInfo
{
    private readonly string licenseToken;
    private readonly DateTime expiresAt;
    private readonly TimeSpan validFor;
    private readonly int maxUsers;
    private readonly int maxDevices;
    private ILicense license;

    public string LicenseToken => licenseToken;

    public DateTime ExpiresAt => expiresAt;

    public TimeSpan ValidFor => validFor;

    public int MaxUsers => maxUsers;

    public int MaxDevices => maxDevices;

    public ILicense License
    {
        get => license;
        internal set => license = value;
    }

    public LicenseTokenInfo(LicenseActivation machine)
    {
        licenseToken = machine.LicenseToken;
        // Expiry and span are converted without a null check, so ExpiresAt is never null here.
        expiresAt = machine.nhw.ToDateTime();
        validFor = machine.nhx.ToTimeSpan();
        maxUsers = machine.nhy;
        maxDevices = machine.nhz;
    }
}
