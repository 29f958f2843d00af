/*
 * Lists the available transition kinds, from None through named effects to Custom.
 */
namespace Screens.Controls;

public enum TransitionTypes
{
    None,
    Fade,
    FadeAndBlur,
    FadeAndGrow,
    Flip,
    HorizontalWipe,
    VerticalWipe,
    Melt,
    Down,
    FadeInOut,
    FadeInOutGrow,
    LeftToRight,
    Custom
}
