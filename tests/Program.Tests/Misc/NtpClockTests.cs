using System.Net;
using System.Net.Sockets;
using evdaro.Competition;
using evdaro.Ntp;
using Xunit;

namespace Program.Tests.Misc;

/// <summary>
/// These tests change static state (NtpClient.Port and Clock), so they must not run alongside other
/// tests in the "Clock" collection.
/// </summary>
[Collection("Clock")]
public class NtpClockTests
{
    // Answers every request as an NTP server whose clock runs `ahead` in front of this machine's,
    // holding each request for `hold` ms between its receive and transmit stamps.
    private static UdpClient StartResponder(TimeSpan ahead, int hold = 0)
    {
        void Stamp(byte[] reply, int at)
        {
            // NTP timestamps count seconds from 1900-01-01.
            var seconds = (DateTime.UtcNow + ahead - new DateTime(1900, 1, 1)).TotalSeconds;
            // The upper 32 bits hold whole seconds and the lower 32 bits hold the fraction in
            // units of 2^-32 s.
            var stamp = ((ulong)seconds << 32) | (ulong)((seconds % 1) * 0x100000000L);
            for (var i = 0; i < 8; i++)
                reply[at + i] = (byte)(stamp >> (56 - 8 * i));
        }

        var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    var request = udp.Receive(ref remote);
                    // Anything shorter than the 48-byte NTP header is ignored.
                    if (request.Length < 48) continue;
                    var reply = new byte[48];
                    reply[0] = 0x1C; // version 3, mode 4 (server)
                    // Stratum 1 is what the client reports as PrimaryReference.
                    reply[1] = 1;
                    // The client's transmit stamp is echoed as the originate stamp so the client
                    // can work out the round trip.
                    Array.Copy(request, 40, reply, 24, 8);
                    // The receive stamp is taken before the hold and the transmit stamp after it.
                    Stamp(reply, 32);
                    Thread.Sleep(hold);
                    Stamp(reply, 40);
                    udp.Send(reply, remote);
                }
            }
            catch (Exception e) when (e is ObjectDisposedException or SocketException) { }
        }) { IsBackground = true }.Start();
        return udp;
    }

    [Fact]
    public async Task NtpOffsetIsLearnedAndKeptByTheClock()
    {
        using var responder = StartResponder(TimeSpan.FromSeconds(2), hold: 200);
        // The port is static, so every later NtpClient, including the one Clock uses, talks to
        // this responder.
        NtpClient.Port = ((IPEndPoint)responder.Client.LocalEndPoint!).Port;

        var client = new NtpClient();
        client.Connect("127.0.0.1", 2000);
        Assert.Equal(Mode.Server, client.Mode);
        Assert.Equal(Stratum.PrimaryReference, client.Stratum);
        // This is the responder's 2 s lead, within ±150 ms.
        Assert.InRange(client.LocalClockOffset, 1850, 2150);
        // The server's 200 ms hold is taken out of the round trip.
        Assert.InRange(client.RoundTripDelay, 0, 100);

        // Clock is static, so the finally block has to undo this and the sync for the other tests.
        Clock._ntpServer = "127.0.0.1";
        try
        {
            var internet = await Clock.GetTimeFromInternetAsync();
            Assert.NotNull(internet);
            Clock.Set(internet!.Value.ToLocalTime().DateTime);
            Assert.True(Clock.IsLocallySynced);
            Assert.InRange((Clock.DateTimeNow - DateTime.Now).TotalMilliseconds, 1850, 2150);
            Assert.InRange((Clock.Now - Time.FromDateTime(DateTime.Now)).TotalMilliseconds, 1850, 2150);

            // An impulse that says the time is 3 s behind this machine replaces the NTP offset.
            Clock.Set(Time.FromDateTime(DateTime.Now) - Time.FromSeconds(3L));
            Assert.InRange((Clock.DateTimeNow - DateTime.Now).TotalMilliseconds, -3050, -2950);
        }
        finally
        {
            Clock.Reset();
            Clock._ntpServer = null;
        }
        // Reset drops the local sync.
        Assert.False(Clock.IsLocallySynced);
    }

    [Fact]
    public void NtpSilenceEndsInTimeout()
    {
        using var silent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        NtpClient.Port = ((IPEndPoint)silent.Client.LocalEndPoint!).Port;
        // The socket is bound but never answers, so Connect gives up after the 1000 ms timeout.
        Assert.Throws<TimeoutException>(() => new NtpClient().Connect("127.0.0.1", 1000));
    }
}
