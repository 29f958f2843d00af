/*
 * Error reply that groups ErrorDetail entries; IsSuccess starts false.
 */
using System.Collections.Generic;

class ErrorResponse
{
    public bool IsSuccess { get; set; } = false;

    public int? ErrorCode { get; set; }

    public string Message { get; set; }

    /// <summary>
    /// Has no initializer, so it is null until assigned.
    /// </summary>
    public List<ErrorDetail> Errors { get; set; }

    public int? RetryAfter { get; set; }
}
