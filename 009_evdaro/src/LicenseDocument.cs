/*
 * Describes a license by id, name and notes, with an optional expiry date and a string-keyed
 * property map.
 */
using System;
using System.Collections.Generic;

internal class LicenseDocument
{
    public string Id { get; set; }
    public string Name { get; set; }
    public DateTime? ExpiresOn { get; set; }
    /// <summary>
    /// Starts null, so a dictionary must be assigned before entries can be added.
    /// </summary>
    public Dictionary<string, string> Properties { get; set; }
    public string Notes { get; set; }
}
