using System;
using System.Collections.Generic;
using System.Linq;
using Babel.Licensing;

/// <summary>
/// One failed licence check within several: the source name, the member and the error.
/// </summary>
internal sealed class LicenseErrorInfo2
{
    public LicenseErrorInfo2(string name, Exception error)
    {
        Name = name;
        Error = error;
    }

    public string Name { get; }

    public Exception Error { get; }

    public string MemberName { get; set; }
}

/// <summary>
/// Several licences failed their checks; Errors holds each failure.
/// </summary>
internal sealed class AggregateLicenseException : LicenseException
{
    public AggregateLicenseException(List<LicenseErrorInfo2> errors)
        : base(LicenseStatus.MultipleLicenseValidationErrors, errors.Select(e => e.Error).FirstOrDefault())
    {
        Errors = errors;
    }

    public List<LicenseErrorInfo2> Errors { get; }
}

/// <summary>
/// The result of a feature check, with its reason text.
/// </summary>
internal sealed class FeatureToggle
{
    public string Reason { get; set; }
}
