/*
 * Checks the intersection rules of DateTimeInterval: disjoint or merely touching intervals don't
 * intersect, overlaps give their common part, and day counting includes partial days.
 */
using System;
using Xunit;

namespace FenraNix.WinSchedulers.Tests
{
    public class DateTimeIntervalTests
    {
        /// <summary>
        /// Offsets past 24 run into the following days.
        /// </summary>
        private static DateTimeInterval Hours(int start, int end)
            => new DateTimeInterval(new DateTime(2024, 1, 1).AddHours(start), new DateTime(2024, 1, 1).AddHours(end));

        [Fact]
        public void IntersectOfDisjointIntervalsIsEmpty()
        {
            Assert.Equal(DateTimeInterval.Empty, Hours(9, 10).Intersect(Hours(11, 12)));
            Assert.Equal(Hours(10, 11), Hours(9, 11).Intersect(Hours(10, 12)));
        }

        [Fact]
        public void IntervalsThatOnlyShareAnEndDoNotIntersect()
        {
            // Sharing only the 10:00 end point is not an overlap.
            Assert.False(Hours(9, 10).IntersectsWith(Hours(10, 11)));
            Assert.True(Hours(9, 11).IntersectsWith(Hours(10, 12)));
            Assert.True(Hours(10, 10).Intersect(Hours(10, 11)).IsEmpty);
        }

        [Fact]
        public void IntersectDaysCountCountsEveryTouchedDay()
        {
            Assert.Equal(1, Hours(9, 10).IntersectDaysCount);
            // 10:00 on 1 January to 09:00 on 3 January touches three calendar days.
            Assert.Equal(3, Hours(10, 57).IntersectDaysCount);
        }
    }
}
