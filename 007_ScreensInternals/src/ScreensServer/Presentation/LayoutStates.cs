namespace ScreensServer.Presentation
{
    public enum LayoutStates
    {
        None,
        Loaded,
        Showing,
        Shown,
        Hiding,
        Unloaded
    }
}
