/*
 * Checks that rounding to a week returns Monday midnight and that SafeAdd stops at DateTime's
 * limits instead of overflowing.
 */
using System;
using FenraNix;
using Xunit;

namespace FenraNix.WinSchedulers.Tests
{
    public class DateTimeExtensionsTests
    {
        [Theory]
        [InlineData(2024, 5, 15)] // Wednesday
        [InlineData(2024, 5, 19)] // Sunday belongs to the week that began six days before
        [InlineData(2024, 5, 13)] // Monday stays
        public void RoundToWeekGoesBackToMonday(int year, int month, int day)
        {
            // The 17:30 time is dropped too, so all three dates give midnight.
            var rounded = new DateTime(year, month, day, 17, 30, 0).RoundTo(DateTimePart.Week);

            Assert.Equal(new DateTime(2024, 5, 13), rounded);
        }

        [Fact]
        public void SafeAddClampsAtTheEndsOfTheRange()
        {
            Assert.Equal(DateTime.MaxValue, DateTime.MaxValue.AddDays(-1).SafeAdd(DateTimePart.Month, 1));
            Assert.Equal(DateTime.MinValue, DateTime.MinValue.AddDays(1).SafeAdd(DateTimePart.Year, -1));
            Assert.Equal(DateTime.MaxValue, DateTime.MaxValue.SafeAdd(TimeSpan.TicksPerDay));
            Assert.Equal(DateTime.MinValue, DateTime.MinValue.SafeAdd(-1));
            // Away from the limits: four weeks are 28 days and 2024 is a leap year, so 1 February
            // becomes 29 February.
            Assert.Equal(new DateTime(2024, 2, 29), new DateTime(2024, 2, 1).SafeAdd(DateTimePart.Week, 4));
        }
    }
}
