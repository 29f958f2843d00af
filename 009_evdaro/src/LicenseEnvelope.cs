/*
 * Wraps a single License in one settable property, which starts as null.
 */
using Babel.Licensing.Service.Management;

class LicenseEnvelope
{
    public License License { get; set; }
}
