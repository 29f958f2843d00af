/*
 * Sets the application-wide theme. `SetTheme` swaps in one of three bundled resource dictionaries.
 * For every style except `None`, it also registers a Syncfusion skin tinted with that dictionary's
 * `AccentColor` and makes that skin the default. The static fields keep the merged dictionary, so
 * the next call can remove it, and the theme name, which `AddSyncfusionResourceDictionary` builds
 * paths from.
 */
using Syncfusion.SfSkinManager;
using Syncfusion.Themes.Office2019HighContrast.WPF;
using Syncfusion.Themes.Office2019HighContrastWhite.WPF;
using Syncfusion.Themes.Windows11Dark.WPF;
using Syncfusion.Themes.Windows11Light.WPF;
using System.Windows;

namespace evdaro.Wpf.Themes
{
    using Application = System.Windows.Application;
    public static class ThemeHelper
    {
        private static ThemeSettings _settings;

        public static ThemeSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }

        /// <summary>
        /// False after `SetTheme` with `None`, true after any of the four other styles.
        /// </summary>
        private static bool _isThemed;

        public static bool IsThemed
        {
            get
            {
                return _isThemed;
            }
            set
            {
                _isThemed = value;
            }
        }

        private static Theme _theme;
        private static string _themeName;
        /// <summary>
        /// Kept so the next `SetTheme` call can take this exact dictionary back out of the merged
        /// list.
        /// </summary>
        private static ResourceDictionary _resourceDictionary;

        public static void SetTheme(Application app, ThemeSettings settings)
        {
            Settings = settings;

            // Removing the previous dictionary stops repeated calls from stacking themes; on the
            // first call there is nothing to remove.
            if (_resourceDictionary != null)
            {
                app.Resources.MergedDictionaries.Remove(_resourceDictionary);
            }

            switch (settings.Theme)
            {
                case ThemeStyles.None:
                    IsThemed = false;
                    _resourceDictionary = new ResourceDictionary() { Source = new Uri("pack://application:,,,/evdaro.Wpf;component/Themes/None/NoneTheme.xaml") };
                    break;
                // The high-contrast styles share the Light and Dark dictionaries; only the
                // Syncfusion skin chosen below differs.
                case ThemeStyles.HighContrastWhite:
                case ThemeStyles.Light:
                    IsThemed = true;
                    _resourceDictionary = new ResourceDictionary() { Source = new Uri("pack://application:,,,/evdaro.Wpf;component/Themes/Light/LightTheme.xaml") };
                    break;
                case ThemeStyles.HighContrastBlack:
                case ThemeStyles.Dark:
                    IsThemed = true;
                    _resourceDictionary = new ResourceDictionary() { Source = new Uri("pack://application:,,,/evdaro.Wpf;component/Themes/Dark/DarkTheme.xaml") };
                    break;
                default:
                    // An unknown style throws after the previous dictionary has already been
                    // removed and before a new one is added.
                    throw new NotSupportedException();
            }

            app.Resources.MergedDictionaries.Add(_resourceDictionary);

            // `AccentColor` is read after the merge so the new dictionary's value is found; if the
            // key is missing or not a `Color`, the brush is pink.
            var accentColor = app.Resources["AccentColor"] as System.Windows.Media.Color?;
            var brush = new System.Windows.Media.SolidColorBrush(accentColor ?? System.Windows.Media.Colors.Pink);
            
            IThemeSetting themeSettings = null;

            // None reaches the default branch and returns here, so it merges NoneTheme.xaml but
            // registers no Syncfusion skin and leaves _themeName at its previous value.
            switch (settings.Theme)
            {
                    case ThemeStyles.HighContrastBlack:
                        _themeName = "Office2019HighContrast";
                        themeSettings = new Office2019HighContrastThemeSettings() { PrimaryBackground = brush };
                        break;
                    case ThemeStyles.HighContrastWhite:
                        _themeName = "Office2019HighContrastWhite";
                        themeSettings = new Office2019HighContrastWhiteThemeSettings() { PrimaryBackground = brush };
                        break;
                    case ThemeStyles.Light:
                        _themeName = "Windows11Light";
                        themeSettings = new Windows11LightThemeSettings() { PrimaryBackground = brush };
                        break;
                    case ThemeStyles.Dark:
                        _themeName = "Windows11Dark";
                        themeSettings = new Windows11DarkThemeSettings() { PrimaryBackground = brush };
                        break;
                    default:
                        return;
            }

            // The theme name has to match the registered settings name, so both come from
            // _themeName.
            SfSkinManager.RegisterThemeSettings(_themeName, themeSettings);
            // `ScrollBarMode` takes the enum's zero value, and focus uses the high-visibility
            // style.
            _theme = new(_themeName) { ScrollBarMode = default, FocusVisualKind = FocusVisualKind.HighVisibility };
            // Applying the theme as the default style lets controls pick it up without setting the
            // skin on each element.
            SfSkinManager.ApplyThemeAsDefaultStyle = true;
            SfSkinManager.ApplicationTheme = _theme;
        }

        public static void ChangeTheme(Application app, Window window, ThemeSettings settings)
        {
        }

        public static void SetTheme(Window window)
        {
        }

        /// <summary>
        /// Builds a relative pack path into the Syncfusion theme assembly of the current skin; it
        /// needs SetTheme to have set _themeName first, or the path contains an empty theme
        /// segment.
        /// </summary>
        public static void AddSyncfusionResourceDictionary(string controlName)
        {
            var resourceDictionaryPath = $"/Syncfusion.Themes.{_themeName}.WPF;component/{controlName}/{controlName}.xaml";
            Application.Current.Resources.MergedDictionaries.Add(
                new ResourceDictionary() { Source = new Uri(resourceDictionaryPath, UriKind.Relative) });
        }
    }
}
