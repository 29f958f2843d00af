/*
 * Runs an action on each item eagerly, and returns a shuffled list copy of a sequence.
 */
namespace evdaro.Extensions;

public static class EnumerableExtensions
{
    public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
    {
        foreach (T item in enumerable) action(item);
    }

    public static IList<T> Shuffle<T>(this IEnumerable<T> list)
    {
        // The input is copied first so the source sequence keeps its order.
        IList<T> result = list.ToList();

        result.Shuffle();
        
        return result;
    }
}
