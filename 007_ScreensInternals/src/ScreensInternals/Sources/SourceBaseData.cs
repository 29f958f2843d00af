/*
 * Holds the outcome of one source read: success flag, error details, raw and converted value,
 * update time and duration.
 */
using evdaro.Extensions;
using evdaro.Wpf;

namespace ScreensInternals.Sources;

public abstract class SourceBaseData
{
    public bool IsSuccess { get; set; }
    public Exception Exception { get; set; }
    public string ErrorText { get; set; }
    public string ValueText { get; set; }
    public DateTime UpdatedAt { get; set; } = default;
    public object Value { get; set; }
    public TimeSpan Duration { get; set; }

    /// <summary>
    /// Error text wins whenever it is non-empty.
    /// </summary>
    public string StatusText => ErrorText.IsNotNullOrEmpty() ? ErrorText : ValueText;

    /// <summary>
    /// Value and ValueText are left as they were.
    /// </summary>
    internal void SetError(Exception exception, string text)
    {
        IsSuccess = false;
        Exception = exception;
        ErrorText = text;
    }
}
