/*
 * Holds a date range and a span; each of the three may be left null.
 */
using System;

class DateWindow
{
    public DateTime? From { get; set; }

    public DateTime? To { get; set; }

    public int? Span { get; set; }
}
