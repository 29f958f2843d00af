using System.Collections.Concurrent;
using System.Text;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.C3Timing;
using evdaro.Communication.Timing.Daldemex;
using evdaro.Communication.Timing.Evdaro;
using evdaro.Communication.Timing.Fds;
using evdaro.Communication.Timing.Feibot;
using evdaro.Communication.Timing.Microgate;
using evdaro.Communication.Timing.MyLaps;
using evdaro.Communication.Timing.Raceresult;
using evdaro.Communication.Timing.TagHeuer;
using evdaro.Communication.Timing.Trident;
using evdaro.Communication.Timing.URTIme;
using evdaro.Competition;
using Xunit;
using TimingDevice = evdaro.Communication.Timing.Timing;

namespace Program.Tests.Timing;

public class TimingParserTests
{
    /// <summary>
    /// Looked up once and shared by every test.
    /// </summary>
    private static readonly List<Type> TimingTypes = ITiming.GetAllTimingTypes();

    /// <summary>
    /// Builds the device the way the program does: default settings for the type, then the
    /// timing whose constructor takes them.
    /// </summary>
    private static T Make<T>(Type settingsType) where T : ITiming =>
        (T)ITiming.Create(TimingSettings.CreateTimingSettings(settingsType), TimingTypes);

    /// <summary>
    /// The fraction is in ten-thousandths, so 12:34:56.789 is At(12, 34, 56, 7890).
    /// </summary>
    private static long At(int h, int m, int s, int tenthousands) => new Time(0, h, m, s, tenthousands).Value;

    /// <summary>
    /// Every event a timing raises, in order.
    /// </summary>
    private sealed class Events
    {
        /// <summary>
        /// Backed by a queue, so Next returns events in the order they were raised, including those
        /// raised on a socket thread.
        /// </summary>
        private readonly BlockingCollection<EventArgs> _all = new();

        public Events(ITiming t)
        {
            t.ImpulseReceived += (_, e) => _all.Add(e);
            t.PassingReceived += (_, e) => _all.Add(e);
            t.RuntimeReceived += (_, e) => _all.Add(e);
            t.TotaltimeReceived += (_, e) => _all.Add(e);
            t.StageReceived += (_, e) => _all.Add(e);
            t.HeartbeatReceived += (_, e) => _all.Add(e);
            t.ChannelStatesReceived += (_, e) => _all.Add(e);
            t.SpeedReceived += (_, e) => _all.Add(e);
        }

        /// <summary>
        /// Used to prove that a rejected line raised nothing.
        /// </summary>
        public int Count => _all.Count;

        public T Next<T>()
        {
            // Waits up to 5 s for asynchronous events, and names the missing type on failure.
            Assert.True(_all.TryTake(out var e, 5000), $"no {typeof(T).Name}");
            return Assert.IsType<T>(e);
        }
    }

    [Fact]
    public void TimyStopwatchRaisesImpulseRuntimeTotaltimeAndStage()
    {
        var timy = Make<DaldemexTimyStopwatchTiming>(typeof(DaldemexTimyStopwatchTimingSettings));
        var events = new Events(timy);
        // Every timed line raises its impulse first; an RT or TT line then adds the runtime or
        // totaltime.
        timy.ParseLine("x  12 C1  12:34:56.1234");
        timy.ParseLine("i  12 RT  00:01:23.4500");
        timy.ParseLine("   12 TT  00:02:00.0000");
        // An "n" line carries no time and raises the finish stage for the bib.
        Assert.True(timy.ParseLine("n  12"));

        var impulse = events.Next<ImpulseEventArgs>();
        Assert.Equal(("12", "C1", ChannelTypes.Regular, At(12, 34, 56, 1234)),
            (impulse.Bib, impulse.Channel, impulse.ChannelType, impulse.Timestamp.Value));
        Assert.Equal(ChannelTypes.Manually, events.Next<ImpulseEventArgs>().ChannelType);
        Assert.Equal(At(0, 1, 23, 4500), events.Next<RuntimeEventArgs>().Time.Value);
        events.Next<ImpulseEventArgs>();
        Assert.Equal(At(0, 2, 0, 0), events.Next<TotaltimeEventArgs>().Time.Value);
        var stage = events.Next<StageEventArgs>();
        Assert.Equal(("12", StageTypes.Finish), (stage.Bib, stage.Type));

        // A runtime with three decimals makes a 22-character line.
        timy.ParseLine("x  12 RT  00:01:23.450");
        events.Next<ImpulseEventArgs>();
        Assert.Equal(At(0, 1, 23, 4500), events.Next<RuntimeEventArgs>().Time.Value);
    }

