/*
 * Names the available transition modes, with None as the default zero value.
 */
namespace ScreensServer.Presentation
{
    public enum TransitionModes
    {
        None,
        FadeAndGrow,
        Fade,
        FadeInOutGrow,
        FadeInOut,
        Down,
        TopBottomFade,
        LeftRightFade,
        BottomTopFade
    }
}
