namespace evdaro.Ntp;

/// <summary>
/// Values 0 to 3 match the two bit leap indicator field of the NTP header.
/// </summary>
public enum LeapIndicator
{
    NoWarning = 0,
    LastMinute61 = 1,
    LastMinute59 = 2,
    Alarm = 3,
}

/// <summary>
/// Numbering does not follow the NTP mode field, where the client is 3; convert values, never cast
/// them.
/// </summary>
public enum Mode
{
    SymmetricActive = 0,
    SymmetricPassive = 1,
    Client = 2,
    Server = 3,
    Broadcast = 4,
    Unknown = 5
}

/// <summary>
/// Stratum 3 and above are shown as Reserved here.
/// </summary>
public enum Stratum
{
    Unspecified = 0,
    PrimaryReference = 1,
    SecondaryReference = 2,
    Reserved = 3,
}
