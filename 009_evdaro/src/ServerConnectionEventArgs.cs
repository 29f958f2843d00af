/*
 * Event argument types for the licensing events. ValidatingEventArgs carries the request and a
 * Cancel flag. IClientContext reads that flag after its Validating handlers run, and when it is
 * true the load stops.
 */
using System;

internal class ValidatingEventArgs : EventArgs
{
    private readonly PackageInfo request;
    private bool cancel;
    
    public PackageInfo Request => request;

    public bool Cancel { get => cancel; set => cancel = value; }

    public ValidatingEventArgs(PackageInfo request)
    {
        this.request = request;
    }
}

/// <summary>
/// The message is stored as a plain object, so receivers cast it to the type they expect.
/// </summary>
internal class MessageEventArgs : EventArgs
{
    private readonly object message;

    public object Message => message;

    public MessageEventArgs(object message)
    {
        if (message == null)
        {
            throw new ArgumentNullException(nameof(message));
        }
        this.message = message;
    }
}

/// <summary>
/// The exception is required, but the user key and license token may be null.
/// </summary>
internal class LicenseFailedEventArgs : EventArgs
{
    private readonly Exception connectionException;
    private readonly string userKey;
    private readonly string licenseToken;

    public Exception Error => connectionException;

    public string UserKey => userKey;

    public string LicenseToken => licenseToken;

    public LicenseFailedEventArgs(string userKey, string licenseToken, Exception exception)
    {
        if (exception == null)
        {
            throw new ArgumentNullException(nameof(exception));
        }

        this.userKey = userKey;
        this.licenseToken = licenseToken;
        this.connectionException = exception;
    }
}
