/*
 * Replaces each string value in a dictionary with a shuffled copy of itself and leaves other
 * values and all keys as they are.
 */
namespace evdaro.Extensions;
public static class DictionaryExtensions
{
    public static void Shuffle<T, V>(this Dictionary<T, V> dictionary) where V : class
    {
        // The keys are copied to a list so the loop can write values back while it runs.
        foreach (T key in dictionary.Keys.ToList())
        {
            if (dictionary[key] is string)
            {
                string val = (dictionary[key] as string ?? "");

                val = val.Shuffle();
                dictionary[key] = val as V;
            }
        }
    }
}
