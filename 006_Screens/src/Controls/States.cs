namespace Screens.Controls;

/// <summary>
/// Screen states an element moves between on state change.
/// </summary>
public enum States
{
    None,
    Preview,
    OnAir,

    // The names ItemsElement and ListElement use for an unloaded screen (None), where they stop.
    Off = None,
    Done = None
}
