/*
 * Theme choices shown with localized names. The type converter and each member's attribute look up
 * display text in Strings, keyed by the member itself. None is the first member, so it is the
 * enum's zero and default value.
 */
using evdaro.Wpf.Localization;
using System.ComponentModel;
using System.Windows;

namespace evdaro.Wpf.Themes;

[TypeConverter(typeof(EnumDisplayTypeConverter))]
public enum ThemeStyles
{
    [LocalizedEnumDisplayName(ThemeStyles.None, typeof(Strings))]
    None,
    [LocalizedEnumDisplayName(ThemeStyles.HighContrastBlack, typeof(Strings))]
    HighContrastBlack,
    [LocalizedEnumDisplayName(ThemeStyles.HighContrastWhite, typeof(Strings))]
    HighContrastWhite,
    [LocalizedEnumDisplayName(ThemeStyles.Light, typeof(Strings))]
    Light,
    [LocalizedEnumDisplayName(ThemeStyles.Dark, typeof(Strings))]
    Dark,
}
