using System;
using System.Threading.Tasks;
using Grpc.Net.Client;

#nullable enable

/// <summary>
/// Requests access tokens from the token service and caches them locally.
/// </summary>
internal sealed class TokenProvider : IHttpTransport, IDisposable
{
  private readonly GrpcChannel channel;
  private readonly string clientId;
  private readonly IsolatedCache cache;
  private readonly TokenServiceGrpc.TokenServiceClient client;
  private readonly object syncRoot = new();
  private bool disposed;

  /// <summary>
  /// Initializes a new instance of the <see cref="TokenProvider"/> class.
  /// </summary>
  /// <param name="grpcChannel">A <see cref="GrpcChannel"/> instance.</param>
  /// <param name="clientId">The client ID sent with each token request.</param>
  /// <param name="tokenEndpoint">The key under which received tokens are cached.</param>
  /// <param name="clientSecret">An optional secret used for the token cache.</param>
  public TokenProvider(GrpcChannel grpcChannel, string clientId, string tokenEndpoint, string? clientSecret = default)
  {
    // Arguments are checked one at a time before each is stored, so a null argument throws before
    // any later one is read.
    if (grpcChannel is null)
    {
      throw new ArgumentNullException(nameof(grpcChannel));
    }

    channel = grpcChannel;

    if (clientId is null)
    {
      throw new ArgumentNullException(nameof(clientId));
    }

    this.clientId = clientId;

    if (tokenEndpoint is null)
    {
      throw new ArgumentNullException(nameof(tokenEndpoint));
    }

    cache = new(tokenEndpoint);

    // With no secret, the cache keeps whatever KeySource it had at construction.
    if (clientSecret is not null)
    {
      cache.KeySource = clientSecret;
    }

    client = new(grpcChannel);
  }

  /// <inheritdoc/>
  public async Task<string> PostAsync(string accessToken, string securityToken)
  {
    ThrowIfDisposed();

    if (securityToken is null)
    {
      throw new ArgumentNullException(nameof(securityToken));
    }

    // A cached token short-circuits the call, so the token service is contacted only on a cache
    // miss.
    if (cache.TryLoadText(out var token))
    {
      return token;
    }

    // The client ID travels as Name and the security token as Value.
    var request = new TextPairMessage { Name = clientId, Value = securityToken };
    var response = await client.UnaryCallAsync(request);

    cache.SaveText(response.AccessToken);
    // The expiry reported by the service becomes the cache lifetime.
    cache.Lifetime2 = response.ExpiresIn.ToTimeSpan();

    return response.AccessToken;
  }

  /// <summary>
  /// The finalizer passes false so that channel and cache, which may already be finalized, are left
  /// untouched.
  /// </summary>
  ~TokenProvider()
  {
    Dispose(false);
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  private void Dispose(bool disposing)
  {
    // The lock together with the flag makes concurrent or repeated Dispose calls release resources
    // only once.
    lock (syncRoot)
    {
      if (disposed)
      {
        return;
      }

      // Managed resources are released only on an explicit Dispose call.
      if (disposing)
      {
        channel.Dispose();
        cache.__nb50c70715eb4c08cb9cacfe3();
      }

      disposed = true;
    }
  }

  private void ThrowIfDisposed()
  {
    if (disposed)
    {
      throw new ObjectDisposedException(nameof(TokenProvider));
    }
  }
}
