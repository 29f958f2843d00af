/*
 * Holds one key with its source and destination values, printed as "Key: Source => Destination".
 */
namespace evdaro.Extensions;

public class SourceValueDifference( string key, string source, string destination )
{
    public string Key
    {
        get;
        set;
    } = key;

    public string Source
    {
        get;
        set;
    } = source;

    public string Destination
    {
        get;
        set;
    } = destination;

    public override string ToString()
    {
        return $"{Key}: {Source} => {Destination}";
    }
}
