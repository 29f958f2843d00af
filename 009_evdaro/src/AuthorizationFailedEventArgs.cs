/*
 * Carries the request package and the exception from a failed authorization to event handlers;
 * both are fixed at construction and exposed read-only.
 */
using System;

internal class AuthorizationFailedEventArgs : EventArgs
{
    private readonly PackageInfo request_;
    private readonly Exception error_;

    public PackageInfo Request
    {
        get { return (request_); }
    }

    public Exception Error
    {
        get { return (error_); }
    }

    public AuthorizationFailedEventArgs(PackageInfo request, Exception error)
    {
        request_ = request;
        error_ = error;
    }
}
