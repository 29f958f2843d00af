/*
 * Holds a subset of the members of License under the same names, with no logic. Each value type is
 * nullable, so an unset value stays null.
 */
using System.Collections.Generic;

class LicenseDetails
{
    /// <summary>
    /// LicenseId is int? here but string in License, so copying an id between the two types needs a
    /// conversion.
    /// </summary>
    public int? LicenseId { get; set; }
    public string Name { get; set; }
    public string LicenseeKey { get; set; }
    public string LicenseType { get; set; }
    public SignatureFormat? Status { get; set; }
    public LicenseFormat? BillingPeriod { get; set; }
    public string ProductCode { get; set; }
    public bool? IssueDate { get; set; }
    public int? TrialDays { get; set; }
    public int? MaxActivations { get; set; }
    public bool? IsTrial { get; set; }
    public string UserKey { get; set; }
    public string LicenseeName { get; set; }
    public byte[] LicenseKey { get; set; }
    public int? MaxUsers { get; set; }
    public int? MaxDevices { get; set; }
    public int? MaxVersion { get; set; }
    public ConnectionSettings Entitlement { get; set; }
    /// <summary>
    /// The lists have no initialiser and start as null.
    /// </summary>
    public List<string> Tags { get; set; }
    public List<ProductSummary> Products { get; set; }
    public List<ConfigEntry> Activations { get; set; }
    public List<SignedLicenseFile> Devices { get; set; }
    public List<LicenseDocument> Notes { get; set; }
}
