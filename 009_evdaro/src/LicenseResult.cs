/*
 * Holds either license data built from a LicenseStatus4 or an exception; the exception constructor
 * leaves every other property at its default.
 */
using System;

internal class LicenseResult
{
    public string LicenseToken { get; internal set; }

    public string ClientId { get; internal set; }

    public Exception Error { get; }

    public bool HasError => Error != null;

    public TimeSpan ValidFor { get; }

    public DateTime ExpiresAt { get; }

    public int Tier { get; }

    public int Quota { get; }

    public LicenseResult(LicenseStatus4 status)
    {
        // Tier comes from MaxDevices and Quota from GraceDays.
        Tier = status.MaxDevices;
        Quota = status.GraceDays;
        ExpiresAt = status.StartTime.ToDateTime();
        ValidFor = status.Lifetime.ToTimeSpan();
    }

    public LicenseResult(Exception error)
    {
        Error = error;
    }
}