    [Fact]
    public void TimyPcTimerRaisesHeartbeatChannelStatesAndReleasedImpulse()
    {
        var timy = Make<DaldemexTimyPcTimerTiming>(typeof(DaldemexTimyPcTimerTimingSettings));
        var events = new Events(timy);
        // 'C' - 64 = 3: channels 0 and 1 in contact; 'A' - 64 = 1: channel 6.
        timy.ParseLine("12:34:56.7" + new string(' ', 13) + "CA");
        // The slash marks a released flank, and the leading zeros of 0042 are dropped from the
        // bib.
        Assert.True(timy.ParseLine("*0042 C1/ 12:34:56.1234"));

        // .7 seconds is 7000 ten-thousandths.
        Assert.Equal(At(12, 34, 56, 7000), events.Next<HeartbeatEventArgs>().TimeOfDay.Value);
        // Ten channels are always reported, one flag each.
        Assert.Equal(new[] { true, true, false, false, false, false, true, false, false, false },
            events.Next<ChannelStatesEventArgs>().ChannelStates);
        var impulse = events.Next<ImpulseEventArgs>();
        Assert.Equal(("42", "C1", true), (impulse.Bib, impulse.Channel, impulse.FlankeIsReleased));

        // With three-letter channels an impulse line needs a ninth character.
        var threeLetters = Make<DaldemexTimyPcTimerTiming>(typeof(DaldemexTimyPcTimerTimingSettings));
        threeLetters.Settings.UseChannelWithThreeLetters = true;
        Assert.False(threeLetters.ParseLine("*0042 C1"));
    }

    [Fact]
    public void TimyBackupTakesBibZeroForAMemoryLine()
    {
        var timy = Make<DaldemexTimyBackupTiming>(typeof(DaldemexTimyBackupTimingSettings));
        var events = new Events(timy);
        // A memory line gives bib "0" whatever number it carries; without a slash the flank is not
        // released.
        Assert.True(timy.ParseLine("m0042 C0  08:00:00.0001"));

        var impulse = events.Next<ImpulseEventArgs>();
        Assert.Equal(("0", "C0", false, At(8, 0, 0, 1)),
            (impulse.Bib, impulse.Channel, impulse.FlankeIsReleased, impulse.Timestamp.Value));
    }

    [Fact]
    public void Mt1RaisesStartStageAndImpulse()
    {
        var mt1 = Make<DaldemexMt1Timing>(typeof(DaldemexMt1TimingSettings));
        var events = new Events(mt1);
        // An "s" line raises the start stage; 0007 becomes bib "7".
        Assert.True(mt1.ParseLine("s0007"));
        Assert.True(mt1.ParseLine("t0007 C4/ 09:15:00.5000"));

        Assert.Equal(StageTypes.Start, events.Next<StageEventArgs>().Type);
        var impulse = events.Next<ImpulseEventArgs>();
        Assert.Equal(("7", "C4", true, At(9, 15, 0, 5000)),
            (impulse.Bib, impulse.Channel, impulse.FlankeIsReleased, impulse.Timestamp.Value));
    }

    [Fact]
    public void SpeedMasterReadsTheSpeedColumns()
    {
        var speedMaster = Make<DaldemexSpeedMasterTiming>(typeof(DaldemexSpeedMasterTimingSettings));
        var events = new Events(speedMaster);
        Assert.True(speedMaster.ParseLine("SPEED   km/h 123.45"));
        Assert.Equal(123.45m, events.Next<SpeedEventArgs>().Speed);
    }

