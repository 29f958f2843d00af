using System.Net;
using System.Net.Sockets;
using evdaro.Communication;
using evdaro.Communication.Brainboxes;
using evdaro.Communication.Devantech;
using evdaro.Communication.Rtnm;
using Program.Tests.Core;
using Xunit;

namespace Program.Tests.Timing;

/// <summary>
/// Each test checks the exact bytes or text a device sends to a local peer, so any change to the
/// wire format fails here.
/// </summary>
public class RelayTests
{
    [Fact]
    public void DevantechSwitchesAndPulsesAnOutput()
    {
        using var peer = new Peer();
        var relais = peer.Connect(new DevantechRelais(new DevantechRelaisSettings()));
        // Output 2 is switched with no duration, so its four time bytes stay zero.
        relais.SetOutput(2, true);
        relais.SetOutput(0, TimeSpan.FromMilliseconds(1500));
        // Outputs are one-based on the wire; 1500 ms is 0x05DC, high byte first.
        Assert.Equal(new byte[] { 49, 3, 1, 0, 0, 0, 0, 49, 1, 1, 0, 0, 0x05, 0xDC }, peer.Read(14));
        relais.Disconnect();
    }

    [Fact]
    public void BrainboxesSwitchesAnOutputAndBackAfterTheDuration()
    {
        using var peer = new Peer();
        var relay = peer.Connect(new BrainboxesRelay(new BrainboxesRelaySettings()));
        // Switching off for 50 ms sends the off command and then the on command.
        relay.SetOutput(3, false, TimeSpan.FromMilliseconds(50));
        Assert.Equal("#01300\r#01301\r", peer.ReadText("#01300\r#01301\r"));
        relay.Disconnect();
    }

    [Fact]
    public void RtnmSendsLinesAsOneBlockAndBrightnessToTheCommandPort()
    {
        using var lines = new UdpClient(new IPEndPoint(IPAddress.Loopback, Transport.FreeUdpPort()));
        // Brightness goes to 51700 whatever RemotePort says, so this port is fixed and the test
        // fails if it is taken.
        using var commands = new UdpClient(new IPEndPoint(IPAddress.Loopback, 51700));
        lines.Client.ReceiveTimeout = commands.Client.ReceiveTimeout = 5000;
        var settings = new RtnmSettings { Columns = 4, Rows = 2 };
        settings.UdpSender.RemoteHost = "127.0.0.1";
        settings.UdpSender.RemotePort = ((IPEndPoint)lines.Client.LocalEndPoint!).Port;
        var board = new Rtnm(settings);
        board.Connect();

        // The block holds Columns × Rows = 8 characters between header and trailing zero; the null
        // second line shows up only as padding.
        board.SendLines(["GO", null!]);
        board.ChangeBrightness(7);
        IPEndPoint? from = null;
        Assert.Equal("JW\0\0GO      \0"u8.ToArray(), lines.Receive(ref from));
        Assert.Equal(new byte[] { 0x30, 0x01, 0x08, 0x15, 0x00, 7 }, commands.Receive(ref from));
        board.Disconnect();
    }
}
