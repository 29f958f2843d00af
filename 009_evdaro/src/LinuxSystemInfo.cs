using System;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Security.Cryptography;

[SupportedOSPlatform("Linux")]
internal sealed class LinuxSystemInfo : InfoProviderBase
{
    /// <summary>
    /// Created lazily by Configuration on first read.
    /// </summary>
    private VirtualMachineDetector configuration;

    public bool IsConfigured => Configuration.IsVirtualMachine;

    public string ConfigurationName => Configuration.MatchedName;

    public bool HasExpired => PlatformValues.czg(null);

    public string KernelName => PlatformValues.mua;

    public string KernelRelease => PlatformValues.mua;

    public int ProcessorCount => PlatformValues.muc;

    public string MachineArchitecture => PlatformValues.mub;

    public bool Is64Bit => Environment.Is64BitProcess;

    /// <summary>
    /// Two threads may both build a detector, but CompareExchange keeps only the first stored, so
    /// every caller sees the same instance.
    /// </summary>
    internal VirtualMachineDetector Configuration
    {
        get
        {
            if (configuration == null)
            {
                System.Threading.Interlocked.CompareExchange(ref configuration, new VirtualMachineDetector(), null);
            }
            return configuration;
        }
    }

    /// <summary>
    /// A null source gives an empty string instead of throwing.
    /// </summary>
    public string GetErrorMessage(ILicenseSource source)
    {
        return source != null ? source.Message : string.Empty;
    }
}
