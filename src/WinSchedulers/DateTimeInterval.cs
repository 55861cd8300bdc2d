/*
 * Represents a span of time whose Start is never after End when it is built through either
 * constructor, with containment, overlap and intersection tests, value equality and a display
 * string. The alias also exposes the type as TimeSchedulerInterval. ToString uses
 * IntersectDaysCount to choose between a single-day and a multi-day format.
 */
global using TimeSchedulerInterval = FenraNix.WinSchedulers.DateTimeInterval;
using System;

namespace FenraNix.WinSchedulers
{
    public struct DateTimeInterval
    {
        /// <summary>
        /// A zero-length interval at MinValue. IsEmpty is true for any zero-length interval, not
        /// only this one, and a default-constructed value equals it.
        /// </summary>
        public static readonly DateTimeInterval Empty = new DateTimeInterval(DateTime.MinValue, DateTime.MinValue);
        public static readonly DateTimeInterval Full = new DateTimeInterval(DateTime.MinValue, DateTime.MaxValue);

        public DateTime Start { get; }
        public DateTime End { get; }
        /// <summary>
        /// Halves the tick difference, so 10:00 to 12:00 gives 11:00.
        /// </summary>
        public DateTime Middle => Start.Add(new TimeSpan((End - Start).Ticks / 2));
        public TimeSpan Duration => End - Start;
        /// <summary>
        /// Counts the calendar days the interval touches, with both ends included. For example,
        /// 23:00 on the 10th to 01:00 on the 11th gives 11 - 10 + 1 = 2, and a zero-length interval
        /// gives 1.
        /// </summary>
        public int IntersectDaysCount
        {
            get
            {
                var start = Start.Ticks / TimeSpan.TicksPerDay;
                var end = End.Ticks / TimeSpan.TicksPerDay;
                return (int)(end - start + 1);
            }
        }
        public bool IsEmpty => Start == End;

        public DateTimeInterval(DateTime start, DateTime end)
        {
            if (start > end)
                throw new ArgumentException();

            Start = start;
            End = end;
        }
        /// <summary>
        /// DateTime.Add throws ArgumentOutOfRangeException if start plus duration goes past
        /// DateTime.MaxValue.
        /// </summary>
        public DateTimeInterval(DateTime start, TimeSpan duration)
        {
            if (duration.Ticks < 0)
                throw new ArgumentException();

            Start = start;
            End = start.Add(duration);
        }

        public bool Contains(DateTime dt)
        {
            return dt >= Start && dt <= End;

        }
        public bool Contains(DateTimeInterval interval)
        {
            return interval.Start >= Start && interval.End <= End;
        }
        public bool IntersectsWith(DateTimeInterval interval)
        {
            // Uses strict comparisons, so intervals that only share an end point, such as
            // 9:00-10:00 and 10:00-11:00, are not reported as intersecting.
            return interval.End > Start && interval.Start < End;
        }
        public DateTimeInterval Intersect(DateTimeInterval interval)
        {
            // Takes the later start and the earlier end, so touching intervals give a zero-length
            // result rather than Empty. The result is built from ticks, so its DateTimeKind is
            // Unspecified.
            var start = Math.Max(Start.Ticks, interval.Start.Ticks);
            var end = Math.Min(End.Ticks, interval.End.Ticks);

            if (start <= end)
                return new DateTimeInterval(new DateTime(start), new DateTime(end));

            return Empty;
        }
        public bool Equals(DateTimeInterval other)
        {
            return Start.Equals(other.Start) && End.Equals(other.End);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (!(obj is DateTimeInterval))
                return false;

            var other = (DateTimeInterval)obj;
            return Equals(other);
        }
        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so the Start hash is scaled before the End
            // hash is mixed in.
            return Start.GetHashCode() * 397 ^ End.GetHashCode();
        }
        public override string ToString()
        {
            if (IntersectDaysCount != 1)
                return $"{Start:d} {Start:t} - {End:d} {End:t}";
            else
                return $"{Start:d} {Start:t}-{End:t}";
        }

        private static DateTime Min(DateTime item1, DateTime item2)
        {
            return (item1 < item2 ? item1 : item2);
        }
        private static DateTime Max(DateTime item1, DateTime item2)
        {
            return (item1 > item2 ? item1 : item2);
        }

        public static bool operator ==(DateTimeInterval left, DateTimeInterval right)
        {
            return left.Start == right.Start && left.End == right.End;
        }
        public static bool operator !=(DateTimeInterval left, DateTimeInterval right)
        {
            return left.Start != right.Start || left.End != right.End;
        }
    }
}
