// Stand-in for the hidden string table, which is not in the sources: Get/mds return the key's digits (17435 gives "17435"); no table, no plain text.
internal static class StringTable
{
    internal static string Get(int key) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);

    internal static string mds(int key) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);
}
