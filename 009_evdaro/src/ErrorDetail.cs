/*
 * Describes one error entry with text fields; Code and Timestamp are nullable, so they stay null
 * unless assigned.
 */
using System;

class ErrorDetail
{
    public int? Code { get; set; }

    public string Message { get; set; }

    public string Detail { get; set; }

    public string Source { get; set; }

    public DateTime? Timestamp { get; set; }

    public string Reference { get; set; }

    public string Category { get; set; }
}
