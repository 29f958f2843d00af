/*
 * Event argument types that carry a LayoutStates value; LayoutStateChanged also carries the layout
 * whose state changed.
 */
using Screens;
using Screens.Packets;

namespace evdaro.Screens
{
    public class StateChangedEventArgs
    {
        public LayoutStates State { get; set; }
    }

    public class ScreensClientStateChanged : StateChangedEventArgs
    {

    }

    public class LayoutStateChanged : StateChangedEventArgs
    {
        public ScreensClientLayout Layout { get; set; }
    }
}
