/// <summary>
/// Two option types that add settings to the shared client options. ClientSettings adds a license
/// resolver, a signature verifier, a license key and an address. ClientIdentity adds a label plus
/// report settings and limits.
/// </summary>
internal class ClientSettings : ClientOptions
{
    private ILicenseResolver primary;
    private ISignatureVerifier secondary;
    private string licenseKey;

    public ILicenseResolver Primary { get => primary; set => primary = value; }

    public ISignatureVerifier Secondary { get => secondary; set => secondary = value; }

    public string LicenseKey { get => licenseKey; set => licenseKey = value; }

    /// <summary>
    /// The licence server's address; none is set by default.
    /// </summary>
    public string Address { get; set; }

    /// <summary>
    /// Aliases that read and write the same fields as Primary and Secondary.
    /// </summary>
    public ILicenseResolver Resolver { get => Primary; set => Primary = value; }

    public ISignatureVerifier ResolverSettings { get => Secondary; set => Secondary = value; }

    // The licensing clients read these settings under these names.
    internal System.Action<HttpOptions> dyo => httpConfigure;

    internal ILicenseResolver mzv => Primary;

    internal ISignatureVerifier mzw => Secondary;
}

internal class ClientIdentity : ClientOptions
{
    private string label;
    private ReportSettings options;
    private ReportConfig limits;

    public string Label { get => label; set => label = value; }

    public ReportSettings Options { get => options; set => options = value; }

    public ReportConfig Limits { get => limits; set => limits = value; }

    /// <summary>
    /// The report objects are created here so they are never null on a new identity.
    /// </summary>
    public ClientIdentity()
    {
        Options = new ReportSettings();
        Limits = new ReportConfig();
    }
}
