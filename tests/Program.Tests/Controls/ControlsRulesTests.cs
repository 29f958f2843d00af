using System.Collections;
using System.Dynamic;
using evdaro.Extensions;
using Screens.Controls;
using Screens.Controls.Extensions;
using Xunit;

namespace Program.Tests.Controls;

public class ControlsRulesTests
{
    // The text rules that TextElement applies: casing, first-name trimming, alignment.
    [Fact]
    public void TextRules_CaseTrimAndAlign()
    {
        // Casing only changes letters, so the umlaut keeps its form: "ü" becomes "Ü".
        Assert.Equal("ANNA MÜLLER", "Anna Müller".ApplyCasing(Casings.Uppercase));
        Assert.Equal("anna müller", "Anna Müller".ApplyCasing(Casings.Lowercase));
        Assert.Equal("Anna Müller", "Anna Müller".ApplyCasing(Casings.AsIs));
        // Spaces are collapsed and trimmed, and only the first name is cut to its initial and a
        // dot; a single word has no first name to cut.
        Assert.Equal("A. Maria Müller", "  Anna  Maria Müller ".TrimFirstname());
        Assert.Equal("Smith", "Smith".TrimFirstname());
        // The comma at 5 counts as the decimal point, not the dot at 1.
        Assert.Equal(5, "1.234,5".DecimalPointIndex());
        // A 40 wide text in 100, 25 of it before the decimal point.
        Assert.Equal(0d, TextAlignments.Left.GetTextOffset(100, 40, 25));
        // Right: 100 - 40 = 60.
        Assert.Equal(60d, TextAlignments.Right.GetTextOffset(100, 40, 25));
        // Center: (100 - 40) / 2 = 30.
        Assert.Equal(30d, TextAlignments.Center.GetTextOffset(100, 40, 25));
        // Puts the decimal point at the middle: 100 / 2 - 25 = 25.
        Assert.Equal(25d, TextAlignments.DecimalPoint.GetTextOffset(100, 40, 25));
    }

    [Fact]
    public void TimePrecision_TruncatesTheRunTimeToItsDecimals()
    {
        // 834567890 ticks are 83.456789 s, that is 1:23.456789.
        var time = TimeSpan.FromTicks(834567890);

        Assert.Equal("1:23", time.ToRuntimeString(TimePrecision.p1_1.ToPrecision()));
        // The decimals are cut, not rounded: .4567 gives .45, not .46.
        Assert.Equal("1:23.45", time.ToRuntimeString(TimePrecision.p1_100.ToPrecision()));
    }

    [Fact]
    public void IsDifferent_ComparesListItemsByValueInOrder()
    {
        var current = new ArrayList { new { Name = "Anna", Rank = 1 }, new { Name = "Ben", Rank = 2 } };

        // Anonymous types compare by value, so new but equal items are not a difference.
        Assert.False(current.IsDifferent(new ArrayList { new { Name = "Anna", Rank = 1 }, new { Name = "Ben", Rank = 2 } }));
        Assert.True(current.IsDifferent(new ArrayList { new { Name = "Anna", Rank = 1 }, new { Name = "Ben", Rank = 3 } }));
        // The same items in another order count as different.
        Assert.True(current.IsDifferent(new ArrayList { new { Name = "Ben", Rank = 2 }, new { Name = "Anna", Rank = 1 } }));

        // Data from a source arrives as ExpandoObjects, whose values compare as text.
        dynamic before = new ExpandoObject();
        before.Rank = 1;
        dynamic after = new ExpandoObject();
        after.Rank = "1";
        Assert.False(new ArrayList { before }.IsDifferent(new ArrayList { after }));

        // Plain values compare by value, and a null item only equals a null item.
        Assert.True(new ArrayList { "Anna", 1 }.IsDifferent(new ArrayList { "Bert", 1 }));
        Assert.False(new ArrayList { null, "Anna" }.IsDifferent(new ArrayList { null, "Anna" }));
        Assert.True(new ArrayList { null }.IsDifferent(new ArrayList { "Anna" }));
    }
}
