using System.Collections;
using System.Dynamic;
using evdaro.Extensions;
using Screens.Controls;
using Screens.Controls.Extensions;
using Xunit;

namespace Program.Tests.Controls;

public class ControlsRulesTests
{
    [Fact]
    public void TimePrecision_TruncatesTheRunTimeToItsDecimals()
    {
        var time = TimeSpan.FromTicks(834567890);

        Assert.Equal("1:23", time.ToRuntimeString(TimePrecision.p1_1.ToPrecision()));
        Assert.Equal("1:23.45", time.ToRuntimeString(TimePrecision.p1_100.ToPrecision()));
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
