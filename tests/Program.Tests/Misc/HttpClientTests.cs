using System.Diagnostics;
using System.Net;
using evdaro.Http;
using Program.Tests.Core;
using Xunit;

namespace Program.Tests.Misc;

/// <summary>
/// Each login is counted. The client's token becomes "fresh", the only value the server accepts for
/// /secure.
/// </summary>
public class LoginHttpClient(HttpClientSettings settings) : evdaro.Http.HttpClient(settings)
{
    public int Logins;

    public override Task OnAuthorizeAsync()
    {
        Logins++;
        _jwtBearerToken = "fresh";
        return Task.CompletedTask;
    }
}

public class HttpClientTests
{
    // Answers /secure only for "Bearer fresh" and echoes the body of everything else.
    private static (HttpListener, string) StartServer(List<string> log)
    {
        var url = $"http://127.0.0.1:{Transport.FreeTcpPort()}/";
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var ctx = await listener.GetContextAsync();
                var auth = ctx.Request.Headers["Authorization"];
                lock (log) log.Add($"{ctx.Request.HttpMethod} {ctx.Request.Url!.AbsolutePath} {auth}");
                var body = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
                // Because the body is echoed, the test can see that a retried request resends the
                // same content.
                ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/secure" && auth != "Bearer fresh" ? 401 : 200;
                // Disposing the writer closes the response stream, which completes the response.
                await using (var writer = new StreamWriter(ctx.Response.OutputStream)) await writer.WriteAsync(body);
            }
        });
        return (listener, url);
    }

    [Fact]
    public async Task RefusedRequestLogsInAgainAndIsRetriedWithTheNewToken()
    {
        var log = new List<string>();
        var (listener, url) = StartServer(log);
        // Disposing the listener stops it, which ends the accept loop.
        using var _ = listener;
        var client = new LoginHttpClient(new HttpClientSettings { BaseUrl = url });

        var response = await client.PostAsync("secure", new { Bib = 7 });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("{\"Bib\":7}", await response.Content.ReadAsStringAsync());
        Assert.Equal(1, client.Logins);
        // The first attempt carries no token, so its Authorization value is empty and the line
        // ends in a space.
        Assert.Equal(new[] { "POST /secure ", "POST /secure Bearer fresh" }, log);
    }

    [Fact]
    public async Task RequestsPerSecondLimitsTheRate()
    {
        var (listener, url) = StartServer([]);
        using var _ = listener;
        var client = new LoginHttpClient(new HttpClientSettings { BaseUrl = url, RequestsPerSecond = 2 });

        var watch = Stopwatch.StartNew();
        for (var i = 0; i < 3; i++)
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("open")).StatusCode);
        // At 2 requests per second, the third request has to wait about a second after the first.
        // The range allows for timer slack and slow machines.
        Assert.InRange(watch.ElapsedMilliseconds, 900, 3000);
        // /open never answers 401, so no login happens.
        Assert.Equal(0, client.Logins);
    }
}
