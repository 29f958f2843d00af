/*
 * Names the states a licence check can end in, numbered 0 to 8, with NoLicenseFilePresent as the
 * default zero.
 */
namespace evdaro.Licensing.Xml
{
    internal enum LicensingStates
    {
        NoLicenseFilePresent = 0,
        LicenseParsingError = 1,
        Trial = 2,
        LicenseExpired = 3,
        RestrictionExpired = 4,
        ValidLicensePresent = 5,
        LicenseForWrongProduct = 6,
        OnlineActivationExpired = 7,
        TimeRollback = 8
    }
}
