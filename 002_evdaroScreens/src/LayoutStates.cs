/*
 * Defines three layout states, None, Loaded and Shown, with fixed integer values.
 */
namespace evdaro.Screens; 

public enum LayoutStates
{
    None = 0,
    Loaded = 1,
    Shown = 2,
}
