namespace evdaro.Communication.Timing;

/// <summary>
/// Values are stored or compared as numbers, so do not renumber them.
/// </summary>
public enum ChannelTypes
{
    Regular = 0,
    Duplicated = 1,
    Deleted = 2,
    Manually = 3,
    Memory = 4,
    Blocked = 5,
    Flanke = 6,
    Totzeit = 7
}
