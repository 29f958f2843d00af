using System.Net.Sockets;
using System.Text;
using evdaro.Communication;
using Program.Tests.Core;
using Screens.Packets;
using ScreensServer.Communication;
using Xunit;

namespace Program.Tests.Internals;

public class PacketTransportTests
{
    /// <summary>
    /// The server's packet port: its settings are turned to JSON by ClientsCommunication, which also
    /// registers the rewrite of the packets' old type names. The packets are then read by 001's TCP
    /// server from CR-terminated JSON with a "$type". ProcessPacket, which follows, needs WPF's Dispatcher.
    /// </summary>
    [Fact]
    public void PacketsAreReadByTheirTypeNamesOldAndNew()
    {
        var port = Transport.FreeTcpPort();
        var settings = CommunicationSettings.CreateTcpServer(port, Serialization.Bytes);
        _ = new ClientsCommunication(Server.RenderManager(), null, settings);
        Assert.Equal(Serialization.Json, settings.Serialization);

        using var server = new Communication(settings);
        var objects = Transport.Objects(server);
        server.Connect();
        using var client = new TcpClient("127.0.0.1", port);
        var stream = client.GetStream();
        void Send(string json) => stream.Write(Encoding.UTF8.GetBytes(json + "\r"));

        Send("""{"$type":"Screens.Packets.ShowLayoutPacket, Screens.Packets","LayoutName":"Score","ShouldBeOnlyLayout":false}""");
        var show = Assert.IsType<ShowLayoutPacket>(objects.Next());
        Assert.Equal("Score", show.LayoutName);
        Assert.False(show.ShouldBeOnlyLayout);

        Send("""{"$type":"Screens.Exchange.Packets.UnloadLayoutPacket, Screens.Packets","LayoutName":"Score"}""");
        Assert.Equal("Score", Assert.IsType<UnloadLayoutPacket>(objects.Next()).LayoutName);

        Send("""{"$type":"ScreensExchange.Packets.BatchPacket, ScreensExchange.Packets","Packets":[{"$type":"ScreensExchange.Packets.ChangeBrightnessPacket, ScreensExchange.Packets","Brightness":40}]}""");
        var batch = Assert.IsType<BatchPacket>(objects.Next());
        Assert.Equal(40, Assert.IsType<ChangeBrightnessPacket>(Assert.Single(batch.Packets)).Brightness);
    }
}
