/*
 * Builds one text from an exception and its whole inner-exception chain.
 */
namespace evdaro.Extensions;

public static class ExceptionExtensions
{
    public static string ToFormattedString(this Exception ex)
    {
        // Each level writes its message, a divider and its stack trace, then adds a blank line
        // before its inner exception through recursion.
        string message = ex.Message + " =====================\n" + ex.StackTrace;
        if (ex.InnerException != null)
        {
            message += "\n\n";
            message += ex.InnerException.ToFormattedString();
        }
        return message;
    }
}
