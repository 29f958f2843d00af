using evdaro.Communication;
using Xunit;

namespace Program.Tests.Core;

public class UdpTransportTests
{
    [Fact]
    public void LinesFromTheSenderArriveAtTheReceiver()
    {
        var port = Transport.FreeUdpPort();
        var receiver = new Communication(CommunicationSettings.CreateUdpReceiver(port));
        var lines = Transport.Lines(receiver);
        receiver.Connect();
        Assert.Equal(ConnectionState.Connected, receiver.ConnectionState);

        var sender = new Communication(new CommunicationSettings
        {
            Layer = Layer.UdpSender,
            UdpSender = { RemoteHost = "127.0.0.1", RemotePort = port }
        });
        sender.Connect();
        Assert.Equal(ConnectionState.Connected, sender.ConnectionState);

        // Each datagram arrives whole as one line, the sender's line end included. An empty
        // datagram between them raises nothing and the receiver goes on listening.
        sender.SendEncapsulated("lap 3");
        sender.SendPlain("");
        sender.SendPlain("bib 42");
        Assert.Equal("lap 3\r", lines.Next());
        Assert.Equal("bib 42", lines.Next());

        sender.Disconnect();
        receiver.Disconnect();
    }
}
