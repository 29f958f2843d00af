using System.Collections;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace evdaro.Collections;

#pragma warning disable CA1000 // Do not declare static members on generic types
/// <summary>
/// Wraps the framework concurrent dictionary and adds one lock object per key, so update factories
/// for the same key run one at a time instead of racing as they can in the bare framework type.
/// </summary>
internal sealed class ConcurrentDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
{
    private readonly System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue> _dictionary;

    /// <summary>
    /// Lock objects are never removed per key, only by Clear, so this grows with every distinct key
    /// ever locked.
    /// </summary>
    private readonly System.Collections.Concurrent.ConcurrentDictionary<TKey, object>
        _locks = new(); // Keeps lock objects for each key

    public ConcurrentDictionary()
    {
        _dictionary = new System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue>();
    }

    public ConcurrentDictionary(IEnumerable<KeyValuePair<TKey, TValue>> dictionary)
    {
        _dictionary = new System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue>(dictionary);
    }

    public ConcurrentDictionary(IEqualityComparer<TKey>? comparer)
    {
        _dictionary = new System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue>(comparer);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory)
    {
        // Holding the key's lock means the update factory sees no concurrent writer through these
        // methods; writers using the indexer, TryAdd or TryUpdate bypass it.
        lock (GetLockForKey(key))
        {
            return _dictionary.AddOrUpdate(key, addValueFactory, updateValueFactory);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory)
    {
        lock (GetLockForKey(key))
        {
            return _dictionary.AddOrUpdate(key, addValue, updateValueFactory);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
    {
        // Fast path: an existing key returns without creating or taking a lock.
        if (_dictionary.TryGetValue(key, out var value))
        {
            return value;
        }

        // Only misses take the lock, so valueFactory runs at most once per key among callers of
        // this overload.
        lock (GetLockForKey(key))
        {
            return _dictionary.GetOrAdd(key, valueFactory);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TValue GetOrAdd(TKey key, TValue value)
    {
        // Takes no lock, so it can race a locked AddOrUpdate on the same key.
        return _dictionary.GetOrAdd(key, value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Clear()
    {
        _dictionary.Clear();
        // Clearing locks while another thread holds one lets a later caller get a fresh object and
        // run alongside it.
        _locks.Clear();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool ContainsKey(TKey key)
    {
        return _dictionary.ContainsKey(key);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        return _dictionary.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public KeyValuePair<TKey, TValue>[] ToArray() => _dictionary.ToArray();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryAdd(TKey key, TValue value)
    {
        return _dictionary.TryAdd(key, value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryGetValue(TKey key, out TValue value)
    {
        return _dictionary.TryGetValue(key, out value!);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryRemove(TKey key, out TValue value)
    {
        return _dictionary.TryRemove(key, out value!);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Remove(TKey key, in TValue value)
    {
        // Removes only when both key and value match, through the collection interface.
        return ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).Remove(new KeyValuePair<TKey, TValue>(key, value));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryUpdate(TKey key, TValue newValue, TValue comparisonValue)
    {
        return _dictionary.TryUpdate(key, newValue, comparisonValue);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private object GetLockForKey(TKey key) => _locks.GetOrAdd(key, _ => new object());


    /// <summary>
    /// Gets a value that indicates whether the dictionary is empty.
    /// </summary>
    public bool IsEmpty { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _dictionary.IsEmpty; }

    /// <summary>
    /// Gets the number of key/value pairs contained in the dictionary.
    /// </summary>
    public int Count { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _dictionary.Count; }

    /// <summary>
    /// Gets or sets the value associated with the specified key.
    /// </summary>
    public TValue this[TKey key]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => _dictionary[key];
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => _dictionary[key] = value;
    }

    /// <summary>
    /// Gets a collection containing the keys in the dictionary.
    /// </summary>
    public ICollection<TKey> Keys { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _dictionary.Keys; }

    /// <summary>
    /// Gets a collection containing the values in the dictionary.
    /// </summary>
    public ICollection<TValue> Values { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _dictionary.Values; }
}
