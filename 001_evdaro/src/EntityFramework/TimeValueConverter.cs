using evdaro.Competition;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace evdaro.EntityFramework;

/// <summary>
/// Stores a competition Time in an integer column as its Value (ten-thousandths of a second).
/// </summary>
public class TimeValueConverter : ValueConverter<Time, long>
{
    public TimeValueConverter() : base(time => time.Value, value => new Time(value))
    {
    }
}
