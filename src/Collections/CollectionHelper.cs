using System.Collections.Generic;
using System.Linq;

namespace FenraNix.Collections;

internal static class CollectionHelper
{
    /// <summary>
    /// The items of every collection, in argument order.
    /// </summary>
    public static IEnumerable<T> Combine<T>(params IEnumerable<T>[] collections)
        => collections.SelectMany(x => x);

    /// <summary>
    /// The arguments in order, skipping nulls.
    /// </summary>
    public static IEnumerable<T> AsEnumerableWithoutNulls<T>(params T[] items) where T : class
        => items.Where(x => x != null);

    /// <summary>
    /// The value stored under the key, or defaultValue when the key is absent.
    /// </summary>
    public static TValue TryGetValueDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default)
        => dictionary.TryGetValue(key, out var value) ? value : defaultValue;
}
