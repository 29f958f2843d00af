/*
 * Response envelope with a success flag, a message, an optional result code and total, and a list
 * of ProfileRecord entries.
 */
using System.Collections.Generic;

internal class LicenseResponse
{
    public bool Success { get; set; }
    public int? ResultCode { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// Not initialized, so it is null until assigned.
    /// </summary>
    public List<ProfileRecord> Entries { get; set; }
    public int? Total { get; set; }
}
