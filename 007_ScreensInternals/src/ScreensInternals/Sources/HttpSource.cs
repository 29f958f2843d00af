/*
 * Polls a URL on a background loop and publishes each response as a source result. Start creates a
 * cancellation token and runs StartFetchingAsync on the thread pool; Stop cancels it. The loop
 * wakes every 100 ms and fetches only when the source is enabled, a URL is set and the interval
 * has passed since the last completed fetch. Each fetch performs a GET, records status and body,
 * parses the body with ParseJson, then replaces Result, raises change notifications and saves the
 * source in the RenderManager's globals.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using evdaro.Extensions;
using ScreensServer.Presentation;

namespace ScreensInternals.Sources;

public class HttpSource : SourceBase
{
    private HttpSourceResponse _result;
    private readonly HttpSourceSettings _settings;
    private CancellationTokenSource _cancellationTokenSource;
    private readonly RenderManager _renderManager;

    public override SourceBaseSettings BaseSettings => Settings;
    public override SourceBaseData ResultBase => Result;

    public HttpSource(HttpSourceSettings settings, RenderManager renderManager)
    {
        _settings = settings;
        _renderManager = renderManager;
    }
    public override void Start()
    {
        _cancellationTokenSource = new CancellationTokenSource();
        var cancellationToken = _cancellationTokenSource.Token;
        Task.Run(() => StartFetchingAsync(cancellationToken));
    }

    public override void Stop()
    {
        _cancellationTokenSource?.Cancel();
    }

    /// <summary>
    /// Cancellation is checked only at the top of each pass and the token is not passed to the
    /// request, so a request in progress still finishes and publishes its result after Stop.
    /// </summary>
    private async void StartFetchingAsync(CancellationToken cancellationToken)
    {
        // MinValue makes the first pass fetch immediately.
        var lastFetch = DateTime.MinValue;
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                var now = DateTime.Now;
                // Settings.Interval here is HttpSourceSettings' own property, default five
                // seconds, which hides the base Interval.
                if (Settings.Enabled && now - lastFetch > Settings.Interval && Settings.Url.IsNotNullOrEmpty())
                {
                    var stopwatch = Stopwatch.StartNew();

                    var result = new HttpSourceResponse
                    {
                        UpdatedAt = now,
                        IsSuccess = true
                    };

                    using (var httpClient = new HttpClient())
                    {
                        string responseContent = null;
                        try
                        {
                            var response = await httpClient.GetAsync(Settings.Url);
                            responseContent = await response.Content.ReadAsStringAsync();
                            result.IsSuccess = response.IsSuccessStatusCode;
                            result.HttpCode = response.StatusCode;
                            // A non-success status keeps the body, which goes into the error
                            // message and is still parsed below.
                            if (!result.IsSuccess)
                                result.SetError(null, $"Error fetching data from {Settings.Url}: {result.HttpCode}, {responseContent}");
                        }
                        catch (Exception ex)
                        {
                            result.SetError(ex, $"Error fetching data from {Settings.Url}: {ex.Message}");
                        }
                        result.ResponseString = responseContent;

                        // When the request threw, responseContent stays null and this branch
                        // records a second, empty-response error.
                        if (responseContent.IsNotNullOrEmpty())
                        {
                            try
                            {
                                ParseJson(result, responseContent);
                                result.ValueText = $"{responseContent.Length} bytes parsed";
                            }
                            catch (Exception ex)
                            {
                                result.SetError(ex, $"Error parsing data: {ex.Message}");
                            }
                        }
                        else
                        {
                            result.SetError(null, $"Error parsing: Response is empty.");
                        }

                        result.Duration = stopwatch.Elapsed;
                        Result = result;
                        OnPropertyChanged(nameof(Result));
                        OnPropertyChanged(nameof(ResultBase));
                        _renderManager.SaveSourceResultInGlobals(this);
                    }

                    // Taken after the fetch, so spacing runs from the end of one fetch: with a 5 s
                    // interval and a 2 s request, the next starts about 7 s after the previous one
                    // began.
                    lastFetch = DateTime.Now;
                }
            }
            catch (Exception)
            {
                // Errors outside the inner handlers pause the loop for ten seconds before polling
                // resumes.
                await Task.Delay(10000);
            }
            
            await Task.Delay(100);
        }
    }
    
    public HttpSourceResponse Result
    {
        get => _result;
        set => _result = value;
    }
    public HttpSourceSettings Settings => _settings;
    
    public override string ToString()
    {
        return $"{nameof(HttpSource)} -> {Settings.Name} ({Settings.Url})";
    }

    public void Dispose()
    {
    }
}
