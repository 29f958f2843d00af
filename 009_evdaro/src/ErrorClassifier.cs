/*
 * Sorts exceptions into retry categories, transient faults or throttling, judged mostly by the
 * status carried on a CodecException.
 */
using System;
using System.Threading.Tasks;

internal static class ErrorClassifier
{
    public static bool IsTransient(Exception ex)
    {
        if (ex is CodecException codecException)
        {
            // Only these two statuses count as transient; any other codec status returns false.
            return codecException.Detail == WebStatusCode.ServiceUnavailable || codecException.Detail == WebStatusCode.Processing;
        }
        // A cancelled task counts only when it wraps a TimeoutException, so a plain cancellation
        // is not treated as transient.
        if (ex is TaskCanceledException && ex.InnerException is TimeoutException)
        {
            return true;
        }

        return false;
    }

    public static bool IsThrottled(Exception ex)
    {
        if (ex is CodecException codecException)
        {
            // The three listed statuses return true directly; otherwise only Unauthorized counts
            // as throttled.
            if (codecException.Detail != WebStatusCode.SslHandshakeFailed && codecException.Detail != WebStatusCode.RailgunError && codecException.Detail != WebStatusCode.SiteOverloaded)
            {
                return codecException.Detail == WebStatusCode.Unauthorized;
            }

            return true;
        }

        return false;
    }
}
