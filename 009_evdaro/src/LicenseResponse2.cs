/*
 * Holds one License in a settable property that starts as null.
 */
using Babel.Licensing.Service.Management;

class LicenseResponse2
{
    public License License { get; set; }
}
