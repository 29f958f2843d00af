/*
 * Wraps a single LicenseItem reference, which stays null until Item is assigned.
 */
#nullable enable

internal class ItemHolder
{
    private LicenseItem item;

    public LicenseItem Item
    {
        get
        {
            return item;
        }
        set
        {
            item = value;
        }
    }
}
