/*
 * Library client whose parameterless constructor takes its settings from the running App's config,
 * which App.OnStartup loads before creating it.
 */
using evdaro.Screens;

namespace ScreensClient.Screens
{
    public class ScreensClient : evdaro.Screens.ScreensClient
    {
        #region Constructors
        public ScreensClient() : base(((App)System.Windows.Application.Current).Helper.Config.Value.ScreensClientSettings) { }
        #endregion
    }

    public class ScreensClientSettings : evdaro.Screens.ScreensClientSettings
    {
    }
}
