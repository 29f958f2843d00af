// The licence server clients' transports: the gRPC service bindings (Grpc.Net.Client, served),
// the HTTP/JSON posts, and the stores. They reach only the address set in the client settings;
// there is no default address.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using Grpc.Core.Interceptors;
using Grpc.Net.Client;

/// <summary>
/// The licence service: eight unary calls, each a request message answered by a reply message.
/// </summary>
internal static class RpcServiceBinding
{
    /// <summary>
    /// The full method path is "/" + this name + "/" + call name, so it has to match the service
    /// name the server registers, or every call fails.
    /// </summary>
    private const string ServiceName = "Babel.Licensing.LicensingService";

    /// <summary>
    /// Messages travel in their protobuf binary form; bytes that do not parse make ParseFrom throw.
    /// </summary>
    private static Marshaller<T> For<T>(MessageParser<T> parser) where T : IMessage<T> =>
        Marshallers.Create(message => message.ToByteArray(), parser.ParseFrom);

    /// <summary>
    /// Example: name "FirstCall" gives the path "/Babel.Licensing.LicensingService/FirstCall".
    /// </summary>
    private static Method<TRequest, TResponse> Unary<TRequest, TResponse>(string name, MessageParser<TRequest> request, MessageParser<TResponse> response)
        where TRequest : class, IMessage<TRequest> where TResponse : class, IMessage<TResponse> =>
        new Method<TRequest, TResponse>(MethodType.Unary, ServiceName, name, For(request), For(response));

    /// <summary>
    /// The server must pair the same request and reply types with each call; with a different
    /// pairing, a reply may parse without error but fill the wrong fields.
    /// </summary>
    private static readonly Method<DeviceRegistration, LicenseActivation> First = Unary("FirstCall", DeviceRegistration.Parser, LicenseActivation.Parser);
    private static readonly Method<ActivationRequest4, LicenseRecord3> Second = Unary("SecondCall", ActivationRequest4.Parser, LicenseRecord3.Parser);
    private static readonly Method<LicenseRequest, LicenseStatus4> Third = Unary("ThirdCall", LicenseRequest.Parser, LicenseStatus4.Parser);
    private static readonly Method<ActivateRequest, ActivateResponse> Fourth = Unary("FourthCall", ActivateRequest.Parser, ActivateResponse.Parser);
    private static readonly Method<DeactivateRequest, DeactivateResponse> Fifth = Unary("FifthCall", DeactivateRequest.Parser, DeactivateResponse.Parser);
    private static readonly Method<LicenseQuota, LicenseAudit> Sixth = Unary("SixthCall", LicenseQuota.Parser, LicenseAudit.Parser);
    private static readonly Method<DeviceCredentials, License5> Seventh = Unary("SeventhCall", DeviceCredentials.Parser, License5.Parser);
    private static readonly Method<LicenseKey, LicenseResponse5> Eighth = Unary("EighthCall", LicenseKey.Parser, LicenseResponse5.Parser);

    internal sealed class ServiceClient : ClientBase<ServiceClient>
    {
        public ServiceClient(ChannelBase channel) : base(channel)
        {
        }

        public ServiceClient(CallInvoker callInvoker) : base(callInvoker)
        {
        }

        private ServiceClient(ClientBaseConfiguration configuration) : base(configuration)
        {
        }

        /// <summary>
        /// ClientBase builds the copy it returns from WithHost through this, which is why the
        /// configuration constructor stays private.
        /// </summary>
        protected override ServiceClient NewInstance(ClientBaseConfiguration configuration) => new ServiceClient(configuration);

        /// <summary>
        /// A null host leaves the address to the channel, and a null deadline sets no time limit,
        /// so the call then ends only on a reply or on cancellation.
        /// </summary>
        private AsyncUnaryCall<TResponse> Call<TRequest, TResponse>(Method<TRequest, TResponse> method, TRequest request, Metadata headers, DateTime? deadline, CancellationToken cancellationToken)
            where TRequest : class where TResponse : class =>
            CallInvoker.AsyncUnaryCall(method, null, new CallOptions(headers, deadline, cancellationToken), request);

