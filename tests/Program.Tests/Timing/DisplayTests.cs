using evdaro.Communication;
using evdaro.Communication.Display;
using evdaro.Communication.Display.Daldemex;
using evdaro.Communication.Display.Microgate;
using evdaro.Communication.Display.Mled;
using evdaro.Communication.Display.TagHeuer;
using evdaro.Competition;
using Xunit;
using DisplayDriver = evdaro.Communication.Display.Display;

namespace Program.Tests.Timing;

public class DisplayTests
{
    private static readonly Time Runtime = new(0, 0, 1, 23, 4000);

    /// <summary>
    /// Builds the driver the way the program does, from its default settings.
    /// </summary>
    private static DisplayDriver Create(Type settingsType) =>
        DisplayDriver.Create(DisplaySettings.CreateDisplaySettings(settingsType));

    [Fact]
    public void DaldemexDlineSendsBibTimeAndRankAndRepeatsAnUnchangedLineOnlyAfterASecond()
    {
        using var peer = new Peer();
        var display = peer.Connect(Create(typeof(DaldemexDlineDisplaySettings)));
        Assert.IsType<DaldemexDlineDisplay>(display);

        display.SendWhenNeeded(display.GetString(3, 42, Runtime, display.RunningTimePrecision));
        display.SendWhenNeeded(display.GetString(3, 42, Runtime, display.RunningTimePrecision));
        display.SendWhenNeeded(display.GetString(4, 1234, null!, Precision.Tenths));
        var wire = " 42" + new string(' ', 9) + "1:23.4   3\r" + "234" + new string(' ', 18) + "4\r";
        Assert.Equal(wire, peer.ReadText(wire));
        display.Disconnect();
    }

    [Fact]
    public void DaldemexEvdaroDlinePutsFreeTextInTheTimeField()
    {
        using var peer = new Peer();
        var display = peer.Connect(Create(typeof(DaldemexEvdaroDlineDisplaySettings)));
        Assert.IsType<DaldemexEvdaroDlineDisplay>(display);

        display.SendWhenNeeded(display.GetString("START"));
        var wire = new string(' ', 15) + "START  \r";
        Assert.Equal(wire, peer.ReadText(wire));
        display.Disconnect();
    }

    [Fact]
    public void DaldemexGazShowsNoFreeTextAndASpeedInDigitGroups()
    {
        var display = Create(typeof(DaldemexGazDisplaySettings));
        Assert.IsType<DaldemexGazDisplay>(display);
        Assert.Equal("", display.GetString("START"));
        Assert.Equal("    S  \u0001      42.5 ", display.GetSpeedString(42.5f, 1, "."));
    }

    [Fact]
    public void TagHeuerHl980FramesLineNumberIntensityAndText()
    {
        using var peer = new Peer();
        var display = peer.Connect(Create(typeof(Hl980DisplaySettings)));
        display.SendWhenNeeded(display.GetString(null, null, Runtime, display.RunningTimePrecision));
        display.SendWhenNeeded(((HL980Displays)display).GetLine(2, "GO"));
        const string wire = "\u000213" + "1:23.4" + "\n" + "\u000223GO\n";
        Assert.Equal(wire, peer.ReadText(wire));
        display.Disconnect();
    }

    [Fact]
    public void MicroTabAlphaFramesRowCommandAndChecksum()
    {
        using var peer = new Peer();
        var display = peer.Connect(Create(typeof(MicroTabAlphaDisplaySettings)));
        display.SendWhenNeeded(display.GetString("GO"));
        // ESC A S 01 G O ETX add up to 425; the low seven bits are 41, ')'.
        const string wire = "\u001bAS01GO\u0003)";
        Assert.Equal(wire, peer.ReadText(wire));
        display.Disconnect();
    }

    [Fact]
    public void MicroTabGraphFramesPositionFontAndChecksum()
    {
        using var peer = new Peer();
        var display = (MicroTabGraphDisplay)peer.Connect(Create(typeof(MicroTabGraphDisplaySettings)));
        display.SendWhenNeeded(display.GetLine(1, 1, MicroTabGraphFonts.LargeVariable, MicroTabGraphAlignments.Right, "GO"));
        // Font 3 plus right alignment 128 is written as "131"; the bytes add up to 526, low seven bits 14.
        const string wire = "\u001b@S\u0001\0\0\0\u0001\0\0\0" + "0131GO\u0003\u000e";
        Assert.Equal(wire, peer.ReadText(wire));
        display.Disconnect();
    }

    [Fact]
    public void FdsMledFramesLineBrightnessColourAndText()
    {
        using var peer = new Peer();
        var settings = new FdsMledDisplaySettings { DefaultColor = MledColor.Red, Brightness = MledBrightness.Medium };
        var display = peer.Connect(DisplayDriver.Create(settings));
        display.SendWhenNeeded(display.GetString("Zürich"));
        const string wire = "\u000212^cs 1^Zürich\n";
        Assert.Equal(wire, peer.ReadText(wire));
        Assert.Equal("\u000212^cs 1^\n", display.GetSpeedString(null, 1, "."));
        display.Disconnect();
    }

    private sealed class CustomMled(AutomaticMledDisplaySettings settings) : FdsMledAutomatic(settings)
    {
        public override string GetCustomLines() => GetLine(2, "custom");
        public override Precision RunningTimePrecision => Precision.Tenths;
        public override string GetString(string line) => GetLine(1, line);
        public override string GetString(int? rank, int? bib, Time time, Precision precision) => "";
        public override string GetSpeedString(float? speed, int decimals, string decimalSeparator) => "";
    }

    private sealed class CustomMledSettings : AutomaticMledDisplaySettings;

    [Fact]
    public void FdsMledAutomaticSendsTheFrameOfItsModeOnItsOwn()
    {
        using var peer = new Peer();
        var settings = new CustomMledSettings { Mode = MledMode.Text, Text = "GO" };
        var display = peer.Connect(new CustomMled(settings));
        const string text = "\u000213   GO   \n";
        Assert.Equal(text, peer.ReadText(text));

        settings.Mode = MledMode.Custom;
        display.SignalChange();
        const string custom = "\u000223custom\n";
        Assert.Equal(custom, peer.ReadText(custom));
        display.Disconnect();
    }
}
