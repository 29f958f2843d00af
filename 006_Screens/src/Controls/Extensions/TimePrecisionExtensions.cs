using evdaro.Competition;

namespace Screens.Controls.Extensions;

public static class TimePrecisionExtensions
{
    /// <summary>
    /// The core library's precision with the same number of decimals: p1_100 is Hundredths.
    /// </summary>
    public static Precision ToPrecision(this TimePrecision precision)
    {
        return precision switch
        {
            TimePrecision.p1_10 => Precision.Tenths,
            TimePrecision.p1_100 => Precision.Hundredths,
            TimePrecision.p1_1000 => Precision.Thousandths,
            TimePrecision.p1_10000 => Precision.Tenthousandths,
            _ => Precision.Seconds
        };
    }
}
