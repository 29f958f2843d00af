/*
 * Bridges the standard LicenseProvider override to the abstract overload taking an ILicenseSource.
 * It wraps the LicenseContext in a LicenseContextAdapter, calls the abstract GetLicense, and
 * returns the result as a License, wrapping results that are not one. Any exception becomes a
 * LicenseException only when allowExceptions is true; otherwise the caller gets null.
 */
using System;
using System.ComponentModel;

/// <summary>
/// Base class that exposes a license source through the standard
/// <see cref="System.ComponentModel.LicenseProvider"/> contract.
/// </summary>
internal abstract class LicenseProviderAdapter : LicenseProvider, ILicenseResolverBase
{
    public abstract ILicense GetLicense(ILicenseSource listSource, Type type, object instance);

    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
        ILicense selectedLicense = null;
        try
        {
            if (context == null)
            {
                return null;
            }

            LicenseContextAdapter choiceContext = new LicenseContextAdapter(context);
            choiceContext.muh = ServiceLocator.Instance.mtw;

            selectedLicense = GetLicense(choiceContext, type, instance);

            if (selectedLicense == null)
            {
                return null;
            }

            // A result that already derives from License is returned unchanged; any other ILicense
            // is wrapped in LicenseWrapper.
            if (selectedLicense is License license)
            {
                return license;
            }

            return new LicenseWrapper(selectedLicense);
        }
        catch (Exception ex)
        {
            // With allowExceptions false, the exception is swallowed and control falls through to
            // return null.
            if (allowExceptions)
            {
                throw new System.ComponentModel.LicenseException(type, instance, ex.Message, ex);
            }
        }

        return null;
    }

    protected LicenseProviderAdapter()
    {
    }
}
