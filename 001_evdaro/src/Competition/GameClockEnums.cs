namespace evdaro.Competition;

/// <summary>
/// Implicit values follow the clock lifecycle order; append new modes at the end.
/// </summary>
public enum GameClockModes
{
    Stopped,
    Running,
    Paused,
    Finished
}

public enum GameClockResolutions
{
    Hours,
    Minutes,
    Seconds,
    Tenths
}

public enum GameClockTypes
{
    Countdown,
    Stopwatch
}
