using System.Collections;
using System.Dynamic;
using evdaro.Extensions;
using Screens.Controls;
using Screens.Controls.Extensions;
using Xunit;

namespace Program.Tests.Controls;

public class ControlsRulesTests
{
    [Theory]
    [InlineData(Casings.AsIs, "Anna Müller")]
    [InlineData(Casings.Uppercase, "ANNA MÜLLER")]
    [InlineData(Casings.Lowercase, "anna müller")]
    public void ApplyCasing_GivesTheCasingAsked(Casings casing, string expected)
    {
        Assert.Equal(expected, "Anna Müller".ApplyCasing(casing));
    }

    [Theory]
    [InlineData("  Anna  Maria Müller ", "A. Maria Müller")]
    [InlineData("Smith", "Smith")]
    public void TrimFirstname_CutsTheFirstWordToItsInitial(string text, string expected)
    {
        Assert.Equal(expected, text.TrimFirstname());
    }

    [Theory]
    [InlineData(TextAlignments.Left, 0d)]
    [InlineData(TextAlignments.Right, 60d)]
    [InlineData(TextAlignments.Center, 30d)]
    [InlineData(TextAlignments.DecimalPoint, 25d)]
    public void GetTextOffset_PlacesA40WideTextIn100(TextAlignments alignment, double expected)
    {
        // 25 wide before the decimal point: the point sits at the centre, 50.
        Assert.Equal(expected, alignment.GetTextOffset(100, 40, 25));
    }

    [Theory]
    [InlineData("1.234,5", 5)]
    [InlineData("42", 2)]
    public void DecimalPointIndex_FindsTheLastSeparator(string text, int expected)
    {
        Assert.Equal(expected, text.DecimalPointIndex());
    }

    [Theory]
    [InlineData(TimePrecision.p1_1, "1:23")]
    [InlineData(TimePrecision.p1_10, "1:23.4")]
    [InlineData(TimePrecision.p1_100, "1:23.45")]
    [InlineData(TimePrecision.p1_1000, "1:23.456")]
    [InlineData(TimePrecision.p1_10000, "1:23.4567")]
    public void TimePrecision_TruncatesTheRunTimeToItsDecimals(TimePrecision precision, string expected)
    {
        var time = TimeSpan.FromTicks(834567890);

        Assert.Equal(expected, time.ToRuntimeString(precision.ToPrecision()));
    }

    [Fact]
    public void IsDifferent_ComparesListItemsByValueInOrder()
    {
        var current = new ArrayList { new { Name = "Anna", Rank = 1 }, new { Name = "Ben", Rank = 2 } };

        Assert.False(current.IsDifferent(new ArrayList { new { Name = "Anna", Rank = 1 }, new { Name = "Ben", Rank = 2 } }));
        Assert.True(current.IsDifferent(new ArrayList { new { Name = "Anna", Rank = 1 }, new { Name = "Ben", Rank = 3 } }));
        Assert.True(current.IsDifferent(new ArrayList { new { Name = "Ben", Rank = 2 }, new { Name = "Anna", Rank = 1 } }));

        // Data from a source arrives as ExpandoObjects, whose values compare as text.
        dynamic before = new ExpandoObject();
        before.Rank = 1;
        dynamic after = new ExpandoObject();
        after.Rank = "1";
        Assert.False(new ArrayList { before }.IsDifferent(new ArrayList { after }));
    }
}
