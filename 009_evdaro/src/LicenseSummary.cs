/*
 * Result of a license check: validity, plan, owner and tier text, an expiry date, and many
 * nullable counters for devices, tokens and license totals. IsValid starts false, so a new
 * instance reads as invalid until set.
 */
using System;

class LicenseSummary
{
    public bool IsValid { get; set; } = false;

    public int? ProductId { get; set; }

    public string Message { get; set; }

    public string Plan { get; set; }

    public int? Seats { get; set; }

    public string Region { get; set; }

    public string License { get; set; }

    public string Tier { get; set; }

    public DateTime? ExpiresAt { get; set; }

    public string Owner { get; set; }

    public int? MaxDevices { get; set; }

    /// <summary>
    /// Nothing here ties UsedDevices to MaxDevices or the totals to each other; callers must keep
    /// them consistent.
    /// </summary>
    public int? UsedDevices { get; set; }

    public int? ActivationTokens { get; set; }

    public int? Quota { get; set; }

    public int? Reserved { get; set; }

    public int? TotalLicenses { get; set; }

    public int? RevokedLicenses { get; set; }

    public int? TracedLicenses { get; set; }

    public int? ActivationLicenses { get; set; }

    public int? Grace { get; set; }

    public int? FileLicenses { get; set; }
}