    [Fact]
    public void MyLapsP3PacketGivesAPassing()
    {
        var p3 = Make<MyLapsP3Protocol>(typeof(MyLapsP3ProtocolTimingSettings));
        var events = new Events(p3);
        var microseconds = BitConverter.GetBytes(45296789000UL); // 12:34:56.789 on 1 Jan 1970
        byte[] packet =
        [
            0x8E, 0x02, 0, 0, 0, 0, 0, 0, 0x01, 0x00, // version, length, crc, flags, passing
            0x03, 4, 0x01, 0x02, 0x03, 0x04, // transponder
            0x02, 1, 0x07, // channel
            0x04, 8, .. microseconds, // time
            0x8F
        ];
        // Split in two, as a socket may deliver it, and interleaved with a second decoder's packet.
        var second = Make<MyLapsP3Protocol>(typeof(MyLapsP3ProtocolTimingSettings));
        var secondEvents = new Events(second);
        // The cut at byte 12 falls inside the transponder record, so each decoder has to keep its
        // own partial packet until the rest arrives.
        p3.ParseBytes(packet[..12]);
        second.ParseBytes(packet[..12]);
        p3.ParseBytes(packet[12..]);
        second.ParseBytes(packet[12..]);

        // Both decoders must report the same passing; the transponder comes back as dashed hex
        // bytes and the channel as two hex digits.
        foreach (var passing in new[] { events.Next<PassingEventArgs>(), secondEvents.Next<PassingEventArgs>() })
            Assert.Equal(("01-02-03-04", "07", At(12, 34, 56, 7890)),
                (passing.Bib, passing.Channel, passing.Timestamp.Value));
    }

    [Fact]
    public void MyLapsTimingScoringStoreIsAcknowledged()
    {
        using var peer = new Peer();
        var ts = peer.Connect(Make<MyLapsTimingScoring>(typeof(MyLapsTimingScoringTimingSettings)));
        var events = new Events(ts);
        // The sequence number 17 is echoed in the acknowledgement, and the prefix before the first
        // @ becomes the channel.
        peer.Write("Finish@Store@ABC123412:34:56.789 @17@\r\n");

        Assert.Equal("Finish@AckStore@17\r\n", peer.ReadText("Finish@AckStore@17\r\n"));
        var passing = events.Next<PassingEventArgs>();
        Assert.Equal(("ABC1234", "Finish", At(12, 34, 56, 7890)),
            (passing.Bib, passing.Channel, passing.Timestamp.Value));
        ts.Disconnect();
    }

    [Fact]
    public void TagHeuerReadsTheLineItWrites()
    {
        var tagHeuer = Make<TagHeuerTHCOM08Timing>(typeof(TagHeuerTHCOM08TimingSettings));
        var events = new Events(tagHeuer);
        // Round trip: whatever GetTimingLine writes, including the Deleted type, ParseLine must
        // read back.
        var line = TagHeuerTHCOM08Timing.GetTimingLine(42, "C1", new Time(At(10, 0, 1, 2500)), ChannelTypes.Deleted);
        tagHeuer.ParseLine(line);

        var impulse = events.Next<ImpulseEventArgs>();
        Assert.Equal(("42", "C1", ChannelTypes.Deleted, At(10, 0, 1, 2500)),
            (impulse.Bib, impulse.Channel, impulse.ChannelType, impulse.Timestamp.Value));
    }

