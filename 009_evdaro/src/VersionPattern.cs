/// <summary>
/// A dotted pattern such as "1.2.*": numbers, or "*" for any part. It matches a dotted value whose
/// parts agree up to the pattern's length ("1.2.*" matches "1.2.5" and "1.2.5.1", not "1.3").
/// </summary>
internal sealed class VersionPattern
{
    private readonly string[] parts;

    private VersionPattern(string[] parts)
    {
        this.parts = parts;
    }

    public static bool TryParse(string text, out VersionPattern pattern)
    {
        pattern = null;
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }
        string[] parts = text.Trim().Split('.');
        foreach (string part in parts)
        {
            if (part != "*" && !int.TryParse(part, out _))
            {
                return false;
            }
        }
        pattern = new VersionPattern(parts);
        return true;
    }

    public bool Matches(string value)
    {
        if (value == null)
        {
            return false;
        }
        string[] valueParts = value.Trim().Split('.');
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] == "*")
            {
                return true;
            }
            if (i >= valueParts.Length || !int.TryParse(valueParts[i], out int number) || number != int.Parse(parts[i]))
            {
                return false;
            }
        }
        return valueParts.Length == parts.Length;
    }
}
