namespace evdaro;

public class FixedSizeList<T>: List<T>
{
    readonly int _size;

    public FixedSizeList(int size)
    {
        _size = size;
    }

    /// <summary>
    /// The oldest items drop first. These methods hide the List&lt;T&gt; ones, so calls made
    /// through List&lt;T&gt; skip the trim.
    /// </summary>
    public new void Add(T item)
    {
        base.Add(item);

        while (this.Count > _size)
        {
            RemoveAt(0);
        }
    }

    public new void AddRange(IEnumerable<T> items)
    {
        base.AddRange(items);

        while (this.Count > _size)
        {
            RemoveAt(0);
        }
    }
}
