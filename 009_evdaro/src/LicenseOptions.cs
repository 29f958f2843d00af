using System;

/// <summary>
/// How a licence source checks licences: offline use and the online activation check.
/// </summary>
internal class CacheOptions
{
    public bool AllowOffline { get; set; }

    public bool CheckOnlineActivation { get; set; }

    /// <summary>
    /// Only a certificate licence counts: an expiring licence reported by the info provider is a
    /// time rollback.
    /// </summary>
    public bool m_LcOnlyCert { get; set; }

    /// <summary>
    /// A usage limit counts as expired when the info provider reports a reset usage record.
    /// </summary>
    public bool msf { get; set; }
}

/// <summary>
/// Facts about this installation that the host program can hand to a licence source as a
/// service; without it the checks that need it are skipped.
/// </summary>
internal abstract class InfoProviderBase
{
    /// <summary>
    /// The program runs without its licence server.
    /// </summary>
    public virtual bool IsOffline => false;

    /// <summary>
    /// The clock stands before the program's build time (see PlatformValues.czg).
    /// </summary>
    public virtual bool m_HasExpiration => PlatformValues.czg(this);

    /// <summary>
    /// The usage records were reset; none are kept here.
    /// </summary>
    public virtual bool mro => false;

    /// <summary>
    /// The number of uses recorded; none are kept here.
    /// </summary>
    public virtual int mrp => 0;

    public virtual string MachineId => MachineKey.DetectFromHardware().ToMachineKey(5);

    public virtual string RoleName => null;

    public virtual bool? IsAuthenticated => null;

    public virtual string GetUserName(ILicenseSource source) => System.Environment.UserName;
}

/// <summary>
/// The numbered outcomes of the licence checks (see LicenseOutcome.GetStatus); Code1 is success.
/// </summary>
internal static class StatusCodes
{
    public static readonly LicenseOutcome Code1 = new LicenseOutcome(1);
    public static readonly LicenseOutcome Code2 = new LicenseOutcome(2);
    public static readonly LicenseOutcome Code4 = new LicenseOutcome(4);
    public static readonly LicenseOutcome Code5 = new LicenseOutcome(5);
    public static readonly LicenseOutcome Code6 = new LicenseOutcome(6);
    public static readonly LicenseOutcome Code8 = new LicenseOutcome(8);
    public static readonly LicenseOutcome Code9 = new LicenseOutcome(9);
    public static readonly LicenseOutcome Code10 = new LicenseOutcome(10);
    public static readonly LicenseOutcome Code12 = new LicenseOutcome(12);
    public static readonly LicenseOutcome Code13 = new LicenseOutcome(13);

    /// <summary>
    /// Throws the outcome's exception unless it is the success.
    /// </summary>
    public static void ThrowIfNotOk(LicenseOutcome outcome)
    {
        if (!outcome.IsSuccess())
        {
            throw outcome.ToException(null);
        }
    }
}

/// <summary>
/// Values of the platform the licence checks read: kernel (mua), architecture (mub), processor
/// count (muc), and the build time of the program (mud) that a maximum age counts from.
/// </summary>
internal static class PlatformValues
{
    public static string mua => System.Runtime.InteropServices.RuntimeInformation.OSDescription;

    public static string mub => System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString();

    public static int muc => System.Environment.ProcessorCount;

    /// <summary>
    /// The clock stands before the program's build time, so it was set back.
    /// </summary>
    public static bool czg(object source) => System.DateTime.UtcNow < mud;

    public static System.DateTime mud
    {
        get
        {
            string location = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(PlatformValues).Assembly).Location;
            return string.IsNullOrEmpty(location) ? System.DateTime.UtcNow : System.IO.File.GetLastWriteTimeUtc(location);
        }
    }
}

/// <summary>
/// Options of the diagnostic report sent with a failure.
/// </summary>
internal class ReportSettings
{
}

/// <summary>
/// Identifies a usage counter: its scope (the licence feature) and its label.
/// </summary>
internal readonly record struct CounterKey(string Scope, string Label);

/// <summary>
/// A usage counter: how often a feature was used, first and last time, and total duration.
/// </summary>
internal class Counter
{
    public string Name { get; set; }

    public DateTime FirstSeen { get; set; }

    public DateTime? LastSeen { get; set; }

    public TimeSpan? Duration { get; set; }

    public int Count { get; set; }
}
