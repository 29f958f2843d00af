/*
 * Carries a numeric licence status code together with an optional member name, product name and
 * error, and turns them into LicenseException or LicenseErrorInfo2 objects. Factory methods map
 * package activation states and caught exceptions to codes. GetStatus maps codes to LicenseStatus
 * values, and any code it does not list, 0 and 1 among them, ends as InternalError. Only code 1
 * counts as success.
 */
using System;
using Babel.Licensing;

internal sealed class LicenseOutcome
{
    private int m_Code;
    private string m_SourceName;
    private string m_SourceType;
    private string m_MemberName;
    private Exception m_Error;

    public LicenseOutcome(int code)
    {
        m_Code = code;
    }

    public string SourceName { get => m_SourceName; set => m_SourceName = value; }

    public string SourceType { set => m_SourceType = value; }

    public string MemberName { get => m_MemberName; set => m_MemberName = value; }

    public Exception Error { get => m_Error; set => m_Error = value; }

    /// <summary>
    /// Code 7 reports the package's failure as an invalid restriction.
    /// </summary>
    public static LicenseOutcome FromException(PackageBase package, Exception error)
    {
        return new LicenseOutcome(7) { SourceType = package.Description, MemberName = package.Name, Error = error };
    }

    /// <summary>
    /// Valid returns StatusCodes.Code1 without package details. BadFormat becomes code 5
    /// (BadRestrictionFormat), Expired becomes 11 (RestrictionExpired) and Invalid becomes 7
    /// (InvalidRestriction); any other state throws ArgumentException.
    /// </summary>
    public static LicenseOutcome FromResult(PackageBase package, ActivationState state, Exception error = null)
    {
        if (state == ActivationState.Valid)
            return StatusCodes.Code1;
        LicenseOutcome outcome = null;
        switch (state)
        {
            case ActivationState.BadFormat:
                outcome = new LicenseOutcome(5);
                break;
            case ActivationState.Expired:
                outcome = new LicenseOutcome(11);
                break;
            case ActivationState.Invalid:
                outcome = new LicenseOutcome(7);
                break;
            default:
                throw new ArgumentException("Unexpected activation state.");
        }
        outcome.SourceType = package.Description;
        outcome.MemberName = package.Name;
        outcome.Error = error;
        return outcome;
    }

    public static LicenseOutcome FromError(Exception error)
    {
        // Code 0 is not listed in GetStatus, so this outcome reports InternalError with the error
        // attached.
        return new LicenseOutcome(0) { Error = error };
    }

    /// <summary>
    /// A null SourceName becomes empty. The exception is built with no inner, so the member-name
    /// message rules in ToException apply.
    /// </summary>
    public LicenseErrorInfo2 ToFault()
    {
        string name = SourceName ?? string.Empty;
        return new LicenseErrorInfo2(name, ToException(null)) { MemberName = MemberName };
    }

    internal bool IsSuccess()
    {
        return m_Code == 1;
    }

    // The binary licence reader wraps a failure under this name.
    public Exception crm(Exception inner) => ToException(inner);

    /// <summary>
    /// Order matters: a supplied inner exception wins outright. Next, an outcome with a member name
    /// gets a restriction message with that name in lowercase, so code 11 with member "Trial" reads
    /// "Restriction 'trial' has expired.". An invalid restriction uses Error's message when one is
    /// present. Otherwise any stored Error is wrapped with the status, and failing that the status
    /// stands alone.
    /// </summary>
    public Exception ToException(Exception inner = null)
    {
        if (inner != null)
            return new LicenseException(GetStatus(), inner);
        LicenseStatus status = GetStatus();
        if (!string.IsNullOrEmpty(MemberName))
        {
            if (status == LicenseStatus.InvalidRestriction)
            {
                if (Error != null)
                    return new LicenseException(Error.Message);
                return new LicenseException(string.Format("Restriction '{0}' is not valid.", MemberName.ToLowerInvariant()));
            }
            if (status == LicenseStatus.RestrictionExpired)
                return new LicenseException(string.Format("Restriction '{0}' has expired.", MemberName.ToLowerInvariant()));
        }
        if (Error != null)
            return new LicenseException(GetStatus(), Error);
        return new LicenseException(status, inner);
    }

    /// <summary>
    /// Each code from 2 to 13 maps to one status, with 12 listed before 10.
    /// </summary>
    private LicenseStatus GetStatus()
    {
        switch (m_Code)
        {
            case 2:
                return LicenseStatus.AssemblyNotLicensed;
            case 3:
                return LicenseStatus.AssemblyNotSigned;
            case 4:
                return LicenseStatus.BadLicenseFormat;
            case 5:
                return LicenseStatus.BadRestrictionFormat;
            case 6:
                return LicenseStatus.ComponentNotLicensed;
            case 7:
                return LicenseStatus.InvalidRestriction;
            case 8:
                return LicenseStatus.InvalidSignature;
            case 9:
                return LicenseStatus.LicenseExpired;
            case 12:
                return LicenseStatus.NoSignature;
            case 10:
                return LicenseStatus.NoPublicKey;
            case 11:
                return LicenseStatus.RestrictionExpired;
            case 13:
                return LicenseStatus.TimeRollback;
            default:
                return LicenseStatus.InternalError;
        }
    }
}
