/*
 * Two plain property classes: Settings, an ISettingsWithConfig, and Config, an IConfig. Every
 * nested settings object and the filename list starts non-null, so readers can use them without
 * null checks. Locale, LastLoadedConfigFilename and OnlineActivation start null.
 */
using evdaro.Settings;
using evdaro.Wpf.Settings;
using evdaro.Wpf.Themes;
using ScreensServer.Presentation;
using System.Collections.Generic;

namespace ScreensServer
{
	public class Settings : ISettingsWithConfig
	{
		public string Locale { get; set; }
		public string LastLoadedConfigFilename { get; set; }
		public LicenseSettings OnlineActivation { get; set; }
		/// <summary>
		/// Defaults to true, unlike DebugMode, which starts false.
		/// </summary>
		public bool PreventSystemFromSleeping { get; set; } = true;
		public bool DebugMode { get; set; }
		public WindowPersistanceSettings WindowPosition { get; set; } = new WindowPersistanceSettings();
		public WindowPersistanceSettings DesignerWindowPosition { get; set; } = new WindowPersistanceSettings();
		public List<string> LastLoadedConfigFilenames { get; set; } = new List<string>();
		public ThemeSettings Theme { get; set; } = new ThemeSettings();
		public RenderManagerGlobalSettings RenderManager { get; set; } = new RenderManagerGlobalSettings();
	}

	public class Config : IConfig
	{
		public string Name { get; set; }
		public RenderManagerConfigSettings RenderManager { get; set; } = new RenderManagerConfigSettings();
	}
}
