/*
 * Describes a record by title, description and label, with nullable rank, total and timestamps.
 */
using System;

class RecordInfo
{
    public string Title { get; set; }

    public string Description { get; set; }

    public string Label { get; set; }

    public int? Rank { get; set; }

    public int? Total { get; set; }

    public DateTime? Created { get; set; }

    public DateTime? Modified { get; set; }
}
