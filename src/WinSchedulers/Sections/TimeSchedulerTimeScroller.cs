using System;
using System.Windows;
using FenraNix.Utils;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Scrolls the time axis of its <see cref="TimeScheduler"/> over the whole DateTime range: one
    /// header per Scale step, each ScalePartSize pixels. Positions on screen are content-local
    /// pixels along the time axis.
    /// </summary>
    public class TimeSchedulerTimeScroller : GridViewConstSizeOffsetScroller
    {
        #region Fields

        /// <summary>
        /// The zoom ladder. It reaches every label layout of the scheduler: hours with the weekday
        /// (under 2.4 hours), hours (4 hours), days in months (12 hours to 7 days), days in years
        /// (30 days) and years alone (365 days); tasks snap to steps up to 2 hours.
        /// </summary>
        private static readonly TimeSpan[] s_scales =
        {
            TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(30),
            TimeSpan.FromHours(1), TimeSpan.FromHours(2), TimeSpan.FromHours(4), TimeSpan.FromHours(12),
            TimeSpan.FromDays(1), TimeSpan.FromDays(7), TimeSpan.FromDays(30), TimeSpan.FromDays(365)
        };

        // One hour.
        private int m_scaleIndex = 4;

        #endregion

        #region Constructor

        /// <summary>
        /// Starts at today. With no viewport yet, a later layout moves the start by the normalized
        /// offset times the viewport size, so today stays in view.
        /// </summary>
        public TimeSchedulerTimeScroller()
        {
            ScrollTo(DateTime.Today, Alignment.Near);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The whole scrollable time range.
        /// </summary>
        public TimeSchedulerInterval ExtentInterval => DateTimeInterval.Full;

        /// <summary>
        /// The time from position 0 to the end of the viewport.
        /// </summary>
        public TimeSchedulerInterval ViewportInterval => new TimeSchedulerInterval(PositionOnScreenToDateTime(0), PositionOnScreenToDateTime(ViewportSize));

        /// <summary>
        /// The time of one header.
        /// </summary>
        public TimeSpan Scale => s_scales[m_scaleIndex];

        private TimeScheduler Scheduler => GridView as TimeScheduler;

        private int ScalePartSize => Scheduler?.ViewOptions.ScalePartSize ?? TimeSchedulerViewOptions.DefaultScalePartSize;

        #endregion

        #region Abstract implementation

        public override long HeaderCount => ExtentInterval.Duration.Ticks / Scale.Ticks;

        public override object GetHeader(long index) => ExtentInterval.Start.AddTicks(index * Scale.Ticks);

        public override double GetHeaderSize(long index) => ScalePartSize;

        #endregion

        #region Positions

        public double DateTimeToPositionOnScreen(DateTime dateTime)
        {
            return GetExtentPosition(dateTime) - Offset;
        }

        /// <summary>
        /// The result is rounded to whole seconds: a pixel is coarser than that, and the rounding
        /// removes the floating-point noise, so that the position of a whole-second time converts
        /// back to exactly that time.
        /// </summary>
        public DateTime PositionOnScreenToDateTime(double position)
        {
            var ticks = (position + Offset) / ScalePartSize * Scale.Ticks;
            ticks = Math.Round(ticks / TimeSpan.TicksPerSecond) * TimeSpan.TicksPerSecond;

            // Clamped in double first so the cast cannot overflow; SafeAdd then stops at the end.
            ticks = DataHelper.ValueToRange(ticks, 0d, ExtentInterval.Duration.Ticks);
            return ExtentInterval.Start.SafeAdd((long)ticks);
        }

        /// <summary>
        /// Takes a point in the scheduler's coordinates.
        /// </summary>
        public DateTime PositionOnScreenToDateTime(Point point)
        {
            var scheduler = Scheduler;
            if (scheduler == null)
                return PositionOnScreenToDateTime(point.Y);

            var content = scheduler.ContentSection.Bounds;
            return PositionOnScreenToDateTime(scheduler.VerticalTimeLine ? point.Y - content.Y : point.X - content.X);
        }

        private double GetExtentPosition(DateTime dateTime)
        {
            return (double)(dateTime.Ticks - ExtentInterval.Start.Ticks) / Scale.Ticks * ScalePartSize;
        }

        #endregion

        #region Scroll and zoom

        /// <summary>
        /// Places the time at the start, the middle or the end of the viewport, as far as the
        /// extent allows.
        /// </summary>
        public void ScrollTo(DateTime dateTime, Alignment alignment)
        {
            var position = GetExtentPosition(dateTime);

            switch (alignment)
            {
                case Alignment.Center:
                    position -= ViewportSize / 2;
                    break;
                case Alignment.Far:
                    position -= ViewportSize;
                    break;
            }

            Offset = DataHelper.ValueToRange(position, 0, ScrollableSize);
        }

        /// <summary>
        /// Takes the finest scale at which the interval fits the viewport (the coarsest when none
        /// does) and centres the interval.
        /// </summary>
        public void ScrollTo(TimeSchedulerInterval interval)
        {
            // Before the first layout there is no viewport to fit into, so the scale is kept.
            var viewportSize = ViewportSize;
            if (viewportSize > 0)
            {
                var index = 0;
                while (index < s_scales.Length - 1 && (double)interval.Duration.Ticks / s_scales[index].Ticks * ScalePartSize > viewportSize)
                    index++;

                m_scaleIndex = index;
            }

            ScrollTo(interval.Middle, Alignment.Center);
            RefreshView();
        }

        public void ZoomIn()
        {
            SetScaleIndex(m_scaleIndex - 1);
        }
        public void ZoomOut()
        {
            SetScaleIndex(m_scaleIndex + 1);
        }

        /// <summary>
        /// Moves along the ladder and keeps the time at the viewport's start.
        /// </summary>
        private void SetScaleIndex(int index)
        {
            index = DataHelper.ValueToRange(index, 0, s_scales.Length - 1);
            if (index == m_scaleIndex)
                return;

            var start = PositionOnScreenToDateTime(0);
            m_scaleIndex = index;

            ScrollTo(start, Alignment.Near);
            // The offset may keep its value, which refreshes nothing by itself.
            RefreshView();
        }

        #endregion
    }
}
