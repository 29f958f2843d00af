using Babel.Licensing;

/// <summary>
/// A failed licence check; Status says why. A plain message or a type gives InternalError, never
/// Valid.
/// </summary>
internal class LicenseException : System.ComponentModel.LicenseException
{
    public LicenseStatus Status { get; }

    public LicenseException(LicenseStatus status, System.Exception inner = null)
        : base(null, null, status.ToString(), inner)
    {
        Status = status;
    }

    public LicenseException(string message, System.Exception inner = null)
        : base(null, null, message, inner)
    {
    }

    public LicenseException(System.Type type, object instance = null, string message = null, System.Exception inner = null)
        : base(type, instance, message, inner)
    {
    }
}