    [Fact]
    public void MicrogateRei2TimeRecordsGiveStartAndLapImpulses()
    {
        var rei2 = Make<MicrogateRei2Protocol>(typeof(MicrogateRei2ProtocolTimingSettings));
        var events = new Events(rei2);
        foreach (var passage in new[] { "000", "002" })
        {
            // Fixed-width record; the time is hhmmss followed by four decimals, so 1234561234 is
            // 12:34:56.1234. Passage 000 gives START and 002 gives LAP2.
            var line = "\u0010" + "0000" + "O" + "000000" + "   42" + "000000" + "C1 " + passage + "0" + " " + "1234561234";
            line = line.PadRight(50);
            // Fed straight to the line handler, with no transport.
            rei2.OnLineReceived(new LineReceivedEventArgs(Encoding.ASCII.GetBytes(line), line));
        }

        var impulse = events.Next<ImpulseEventArgs>();
        Assert.Equal(("42", "START", At(12, 34, 56, 1234)), (impulse.Bib, impulse.Channel, impulse.Timestamp.Value));
        // A lap is recorded on its own channel, as the default recording channels name it.
        Assert.Equal("LAP2", events.Next<ImpulseEventArgs>().Channel);
        Assert.Contains("LAP2", MicrogateRei2ProtocolTimingSettings.DefaultRecordingChannels.Split(' '));
    }

    [Fact]
    public void FdsLineGivesADuplicatedImpulse()
    {
        var fds = Make<FdsProtocol>(typeof(FdsProtocolTimingSettings));
        var events = new Events(fds);
        // The fifth decimal is dropped: .12340 becomes 1234 ten-thousandths.
        const string line = "T=   42 0000 C1 12:34:56.12340";
        fds.OnLineReceived(new LineReceivedEventArgs(Encoding.ASCII.GetBytes(line), line));

        var impulse = events.Next<ImpulseEventArgs>();
        Assert.Equal(("42", "C1", ChannelTypes.Duplicated, At(12, 34, 56, 1234)),
            (impulse.Bib, impulse.Channel, impulse.ChannelType, impulse.Timestamp.Value));
    }

    [Fact]
    public void FeibotReadsChipPassingAndGunStart()
    {
        var feibot = Make<FeibotReader>(typeof(FeibotReaderTimingSettings));
        var events = new Events(feibot);
        // The time comes from the field after @CN@ (19:07:31.943), not from the leading 19:07:32.
        Assert.True(feibot.ParseLine("19:07:32@epc@CN@2025-06-18_19:07:31.943, E2801160"));
        Assert.True(feibot.ParseLine("19:00:01@gunStartTime@CN@2025-06-18_19:00:00.500"));

        var passing = events.Next<PassingEventArgs>();
        Assert.Equal(("E2801160", "F", At(19, 7, 31, 9430)), (passing.Bib, passing.Channel, passing.Timestamp.Value));
        var gun = events.Next<ImpulseEventArgs>();
        Assert.Equal(("M", At(19, 0, 0, 5000)), (gun.Channel, gun.Timestamp.Value));
    }

    [Fact]
    public void RaceresultDecoderAsksForPushPassingsAndReadsPassingAndMarker()
    {
        using var peer = new Peer();
        var decoder = Make<RaceresultDecoderTiming>(typeof(RaceresultDecoderTimingSettings));
        var events = new Events(decoder);
        peer.Connect(decoder);
        // On connect the decoder sends both commands before any passing is written to it.
        const string hello = "SETPROTOCOL;2.6\r\nSETPUSHPASSINGS;1;0\r\n";
        Assert.Equal(hello, peer.ReadText(hello));

        peer.Write("#P;1;123;x;12:34:56.789;0;0;1;0;0;2;1;1\r\n");
        // This record must come back as a marker impulse on M2-1, not as a passing.
        peer.Write("#P;2;99999;x;12:35:00.000;0;0;1;0;0;2;1;0\r\n");
        var passing = events.Next<PassingEventArgs>();
        Assert.Equal(("123", "2-1", true, At(12, 34, 56, 7890)),
            (passing.Bib, passing.Channel, passing.IsStoredDetection, passing.Timestamp.Value));
        Assert.Equal("M2-1", events.Next<ImpulseEventArgs>().Channel);
        decoder.Disconnect();
    }

