/*
 * Builds a read-only summary from a License5, copying identifiers, plan, seat figures and dates;
 * only ClientId can change afterward, through its internal setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class LicenseSummary2
{
    private readonly string licenseId;

    private readonly DateTime? issueDate;

    private readonly DateTime? expiryDate;

    private readonly DateTime? renewalDate;

    private readonly LicenseFormat plan;

    private readonly int seatCount;

    private readonly int maxSeats;

    private readonly bool isOffline;

    private readonly IEnumerable<LicenseRecord4> licenseTokens;

    private string clientId;

    public string ClientId
    {
        get => clientId;
        internal set => clientId = value;
    }

    public string LicenseId => licenseId;

    public DateTime? IssueDate => issueDate;

    public DateTime? ExpiryDate => expiryDate;

    public DateTime? RenewalDate => renewalDate;

    public LicenseFormat Plan => plan;

    public int SeatCount => seatCount;

    public int MaxSeats => maxSeats;

    public bool IsOffline => isOffline;

    public IEnumerable<LicenseRecord4> LicenseTokens => licenseTokens;

    public LicenseSummary2(License5 license)
    {
        licenseId = license.LicenseId;
        plan = license.Kind;
        // SeatCount comes from Level and MaxSeats from the source's SeatCount, so the two names do
        // not line up one to one.
        seatCount = license.Level;
        maxSeats = license.SeatCount;
        // IsOffline mirrors the source's IsTrial flag.
        isOffline = license.IsTrial;
        // ToList materializes the tokens once, so later enumeration does not re-run a deferred
        // query on the source.
        licenseTokens = license.LicenseTokens.ToList();
        renewalDate = license.NotBefore?.ToDateTime();
        issueDate = license.IssuedAt?.ToDateTime();
        expiryDate = license.ExpiresAt?.ToDateTime();
    }
}