        /// <summary>
        /// Awaiting the returned call yields the reply, or throws RpcException on a non-OK status.
        /// </summary>
        public AsyncUnaryCall<LicenseActivation> FirstCallAsync(DeviceRegistration request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default) => Call(First, request, headers, deadline, cancellationToken);
        public AsyncUnaryCall<LicenseRecord3> SecondCallAsync(ActivationRequest4 request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default) => Call(Second, request, headers, deadline, cancellationToken);
        public AsyncUnaryCall<LicenseStatus4> ThirdCallAsync(LicenseRequest request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default) => Call(Third, request, headers, deadline, cancellationToken);
        public AsyncUnaryCall<ActivateResponse> FourthCallAsync(ActivateRequest request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default) => Call(Fourth, request, headers, deadline, cancellationToken);
        public AsyncUnaryCall<DeactivateResponse> FifthCallAsync(DeactivateRequest request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default) => Call(Fifth, request, headers, deadline, cancellationToken);
        public AsyncUnaryCall<LicenseAudit> SixthCallAsync(LicenseQuota request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default) => Call(Sixth, request, headers, deadline, cancellationToken);
        public AsyncUnaryCall<License5> SeventhCallAsync(DeviceCredentials request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default) => Call(Seventh, request, headers, deadline, cancellationToken);
        public AsyncUnaryCall<LicenseResponse5> EighthCallAsync(LicenseKey request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default) => Call(Eighth, request, headers, deadline, cancellationToken);
    }
}

/// <summary>
/// The token service: exchanges a client id and security token for an access token.
/// </summary>
internal static class TokenServiceGrpc
{
    /// <summary>
    /// This is the same shape as the licence calls, under its own service name:
    /// "/Babel.Licensing.TokenService/UnaryCall".
    /// </summary>
    private static readonly Method<TextPairMessage, TokenResponse> Token = new Method<TextPairMessage, TokenResponse>(
        MethodType.Unary, "Babel.Licensing.TokenService", "UnaryCall",
        Marshallers.Create<TextPairMessage>(m => m.ToByteArray(), TextPairMessage.Parser.ParseFrom),
        Marshallers.Create<TokenResponse>(m => m.ToByteArray(), TokenResponse.Parser.ParseFrom));

    internal sealed class TokenServiceClient : ClientBase<TokenServiceClient>
    {
        public TokenServiceClient(ChannelBase channel) : base(channel)
        {
        }

        private TokenServiceClient(ClientBaseConfiguration configuration) : base(configuration)
        {
        }

        protected override TokenServiceClient NewInstance(ClientBaseConfiguration configuration) => new TokenServiceClient(configuration);

        public AsyncUnaryCall<TokenResponse> UnaryCallAsync(TextPairMessage request, Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default) =>
            CallInvoker.AsyncUnaryCall(Token, null, new CallOptions(headers, deadline, cancellationToken), request);
    }
}

/// <summary>
/// Base of the gRPC licence client: a call invoker for the settings' address that sends the user
/// key as bearer token.
/// </summary>
internal abstract class LicenseClientBase
{
    private readonly LicensingClient client;

    protected LicenseClientBase(LicensingClient client)
    {
        this.client = client;
    }

    /// <summary>
    /// Every call builds a new channel from the current settings, so a change to Address or
    /// channelConfigure applies from the next call. Address must be an absolute URI.
    /// </summary>
    protected Task<CallInvoker> CreateCallInvokerAsync(string userKey)
    {
        ClientSettings settings = client.Settings;
        GrpcChannelOptions options = new GrpcChannelOptions();
        // channelConfigure sees fresh options before ForAddress reads them; nothing set on them
        // afterwards reaches the channel.
        settings.channelConfigure?.Invoke(options);
        CallInvoker invoker = GrpcChannel.ForAddress(settings.Address, options).CreateCallInvoker();
        // A null or empty key sends calls without the interceptor.
        return Task.FromResult(string.IsNullOrEmpty(userKey) ? invoker : invoker.Intercept(new AuthHeaderInterceptor(userKey)));
    }
}

/// <summary>
/// Base of the HTTP licence client: an HttpClient for the settings' address that sends the user
/// key as bearer token.
/// </summary>
internal abstract class ClientPoolBase
{
    private readonly LicensingClient client;

    protected ClientPoolBase(LicensingClient client)
    {
        this.client = client;
    }

    protected LicensingClient Configuration => client;

    /// <summary>
    /// This sends no Authorization header. GetClientAsync completes synchronously, so GetResult
    /// does not wait on I/O.
    /// </summary>
    protected HttpClient CreateClient() => GetClientAsync(null).GetAwaiter().GetResult();

    /// <summary>
    /// Each call returns a new HttpClient held only by the caller.
    /// </summary>
    protected Task<HttpClient> GetClientAsync(string userKey)
    {
        ClientSettings settings = client.Settings;
        HttpClient httpClient = NewHttpClient(settings);
        // A null or relative Address throws here. Relative paths resolve against it: ".../api/"
        // with "activate" gives ".../api/activate", but ".../api" gives ".../activate".
        httpClient.BaseAddress = new Uri(settings.Address);
        if (!string.IsNullOrEmpty(userKey))
        {
            // With an empty key the request carries no Authorization header.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", userKey);
        }
        return Task.FromResult(httpClient);
    }

