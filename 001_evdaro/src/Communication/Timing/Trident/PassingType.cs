namespace evdaro.Communication.Timing.Trident;

/// <summary>
/// Unlike the other PassingType enums, these members have no explicit numbers.
/// </summary>
public enum PassingType
{
    FirstSeen, LastSeen, BestSeen, RawRecord
}
