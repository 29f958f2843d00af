/*
 * Numbers the results a licence check can report, from 0 to 14 with no gaps, with InternalError at
 * zero and Valid at 14.
 */
namespace Babel.Licensing
{
    internal enum LicenseStatus
    {
        InternalError = 0,
        TimeRollback = 1,
        LicenseExpired = 2,
        BadLicenseFormat = 3,
        AssemblyNotSigned = 4,
        AssemblyNotLicensed = 5,
        ComponentNotLicensed = 6,
        NoSignature = 7,
        NoPublicKey = 8,
        InvalidSignature = 9,
        BadRestrictionFormat = 10,
        InvalidRestriction = 11,
        RestrictionExpired = 12,
        MultipleLicenseValidationErrors = 13,
        Valid = 14
    }
}
