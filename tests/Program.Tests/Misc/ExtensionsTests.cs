using evdaro.Competition;
using evdaro.Extensions;
using Xunit;

namespace Program.Tests.Misc;

public class ExtensionsTests
{
    [Fact]
    public void TimeFormatsDropEmptyLeadingUnits()
    {
        Assert.Equal("5:07.23", new Time(0, 0, 5, 7, 2345).ToFormattedString("hh:mm:ss.ff"));
        Assert.Equal("1:05:07.23", new Time(0, 1, 5, 7, 2345).ToFormattedString("hh:mm:ss.ff"));
        Assert.Equal("00:05:07", new Time(0, 0, 5, 7, 0).ToFormattedString("HH:MM:SS"));
        Assert.Equal("1:05 PM", new Time(0, 13, 5, 0, 0).ToFormattedString("gG:MM A"));
        Assert.Equal(" 01:00:05", new Time(0, 13, 0, 5, 0).ToFormattedString("GG:mm:ss"));
        Assert.Equal("65.43", TimeExtensions.ToFormattedRaceResultString(TimeSpan.FromSeconds(65.432), "Ss.kk"));
        Assert.Equal("1:05.4", TimeExtensions.ToFormattedRaceResultString(TimeSpan.FromSeconds(65.432), "M:Ss.k"));
        Assert.Equal("-1:05", TimeExtensions.ToFormattedRaceResultString(TimeSpan.FromSeconds(-65), "-M:Ss"));
        Assert.Equal("", TimeExtensions.ToFormattedRaceResultString(TimeSpan.FromSeconds(-65), "M:Ss"));
        Assert.Equal("-1:05.00", TimeSpan.FromSeconds(-65).ToRuntimeString(Precision.Hundredths));
    }

    [Fact]
    public void DisplayFieldsPadAndSettingsChangesAreFound()
    {
        Assert.Equal("   1:05.43", "1:05.43".TrimPad(10, TextAlignment.Right));
        Assert.Equal("def", "abcdef".TrimPad(3, TextAlignment.Right));
        Assert.Equal(" ab  ", "ab".TrimPad(5, TextAlignment.Center));
        Assert.Equal(new[] { "1st", "2nd", "11th", "13th", "22nd", "103rd" },
            new[] { 1, 2, 11, 13, 22, 103 }.Select(n => n.ToOrdinalString()));

        var a = new AppSettings { Best = Time.FromSeconds(1L), Interval = TimeSpan.FromSeconds(1) };
        var b = a.DeepCopy()!;
        Assert.False(a.HasChangesWith(b));
        b.Best!.Value++;
        Assert.True(a.HasChangesWith(b));
        b = a.DeepCopy()!;
        b.Interval = TimeSpan.FromSeconds(2);
        Assert.True(a.HasChangesWith(b));
    }
}
