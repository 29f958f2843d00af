/*
 * Search result holding a success flag, an optional error code and message, and a license list.
 */
using System.Collections.Generic;
using Babel.Licensing.Service.Management;

class LicenseSearchResult
{
    public bool IsSuccess { get; set; }
    public int? ErrorCode { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// Starts as an empty list, so reading code can enumerate it without a null check unless
    /// someone assigns null.
    /// </summary>
    public List<License> Licenses { get; set; } = new List<License>();
    public int? TotalCount { get; set; }
}
