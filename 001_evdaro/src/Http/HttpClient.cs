using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ComposableAsync;
using Polly;
using Polly.Retry;
using RateLimiter;

namespace evdaro.Http;

/// <summary>
/// Subclasses supply the token in _jwtBearerToken and the re-login step in OnAuthorizeAsync.
/// </summary>
public abstract class HttpClient
{
    private AsyncRetryPolicy<HttpResponseMessage> _policy;
    private System.Net.Http.HttpClient _client;
    private readonly HttpClientSettings _settings;

    protected string _jwtBearerToken;


    public HttpClientSettings Settings => _settings;

    /// <summary>
    /// On Authorize condition. This is a chance for consumers of the Http Client to 
    /// refresh their login credentials (if the clients are set up that way), for example.
    /// </summary>
    /// <returns></returns>
    public abstract Task OnAuthorizeAsync();

    /// <summary>
    /// Primary Constructor accepting a settings object
    /// </summary>
    /// <param name="settings"></param>
    public HttpClient(HttpClientSettings settings)
    {
        _settings = settings;
        var limiter = TimeLimiter.GetFromMaxCountByInterval(settings.RequestsPerSecond ?? 1, TimeSpan.FromSeconds(1));

        // A null or non-positive RequestsPerSecond gives a plain handler with no throttling.
        // Otherwise requests pass the limiter, which allows RequestsPerSecond requests per second.
        HttpMessageHandler handler = settings.RequestsPerSecond > 0
            ? limiter.AsDelegatingHandler()
            : new HttpClientHandler();

        // Responses with 401 or 440 call OnAuthorizeAsync and then run the same request delegate
        // once more. A second refusal is returned to the caller as it is, not thrown.
        _policy = Policy.HandleResult<HttpResponseMessage>
            (r => r.StatusCode == HttpStatusCode.Unauthorized || (int) r.StatusCode == 440).RetryAsync(1, async (a,b,c) => await OnAuthorizeAsync());

        _client = new System.Net.Http.HttpClient(handler)
        {
            BaseAddress = new Uri(settings.BaseUrl ?? "http://localhost"),
        };
    }


    public async Task<HttpResponseMessage> ExecuteThrottledAsync(Func<Task<HttpResponseMessage>> context)
    {
        // The header sits on the shared client, so it applies to every later request until another
        // token replaces it. A null token leaves any earlier header in place. It is set on each
        // try, so the retry after OnAuthorizeAsync carries the new token.
        return await _policy.ExecuteAsync(async () =>
        {
            if (_jwtBearerToken != null)
            {
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _jwtBearerToken);
            }

            return await context();
        });
    }

    public async Task<HttpResponseMessage> GetAsync(string requestUri)
    {
        var resp = await ExecuteThrottledAsync
        (
            async () => await _client.GetAsync(requestUri)
        );

        return resp;
    }

    public async Task<HttpResponseMessage> PostAsync(string requestUri, object obj)
    {
        // This overload serializes with System.Text.Json default options.
        var json = System.Text.Json.JsonSerializer.Serialize(obj);
        var resp = await PostAsync(requestUri, json);
        return resp;
    }

    public async Task<HttpResponseMessage> PostAsync(string requestUri, string json)
    {
        var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
        var resp = await ExecuteThrottledAsync(async () => await _client.PostAsync(requestUri, content));
        return resp;
    }

    public async Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content)
    {
        var resp = await ExecuteThrottledAsync(async () => await _client.PostAsync(requestUri, content));
        return resp;
    }
}

public class HttpClientSettings
{
    public int? RequestsPerSecond;

    public string BaseUrl { get; set; }

    public bool Enabled { get; set; } = true;
}
