namespace Screens.Controls;

/// <summary>
/// Screen states an element moves between on state change.
/// </summary>
public enum States
{
    None,
    Preview,
    OnAir,

    // The names the layouts and elements use for the same states: a layout is unloaded (None), loaded
    // (Preview) and shown (OnAir).
    Unloaded = None,
    Off = None,
    Done = None,
    FadeIn = Preview,
    Shown = OnAir
}
