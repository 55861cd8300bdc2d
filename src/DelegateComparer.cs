using System;
using System.Collections;
using System.Collections.Generic;
using FenraNix.Utils;

namespace FenraNix;

/// <summary>
/// Comparer based on delegate.
/// </summary>
/// <typeparam name="T">Compared type.</typeparam>
internal class DelegateComparer<T> : IComparer<T>, IComparer
{
    private readonly Func<T, T, int> m_comparer;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="comparer">Comparer delegate.</param>
    /// <exception cref="ArgumentException">Incorrect <paramref name="comparer"/>.</exception>
    public DelegateComparer(Func<T, T, int> comparer)
    {
        // The delegate is checked here so Compare can call it without a null check.
        Guard.ArgumentNotNull(comparer, nameof(comparer));

        m_comparer = comparer;
    }

    public int Compare(T x, T y)
        => m_comparer(x, y);

    /// <summary>
    /// Compares two generic objects and returns an indication of whether one is less than, equal to, or greater than the other.
    /// </summary>
    /// <param name="x">The first generic object to compare.</param>
    /// <param name="y">The second generic object to compare.</param>
    /// <returns>A signed number indicating the relative values of <paramref name="x"/> and <paramref name="y"/>.</returns>
    public int Compare(object x, object y)
    {
        // A null or non-T value orders before a T; two of them are equal.
        if (x is not T)
            return y is not T ? 0 : -1;
        if (y is not T)
            return 1;
        return Compare((T)x, (T)y);
    }
}
