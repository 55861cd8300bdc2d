using System;

namespace FenraNix.Utils;

/// <summary>
/// Argument checks that throw the standard argument exceptions.
/// </summary>
internal static class Guard
{
    public static void ArgumentNotNull(object value, string paramName)
    {
        if (value == null)
            throw new ArgumentNullException(paramName);
    }

    /// <summary>
    /// Both bounds are inclusive, so a scroller may stand exactly at its end.
    /// </summary>
    public static void ArgumentInRange(double value, string paramName, double minimum, double maximum)
    {
        if (value < minimum || value > maximum)
            throw new ArgumentOutOfRangeException(paramName, value, null);
    }

    /// <summary>
    /// Valid indexes run from startIndex up to, but not including, count.
    /// </summary>
    public static void ArgumentIndexInRange(long index, string paramName, long count, long startIndex)
    {
        if (index < startIndex || index >= count)
            throw new ArgumentOutOfRangeException(paramName, index, null);
    }
}
