/*
 * Declares the licensing layer's contracts: licence records and their stores, sources and
 * resolvers that find licences, keys and components by name, observer and logger hooks, machine
 * information, and a web client with its request builder and transport. It also holds the enums
 * for activation state, activation results, web status codes, and licence and signature formats. A
 * few interfaces carry default members that forward to a main member under a second name, so an
 * implementer writes only the main member and calls under either name reach it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf.Reflection;

internal interface ILicense
{
    string Product { get; set; }

    string Type { get; set; }

    int? LicenseVersion { get; set; }

    string LicenseKey { get; }

    DateTime? IssueDate { get; set; }

    DateTime? ExpiryDate { get; set; }

    DateTime? LastValidatedDate { get; set; }

    Babel.Licensing.Licensee Licensee { get; set; }

    ProductSettings Restrictions { get; set; }

    ICollection<string> Features { get; }

    ICollection<string> Tags { get; }

    ICollection<KeyedNode> Signatures { get; }

    ICollection<NameValueNode> Components { get; }

    ICollection<PackageBase> Extensions { get; }
}

internal interface ILicenseEventSink
{
    void OnLicenseAdded(object license);

    void OnLicenseLoaded(object license);

    // The binary licence reader calls the load under this name.
    void __n7251274eafa01bbf49e54d46(object license) => OnLicenseLoaded(license);
}

internal interface ILicenseProvider
{
    ILicenseStore GetLicenseStore();
}

/// <summary>
/// SaveTo and LoadFrom work on a stream the caller supplies, and Settings holds the
/// ISignatureVerifier that the store is given.
/// </summary>
internal interface ILicenseStore
{
    void SaveTo(Stream stream);

    void LoadFrom(Stream stream);

    void AddOrUpdate(ILicense license);

    bool Remove(ILicense license);

    IEnumerable<ILicense> ToLicenses();

    ISignatureVerifier Settings { get; set; }

    void Clear();

    bool IsEmpty();
}

/// <summary>
/// ILicenseSource already includes ILicenseValueProvider, so naming it again adds no members; a
/// context is a source with a user key and a refresh hook.
/// </summary>
internal interface ILicenseContext : ILicenseSource, ILicenseValueProvider
{
    string UserKey { get; }

    bool ShouldRefresh { get; }

    void Refresh();
}

internal interface ILicenseSource : ILicenseValueProvider
{
    string Message { get; }

    /// <summary>
    /// Parent links a source to another source and can be reassigned, so sources can form a chain.
    /// </summary>
    ILicenseSource Parent { get; set; }

    CacheOptions Settings { get; set; }

    /// <summary>
    /// Values are keyed by Type, so each type reads or writes one string.
    /// </summary>
    string GetValue(Type type);

    void SetValue(Type type, string value);
}

internal interface ILicenseCollection
{
    IEnumerable<ILicense> Licenses { get; }

    void Load(string path);
}

internal interface ILicenseLists
{
    IEnumerable<string> AllowedNames { get; }

    IEnumerable<string> BlockedNames { get; }
}

/// <summary>
/// Update receives the observer together with the args, so one updater attached to several
/// observers can tell them apart.
/// </summary>
internal interface ILicenseUpdater
{
    void Update(ILicenseObserver observer, params object[] args);
}

internal interface ILicenseObserver
{
    void Attach(ILicenseUpdater updater);

    void Detach(ILicenseUpdater updater);

    void Notify(params object[] args);
}

/// <summary>
/// ActivatedOn, IsActivated and IsRevoked have no setters, so state changes go through Activate,
/// Deactivate and Remove.
/// </summary>
internal interface ILicenseData
{
    string UserKey { get; set; }

    string LicenseToken { get; set; }

    byte[] LicenseKey { get; set; }

    TimeSpan? Lifetime { get; set; }

    DateTime? ActivatedOn { get; }

    int ActivationCount { get; set; }

    bool IsActivated { get; }

    bool IsRevoked { get; }

    bool Exists();

    void Activate();

    void Deactivate();

    void Remove();

    // The licence handlers remove the record under this name.
    void DestroyLicense() => Remove();
}

internal interface ISecretStore
{
    string Read(string key);

    void Write(string value);
}

internal interface ILicenseFinder
{
    PackageBase FindLicense(string name);
}

internal interface ILicenseLookup
{
    ISignatureVerifier LookupKey(string name);
}

/// <summary>
/// Brings the key lookup and the package finder together with licence and component resolution, all
/// keyed by name.
/// </summary>
internal interface ILicenseResolver : ILicenseLookup, ILicenseFinder
{
    KeyedNode ResolveLicense(string name);

    NameValueNode ResolveComponent(string name);
}

internal interface ILicenseStatusInfo
{
    int KeySize { get; }

    bool HasPublicKey { get; }

    bool HasPrivateKey { get; }
}

internal interface ISignatureVerifier
{
    string AlgorithmName { get; }

    byte[] Sign(byte[] data);

    bool Verify(byte[] data, byte[] signature);
}

internal interface IStreamWriter
{
    void Write(Stream stream, bool leaveOpen);
}

internal interface ISystemInfo
{
    string OsName { get; }

    string OsVersion { get; }

    string MachineName { get; }

    string UserName { get; }

    string ProcessorName { get; }

    long TotalMemory { get; }

    long FreeMemory { get; }

    int ProcessorCount { get; }

    int ProcessorSpeed { get; }

    string CpuId { get; }

    string GpuName { get; }

    string NetworkAddress { get; }

    string DeviceId { get; }

    string[] MacAddresses { get; }

    string[] IpAddresses { get; }

    string[] DiskSerialNumbers { get; }

    string MotherboardSerialNumber { get; }

    string BiosSerialNumber { get; }

    IDictionary<string, object> Properties { get; }
}

/// <summary>
/// Has the same signature as System.IServiceProvider.GetService but does not derive from it, so an
/// implementer is not an IServiceProvider unless it says so.
/// </summary>
internal interface ILicenseValueProvider
{
    object GetService(Type serviceType);
}

internal interface ISession : IDisposable
{
    void Start();

    /// <summary>
    /// Wait takes a timeout and reports through its bool whether the wait succeeded.
    /// </summary>
    bool Wait(int timeout);
}

/// <summary>
/// Implementers supply both the synchronous GetLicense from the base and this async form, which can
/// be cancelled through its token.
/// </summary>
internal interface IAsyncLicenseResolver : ILicenseResolverBase
{
    Task<ILicense> GetLicenseAsync(ILicenseSource source, Type type, object instance, CancellationToken cancellationToken = default);
}

internal interface ILicenseResolverBase
{
    ILicense GetLicense(ILicenseSource source, Type type, object instance);
}

internal interface IInitializable
{
    void Initialize();
}

internal interface ILicenseLogger : ILicenseUpdater
{
    IEnumerable<MappingRegistry> Entries { get; }

    string Format(string message);

    void LogLicense(string message, ILicense license);

    void LogError(string message, Exception exception);
}

/// <summary>
/// Values 0 to 3 describe the stages of an activation.
/// </summary>
internal enum ActivationState
{
    Unknown = 0,
    Pending = 1,
    Active = 2,
    Expired = 3,
    // The results of a licence package's check; only Valid passes it.
    None = 4,
    Valid = 5,
    BadFormat = 6,
    Invalid = 7,
    FailedExpectations = 8
}

internal interface IWebLicenseClient
{
    Task<LicenseTokenInfo> GetLicenseAsync(string key, Type type = null, object instance = null, CancellationToken cancellationToken = default);

    Task<LicenseKeyInfo> GetStatusAsync(string key, CancellationToken cancellationToken = default);

    Task<LicenseResult> GetTrialAsync(string key, CancellationToken cancellationToken = default);

    Task<LicenseInfo4> ActivateLicenseAsync(string key, string userKey, Type type = null, object instance = null, CancellationToken cancellationToken = default);

    Task<LicenseInfo4> ActivateKeyAsync(string key, Type type = null, object instance = null, CancellationToken cancellationToken = default);

    Task<LicenseLimits> DeactivateAsync(string key, CancellationToken cancellationToken = default);

    Task<LicenseSession2> DeactivateKeyAsync(string key, Type type = null, object instance = null, CancellationToken cancellationToken = default);

    Task<LicenseSummary2> GetActivationsAsync(string key, CancellationToken cancellationToken = default);

    Task<LicenseDetails2> ResetAsync(string key, CancellationToken cancellationToken = default);

    // The licensing client activates a licence it holds under this name.
    Task<LicenseInfo4> __n5f4ccc7f5a249fe3e80d6add(string key, string userKey, Type type = null, object instance = null, CancellationToken cancellationToken = default) =>
        ActivateLicenseAsync(key, userKey, type, instance, cancellationToken);
}

internal interface IWebRequestBuilder
{
    Task<ActivationResult4> SendAsync(string url, PackageInfo package, CancellationToken cancellationToken = default);

    ActivationResult4 Send(string url, PackageInfo package);
}

internal interface IHttpTransport : IDisposable
{
    Task<string> PostAsync(string url, string content);
}

internal enum ActivationResult5
{
    Success = 0,
    Failure = 1,
    // The text encodings of a licence container.
    Base32 = 2,
    Ascii85 = 3
}

/// <summary>
/// ILicenseResolver already includes ILicenseLookup and ILicenseFinder, so listing them again adds
/// nothing; the only new member is a lookup by both name and key.
/// </summary>
internal interface ILicenseFinderEx : ILicenseResolver, ILicenseLookup, ILicenseFinder
{
    PackageBase FindLicenseByKey(string name, string key);
}

/// <summary>
/// Ok is 0, not 200; the other values follow HTTP numbering, and those from 520 upward lie outside
/// the standard set.
/// </summary>
internal enum WebStatusCode
{
    Ok = 0,
    Processing = 102,
    BadRequest = 400,
    Unauthorized = 401,
    InternalError = 500,
    ServiceUnavailable = 503,
    ProtocolError = 525,
    ServerFault = 526,
    ConnectionFailed = 527,
    ConnectionTimeout = 528,
    NetworkUnreachable = 529,
    // The codes the gRPC status maps to, and the local failure kinds under the names the error
    // classifier reads.
    NotFound = 404,
    PermissionDenied = 403,
    AlreadyExists = 409,
    FailedPrecondition = 412,
    ResourceExhausted = 429,
    InternalServerError = InternalError,
    Unknown = 520,
    SslHandshakeFailed = ProtocolError,
    RailgunError = ConnectionFailed,
    SiteOverloaded = NetworkUnreachable
}

/// <summary>
/// OriginalName gives the name Google.Protobuf uses for each value when it formats or parses JSON.
/// </summary>
internal enum LicenseFormat
{
    [OriginalName("File")]
    File = 0,
    [OriginalName("Activation")]
    Activation = 1,
    [OriginalName("Floating")]
    Floating = 2
}

internal enum SignatureFormat
{
    [OriginalName("Xml")]
    Xml = 0,
    [OriginalName("XmlDsig")]
    XmlDsig = 1,
    [OriginalName("Ascii")]
    Ascii = 2,
    [OriginalName("Base32")]
    Base32 = 3
}

/// <summary>
/// Marks a licence store or resolver that signs or checks licences with a key it holds.
/// </summary>
internal interface ILicenseSigner
{
}

/// <summary>
/// Marks a licence store or resolver that reads licence text.
/// </summary>
internal interface ILicenseIO
{
}

/// <summary>
/// A key that a licence text can carry and that a loaded key blob can replace.
/// </summary>
internal interface ContextEntry
{
    byte[] KeyBlob { get; set; }

    // The component resolver hands the key blob on under this name.
    byte[] mpx { get => KeyBlob; set => KeyBlob = value; }
}

/// <summary>
/// Encodes bytes as text and back. The encryption helpers call the two directions under their own
/// names.
/// </summary>
internal interface BaseCodec
{
    string Encode(byte[] data);

    byte[] Decode(string text);

    string __n77e3f65c8beb6a0d577f0884(byte[] data) => Encode(data);

    byte[] __n0c9f7be7687e1dd140a43c90(string text) => Decode(text);

    /// <summary>
    /// Lets a caller check single characters of text against the codec's alphabet before Decode.
    /// </summary>
    bool IsValidChar(char value);
}

/// <summary>
/// Marks the factory registered for a licence type T (see LicenseBuilderExtensions).
/// </summary>
internal interface IFactory<T>
{
}
