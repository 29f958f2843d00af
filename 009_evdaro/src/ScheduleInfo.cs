/*
 * Schedule entry with priority, slot and date range; IsActive can be true, false or null.
 */
using System;

class ScheduleInfo
{
    public int? Priority { get; set; }

    public string Slot { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    public bool? IsActive { get; set; }
}
