using System;
using Microsoft.Win32;

/// <summary>
/// A licence record kept in the Windows registry: under RegistryRoot (the current user's hive by
/// default), in the key ConfigPath or, without one, the record's name. Activate reads the record,
/// Deactivate writes it.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("Windows")]
internal sealed class LicenseStore2 : ILicenseData
{
    private readonly string name;

    public LicenseStore2(string name)
    {
        this.name = name;
    }

    public RegistryKey RegistryRoot { get; set; }

    public string ConfigPath { get; set; }

    public string UserKey { get; set; }

    public string LicenseToken { get; set; }

    public byte[] LicenseKey { get; set; }

    public TimeSpan? Lifetime { get; set; }

    public DateTime? ActivatedOn { get; private set; }

    public int ActivationCount { get; set; }

    public bool IsActivated => UserKey != null;

    /// <summary>
    /// This is false while Lifetime or ActivatedOn is unset. Example: written 10 days ago with a
    /// 7-day Lifetime gives true.
    /// </summary>
    public bool IsRevoked => Lifetime.HasValue && ActivatedOn.HasValue && DateTime.UtcNow - ActivatedOn.Value > Lifetime.Value;

    private RegistryKey Root => RegistryRoot ?? Registry.CurrentUser;

    private string Path => string.IsNullOrEmpty(ConfigPath) ? name : ConfigPath;

    public bool Exists()
    {
        using RegistryKey key = Root.OpenSubKey(Path);
        return key != null;
    }

    public void Activate()
    {
        using RegistryKey key = Root.OpenSubKey(Path);
        // A missing key leaves every property as it was.
        if (key == null)
        {
            return;
        }
        // A value that is missing or of another registry kind reads as null or 0, without
        // throwing.
        UserKey = key.GetValue(nameof(UserKey)) as string;
        LicenseToken = key.GetValue(nameof(LicenseToken)) as string;
        LicenseKey = key.GetValue(nameof(LicenseKey)) as byte[];
        Lifetime = key.GetValue(nameof(Lifetime)) is long lifetime ? TimeSpan.FromTicks(lifetime) : null;
        ActivatedOn = key.GetValue(nameof(ActivatedOn)) is long activated ? DateTime.FromBinary(activated) : null;
        ActivationCount = key.GetValue(nameof(ActivationCount)) is int count ? count : 0;
    }

    public void Deactivate()
    {
        using RegistryKey key = Root.CreateSubKey(Path);
        // Null strings are stored as empty, so after a read IsActivated is true.
        key.SetValue(nameof(UserKey), UserKey ?? string.Empty);
        key.SetValue(nameof(LicenseToken), LicenseToken ?? string.Empty);
        key.SetValue(nameof(LicenseKey), LicenseKey ?? new byte[0], RegistryValueKind.Binary);
        // With no Lifetime nothing is written, so an earlier stored value stays.
        if (Lifetime.HasValue)
        {
            key.SetValue(nameof(Lifetime), Lifetime.Value.Ticks, RegistryValueKind.QWord);
        }
        // Each write resets ActivatedOn to now, in UTC.
        ActivatedOn = DateTime.UtcNow;
        key.SetValue(nameof(ActivatedOn), ActivatedOn.Value.ToBinary(), RegistryValueKind.QWord);
        key.SetValue(nameof(ActivationCount), ActivationCount, RegistryValueKind.DWord);
    }

    public void Remove()
    {
        // With false, a missing key does not throw.
        Root.DeleteSubKeyTree(Path, false);
    }
}
