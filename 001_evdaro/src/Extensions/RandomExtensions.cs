/*
 * Random-value helpers built on one shared Random. Parameterless overloads use that shared
 * instance, and extension overloads accept any Random. They produce numbers in a range, Time
 * values, random list picks and weighted booleans. The integer Get treats max as exclusive, while
 * GetNumber includes it.
 */
using evdaro.Competition;

namespace evdaro.Extensions;

public static class RandomExtensions
{
    /// <summary>
    /// Shared generator, also drawn from by StringExtensions.GenerateRandomString.
    /// </summary>
    internal static Random rnd = new();

    public static int Get( int min, int max )
    {
        return Get( rnd, min, max );
    }

    public static int Get( this Random rnd, int min, int max )
    {
        // Truncating the cast makes max exclusive: Get(0, 5) with NextDouble 0.99 gives 4.95,
        // which becomes 4.
        return (int) ((rnd.NextDouble() * (max - min)) + min);
    }

    public static double Get( double min, double max )
    {
        return Get( rnd, min, max );
    }

    public static double Get( this Random rnd, double min, double max )
    {
        return (rnd.NextDouble() * (max - min)) + min;
    }

    public static Time GetTimeOfDay( int hoursMin = 12, int hoursMax = 20 )
    {
        return GetTimeOfDay( rnd, hoursMin, hoursMax );
    }

    public static Time GetTimeOfDay( this Random rnd, int hoursMin = 12, int hoursMax = 20 )
    {
        // Both hour bounds are scaled by the same factor before Next, whose upper bound is
        // exclusive. The products must fit in int, which holds for hours below 60.
        return new( rnd.Next( 36000000 * hoursMin, 36000000 * hoursMax ) );
    }

    public static Time GetRuntime( int secondsMin = 60, int secondsMax = 240 )
    {
        return GetRuntime( rnd, secondsMin, secondsMax );
    }

    public static Time GetRuntime( this Random rnd, int secondsMin = 60, int secondsMax = 240 )
    {
        return new( rnd.Next( 10000 * secondsMin, 10000 * secondsMax ) );
    }

    public static T? GetRandom<T>( this IList<T> source )
    {
        if (null == source || !source.Any() )
        {
            return default( T );
        }

        return source[Get( 0, source.Count )];
    }

    public static List<T> GetRandom<T>( this IList<T> source, int count )
    {
        // Asking for as many items as exist, or more, returns the whole list in its original
        // order, not shuffled.
        if (count >= source.Count)
        {
            return source.ToList();
        }

        // Capping count at the number of distinct values lets the loop below finish even when
        // duplicates make the requested count unreachable.
        count = Math.Min( count, source.Distinct().Count() );
        var list = new List<T>();
        while (list.Count < count)
        {
            var o = source[Get( 0, source.Count )];
            if (!list.Contains( o ) )
            {
                list.Add( o );
            }
        }

        return list;
    }

    public static int GetNumber( int min, int max )
    {
        // Next excludes its upper bound, so max + 1 makes max reachable: GetNumber(1, 6) returns 1
        // through 6.
        return rnd.Next( min, max + 1 );
    }

    public static bool GetBoolean( double truePercentage )
    {
        // The argument is a fraction, not a percent: 0.25 yields true about a quarter of the time,
        // and 1 or more always yields true.
        if (rnd.NextDouble() < truePercentage)
        {
            return true;
        }

        return false;
    }
}
