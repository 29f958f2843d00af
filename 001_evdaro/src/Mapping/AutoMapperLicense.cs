namespace evdaro.Mapping;

/// <summary>
/// Utility class to hold the auto mapper license key.
/// </summary>
public static class AutoMapperLicense
{
    /// <summary>
    /// Gets or sets the auto mapper license key
    /// </summary>
    public static string LicenseKey = "YOUR_AUTOMAPPER_LICENSE_KEY";
}
