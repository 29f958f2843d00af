namespace Program.Tests.Client;

using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using evdaro.Communication;
using evdaro.Screens;
using Program.Tests.Core;
using Screens.Packets;
using Xunit;
using ScreensClient = evdaro.Screens.ScreensClient;

/// <summary>
/// 002's ScreensClient against a 001 TcpServer in JSON mode on loopback, as the render server listens.
/// </summary>
public class ScreensClientTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test gets its own server on its own port
    /// and its own packet queue.
    /// </summary>
    readonly int port = Transport.FreeTcpPort();
    readonly Communication server;
    /// <summary>
    /// Holds packets in arrival order; Next waits up to 5 s for each one.
    /// </summary>
    readonly BlockingCollection<object> atServer = new();
    readonly List<ScreensClient> clients = new();

    public ScreensClientTests()
    {
        server = new Communication(CommunicationSettings.CreateTcpServer(port, Serialization.Json));
        server.ObjectReceived += (s, e) => atServer.Add(e.Object);
        server.Connect();
    }

    /// <summary>
    /// xUnit calls Dispose after each test, including a failed one, so its clients and server get
    /// disconnected.
    /// </summary>
    public void Dispose()
    {
        clients.ForEach(c => c.Disconnect());
        server.Disconnect();
    }

    internal static ScreensClientSettings Settings(int port) => new()
    {
        RequestPreviewIntervalSeconds = 0,
        Ports = { new ScreensPortSettings { TcpClient = { RemoteHost = "127.0.0.1", RemotePort = port } } }
    };

    /// <summary>
    /// Polls every 10 ms; a condition still false after 5 s throws TimeoutException.
    /// </summary>
    internal static void Until(Func<bool> condition)
    {
        var end = DateTime.UtcNow.AddSeconds(5);
        while (!condition())
        {
            if (DateTime.UtcNow > end) throw new TimeoutException();
            Thread.Sleep(10);
        }
    }

    ScreensClient Connect(ScreensClient client = null)
    {
        client ??= new ScreensClient(Settings(port));
        clients.Add(client);
        client.Connect();
        // Waits on both sides. Each test has its own server, so a count of 1 means this client; a
        // second Connect in one test would see a count of 2 and time out.
        Until(() => client.ConnectionState == ConnectionState.Connected && server.ConnectedClientCount == 1);
        return client;
    }

    internal T Next<T>()
    {
        // Assert.IsType requires the exact type, so a packet of a derived type fails here.
        Assert.True(atServer.TryTake(out var packet, 5000), "nothing reached the server");
        return Assert.IsType<T>(packet);
    }

    [Fact]
    public void Connect_WithNoServer_IsReportedNotThrown()
    {
        // A port that was free, so nothing listens on it.
        var client = new ScreensClient(Settings(Transport.FreeTcpPort()));
        clients.Add(client);
        var states = new ConcurrentQueue<ConnectionState>();
        client.ConnectionStateChanged += (s, e) => states.Enqueue(e.ConnectionState);

        client.Connect();
        // Sending while not connected must not throw either.
        client.Send(new ChangeBrightnessPacket());

        Until(() => states.Contains(ConnectionState.Connecting));
        Assert.NotEqual(ConnectionState.Connected, client.ConnectionState);
        // Connecting must be reported, and Connected never.
        Assert.DoesNotContain(ConnectionState.Connected, states);
    }

    [Fact]
    public void Layouts_LoadShowUnload_ReachTheServerAsBatches()
    {
        var client = Connect();
        var first = client.GetLayout("first.xaml", "First");
        var second = client.GetLayout("second.xaml", "Second");

        first.Load();
        // Each single layout action reaches the server as a batch of one packet.
        var load = Assert.IsType<LoadLayoutPacket>(Assert.Single(Next<BatchPacket>().Packets));
        Assert.Equal(("First", "first.xaml"), (load.LayoutName, load.Filename));
        Assert.Equal(LayoutStates.Loaded, first.State);

        first.Show();
        var show = Assert.IsType<ShowLayoutPacket>(Assert.Single(Next<BatchPacket>().Packets));
        Assert.Equal("First", show.LayoutName);
        Assert.True(show.ShouldBeOnlyLayout);

        // Only one layout is visible: showing the second (not yet loaded: load, then show) unloads the first.
        second.LoadAndShow();
        // Loading and showing the second arrive as one batch, and the unload of the first arrives
        // as the next batch.
        Assert.Collection(Next<BatchPacket>().Packets,
            p => Assert.Equal(("Second", "second.xaml"), (Assert.IsType<LoadLayoutPacket>(p).LayoutName, ((LoadLayoutPacket)p).Filename)),
            p => Assert.Equal("Second", Assert.IsType<ShowLayoutPacket>(p).LayoutName));
        Assert.Equal("First", Assert.IsType<UnloadLayoutPacket>(Assert.Single(Next<BatchPacket>().Packets)).LayoutName);
        // The unloaded first layout goes back to None, not to Loaded.
        Assert.Equal((LayoutStates.None, LayoutStates.Shown), (first.State, second.State));

        second.Unload();
        Assert.Equal("Second", Assert.IsType<UnloadLayoutPacket>(Assert.Single(Next<BatchPacket>().Packets)).LayoutName);
        client.UnloadAllLayouts();
        // UnloadAllLayouts is sent on its own, not inside a batch.
        Next<UnloadAllLayoutsPacket>();
    }

    [Fact]
    public void LoadLayout_WithPrefix_NamesTheSameLayoutInPacketAndLayout()
    {
        var settings = Settings(port);
        settings.LayoutNamePrefix = "Desk_";
        var client = Connect(new ScreensClient(settings));

        var layout = client.LoadLayout("a.xaml", "A");

        // The prefix goes before the given name, so "Desk_" + "A" gives "Desk_A" in the packet and
        // in the layout alike. LoadLayout sends a bare LoadLayoutPacket, not a batch.
        Assert.Equal("Desk_A", Next<LoadLayoutPacket>().LayoutName);
        Assert.Equal("Desk_A", layout.LayoutName);
    }

    [Fact]
    public void ShowAndClear_ShowLoadedLayouts_AndUnloadAllButSticky()
    {
        var client = Connect();
        var sticky = client.GetLayout("sticky.xaml", "Sticky");
        sticky.IsSticky = true;
        var loaded = client.GetLayout("loaded.xaml", "Loaded");
        sticky.Load();
        loaded.Load();
        // Takes the two load batches, so that the next packets are the ones Show sends.
        Next<BatchPacket>();
        Next<BatchPacket>();

        // F1: every loaded layout is shown.
        client.Show();
        // Select is lazy: Next runs only when Assert.Equal enumerates shown, and any further
        // enumeration would take two more packets.
        var shown = Enumerable.Range(0, 2).Select(_ => Assert.IsType<ShowLayoutPacket>(Assert.Single(Next<BatchPacket>().Packets)).LayoutName);
        // Sticky comes first, as it was created and loaded first.
        Assert.Equal(new[] { "Sticky", "Loaded" }, shown);

        // Esc: all but the sticky layout are unloaded.
        client.Clear();
        Assert.Equal("Loaded", Assert.IsType<UnloadLayoutPacket>(Assert.Single(Next<BatchPacket>().Packets)).LayoutName);
        Assert.Equal((LayoutStates.Shown, LayoutStates.None), (sticky.State, loaded.State));
        // Nothing else arrives within 200 ms, so the sticky layout is neither unloaded nor sent
        // again.
        Assert.False(atServer.TryTake(out _, 200));
    }

    [Fact]
    public void PropertyBrightnessAndSequence_ReachTheServer()
    {
        var client = Connect();

        client.SetProperty("Layout", "Title", "Text", "Hello");
        client.Send(new ChangeBrightnessPacket { Brightness = 40 });
        client.Send(new SequencePacket
        {
            SequenceName = "Loop",
            Layouts = { new SequenceLayout { LayoutName = "Layout", Filename = "a.xaml", SecondsElapsed = 3, Properties = { new SetPropertyPacket { ElementName = "Title", PropertyName = "Text", Value = "x" } } } }
        });

        // These arrive bare and in the order sent, one packet for each Send or SetProperty.
        var property = Next<SetPropertyPacket>();
        Assert.Equal(("Layout", "Title", "Text", (object)"Hello"), (property.LayoutName, property.ElementName, property.PropertyName, property.Value));
        Assert.Equal(40, Next<ChangeBrightnessPacket>().Brightness);
        var sequence = Next<SequencePacket>();
        var layout = Assert.Single(sequence.Layouts);
        // SecondsElapsed is an int?, so the expected value is cast to match the tuple type and
        // compare equal.
        Assert.Equal(("Loop", "a.xaml", (int?)3, "x"), (sequence.SequenceName, layout.Filename, layout.SecondsElapsed, Assert.Single(layout.Properties).Value));
    }

    [Fact]
    public void WhatTheServerSends_ReachesTheClient()
    {
        var client = Connect();
        var atClient = new BlockingCollection<object>();
        client.ObjectReceived += (s, e) => atClient.Add(e.Object);

        server.Send(new RenderLayoutsOnDiskPacket { WorkingDirectory = "layouts", Layouts = { new RenderLayoutOnDisk { Filename = "a.xaml", Elements = { new RenderLayoutOnDiskElement { ElementName = "Title" } } } } });
        server.Send(new RenderLayoutsOnDiskChangedPacket());
        server.Send(new ServerLogPacket { Message = "loaded" });
        server.Send(new PreviewPacket { Screenshot = [1, 2, 3] });
        server.Send(new OnAirPacket { Screenshot = [4] });
        // Packets named as by older servers are mapped onto Screens.Packets.
        server.SendPlain("{\"$type\":\"Screens.Exchange.Packets.ServerLogPacket, ScreensExchange.Packets\",\"Message\":\"old\"}\r");

        object Take() { Assert.True(atClient.TryTake(out var o, 5000)); return o; }
        Assert.IsType<RenderLayoutsOnDiskPacket>(Take());
        // AvailableRenderLayous must already hold the layouts by the time ObjectReceived reports
        // the packet.
        Assert.Equal("Title", Assert.Single(Assert.Single(client.AvailableRenderLayous.Layouts).Elements).ElementName);
        Assert.IsType<RenderLayoutsOnDiskChangedPacket>(Take());
        Assert.Equal("loaded", Assert.IsType<ServerLogPacket>(Take()).Message);
        Assert.Equal(new byte[] { 1, 2, 3 }, Assert.IsType<PreviewPacket>(Take()).Screenshot);
        Assert.Equal(new byte[] { 4 }, Assert.IsType<OnAirPacket>(Take()).Screenshot);
        // The old-style packet arrives last, as a ServerLogPacket of Screens.Packets.
        Assert.Equal("old", Assert.IsType<ServerLogPacket>(Take()).Message);
    }

    [Fact]
    public void GenericLayout_LoadAndShow_SendsItsPropertiesMethodsAndDataContext()
    {
        // 003's client takes its settings from the running App; here its base constructor is given them.
        var client = (global::ScreensClient.Screens.ScreensClient)RuntimeHelpers.GetUninitializedObject(typeof(global::ScreensClient.Screens.ScreensClient));
        // GetUninitializedObject runs no constructor. This line runs only the base ScreensClient
        // constructor on the object, so the derived class's constructor and field initialisers
        // never run, and its fields stay at their defaults.
        typeof(ScreensClient).GetConstructor([typeof(ScreensClientSettings)])!.Invoke(client, [Settings(port)]);
        Connect(client);
        var layout = new global::ScreensClient.Screens.GenericLayout(client, new LayoutPacket
        {
            LayoutName = "Board",
            Filename = "board.xaml",
            Properties =
            {
                new SetPropertyPacket { ElementName = "Title", PropertyName = "Text", Value = "Hello" },
                new SetPropertyPacket { ElementName = "Clock", PropertyName = "Start()", Value = "a|b" },
                new SetPropertyPacket { ElementName = "Clock", PropertyName = "Stop()" },
                new SetPropertyPacket { ElementName = "Name", Value = "Ann" },
            }
        });

        layout.LoadAndShow();

        var packets = Next<BatchPacket>().Packets;
        // No LayoutNamePrefix is set, so every packet carries the plain name "Board".
        Assert.All(packets.Cast<BaseLayoutPacket>(), p => Assert.Equal("Board", p.LayoutName));
        // The properties map as follows: "Start()" with Value "a|b" becomes a CallMethodPacket
        // Start with values a and b. "Stop()" with no Value gives null Values, printed as an empty
        // "Values=". An entry with no PropertyName becomes a data context entry keyed by
        // ElementName, here Name = "Ann".
        Assert.Collection(packets,
            p => Assert.Equal("board.xaml", Assert.IsType<LoadLayoutPacket>(p).Filename),
            p => Assert.Equal("board.xaml", Assert.IsType<LoadLayoutPacket>(p).Filename),
            p => Assert.Equal(("Title", "Text", (object)"Hello"), (((SetPropertyPacket)p).ElementName, ((SetPropertyPacket)p).PropertyName, ((SetPropertyPacket)p).Value)),
            p => Assert.Equal(("Clock", "Start", "a,b"), (((CallMethodPacket)p).ElementName, ((CallMethodPacket)p).MethodName, string.Join(",", ((CallMethodPacket)p).Values))),
            p => { var call = Assert.IsType<CallMethodPacket>(p); Assert.Equal("Stop", call.MethodName); Assert.Null(call.Values); Assert.EndsWith("Values=", call.ToString()); },
            p => Assert.Equal("Ann", ((IDictionary<string, object>)Assert.IsType<SetDataContextPropertyPacket>(p).DataContext)["Name"]),
            p => Assert.IsType<ShowLayoutPacket>(p));
        Assert.Equal(LayoutStates.Shown, layout.State);
    }
}
