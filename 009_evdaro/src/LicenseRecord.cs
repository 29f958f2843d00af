/*
 * Flat record of one license: identifiers, contact and product text, an amount, dates, a signature
 * and a seat count. Every value-type member is nullable, so each stays null until set.
 */
using System;

class LicenseRecord
{
    public int? Key { get; set; }

    public string Code { get; set; }

    public string Email { get; set; }

    public string Company { get; set; }

    public string Product { get; set; }

    public double? Amount { get; set; }

    public string Notes { get; set; }

    public DateTime? IssuedAt { get; set; }

    public DateTime? UpdatedAt { get; set; }

    public string Sku { get; set; }

    public string Edition { get; set; }

    public string Channel { get; set; }

    public string Region { get; set; }

    public DateTime? ExpiresOn { get; set; }

    public string Signature { get; set; }

    public int? Seats { get; set; }

    /// <summary>
    /// Typed as AccountDetails, not as a string or number.
    /// </summary>
    public AccountDetails Status { get; set; }

    public int? Revision { get; set; }
}
