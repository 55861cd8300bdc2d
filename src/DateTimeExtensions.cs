/*
 * Extension methods that shift a DateTime by a whole number of calendar or clock units and
 * truncate it down to the start of such a unit. Add maps each DateTimePart onto the matching
 * DateTime method, with Week as seven days. Both SafeAdd overloads build on this and clamp to
 * DateTime.MinValue or DateTime.MaxValue instead of throwing when the result leaves the valid
 * range. RoundTo keeps the input's Kind in each case.
 */
using System;

namespace FenraNix;

internal static class DateTimeExtensions
{
    public static DateTime Add(this DateTime date, DateTimePart dateTimePart, int times)
    {
        switch (dateTimePart)
        {
            case DateTimePart.Year:
                return date.AddYears(times);
            case DateTimePart.Month:
                return date.AddMonths(times);
            case DateTimePart.Week:
                return date.AddDays(7 * times);
            case DateTimePart.Day:
                return date.AddDays(times);
            case DateTimePart.Hour:
                return date.AddHours(times);
            case DateTimePart.Minute:
                return date.AddMinutes(times);
            case DateTimePart.Second:
                return date.AddSeconds(times);
            case DateTimePart.Millisecond:
                return date.AddMilliseconds(times);
            default:
                throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Returns the same value as Add, except that an out-of-range result is clamped to the nearest
    /// DateTime bound.
    /// </summary>
    public static DateTime SafeAdd(this DateTime date, DateTimePart dateTimePart, int times)
    {
        try
        {
            return date.Add(dateTimePart, times);
        }
        catch (ArgumentException)
        {
            // The sign of times picks the bound: a negative count could only have overflowed below
            // MinValue, and a positive count only above MaxValue.
            return times < 0 ? DateTime.MinValue : DateTime.MaxValue;
        }
    }
    public static DateTime SafeAdd(this DateTime date, long ticks)
    {
        // Adds the raw tick count and checks the sum against both bounds before a DateTime is
        // built, so no exception is raised for an out-of-range result.
        ticks += date.Ticks;

        if (ticks < DateTime.MinValue.Ticks)
            return DateTime.MinValue;
        if (ticks > DateTime.MaxValue.Ticks)
            return DateTime.MaxValue;

        return new DateTime(ticks);
    }
    public static DateTime RoundTo(this DateTime dt, DateTimePart dateTimePart)
    {
        switch (dateTimePart)
        {
            case DateTimePart.Year:
                return new DateTime(dt.Year, 1, 1, 0, 0, 0, dt.Kind);
            case DateTimePart.Month:
                return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0, dt.Kind);
            case DateTimePart.Week:
                // Weeks start on Monday: for a Wednesday (DayOfWeek 3), AddDays(1 - 3) steps back
                // two days; Sunday is DayOfWeek 0, so it steps back six days to the previous
                // Monday.
                return dt.DayOfWeek == DayOfWeek.Sunday ? new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, dt.Kind).AddDays(-6) : new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, dt.Kind).AddDays(1 - (int)dt.DayOfWeek);
            case DateTimePart.Day:
                // Truncating the ticks keeps Kind.
                return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerDay, dt.Kind);
            case DateTimePart.Hour:
                // Removes the remainder below one hour, so 10:37:15.250 becomes 10:00:00.000 on
                // the same day.
                return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerHour, dt.Kind);
            case DateTimePart.Minute:
                return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerMinute, dt.Kind);
            case DateTimePart.Second:
                return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerSecond, dt.Kind);
            case DateTimePart.Millisecond:
                return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerMillisecond, dt.Kind);
            default:
                throw new NotSupportedException();
        }
    }
}
