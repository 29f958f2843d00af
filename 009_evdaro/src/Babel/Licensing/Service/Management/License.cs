/*
 * A mutable property bag with only auto-implemented properties and no logic, so any checks or
 * defaults come from the code that fills or reads it. Every value-typed member is nullable, so an
 * unset value stays null instead of becoming zero, false or DateTime.MinValue. The nested objects
 * and lists hold other types from the program and are never created here.
 */
using System;
using System.Collections.Generic;

namespace Babel.Licensing.Service.Management
{
    class License
    {
        public int? TrialDays { get; set; }
        public string LicenseId { get; set; }
        public string LicenseType { get; set; }
        public SignatureFormat? Status { get; set; }
        public string ProductCode { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? RenewalDate { get; set; }
        public DateTime? LastCheckedAt { get; set; }
        public bool? IsTrial { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// LicenseKey is an array, so the getter hands out the same array object and changes
        /// through it show in this License.
        /// </summary>
        public byte[] LicenseKey { get; set; }
        public int? MaxActivations { get; set; }
        public string UserKey { get; set; }
        public LicenseFormat? BillingPeriod { get; set; }
        public string LicenseeName { get; set; }
        public string LicenseeCompany { get; set; }
        public string LicenseeEmail { get; set; }
        public string LicenseeAddress { get; set; }
        public string LicenseeCountry { get; set; }
        public int? MaxUsers { get; set; }
        public int? MaxDevices { get; set; }
        public int? MaxVersion { get; set; }
        public int? GracePeriodDays { get; set; }
        public ConnectionSettings Entitlement { get; set; }
        public LicenseRecord Subscription { get; set; }
        public AccountDetails Terms { get; set; }
        public LicenseDetails Details { get; set; }
        public Licensee Licensee { get; set; }
        /// <summary>
        /// None of the lists have an initialiser, so each one is null until assigned and must be
        /// checked before enumerating.
        /// </summary>
        public List<string> Tags { get; set; }
        public List<ProductSummary> Products { get; set; }
        public List<ConfigEntry> Activations { get; set; }
        public List<SignedLicenseFile> Devices { get; set; }
        public List<LicenseDocument> Notes { get; set; }
    }
}
