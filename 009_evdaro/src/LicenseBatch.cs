/*
 * Describes one batch of license entries with a completion flag and an optional size, number and
 * message; the properties are plain field accessors.
 */
using System.Collections.Generic;

#nullable enable

internal class LicenseBatch
{
    private bool isBatchComplete;

    /// <summary>
    /// Nothing ties BatchSize to the count of Entries, since each is set separately.
    /// </summary>
    private int? batchSize;

    private string? message;

    /// <summary>
    /// Not initialized, so Entries reads null until assigned; the setter keeps the caller's list,
    /// not a copy.
    /// </summary>
    private List<LicenseEntry> entries;

    private int? batchNumber;

    public bool IsBatchComplete
    {
        get
        {
            return isBatchComplete;
        }
        set
        {
            isBatchComplete = value;
        }
    }
    public int? BatchSize
    {
        get
        {
            return batchSize;
        }
        set
        {
            batchSize = value;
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
    public List<LicenseEntry> Entries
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
    public int? BatchNumber
    {
        get
        {
            return batchNumber;
        }
        set
        {
            batchNumber = value;
        }
    }
}
