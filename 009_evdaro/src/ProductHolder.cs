/*
 * Wraps a single LicenseRecord exposed as Product, null until assigned.
 */
#nullable enable

internal class ProductHolder
{
    private LicenseRecord product;

    public LicenseRecord Product
    {
        get
        {
            return product;
        }
        set
        {
            product = value;
        }
    }
}
