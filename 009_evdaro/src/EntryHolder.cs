/*
 * Wraps one LicenseEntry reference, which stays null until Entry is assigned.
 */
#nullable enable

internal class EntryHolder
{
    private LicenseEntry entry;

    public LicenseEntry Entry
    {
        get
        {
            return entry;
        }
        set
        {
            entry = value;
        }
    }
}
