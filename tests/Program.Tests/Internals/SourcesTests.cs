using System.Net;
using System.Net.Sockets;
using System.Text;
using evdaro.Communication;
using Program.Tests.Core;
using ScreensInternals.Sources;
using Xunit;

namespace Program.Tests.Internals;

public class SourcesTests
{
    [Fact]
    public void FileSourceHandsTheParsedFileToTheGlobalsAndRereadsItOnChange()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var filename = Path.Combine(folder, "score.json");
        // The stamp is larger than int.MaxValue (2147483647), so it has to come back as a long.
        File.WriteAllText(filename, """{"home":{"name":"Blue","goals":2},"periods":[1,2],"stamp":1700000000000}""");
        var renderManager = Server.RenderManager();
        var source = new FileSource(new FileSourceSettings { Name = "score", Filename = filename, Format = FileSourceSettings.Formats.Json }, renderManager);
        source.Start();
        try
        {
            var result = Server.WaitForSource<FileSourceResponse>(renderManager, "score");
            Assert.True(result.IsSuccess, result.ErrorText);
            dynamic value = result.Value;
            Assert.Equal("Blue", (string)value.home.name);
            Assert.Equal(2, (int)value.home.goals);
            // JSON arrays become List<object> of their values.
            Assert.Equal(new List<object> { 1, 2 }, (List<object>)value.periods);
            Assert.Equal(1700000000000L, (long)value.stamp);

            File.WriteAllText(filename, """{"home":{"name":"Blue","goals":3}}""");
            // The first result can still be the latest one, so wait until goals reads 3.
            Server.WaitForSource<FileSourceResponse>(renderManager, "score", r => r.IsSuccess && (int)((dynamic)r.Value).home.goals == 3);
        }
        finally
        {
            source.Stop();
        }
    }

    [Fact]
    public void FileSourceReadsXmlAndReportsBadContent()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var filename = Path.Combine(folder, "start.xml");
        File.WriteAllText(filename, """<list race="1"><athlete bib="7">Ann</athlete><athlete bib="9">Bea</athlete></list>""");
        var renderManager = Server.RenderManager();
        // No Format is given; this XML is read with the default.
        var source = new FileSource(new FileSourceSettings { Name = "start", Filename = filename }, renderManager);
        source.Start();
        try
        {
            var result = Server.WaitForSource<FileSourceResponse>(renderManager, "start");
            dynamic value = result.Value;
            // Repeated child names become a list; attributes become members.
            Assert.Equal("1", (string)value.race);
            Assert.Equal(2, ((List<System.Dynamic.ExpandoObject>)value.athlete).Count);
            Assert.Equal("9", (string)((dynamic)value.athlete[1]).bib);

            File.WriteAllText(filename, "<list><unclosed></list>");
            // Waits on the new content, because the earlier successful result would match any
            // weaker condition.
            result = Server.WaitForSource<FileSourceResponse>(renderManager, "start", r => r.FileContent == "<list><unclosed></list>");
            Assert.False(result.IsSuccess);
            // Bad content still yields a result, with IsSuccess false and an error text.
            Assert.StartsWith("Error parsing file content", result.ErrorText);
        }
        finally
        {
            source.Stop();
        }
    }

    [Fact]
    public void HttpSourcePollsTheUrlReportsErrorCodesAndRestartsOnOneLoop()
    {
        var port = Transport.FreeTcpPort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // Read by the server task on every request; changing it changes the answer to later polls.
        var status = 200;
        // Counts only requests to /once, from the restart check below.
        var onceRequests = 0;
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                if (context.Request.Url!.AbsolutePath == "/once") onceRequests++;
                var body = Encoding.UTF8.GetBytes(status == 200 ? """{"speed":42.5,"leader":"Ann"}""" : "down");
                context.Response.StatusCode = status;
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        var renderManager = Server.RenderManager();
        // Polls every 100 ms, so a change in status shows up quickly.
        var source = new HttpSource(new HttpSourceSettings { Name = "live", Url = $"http://127.0.0.1:{port}/data", Interval = TimeSpan.FromMilliseconds(100) }, renderManager);
        source.Start();
        try
        {
            var result = Server.WaitForSource<HttpSourceResponse>(renderManager, "live");
            Assert.True(result.IsSuccess, result.ErrorText);
            // 42.5 comes back as a number that converts to float.
            Assert.Equal(42.5f, (float)((dynamic)result.Value).speed);
            Assert.Equal("Ann", (string)((dynamic)result.Value).leader);

            status = 500;
            // Waits for the first failed poll after the switch to 500.
            result = Server.WaitForSource<HttpSourceResponse>(renderManager, "live", r => !r.IsSuccess);
            // The status code and body of the failed answer are both reported.
            Assert.Equal(HttpStatusCode.InternalServerError, result.HttpCode);
            Assert.Equal("down", result.ResponseString);
        }
        finally
        {
            source.Stop();
        }

        // Restart leaves one loop: each loop fetches once when enabled, as the interval is long.
        var settings = new HttpSourceSettings { Name = "once", Url = $"http://127.0.0.1:{port}/once", Interval = TimeSpan.FromHours(1), Enabled = false };
        var restarted = new HttpSource(settings, renderManager);
        restarted.Start();
        restarted.Restart();
        // Gives the loops time to settle while fetching is still off.
        Thread.Sleep(300);
        settings.Enabled = true;
        Server.WaitForSource<HttpSourceResponse>(renderManager, "once");
        // Leaves time for a second loop, if there were one, to reach the server before the count
        // is checked.
        Thread.Sleep(500);
        restarted.Stop();
        Assert.Equal(1, onceRequests);
    }

    [Fact]
    public void PortSourceCutsEachLineIntoItsFields()
    {
        // The test plays the device's TCP server; the source connects to it as a client.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var settings = new PortSourceSettings
        {
            Name = "board",
            Port = CommunicationSettings.CreateTcpClient("127.0.0.1", port),
            Mappings =
            {
                new PortSourceMappingSettings { Name = "Bib", Offset = 0, Length = 4, Trim = true },
                new PortSourceMappingSettings { Name = "Time", Offset = 4, Length = 8 },
                new PortSourceMappingSettings { Name = "Rank", Offset = 12, Length = 5, Trim = true },
            }
        };
        var renderManager = Server.RenderManager();
        var source = new PortSource(settings, renderManager);
        source.Start();
        try
        {
            // Blocks until the source has connected.
            using var client = listener.AcceptTcpClient();
            // The "\r" ends the line and is not part of result.Line.
            client.GetStream().Write(Encoding.UTF8.GetBytes("  7 1:02.45 3\r"));
            var result = Server.WaitForSource<PortSourceResponse>(renderManager, "board");
            Assert.Equal("  7 1:02.45 3", result.Line);
            Assert.Equal("7", (string)result.Mappings.Bib);
            Assert.Equal("1:02.45 ", (string)result.Mappings.Time);
            // The line ends before this field, so it is cut short rather than failing.
            Assert.Equal("3", (string)result.Mappings.Rank);
            // The cut value is also written back to the mapping's settings.
            Assert.Equal("7", settings.Mappings[0].Value);
        }
        finally
        {
            source.Stop();
            listener.Stop();
        }
    }
}
