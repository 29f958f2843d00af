/*
 * Carries an activation outcome as mutable fields: every property reads and writes its own field
 * without checks, so members can be set in any order.
 */
using System.Collections.Generic;

#nullable enable

internal class ActivationResult3
{
    private bool isActivated;

    private int? activationCode;

    private string? message;

    /// <summary>
    /// Begins as an empty list, so a new instance has non-null Entries; the setter stores the given
    /// list itself, not a copy.
    /// </summary>
    private List<LicenseItem> entries = new List<LicenseItem>();

    private int? revision;

    public bool IsActivated
    {
        get
        {
            return isActivated;
        }
        set
        {
            isActivated = value;
        }
    }
    public int? ActivationCode
    {
        get
        {
            return activationCode;
        }
        set
        {
            activationCode = value;
        }
    }
    public string? Message
    {
        get
        {
            return message;
        }
        set
        {
            message = value;
        }
    }
    public List<LicenseItem> Entries
    {
        get
        {
            return entries;
        }
        set
        {
            entries = value;
        }
    }
    public int? Revision
    {
        get
        {
            return revision;
        }
        set
        {
            revision = value;
        }
    }
}
