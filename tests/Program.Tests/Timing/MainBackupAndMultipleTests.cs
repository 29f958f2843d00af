using evdaro.Communication;
using evdaro.Communication.MainBackup;
using Program.Tests.Core;
using Xunit;

namespace Program.Tests.Timing;

public class MainBackupAndMultipleTests
{
    [Fact]
    public void MainBackupHandlerStartsInItsInitialRoleAndAnnouncesTheSwitch()
    {
        var handler = new MainBackupHandler(new MainBackupHandlerSettings { InitialState = MainBackupStates.Main, Enabled = true });
        var states = new List<MainBackupStates>();
        handler.StateChanged += (_, e) => states.Add(e.State);

        // Start announces the initial role, so Main is reported before the switch.
        handler.Start();
        handler.ChangeState(MainBackupStates.Backup);
        Assert.Equal([MainBackupStates.Main, MainBackupStates.Backup], states);
        Assert.Equal(MainBackupStates.Backup, handler.State);
    }

    [Fact]
    public void MultipleCommunicationSendsToAllAndHearsEachMember()
    {
        using var peerA = new Peer();
        using var peerB = new Peer();
        var a = peerA.Connect(new Communication(new CommunicationSettings()));
        var b = peerB.Connect(new Communication(new CommunicationSettings()));
        var multiple = new MultipleCommunication([a, b]);
        var heard = new Transport.Inbox<(object?, string?)>();
        multiple.LineReceived += (_, e) => heard.Add((e.Port, e.Line));
        var states = Transport.States(multiple);

        multiple.SendEncapsulated("go");
        // SendEncapsulated ends the line with CR and writes it to every member.
        Assert.Equal("go\r", peerA.ReadText("go\r"));
        Assert.Equal("go\r", peerB.ReadText("go\r"));
        peerB.Write("bib 42\r");
        // The event names the member that heard the line, not the group, and the CR is removed.
        Assert.Equal((b, "bib 42"), heard.Next());

        // One member down of two is reported as Connecting.
        b.Disconnect();
        Assert.Equal(ConnectionState.Connecting, states.Next());
        a.Disconnect();
    }

    private sealed class Wrapped() : ExtendedCommunication(new CommunicationSettings());

    [Fact]
    public void MultipleExtendedCommunicationSendsToAllAndLeavesDisabledMembersOutOfItsState()
    {
        using var peerA = new Peer();
        using var peerB = new Peer();
        // Each wrapper's inner Communication is its Port, and that is what the peer connects to.
        Wrapped a = new(), b = new();
        peerA.Connect((Communication)a.Port);
        peerB.Connect((Communication)b.Port);
        var multiple = new MultipleExtendedCommunication([a, b]);
        var heard = new Transport.Inbox<(object?, string?)>();
        multiple.LineReceived += (_, e) => heard.Add((e.Port, e.Line));
        var states = Transport.States(multiple);

        multiple.SendEncapsulated("go");
        Assert.Equal("go\r", peerA.ReadText("go\r"));
        Assert.Equal("go\r", peerB.ReadText("go\r"));
        peerA.Write("bib 7\r");
        // For wrapped members the event reports the inner port, not the wrapper.
        Assert.Equal((a.Port, "bib 7"), heard.Next());

        // Disabling a member disconnects it, and the rest still count as connected.
        ((Communication)b.Port).Settings.Enabled = false;
        Assert.Equal(ConnectionState.Connected, states.Next());
        multiple.Disconnect();
    }
}
