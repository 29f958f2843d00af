using System;

/// <summary>
/// The event arguments of LicensingClient: the user key the event is about and what came with it.
/// </summary>
internal class UserKeyEventArgs : EventArgs
{
    public UserKeyEventArgs(string userKey)
    {
        UserKey = userKey;
    }

    public string UserKey { get; }
}

/// <summary>
/// A licence check result was received.
/// </summary>
internal sealed class ActivateEventArgs : EventArgs
{
    public ActivateEventArgs(LicenseResult result)
    {
        Result = result;
    }

    public LicenseResult Result { get; }
}

/// <summary>
/// A licence was issued for the user key.
/// </summary>
internal sealed class LicenseResultArgs : UserKeyEventArgs
{
    public LicenseResultArgs(string userKey, LicenseActivation result) : base(userKey)
    {
        Result = result;
    }

    public LicenseActivation Result { get; }
}

/// <summary>
/// A licence was renewed for the user key.
/// </summary>
internal sealed class LicenseEventArgs : UserKeyEventArgs
{
    public LicenseEventArgs(string userKey, LicenseRecord3 record) : base(userKey)
    {
        Record = record;
    }

    public LicenseRecord3 Record { get; }
}

/// <summary>
/// The licence was updated for the user key by an activation.
/// </summary>
internal sealed class RequestEventArgs : UserKeyEventArgs
{
    public RequestEventArgs(string userKey, ActivateResponse request) : base(userKey)
    {
        Request = request;
    }

    public ActivateResponse Request { get; }
}

/// <summary>
/// The licence of the user key was released.
/// </summary>
internal sealed class ResponseEventArgs : UserKeyEventArgs
{
    public ResponseEventArgs(string userKey, DeactivateResponse response) : base(userKey)
    {
        Response = response;
    }

    public DeactivateResponse Response { get; }
}

/// <summary>
/// The status of the user key's licence changed.
/// </summary>
internal sealed class LicenseCreatedArgs : UserKeyEventArgs
{
    public LicenseCreatedArgs(string userKey, LicenseAudit record, ILicense license) : base(userKey)
    {
        Record = record;
        License = license;
    }

    public LicenseAudit Record { get; }

    public ILicense License { get; }
}

/// <summary>
/// A step for the user key failed with Error.
/// </summary>
internal class UserKeyErrorEventArgs : UserKeyEventArgs
{
    public UserKeyErrorEventArgs(string userKey, Exception error) : base(userKey)
    {
        Error = error;
    }

    public Exception Error { get; }
}

/// <summary>
/// Loading the licence failed.
/// </summary>
internal sealed class LicenseFailure : UserKeyErrorEventArgs
{
    public LicenseFailure(string userKey, Exception error) : base(userKey, error)
    {
    }
}

/// <summary>
/// Renewing the licence failed.
/// </summary>
internal sealed class LicenseErrorInfo : UserKeyErrorEventArgs
{
    public LicenseErrorInfo(string userKey, Exception error) : base(userKey, error)
    {
    }
}

/// <summary>
/// Releasing the licence failed.
/// </summary>
internal sealed class ExceptionEventArgs : UserKeyErrorEventArgs
{
    public ExceptionEventArgs(string userKey, Exception error) : base(userKey, error)
    {
    }
}

/// <summary>
/// Checking the licence status failed.
/// </summary>
internal sealed class LicenseErrorArgs : UserKeyErrorEventArgs
{
    public LicenseErrorArgs(string userKey, Exception error) : base(userKey, error)
    {
    }
}

/// <summary>
/// A call to the licence server failed. A handler may set Message to a licence key to go on with
/// instead; left blank, the failure stands.
/// </summary>
internal sealed class FailureEventArgs : UserKeyErrorEventArgs
{
    public FailureEventArgs(string userKey, Exception error) : base(userKey, error)
    {
    }

    public string Message { get; set; }
}
