using System;
using System.Collections.Generic;
using System.Linq;
using evdaro.Extensions;

namespace evdaro.Competition
{
	/// <summary>
	/// Provides sorting delegates for competition-related operations.
	/// Handles null values properly and provides natural sort orders for different competition data types.
	/// </summary>
	public static class Sorter
	{
		#region Generic Sorting Methods

		/// <summary>
		/// Generic sorting method for objects. Handles null values by placing them last.
		/// </summary>
		/// <param name="x">First object</param>
		/// <param name="y">Second object</param>
		/// <returns>-1 or 1 if only one of them is null, otherwise 0</returns>
		public static int SortObjects(object x, object y)
		{
			// handle nulls here in a rational manner
			if (x == null && y == null)
			{
				// Nulls sort last. Two non-null objects always tie, because no value comparison is
				// made.
				return 0;
			}
			if (x == null)
			{
				return 1;
			}

			if (y == null)
			{
				return -1;
			}

			// objects can't be compared unless they implement IComparable 
			return 0;
		}

		#endregion

		#region Score Methods

		/// <summary>
		/// Score - ascending (highest wins)
		/// </summary>
		/// <param name="x">Nullable score for one</param>
		/// <param name="y">Nullable score for two</param>
		public static int SortScores(int? x, int? y)
		{
			if (x != null && y != null)
			{
				// Sorts in descending order, so the higher score comes first.
				return y.Value.CompareTo(x.Value);
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Score - ascending (highest wins)
		/// </summary>
		/// <param name="x">Nullable score for one</param>
		/// <param name="y">Nullable score for two</param>
		public static int SortScores(double? x, double? y)
		{
			if (x != null && y != null)
			{
				// Values are scaled by 100000 and truncated, so differences under 0.00001 tie.
				return ((long)(y.Value * 100000.0)).CompareTo((long)(x.Value * 100000.0));
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Score - ascending (highest wins)
		/// </summary>
		/// <param name="x">Nullable score for one</param>
		/// <param name="y">Nullable score for two</param>
		public static int SortScores(decimal? x, decimal? y)
		{
			if (x != null && y != null)
			{
				return ((long)(y.Value * 100000.0M)).CompareTo((long)(x.Value * 100000.0M));
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}

		#endregion

		#region Points Methods

		/// <summary>
		/// Points - ascending (highest wins)
		/// </summary>
		/// <param name="x">Nullable points for one</param>
		/// <param name="y">Nullable points for two</param>
		public static int SortPoints(double? x, double? y)
		{
			if (x != null && y != null)
			{
				return ((long)(y.Value * 100000.0)).CompareTo((long)(x.Value * 100000.0));
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Points - ascending (highest wins)
		/// </summary>
		/// <param name="x">Nullable score for one</param>
		/// <param name="y">Nullable score for two</param>
		public static int SortPoints(decimal? x, decimal? y)
		{
			if (x != null && y != null)
			{
				return ((long)(y.Value * 100000.0M)).CompareTo((long)(x.Value * 100000.0M));
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}


		/// <summary>
		/// Scores - ascending (highest score wins)
		/// </summary>
		public static int SortPoints(IList<decimal?> x, IList<decimal?> y)
		{
			// Compares element by element up to the shorter list's length. Any extra entries are
			// ignored, so [5] and [5, 3] tie.
			for (int i = 0; i < Math.Min(x.Count, y.Count); i++)
			{
				decimal? a, b;
				a = x.Skip(i).FirstOrDefault();
				b = y.Skip(i).FirstOrDefault();

				int temp = SortPoints(a, b);
				if (temp != 0)
				{
					return temp;
				}
			}
			return 0; // all the same!
		}

		#endregion

		#region State methods

		/// <summary>
		/// State - ascending (lowest state wins - states=ranking "States" for whether the "score"
		/// happens below in the list DQ, DNS, DNF, etc.)
		/// </summary>
		/// <param name="x">Nullable state for one</param>
		/// <param name="y">Nullable state for two</param>
		public static int SortStates(int? x, int? y)
		{
			if (x != null && y != null)
			{
				// Sorts in ascending order, so a lower state comes first. Null states go last.
				return (x.Value - y.Value); // note - opposite order vs. points/scores
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}

		#endregion

		#region Rank (from leg) Methods

		/// <summary>
		/// Rank - ascending (lowest rank wins)
		/// </summary>
		/// <param name="x">Nullable rank for one</param>
		/// <param name="y">Nullable rank for two</param>
		public static int SortRanks(double? x, double? y)
		{
			if (x != null && y != null)
			{
				return ((long)(x.Value*100000.0)).CompareTo((long)(y.Value*100000.0));
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}

		public static int SortRanks(IEnumerable<int?> x, IEnumerable<int?> y)
		{
			// Nulls are dropped and each set is sorted ascending, so the best ranks are compared
			// first. The original order of the items does not matter.
			x = x.Where(a => a.HasValue).OrderBy(a=>a).ToList();
			y = y.Where(a => a.HasValue).OrderBy(a=>a).ToList();

			for (int i = 0; i < Math.Min(x.Count(), y.Count()); i++)
			{
				int? a, b;
				a = x.Skip(i).FirstOrDefault(); 
				b = y.Skip(i).FirstOrDefault();

				int temp = SortRanks(a, b);
				if (temp != 0)
				{
					return temp;
				}
			}
			return 0; // all the same!
		}

		public static int SortRanks(int? x, int? y)
		{
			if (x != null && y != null)
			{
				// Sorts in ascending order, so rank 1 comes before rank 2.
				return x.Value.CompareTo(y.Value);
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}


		#endregion 

		#region Time Methods

		public static int SortRuntimes(TimeSpan? x, TimeSpan? y)
		{
			if (x != null && y != null)
			{
				// Sorts in ascending order, so the shorter time comes first. Times are compared in
				// 1/100000 of a second.
				return ((long)(x.Value.TotalSeconds * 100000.0)).CompareTo((long)(y.Value.TotalSeconds * 100000.0));
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}


		public static int SortRuntimes(IEnumerable<TimeSpan?> x, IEnumerable<TimeSpan?> y)
		{
			x = x.Where(a => a.HasValue).OrderBy(a => a).ToList();
			y = y.Where(a => a.HasValue).OrderBy(a => a).ToList();
			
			for (int i = 0; i < Math.Min(x.Count(), y.Count()); i++)
			{
				TimeSpan? a, b;
				a = x.Skip(i).FirstOrDefault();
				b = y.Skip(i).FirstOrDefault();

				int temp = SortRuntimes(a, b);
				if (temp != 0)
				{
					return temp;
				}
			}
			return 0; // all the same!
		}


		public static int SortRuntimes(IEnumerable<TimeSpan> x, IEnumerable<TimeSpan> y)
		{
			x = x.OrderBy(a => a).ToList();
			y = y.OrderBy(a => a).ToList();

			for (int i = 0; i < Math.Min(x.Count(), y.Count()); i++)
			{
				TimeSpan a, b;
				a = x.Skip(i).FirstOrDefault();
				b = y.Skip(i).FirstOrDefault();

				int temp = SortRuntimes(a, b);
				if (temp != 0)
				{
					return temp;
				}
			}
			return 0;
		}

		#endregion

		#region Finish Time Methods

		public static int SortFinishTimes(DateTimeOffset? x, DateTimeOffset? y)
		{
			if (x != null && y != null)
			{
				// Compares by ticks only, so the offset is ignored: equal local clock readings in
				// different zones tie.
				return x.Value.Ticks.CompareTo(y.Value.Ticks);
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}

		#endregion

		#region Specific Sorting Methods

		public static int SortTriBooleans(bool? x, bool? y)
		{
			// true maps to 1, null to 0 and false to -1. With score order this puts true first,
			// then null, then false.
			int a = GetTriScoreValue(x);
			int b = GetTriScoreValue(y);

			return SortScores(a, b);
		}

		public static int GetTriScoreValue(bool? v)
		{
			if (v == true)
			{
				return 1;
			}
			else if (v == false)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}

		public static int SortBib(int? x, int? y)
		{
			if (x != null && y != null)
			{
				// Subtraction suits bib-sized values; extreme ints could overflow.
				return x.Value - y.Value;
			}
			else if (x != null)
			{
				return -1;
			}
			else if (y != null)
			{
				return 1;
			}
			return 0;
		}

		public static int SortString(string x, string y)
		{

			// Empty and null strings are treated alike and sorted after real strings.
			if (x.IsNullOrEmpty() && y.IsNullOrEmpty())
			{
				return 0;
			}
			else if (!x.IsNullOrEmpty() && !y.IsNullOrEmpty())
			{
				// Uses culture-sensitive string comparison.
				return x.CompareTo(y);
			}
			else if (x.IsNullOrEmpty())
			{
				return 1; // y first
			}
			else if (y.IsNullOrEmpty())
			{
				return -1; // x first
			}

			return 0;
		}

		public static int SortAttempts(int? x, int? y)
		{
			// Only positive counts are ranked. Zero, negatives and null all tie at the end.
			if (x > 0 && y > 0)
			{
				return x.Value.CompareTo(y.Value);
			}
			else if (x > 0)
			{
				return -1;
			}
			else if (y > 0)
			{
				return 1;
			}
			return 0;
		}

		#endregion
	}
}
