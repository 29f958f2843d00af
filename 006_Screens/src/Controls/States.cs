namespace Screens.Controls;

/// <summary>
/// Screen states an element moves between on state change.
/// </summary>
public enum States
{
    None,
    Preview,
    OnAir
}
