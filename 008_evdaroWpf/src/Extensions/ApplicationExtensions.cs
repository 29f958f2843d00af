using System.Globalization;
using evdaro.Wpf.Application;
using evdaro.Wpf.Themes;

namespace evdaro.Wpf.Extensions;

public static class ApplicationExtensions
{
    public static void SetTheme(this System.Windows.Application app, ThemeSettings settings)
    {
        ThemeHelper.SetTheme(app, settings);
    }

    /// <summary>
    /// Catches the application's unhandled exceptions and shows them in the exception window.
    /// </summary>
    public static void AttachExceptionHandler(this System.Windows.Application app)
    {
        ExceptionHandler.Start(app);
    }

    /// <summary>
    /// Sets the culture, e.g. "de-DE", for formatting and for the localized strings. A null or
    /// empty locale keeps the system's culture.
    /// </summary>
    public static void SetLanguage(this System.Windows.Application app, string? locale)
    {
        if (string.IsNullOrEmpty(locale))
            return;
        var culture = CultureInfo.GetCultureInfo(locale);
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        CultureInfo.CurrentCulture = culture;
        CultureInfo.CurrentUICulture = culture;
    }
}
