/*
 * Holds the chosen theme style in a serializable settings object, with `Dark` as the default.
 * `ToString` gives the style's localized name, or an empty string when no text is found.
 */
using evdaro.Extensions;
using evdaro.Settings;

namespace evdaro.Wpf.Themes
{
    [Serializable]
    public class ThemeSettings
    {
        [LocalizedPropertyDisplayName("Theme", typeof(Localization.Strings))]
        public ThemeStyles Theme { get; set; } = ThemeStyles.Dark;

        public override string ToString()
        {
            return Theme.ToLocalizedString(Localization.Strings.ResourceManager) ?? "";
        }
    }
}
