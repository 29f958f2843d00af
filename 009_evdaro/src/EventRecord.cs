/*
 * One named event with a time and a sequence number; neither is nullable, so unset they read as
 * default values.
 */
using System;

class EventRecord
{
    public DateTime Time { get; set; }

    public string Name { get; set; }

    public int Sequence { get; set; }
}
