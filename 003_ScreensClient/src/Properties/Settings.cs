namespace ScreensClient.Properties
{
    internal sealed partial class Settings
    {
        
    }
}
