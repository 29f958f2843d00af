/*
 * Returns an access token, first from a cache built on the given file path and otherwise by
 * posting the user name and password as JSON to a login endpoint. Each fetched token is written
 * back to the cache along with the lifetime given in the response. The provider owns both the
 * HttpClient and the cache, and disposing it releases both.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

internal sealed class CachedTokenProvider : IHttpTransport, IDisposable {
    private readonly IsolatedCache Store;
    private readonly HttpClient Client;

    private bool Disposed;
    private readonly object DisposeLock = new();

    public CachedTokenProvider(HttpClient client, string filepath, string? keySource = null) {
        Client = client ?? throw new ArgumentNullException(nameof(client));
        Store = new(filepath ?? throw new ArgumentNullException(nameof(filepath)));

        // KeySource is set only when a value is supplied; otherwise the cache keeps its current
        // value.
        if (keySource is not null) Store.KeySource = keySource;
    }
    ~CachedTokenProvider() => Dispose(false);

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Repeated calls do nothing once Disposed is set. The finalizer path skips the owned objects.
    /// </summary>
    private void Dispose(bool dispose) {
        lock (DisposeLock) {
            if (Disposed) return;
            if (dispose) {
                Client.Dispose();
                Store.Dispose();
            }
            Disposed = true;
        }
    }

    private void ThrowIfDisposed() {
        if (Disposed) throw new ObjectDisposedException(nameof(CachedTokenProvider));
    }

    public async Task<string> PostAsync(string userName, string password) {
        ThrowIfDisposed();
        if (password == null) throw new ArgumentNullException(nameof(password));

        // if we have a token in storage, return that immediately
        if (Store.TryLoadText(out string storedToken)) return storedToken;

        var req = new TextPairMessage() {
            Name = userName,
            Value = password
        };
        var resData = await HttpClientJsonExtensions2.PostJsonAsync<TextPairMessage, TokenResponse>(Client, "auth/login?client_id=screens_pro_emote_player_overlay", req, default(CancellationToken));

        // The lifetime is assigned before SaveText, so it is already set when the token is
        // written.
        Store.Lifetime2 = resData.ExpiresIn.ToTimeSpan();
        Store.SaveText(resData.AccessToken);
        return resData.AccessToken;
    }
}