    [Fact]
    public void RaceresultRawDataExporterReadsTextAndJsonRecords()
    {
        var exporter = Make<RaceresultRawDataExporterTiming>(typeof(RaceresultRawDataExporterTimingSettings));
        var events = new Events(exporter);
        // The time is seconds after midnight: 45296.5 = 12 × 3600 + 34 × 60 + 56.5, i.e.
        // 12:34:56.5.
        Assert.True(exporter.ParseLine("1;123;0;45296.5;0;0;1;x;x;2;1;Finish"));
        Assert.True(exporter.ParseLine("{\"Bib\":7,\"TimingPoint\":\"Finish\",\"Time\":45296.5,\"Passing\":{\"IsMarker\":false,\"Channel\":3,\"LoopID\":1}}"));

        var text = events.Next<PassingEventArgs>();
        Assert.Equal(("123", "2-1", At(12, 34, 56, 5000)), (text.Bib, text.Channel, text.Timestamp.Value));
        var json = events.Next<PassingEventArgs>();
        Assert.Equal(("7", "3-1", At(12, 34, 56, 5000)), (json.Bib, json.Channel, json.Timestamp.Value));
    }

    [Fact]
    public void C3ReaderGivesAPassing()
    {
        var c3 = Make<C3TimingReader>(typeof(C3TimingReaderTimingSettings));
        var events = new Events(c3);
        // The date must be yyyy-MM-dd; the dd.MM.yyyy form is rejected in the malformed-line test.
        Assert.True(c3.ParseLine("42;2025-06-18;12:34:56.789;F"));

        var passing = events.Next<PassingEventArgs>();
        Assert.Equal(("42", "F", At(12, 34, 56, 7890)), (passing.Bib, passing.Channel, passing.Timestamp.Value));
    }

    [Fact]
    public void TridentTimeMachineReadsTheFixedColumns()
    {
        var trident = Make<TimeMachine>(typeof(TridentTimeMachineTimingSettings));
        var events = new Events(trident);
        // 0x4E hundredths = 780 ms.
        trident.ParseLine("aa" + "0000000ABC12" + "0001" + "250618" + "123456" + "4E" + "00" + "FS" + "64" + "  ");

        var passing = events.Next<PassingEventArgs>();
        Assert.Equal(("0000000ABC12", "F", At(12, 34, 56, 7800)), (passing.Bib, passing.Channel, passing.Timestamp.Value));
    }

    [Fact]
    public void URTimeServerAsksForReportsAndAcknowledgesThem()
    {
        using var peer = new Peer();
        var urTime = Make<URTimeServerTiming>(typeof(URTimeServerTimingSettings));
        var events = new Events(urTime);
        peer.Connect(urTime);
        // On connect the server is asked for automatic tag reports.
        Assert.Equal("Set_Tag_Report{auto}\n", peer.ReadText("Set_Tag_Report{auto}\n"));

        // The date is dd-MM-yyyy and .123 is 1230 ten-thousandths; the acknowledgement pads the
        // bib to five digits, 42 → 00042.
        peer.Write("Tag_Report{42;05-03-2024 14:07:09.123;1;2}\n");
        Assert.Equal("Tag_Report_ACK{00042}\n", peer.ReadText("Tag_Report_ACK{00042}\n"));
        var passing = events.Next<PassingEventArgs>();
        Assert.Equal(("42", At(14, 7, 9, 1230)), (passing.Bib, passing.Timestamp.Value));
        urTime.Disconnect();
    }

    [Fact]
    public void EvdaroSerialPortPinBecomesAnImpulseOnItsChannel()
    {
        var serial = Make<EvdaroSerialPortTiming>(typeof(EvdaroSerialPortTimingSettings));
        var events = new Events(serial);
        // A CTS change to false is reported as a released flank on channel "CTS".
        serial.OnSerialPinChanged(new SerialPinChangedEventArgs(SerialPinChangedEventArgs.SerialPins.CtsChanged, false));

        var impulse = events.Next<ImpulseEventArgs>();
        Assert.Equal(("CTS", true), (impulse.Channel, impulse.FlankeIsReleased));
    }

