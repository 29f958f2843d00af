/*
 * Comparison helpers for sorting ranks, states, runtimes and scores, in which missing or
 * non-positive values go after real ones. There are also ordinal suffixes, truncation,
 * count-dependent formatting and small conversions. Nullable comparers delegate to the int
 * versions or compare directly. The sequence comparers order both sides best-first, then compare
 * position by position with the single-value comparers. A negative result means x sorts first.
 */
namespace evdaro.Extensions
{
    public static class LongExtensions
    {
        /// <summary>
        /// Returns -1, 0 or 1
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int ToCompareInt(this long value)
        {
            // Reduces a long difference to its sign, so it fits an int comparison result without
            // truncation.
            if (value == 0)
                return 0;

            if (value > 0)
                return 1;

            return -1;
        }
    }

    public static class NumberExtensions
    {
        public static int CompareRankTo(this int? x, int? y)
        {
            if (x.HasValue && y.HasValue) { return x.Value.CompareRankTo(y.Value); }
            if (x.HasValue) return -1;
            if (y.HasValue) return +1;
            return 0;
        }

        /// <summary>
        /// Positive ranks sort before zero or negative ones, smaller rank first: 2 vs 5 gives -3.
        /// Any two non-positive ranks tie.
        /// </summary>
        public static int CompareRankTo(this int x, int y)
        {
            if (x > 0 && y > 0) return x - y;
            if (x > 0) return -1;
            if (y > 0) return +1;
            return 0;
        }

        /// <summary>
        /// Like CompareRankTo, but zero counts as a real state and only negative values sort last.
        /// </summary>
        public static int CompareStateTo(this int x, int y)
        {
            if (x >= 0 && y >= 0) return x - y;
            if (x >= 0) return -1;
            if (y >= 0) return +1;
            return 0;
        }

        public static int CompareRuntimeTo(this TimeSpan? x, TimeSpan? y)
        {
            // Reversed operands make the longer runtime sort first. The tick difference is reduced
            // to its sign.
            if (x.HasValue && y.HasValue) { return (y.Value.Ticks - x.Value.Ticks).ToCompareInt(); }
            if (x.HasValue) return -1;
            if (y.HasValue) return +1;
            return 0;
        }

        public static int CompareScoreTo(this int? x, int? y)
        {
            // Higher score first: x=7, y=3 gives -4. Null sorts after any value.
            if (x.HasValue && y.HasValue) { return y.Value - x.Value; }
            if (x.HasValue) return -1;
            if (y.HasValue) return +1;
            return 0;
        }

        public static int CompareScoreTo(this double? x, double? y)
        {
            // Both scores are scaled by 1000 and the difference is truncated to int, so gaps under
            // 0.001 tie: 1.0004 vs 1.0 gives (int)-0.4 = 0.
            if (x.HasValue && y.HasValue) { return (int)(y.Value * 1000 - x.Value * 1000); }
            if (x.HasValue) return -1;
            if (y.HasValue) return +1;
            return 0;
        }

        public static int CompareScoreTo(this decimal? x, decimal? y)
        {
            if (x.HasValue && y.HasValue) { return (int)(y.Value * 1000M - x.Value * 1000M); }
            if (x.HasValue) return -1;
            if (y.HasValue) return +1;
            return 0;
        }

        public static int CompareScoreTo(this int x, int y)
        {
            // Positive scores sort first, higher first; zero and negative scores tie and sort
            // after.
            if (x > 0 && y > 0) return y - x;
            if (x > 0) return -1;
            if (y > 0) return +1;
            return 0;
        }

        public static int CompareScoresTo(this IEnumerable<decimal?> x, IEnumerable<decimal?> y)
        {
            // Values are ordered before nulls, highest first. Only as many positions as the
            // shorter side are compared, so extra trailing scores never change the result.
            x = x.OrderByDescending(a => a.HasValue).ThenByDescending(a => a).ToList();
            y = y.OrderByDescending(a => a.HasValue).ThenByDescending(a => a).ToList();

            for (int i = 0; i < Math.Min(x.Count(), y.Count()); i++)
            {
                var left = x.Skip(i).FirstOrDefault();
                var right = y.Skip(i).FirstOrDefault();

                var cmpResult = left.CompareScoreTo(right);

                if (cmpResult != 0)
                    return cmpResult;
            }

            return 0;
        }

