using System.Diagnostics;
using evdaro.Communication;
using Xunit;

namespace Program.Tests.Core;

public class SerialTransportTests
{
    /// <summary>
    /// Two serial ports joined by socat's pseudo-terminal pair.
    /// </summary>
    [Fact]
    public void LinesGoBothWaysOverAPseudoTerminalPair()
    {
        var dir = Directory.CreateTempSubdirectory("serial");
        var portA = Path.Combine(dir.FullName, "a");
        var portB = Path.Combine(dir.FullName, "b");
        // socat makes two linked pseudo-terminals and puts links to them at the two paths.
        // Disposing the Process does not stop socat, so it is killed in finally.
        using var socat = Process.Start("socat", $"pty,raw,echo=0,link={portA} pty,raw,echo=0,link={portB}");
        var a = new Communication(CommunicationSettings.CreateSerialPort(portA, 9600, Serialization.Lines));
        var b = new Communication(CommunicationSettings.CreateSerialPort(portB, 9600, Serialization.Lines));
        // A pseudo-terminal has no modem lines to raise.
        a.Settings.Serial.UseHardwareHandshakeWhenNone = false;
        b.Settings.Serial.UseHardwareHandshakeWhenNone = false;
        try
        {
            var waited = Stopwatch.StartNew();
            // The links appear only once socat is up. Wait up to 5 s, checking every 20 ms.
            while (!(File.Exists(portA) && File.Exists(portB)) && waited.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);

            // Subscribe before Connect so that no line is lost.
            var linesA = Transport.Lines(a);
            var linesB = Transport.Lines(b);
            a.Connect();
            b.Connect();
            Assert.Equal(ConnectionState.Connected, a.ConnectionState);
            Assert.Equal(ConnectionState.Connected, b.ConnectionState);

            a.SendEncapsulated("bib 42");
            Assert.Equal("bib 42", linesB.Next());
            b.SendEncapsulated("ok 42");
            Assert.Equal("ok 42", linesA.Next());
        }
        finally
        {
            a.Disconnect();
            b.Disconnect();
            // Kill socat before deleting the directory that holds its links.
            socat.Kill();
            dir.Delete(true);
        }
    }
}
