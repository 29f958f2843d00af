using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using evdaro.Extensions;

namespace evdaro;

public static class Environment
{
    public const uint ES_CONTINUOUS = 0x80000000;
    public const uint ES_SYSTEM_REQUIRED = 0x00000001;
    public const uint ES_DISPLAY_REQUIRED = 0x80000002;

    [DllImport("kernel32.dll")]
    public static extern uint SetThreadExecutionState(uint esFlags);

    public static bool IsX64 => IntPtr.Size == 8;

    public static bool IsProcessArm => RuntimeInformation.ProcessArchitecture == Architecture.Arm64 || RuntimeInformation.ProcessArchitecture == Architecture.Arm;

    public static bool IsOsArm => RuntimeInformation.OSArchitecture == Architecture.Arm64 || RuntimeInformation.OSArchitecture == Architecture.Arm;

    private static bool _preventedSystemToSleep = false;

    public static string SyncfusionLicenseKey = "YOUR_SYNCFUSION_LICENSE_KEY";

    public static void PreventSystemToSleep()
    {
        // The guard keeps repeated calls from registering more ProcessExit handlers.
        if (!_preventedSystemToSleep)
        {
            // ES_CONTINUOUS keeps the request in force until the next call replaces it.
            SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED);
            AppDomain.CurrentDomain.ProcessExit += (_, __) =>
            {
                // ES_CONTINUOUS on its own clears the system and display requirements, so the
                // machine may sleep again.
                SetThreadExecutionState(ES_CONTINUOUS);
                _preventedSystemToSleep = false;
            };

            _preventedSystemToSleep = true;
        }
    }

    public static void SyncWindows()
    {
        try
        {
            // The runas verb needs UseShellExecute and asks for elevation. A declined prompt
            // throws, and that exception is swallowed.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                Verb = "runas",
                UseShellExecute = true,
                FileName = "cmd",
                Arguments = "/C (net stop w32time)&(net start w32time)&(w32tm /resync)",

            });
        }
        catch (Exception) {
        }
    }


    public static System.Globalization.CultureInfo ciUs = new System.Globalization.CultureInfo("en-US");

    /// <summary>
    /// One character comes from each set first, so every set appears at least once. A length below
    /// four still gives four characters.
    /// </summary>
    public static string CreatePassword(int length)
    {
        var result = new System.Text.StringBuilder();
        var symbols = new[]{
            "abcdefghijklmnopqrstuvwxyz",
            "ABCDEFGHIJKLMNOPQRSTUVWXYZ",
            "1234567890",
            "#!%&=" };

        foreach (var symbol in symbols)
            result.Append(symbol[RandomNumberGenerator.GetInt32(symbol.Length)]);

        while (result.Length < length)
        {
            var symbol = symbols[RandomNumberGenerator.GetInt32(symbols.Length)];
            result.Append(symbol[RandomNumberGenerator.GetInt32(symbol.Length)]);
        }


        return result.ToString();
    }

    /// <summary>
    /// Returns the hex of a non-negative Int32, 1 to 8 characters long. For example, 255 gives
    /// "ff".
    /// </summary>
    public static string GetShortGuid(IEnumerable<string>? exclude = null)
    {
        // The input is copied once so the retry loop does not enumerate it again.
        var excl = exclude == null ? null : exclude.ToList();

        if (excl == null || !excl.Any())
            return RandomExtensions.rnd.Next().ToString("x");

        string guid;
        do
        {
            guid = RandomExtensions.rnd.Next().ToString("x");
        }
        while (excl.Contains(guid));

        return guid;
    }

    public static Dictionary<Assembly, DateTime> LinkerTimes = new();
    private const string BuildVersionMetadataPrefix = "+build";

    private const string Format = "yyyy-MM-ddTHH:mm:ss:fffZ";

    /// <summary>
    /// Parses the text after "+build" exactly as yyyy-MM-ddTHH:mm:ss:fffZ and throws
    /// FormatException otherwise. Only successes are cached; misses return default and are read
    /// again on the next call.
    /// </summary>
    public static DateTime GetLinkerTime(Assembly assembly)
    {
        if (LinkerTimes.TryGetValue(assembly, out var t))
            return t;


        var attribute = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
        if (attribute?.InformationalVersion != null)
        {
            var value = attribute.InformationalVersion;
            var index = value.IndexOf(BuildVersionMetadataPrefix, StringComparison.Ordinal);
            if (index > 0)
            {
                value = value.Substring(index + BuildVersionMetadataPrefix.Length);
                var res = DateTime.ParseExact(value, Format, System.Globalization.CultureInfo.InvariantCulture);
                LinkerTimes[assembly] = res;
                return res;
            }
        }

        return default;
    }
}