        public static int CompareRanksTo(this IEnumerable<int?> x, IEnumerable<int?> y)
        {
            // A null sequence sorts after a non-null one.
            var result = CompareNulls(x, y);

            if (result != 0)
                return result;

            // Reaching here with x null means y is null as well.
            if (x is null)
                return 0;

            // Orders positive ranks ascending, then non-positive values, then nulls, so the best
            // ranks line up before the pairwise comparison.
            x = x.OrderByDescending(a => a > 0).ThenByDescending(a => a.HasValue).ThenBy(a => a).ToList();
            y = y.OrderByDescending(a => a > 0).ThenByDescending(a => a.HasValue).ThenBy(a => a).ToList();

            for (var i = 0; i < Math.Min(x.Count(), y.Count()); ++i)
            {
                var left = x.Skip(i).FirstOrDefault();
                var right = y.Skip(i).FirstOrDefault();

                result = left.CompareRankTo(right);

                if (result != 0)
                    return result;
            }

            return 0;
        }

        private static int CompareNulls(object? a, object? b)
        {
            if (a != null && b != null) { return 0; }
            if (a is null && b is null) { return 0; }
            if (a is not null) return -1;
            if (b is not null) return +1;
            return 0;
        }

        public static string GetOrdinalString(int number)
        {
            // Checking the last two digits first gives th for 11, 12, 13, 111 or 212; otherwise
            // the last digit picks st, nd or rd, so 21 gives st and 102 gives nd. Negative numbers
            // yield negative remainders and always get th.
            var mod100 = number % 100;

            if (mod100 >= 11 && mod100 <= 13)
                return "th";

            switch (mod100 % 10)
            {
                case 1:
                    return "st";
                case 2:
                    return "nd";
                case 3:
                    return "rd";
                default:
                    return "th";
            }
        }

        public static string ToOrdinalString(this int number)
        {
            return $"{number}{GetOrdinalString(number)}";
        }

        public static double Truncate(this double value, int decimalPlaces = 2)
        {
            decimal intDec = (decimal)Math.Pow(10, decimalPlaces);
            // Cuts toward zero in decimal arithmetic: 2.789 gives 278.9, then 278, then 2.78, and
            // -2.789 gives -2.78. NaN, infinity or values outside the decimal range make the cast
            // throw OverflowException.
            return (double)(Math.Truncate((decimal)value * intDec) / intDec);
        }

        public static decimal Truncate(this decimal value, int decimalPlaces = 2)
        {
            decimal intDec = (decimal)Math.Pow(10, decimalPlaces);
            return Math.Truncate(value * intDec) / intDec;
        }

        public static int GetDecimalPlacesFromFormatString(string formatString)
        {
            // Counts the zero placeholders after a trailing dot or comma, up to four: #,##0.000
            // gives 3. Five or more zeros, or endings such as N2, give 0.
            if (formatString.EndsWith(".0000") || formatString.EndsWith(",0000"))
                return 4;
            if (formatString.EndsWith(".000") || formatString.EndsWith(",000"))
                return 3;
            if (formatString.EndsWith(".00") || formatString.EndsWith(",00"))
                return 2;
            if (formatString.EndsWith(".0") || formatString.EndsWith(",0"))
                return 1;

            return 0;
        }

        public static string Format(this int number, string zeroText, string oneText, string multipleText)
        {
            return ((int?)number).Format(zeroText, oneText, multipleText);
        }

        public static string Format(this int? number, string zeroText, string oneText, string multipleText)
        {
            // Null and 0 pick zeroText, 1 picks oneText, and anything else, negatives included,
            // picks multipleText. The number fills {0}, so "{0} items" with 3 gives "3 items".
            var formatString = (number is null || number == 0) ? zeroText : (number == 1) ? oneText : multipleText;

            try
            {
                return string.Format(formatString, number);
            }
            catch (Exception e)
            {
                // A malformed template comes back wrapped in --- instead of throwing.
                return $"---{formatString}---";
            }
        }

        public static int[]? ToArray(this int? value)
        {
            if (!value.HasValue)
                return null;

            return new[] { value.Value };
        }

        public static int[] ToArray(this int value)
        {
            return new[] { value };
        }

        /// <summary>
        /// Returns true if both values are set and their difference is smaller than the interval.
        /// Otherwise false is returned
        /// </summary>
        public static bool FallsWithin(this long? x, long? y, long interval)
        {
            if (x.HasValue && y.HasValue)
            {
                // The boundary is exclusive: 10 and 15 with interval 5 give false.
                return Math.Abs(x.Value - y.Value) < interval;
            }

            return false;
        }
    }
}
