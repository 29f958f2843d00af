using evdaro.Competition;
using Xunit;

namespace Program.Tests.Misc;

public class CompetitionTests
{
    [Fact]
    public void TimeParsesCountsAndFormatsInEachPrecision()
    {
        var t = Time.ParseRuntime("1:02:03.4567");
        Assert.Equal(new Time(0, 1, 2, 3, 4567).Value, t.Value);
        Assert.Equal(new[] { "1:02:03", "1:02:03.4", "1:02:03.45", "1:02:03.456", "1:02:03.4567" },
            Enum.GetValues<Precision>().Select(p => t.ToRuntimeString(p)));
        Assert.Equal("0:02:03.45", (t - Time.FromSeconds(3600L)).ToTimeOfDayString(Precision.Hundredths));
        Assert.Equal("-3.05", (Time.FromSeconds(1L) - Time.FromSeconds(4.05m)).ToRuntimeString(Precision.Hundredths));
        Assert.Equal("+1.5", Time.FromSeconds(1.5m).ToDifferenceString(Precision.Tenths));
        Assert.Equal(12300, new Time(12345).Subtract(new Time(0), Precision.Hundredths).Value);
        Assert.Equal(Time.FromSeconds(23 * 60 + 34L).Value, Time.Parse("23:34").Value);
        Assert.Equal(Time.Create(1, 23, 45, 0).Value, Time.Parse("12345").Value);
        Assert.Equal(Time.FromSeconds(23 * 3600 + 34 * 60L).Value, Time.Parse("23:34", isTimeOfDay: true).Value);
        Assert.Equal(Precision.Thousandths, Time.GetPrecisionFromString("12.345"));
        Assert.True(Time.FromSeconds(2L) > Time.FromSeconds(1L) && Time.FromSeconds(2L) > TimeSpan.FromSeconds(1.5));
    }

    [Fact]
    public void SorterAndBibOrderResults()
    {
        var runtimes = new List<TimeSpan?> { null, TimeSpan.FromHours(7), TimeSpan.FromMinutes(50), TimeSpan.FromHours(6.5) };
        runtimes.Sort(Sorter.SortRuntimes);
        Assert.Equal(new TimeSpan?[] { TimeSpan.FromMinutes(50), TimeSpan.FromHours(6.5), TimeSpan.FromHours(7), null }, runtimes);

        var scores = new List<int?> { 3, null, 30000, 10 };
        scores.Sort(Sorter.SortScores);
        Assert.Equal(new int?[] { 30000, 10, 3, null }, scores);
        // Scores and points beyond 21474 still put the higher first.
        Assert.True(Sorter.SortScores(30000.5, 10.0) < 0);
        Assert.True(Sorter.SortScores(30000.5m, 10m) < 0);
        Assert.True(Sorter.SortPoints(30000.5m, 10m) < 0);
        Assert.True(Sorter.SortRanks(new int?[] { 3, 1 }, new int?[] { 2, 1 }) > 0);

        var bib = Bib.FromString("A12b");
        Assert.True(bib.WasParsedSuccessfully);
        Assert.Equal(("A", 12, "b"), (bib.Prefix, bib.BibInteger, bib.Suffix));
        bib.BibInteger = 13;
        Assert.Equal("A13b", bib.ToString());
        Assert.False(Bib.FromString("no number").WasParsedSuccessfully);
    }
}

[Collection("Clock")]
public class GameClockTests
{
    [Fact]
    public void CountdownRunsPausesStopsAndRunsDown()
    {
        using var clock = GameClock.CreateCountdown(Time.FromSeconds(10L), GameClockResolutions.Tenths);
        Assert.Equal(GameClockModes.Stopped, clock.Mode);
        Assert.Equal(100000, clock.CurrentClock.Value);
        var changes = 0;
        clock.ClockChanged += (_, _) => Interlocked.Increment(ref changes);

        clock.StartWith(Time.FromSeconds(3L));
        Assert.InRange(clock.CurrentClock.TotalSeconds, 6.5m, 7m);
        clock.Pause(Time.FromSeconds(4L));
        Assert.Equal(60000, clock.CurrentClock.Value);
        Assert.Equal(60000, clock.CurrentClockForDisplay.Value);
        clock.Resume();
        Assert.InRange(clock.CurrentClock.TotalSeconds, 5.5m, 6m);
        clock.Stop();
        Assert.Equal(GameClockModes.Stopped, clock.Mode);
        Assert.InRange(clock.CurrentClock.TotalSeconds, 5.5m, 6m);
        Assert.True(changes >= 4);

        var finished = new TaskCompletionSource<GameClockFinishedEventArgs>();
        using var shortClock = GameClock.CreateCountdown(Time.FromSeconds(0.2m), GameClockResolutions.Tenths);
        shortClock.ClockFinished += (_, e) => finished.TrySetResult(e);
        shortClock.Start();
        Assert.True(finished.Task.Wait(2000));
        Assert.Equal(0, finished.Task.Result.Time.Value);
        Assert.Equal(GameClockModes.Stopped, shortClock.Mode);
        Assert.Equal(0, shortClock.CurrentClock.Value);
    }

    [Fact]
    public void StopwatchCountsUpPausesAndResumes()
    {
        using var clock = GameClock.CreateStopwatch();
        Assert.Equal((GameClockTypes.Stopwatch, GameClockModes.Stopped, 0L), (clock.Type, clock.Mode, clock.CurrentClock.Value));

        clock.StartWith(Time.FromSeconds(3L));
        Assert.InRange(clock.CurrentClock.TotalSeconds, 3m, 3.5m);
        clock.Pause(Time.FromSeconds(4L));
        Assert.Equal(40000, clock.CurrentClockForDisplay.Value);
        clock.Resume();
        Assert.InRange(clock.CurrentClock.TotalSeconds, 4m, 4.5m);
        clock.Stop();
        Assert.InRange(clock.CurrentClock.TotalSeconds, 4m, 4.5m);

        // A recorded resume at 6 s, after a pause at 4 s, of a start 10 s ago leaves 8 s run.
        clock.StartWith(Time.FromSeconds(10L));
        clock.Pause(Time.FromSeconds(4L));
        clock.Resume(Time.FromSeconds(6L));
        Assert.InRange(clock.CurrentClock.TotalSeconds, 8m, 8.5m);
    }
}
