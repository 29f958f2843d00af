/*
 * Validity result carrying optional error and status codes, a message and a list of License
 * objects.
 */
using System.Collections.Generic;
using Babel.Licensing.Service.Management;

internal class LicenseStatus2
{
    public bool IsValid { get; set; }
    public int? ErrorCode { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// Starts as an empty list, so it can be enumerated or added to without a null check unless
    /// null is assigned later.
    /// </summary>
    public List<License> Licenses { get; set; } = new List<License>();
    public int? StatusCode { get; set; }
}