    /// <summary>
    /// httpConfigure runs on fresh options for every client.
    /// </summary>
    internal static HttpClient NewHttpClient(ClientOptions settings)
    {
        HttpOptions options = new HttpOptions();
        settings.httpConfigure?.Invoke(options);
        // A supplied handler is passed with disposeHandler false, so disposing the client leaves
        // the handler usable by other clients.
        HttpClient httpClient = options.Handler == null ? new HttpClient() : new HttpClient(options.Handler, false);
        // Without a value the client keeps the HttpClient default of 100 seconds. A zero or
        // negative span, other than InfiniteTimeSpan, throws.
        if (options.Timeout.HasValue)
        {
            httpClient.Timeout = options.Timeout.Value;
        }
        return httpClient;
    }
}

/// <summary>
/// Posts a protobuf message as JSON and reads the JSON reply into its message type.
/// </summary>
internal static class HttpClientJsonExtensions2
{
    /// <summary>
    /// JsonFormatter.Default writes lowerCamelCase names and leaves out fields at their default
    /// value.
    /// </summary>
    public static async Task<TResponse> PostJsonAsync<TRequest, TResponse>(HttpClient client, string path, TRequest request, CancellationToken cancellationToken)
        where TRequest : IMessage where TResponse : IMessage<TResponse>, new()
    {
        using StringContent content = new StringContent(JsonFormatter.Default.Format(request), System.Text.Encoding.UTF8, "application/json");
        using HttpResponseMessage response = await client.PostAsync(path, content, cancellationToken);
        // A non-success status throws before the body is read, so error bodies are never parsed.
        response.EnsureSuccessStatusCode();
        string json = await response.Content.ReadAsStringAsync(cancellationToken);
        // JsonParser.Default throws on a field the reply type does not know, so a field added on
        // the server side breaks parsing here.
        return JsonParser.Default.Parse<TResponse>(json);
    }
}

/// <summary>
/// The user key in use by a licensing client and how long its licence lasts (nao), kept in
/// isolated storage: efh reads it when none is held, efg writes it.
/// </summary>
internal sealed class LicenseStore : IsolatedCache
{
    /// <summary>
    /// Every instance uses the one storage entry "LicenseStore", whatever the owner.
    /// </summary>
    public LicenseStore(LicensingClient owner) : base("LicenseStore")
    {
    }

    public string UserKey { get; set; }

    /// <summary>
    /// An unset Lifetime2 reads as zero, the same as an explicit zero.
    /// </summary>
    public TimeSpan nao { get => Lifetime2 ?? TimeSpan.Zero; set => Lifetime2 = value; }

    public void efh()
    {
        // A key already held wins over the stored one. A failed load leaves UserKey null.
        if (UserKey == null && TryLoadText(out string text))
        {
            UserKey = text;
        }
    }

    public void efg()
    {
        // A null key writes nothing, so the stored key stays as it was.
        if (UserKey != null)
        {
            SaveText(UserKey);
        }
    }
}

/// <summary>
/// Sends a report package to the licence server over gRPC-Web style HTTP (the address and handler
/// come from the client's HTTP settings).
/// </summary>
internal sealed class GrpcAccountClient : IWebRequestBuilder
{
    private readonly IClientContext owner;

    public GrpcAccountClient(IClientContext owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// The client has no BaseAddress, so url must be absolute. A null Source posts an empty body.
    /// </summary>
    public async Task<ActivationResult4> SendAsync(string url, PackageInfo package, CancellationToken cancellationToken = default)
    {
        using HttpClient client = ClientPoolBase.NewHttpClient(owner.Context);
        using StringContent content = new StringContent(package.Source ?? string.Empty, System.Text.Encoding.UTF8, "application/json");
        using HttpResponseMessage response = await client.PostAsync(url, content, cancellationToken);
        response.EnsureSuccessStatusCode();
        // The reply body is kept as raw text in Reason, not parsed.
        return new ActivationResult4(new FeatureToggle { Reason = await response.Content.ReadAsStringAsync(cancellationToken) });
    }

    public ActivationResult4 Send(string url, PackageInfo package) => SendAsync(url, package).GetAwaiter().GetResult();
}

/// <summary>
/// Keeps report packages on this machine (isolated storage, one entry per address) when no HTTP
/// transport is configured.
/// </summary>
internal sealed class LocalLicenseStore : IWebRequestBuilder
{
    private readonly IClientContext owner;

    public LocalLicenseStore(IClientContext owner)
    {
        this.owner = owner;
    }

    public Task<ActivationResult4> SendAsync(string url, PackageInfo package, CancellationToken cancellationToken = default) => Task.FromResult(Send(url, package));

    public ActivationResult4 Send(string url, PackageInfo package)
    {
        // url names the cache entry, so sends to one url share one entry. A null Source is saved
        // as empty.
        new IsolatedCache(url).SaveText(package.Source ?? string.Empty);
        // Reason holds the package name, not a server reply.
        return new ActivationResult4(new FeatureToggle { Reason = package.Name });
    }
}
