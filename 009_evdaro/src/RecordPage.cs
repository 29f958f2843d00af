/*
 * Page of EventRecord items with a cursor, a page number and a page size.
 */
using System.Collections.Generic;

class RecordPage
{
    public bool HasMore { get; set; } = false;

    public int? PageNumber { get; set; }

    public string Message { get; set; }

    /// <summary>
    /// Starts as an empty list rather than null, unlike the other lists.
    /// </summary>
    public List<EventRecord> Items { get; set; } = new List<EventRecord>();

    public string Cursor { get; set; }

    public int? PageSize { get; set; }
}
