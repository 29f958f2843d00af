/*
 * Captures session limits, token and expiry from a LicenseAudit at construction; License and
 * ClientId start unset and are filled later through their internal setters.
 */
using System;

internal class LicenseSession2
{
    private readonly string licenseToken;

    private readonly DateTime? expiresAt;

    private readonly int maxSeats;

    private readonly int maxDevices;

    private readonly LicenseFormat plan;

    private ILicense license;

    private string clientId;

    public string LicenseToken => licenseToken;

    public DateTime? ExpiresAt => expiresAt;

    public TimeSpan? TimeRemaining
    {
        get
        {
            DateTime? dateTime = ExpiresAt;
            DateTime utcNow = DateTime.UtcNow;
            if (!dateTime.HasValue)
            {
                return null;
            }

            // Subtracts UtcNow from the expiry; an expiry 30 minutes ahead yields 30 minutes, and
            // a passed expiry yields a negative span rather than zero.
            return dateTime.GetValueOrDefault() - utcNow;
        }
    }

    public int MaxSeats => maxSeats;

    public int MaxDevices => maxDevices;

    public LicenseFormat Plan => plan;

    public ILicense License
    {
        get => license;
        internal set => license = value;
    }

    public string ClientId
    {
        get => clientId;
        internal set => clientId = value;
    }

    public LicenseSession2(LicenseAudit test)
    {
        // maxDevices is taken from Level.
        maxDevices = test.Level;
        maxSeats = test.MaxUsers;
        licenseToken = test.LicenseToken;
        expiresAt = test.ExpiryTime?.ToDateTime();
        plan = test.License.nhn;
    }
}