    [Fact]
    public void EvdaroTransponderToolReadsPassingAndImpulse()
    {
        var tool = Make<EvdaroTransponderToolTiming>(typeof(EvdaroTransponderToolTimingSettings));
        var events = new Events(tool);
        Assert.True(tool.ParseLine("PASSING;F;42;12:34:56.789;1"));
        Assert.True(tool.ParseLine("IMPULSE;M;0;12:00:00.000;3"));

        var passing = events.Next<PassingEventArgs>();
        Assert.Equal(("42", "F", ChannelTypes.Duplicated), (passing.Bib, passing.Channel, passing.ChannelType));
        var impulse = events.Next<ImpulseEventArgs>();
        Assert.Equal(("M", ChannelTypes.Manually), (impulse.Channel, impulse.ChannelType));
    }

    [Fact]
    public void MultipleTimingHandsOnEachMembersEvents()
    {
        var settings = new[]
        {
            TimingSettings.CreateTimingSettings(typeof(C3TimingReaderTimingSettings)),
            TimingSettings.CreateTimingSettings(typeof(DaldemexTimyStopwatchTimingSettings))
        };
        // One timing is made per settings entry, in order, so Ports[0] is the C3 reader and
        // Ports[1] the Timy.
        var multiple = new MultipleTiming(settings, TimingTypes);
        var seen = new List<(object? sender, EventArgs e)>();
        multiple.PassingReceived += (s, e) => seen.Add((s, e));
        multiple.ImpulseReceived += (s, e) => seen.Add((s, e));
        multiple.RuntimeReceived += (s, e) => seen.Add((s, e));
        multiple.StageReceived += (s, e) => seen.Add((s, e));
        object c3 = multiple.Ports[0];
        object timy = multiple.Ports[1];

        ((TimingDevice)c3).ParseLine("42;2025-06-18;12:34:56.789;F");
        ((TimingDevice)timy).ParseLine("x  42 RT  00:01:23.4500");
        ((TimingDevice)timy).ParseLine("n  42");

        // Member events keep the member as sender, but the stage is raised with MultipleTiming
        // itself as sender.
        Assert.Collection(seen,
            p => Assert.Equal((c3, "42"), (p.sender, ((PassingEventArgs)p.e).Bib)),
            i => Assert.Equal((timy, "RT"), (i.sender, ((ImpulseEventArgs)i.e).Channel)),
            r => Assert.Equal((timy, At(0, 1, 23, 4500)), (r.sender, ((RuntimeEventArgs)r.e).Time.Value)),
            s => Assert.Equal(((object)multiple, StageTypes.Finish), (s.sender, ((StageEventArgs)s.e).Type)));
    }

    [Fact]
    public void MalformedAndShortLinesAreRejectedWithoutEvents()
    {
        var timy = Make<DaldemexTimyPcTimerTiming>(typeof(DaldemexTimyPcTimerTimingSettings));
        var c3 = Make<C3TimingReader>(typeof(C3TimingReaderTimingSettings));
        var urTime = Make<URTimeServerTiming>(typeof(URTimeServerTimingSettings));
        var raceresult = Make<RaceresultRawDataExporterTiming>(typeof(RaceresultRawDataExporterTimingSettings));
        var events = new[] { new Events(timy), new Events(c3), new Events(urTime), new Events(raceresult) };

        // Too short, a truncated time, a wrong date format and broken JSON must each return false
        // and raise no event.
        Assert.False(timy.ParseLine("x12"));
        Assert.False(timy.ParseLine("*0042 C1  12:34"));
        Assert.False(c3.ParseLine("42;18.06.2025;12:34:56.789;F"));
        Assert.False(urTime.ParseLine("Tag_Report{42;2024-03-05 14:07:09;1;2}"));
        Assert.False(raceresult.ParseLine("{\"Bib\":7,}"));
        Assert.All(events, e => Assert.Equal(0, e.Count));
    }
}
