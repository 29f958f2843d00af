// Stand-in for the hidden string decoder: Decode/mdm return their string unchanged; no decoder.
internal static class StringDecoder
{
    internal static string Decode(string value, int key) => value;

    internal static string mdm(string value, int key) => value;
}
