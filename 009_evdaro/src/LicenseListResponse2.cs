/*
 * Page of LicenseRecord entries; Success starts false, Page starts at zero, and Licenses stays
 * null until assigned.
 */
using System.Collections.Generic;

class LicenseListResponse2
{
    public bool Success { get; set; } = false;

    public int? Total { get; set; }

    public string Message { get; set; }

    public List<LicenseRecord> Licenses { get; set; }

    public int Page { get; set; }
}
