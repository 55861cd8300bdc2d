using System;

namespace FenraNix.Utils;

/// <summary>
/// Comparisons for any comparable value (numbers, TimeSpan, DateTime).
/// </summary>
internal static class DataHelper
{
    /// <summary>
    /// Clamps the value into [minimum, maximum].
    /// </summary>
    public static T ValueToRange<T>(T value, T minimum, T maximum) where T : IComparable<T>
    {
        if (value.CompareTo(minimum) < 0)
            return minimum;
        if (value.CompareTo(maximum) > 0)
            return maximum;
        return value;
    }
    public static T Min<T>(T value1, T value2) where T : IComparable<T>
        => value1.CompareTo(value2) <= 0 ? value1 : value2;
    public static T Max<T>(T value1, T value2) where T : IComparable<T>
        => value1.CompareTo(value2) >= 0 ? value1 : value2;
}
