using System.Text;
using evdaro.Communication;
using Screens.Packets;
using Xunit;

namespace Program.Tests.Core;

public class TcpTransportTests
{
    /// <summary>
    /// Starts a server on a free port and connects one client. Returns once both sides report
    /// Connected, with the inbox of the server's client states so a test can see the client leave.
    /// </summary>
    private static (Communication server, Communication client, Transport.Inbox<ConnectionState> serverClients)
        Connect(Serialization serialization)
    {
        var port = Transport.FreeTcpPort();
        var server = new Communication(CommunicationSettings.CreateTcpServer(port, serialization));
        var serverClients = new Transport.Inbox<ConnectionState>();
        // Subscribed before the server connects, so the client's arrival is caught.
        server.ClientConnectionStateChanged += (_, e) => serverClients.Add(e.ConnectionState);
        server.Connect();
        var client = new Communication(CommunicationSettings.CreateTcpClient("127.0.0.1", port, serialization));
        var clientStates = Transport.States(client);
        client.Connect();
        // WaitFor skips the Connecting states that come first.
        Transport.WaitFor(clientStates, ConnectionState.Connected);
        Assert.Equal(ConnectionState.Connected, serverClients.Next());
        return (server, client, serverClients);
    }

    [Fact]
    public void LinesGoBothWaysAndTheServerDropsAClientThatLeaves()
    {
        var (server, client, serverClients) = Connect(Serialization.Lines);
        var serverLines = Transport.Lines(server);
        var clientLines = Transport.Lines(client);

        client.SendEncapsulated("start 17");
        Assert.Equal("start 17", serverLines.Next());
        server.SendEncapsulated("ok 17");
        // Two sends arrive as two separate lines, in order.
        server.SendEncapsulated("ok 18");
        Assert.Equal("ok 17", clientLines.Next());
        Assert.Equal("ok 18", clientLines.Next());
        Assert.Equal(1, server.ConnectedClientCount);

        client.Disconnect();
        Assert.Equal(ConnectionState.Disconnected, serverClients.Next());
        Assert.Equal(0, server.ConnectedClientCount);
        server.Disconnect();
    }

    [Fact]
    public void JsonPacketArrivesAsTheSameTypedObjectAndABadOneAsAnError()
    {
        var (server, client, _) = Connect(Serialization.Json);
        var serverObjects = Transport.Objects(server);
        var clientObjects = Transport.Objects(client);
        // Plain lines come through LineReceived even in Json mode; PING below needs this inbox.
        var serverLines = Transport.Lines(server);
        var serverErrors = new Transport.Inbox<Exception>();
        server.DeserializationException += (_, e) => serverErrors.Add(e.Exception);
        var wire = new StringBuilder();
        // Records the raw bytes so the test can check the type name and the line end on the wire.
        server.BytesReceived += (_, e) => wire.Append(Encoding.UTF8.GetString(e.Bytes));

        client.Send(new BatchPacket
        {
            LayoutName = "Start",
            Packets =
            {
                new LoadLayoutPacket { LayoutName = "Start", Filename = "start.xaml" },
                new ShowLayoutPacket { LayoutName = "Start", ShouldBeOnlyLayout = false }
            }
        });
        var batch = Assert.IsType<BatchPacket>(serverObjects.Next());
        // The full type name goes with the packet, which lets the receiver build the same type
        // again.
        Assert.Contains("\"$type\":\"Screens.Packets.BatchPacket, Screens.Packets\"", wire.ToString());
        // Each JSON packet is framed by a CR line end.
        Assert.EndsWith("\r", wire.ToString());
        Assert.Equal("Start", batch.LayoutName);
        Assert.Collection(batch.Packets,
            p => Assert.Equal("start.xaml", Assert.IsType<LoadLayoutPacket>(p).Filename),
            p => Assert.False(Assert.IsType<ShowLayoutPacket>(p).ShouldBeOnlyLayout));

        // The server answers its clients the same way; a line with no JSON in it stays a line.
        server.Send(new UnloadLayoutPacket { LayoutName = "Start" });
        Assert.Equal("Start", Assert.IsType<UnloadLayoutPacket>(clientObjects.Next()).LayoutName);
        client.SendEncapsulated("PING");
        Assert.Equal("PING", serverLines.Next());
        // A line with JSON that does not parse reaches the server as a DeserializationException.
        client.SendEncapsulated("{\"$type\":");
        // The error raised is Newtonsoft's JsonException, not a plain line.
        Assert.IsAssignableFrom<Newtonsoft.Json.JsonException>(serverErrors.Next());

        client.Disconnect();
        server.Disconnect();
    }

    [Fact]
    public void BytesModeCarriesAnObjectThroughTheBinaryFormatter()
    {
        var (server, client, _) = Connect(Serialization.Bytes);
        var serverObjects = Transport.Objects(server);

        // Framed by the line end like a line: what is sent must not hold byte 13 in its
        // serialized form (a 13-character string would, in its length).
        client.Send("lap 3 bib 42");
        Assert.Equal("lap 3 bib 42", serverObjects.Next());

        client.Disconnect();
        server.Disconnect();
    }

    [Fact]
    public void ClientToAClosedPortRetriesUntilDisconnected()
    {
        // Nothing listens on this port, so every connect is refused.
        var port = Transport.FreeTcpPort();
        var client = new Communication(CommunicationSettings.CreateTcpClient("127.0.0.1", port));
        var states = Transport.States(client);

        client.Connect();
        Assert.Equal(ConnectionState.Connecting, states.Next());
        // The refused connect is retried after a second, which starts over with Connecting.
        Assert.Equal(ConnectionState.Connecting, states.Next(3000));
        Assert.Equal(ConnectionState.Connecting, client.ConnectionState);

        Thread.Sleep(200); // the second attempt has been refused and waits to retry
        client.Disconnect();
        Assert.Equal(ConnectionState.Disconnected, states.Next());
        // From now on a further retry would succeed and be accepted here.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
        listener.Start();
        try
        {
            // Without Disconnect the retry would come within the second after the refusal.
            Assert.False(listener.AcceptTcpClientAsync().Wait(1200), "the client kept retrying after Disconnect");
        }
        finally
        {
            listener.Stop();
        }
    }
}
