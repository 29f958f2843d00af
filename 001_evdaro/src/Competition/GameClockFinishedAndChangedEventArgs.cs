namespace evdaro.Competition;


/// <summary>
/// Event args raised when a game clock has finished.
/// Gives you the clock time object as well as the clock time object for display
/// </summary>
public class GameClockFinishedEventArgs : GameClockEventArgs
{

}

/// <summary>
/// Event args raised when a game clock has changed.
/// Gives you the clock time object as well as the clock time object for display
/// </summary>
public class GameClockChangedEventArgs : GameClockEventArgs
{

}
