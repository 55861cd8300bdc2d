/*
 * Draws a small panel that counts down to the next automatic refresh of a grid and lets the user
 * set the interval with the mouse. The interval lives in the grid's AutoRefresh and is shown as a
 * count plus a unit (seconds, minutes or hours) inferred from its length. A 60 ms DispatcherTimer
 * runs only while the control is loaded and the interval is positive; it advances the elapsed time
 * and triggers refreshes. OnRender records the hit rectangles of the count, the unit and the
 * refresh icon, and the mouse handlers test against that last drawn layout.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FenraNix.Utils;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    internal class GridViewRefreshSection : Control
    {
        #region Fields

        /// <summary>
        /// Source and store of the interval. OnRender also casts it to GridViewControl to get
        /// styles and the drawing cache, so it must be one.
        /// </summary>
        private readonly IGridViewAutoRefresh m_autoRefreshGridView;

        /// <summary>
        /// Null whenever the timer is off; TimerEnabled reads its state from this field.
        /// </summary>
        private DispatcherTimer m_dispatcherTimer;

        /// <summary>
        /// Hit areas set in OnRender and widened to the full control width.
        /// </summary>
        private Rect m_timeTicksRectangle, m_timePartRectangle, m_refreshRectangle;
        private bool m_isMouseDown;
        /// <summary>
        /// Position of the left press. A click needs press and release in the same area, and
        /// dragging is allowed only if the press began on the count.
        /// </summary>
        private Point m_mouseFirstDown;

        private readonly BitmapSource m_refreshBitmap = new BitmapImage(new Uri("pack://application:,,,/FenraNix.WinSchedulers;component/WinSchedulers/Resources/Images/refresh_gray_16x16.png"));
        /// <summary>
        /// The unit is the largest one whose amount is exceeded: 90 s is over one minute, so it
        /// reads as minutes, while exactly 60 s stays seconds.
        /// </summary>
        private TimePart TimeToRefreshPart
        {
            get
            {
                if (TimeToRefresh.TotalHours > 1)
                    return TimePart.Hours;
                if (TimeToRefresh.TotalMinutes > 1)
                    return TimePart.Minutes;
                return TimePart.Seconds;
            }
            // Switching unit keeps the numeric count but reinterprets it in the new unit, clamped
            // to 24 hours or 60 minutes/seconds; e.g. 30 s becomes 30 m. Below the max the count
            // setter's 1 ms extra keeps the new unit, so 1 s becomes 1 m rather than 60 s.
            set
            {
                var max = value == TimePart.Hours ? 24 : 60;
                var count = Math.Min(TimeToRefreshPartCount, max);
                TimeToRefresh = new TimeSpan(
                    0,
                    value == TimePart.Hours   ? count : 0,
                    value == TimePart.Minutes ? count : 0,
                    value == TimePart.Seconds ? count : 0,
                    count == max ? 0 : 1
                );
            }
        }
        /// <summary>
        /// Upper bound for the count: 24 for hours, 60 for minutes or seconds.
        /// </summary>
        private int TimeToRefreshPartCountMax => TimeToRefreshPart == TimePart.Hours ? 24 : 60;
        private int TimeToRefreshPartCount
        {
            get
            {
                switch (TimeToRefreshPart)
                {
                    // Truncates toward zero: 90 s read as minutes gives 1.
                    case TimePart.Seconds: return (int)TimeToRefresh.TotalSeconds;
                    case TimePart.Minutes: return (int)TimeToRefresh.TotalMinutes;
                    default: return (int)TimeToRefresh.TotalHours;
                }
            }
            // The count is clamped to 1..max. Below the max a 1 ms extra keeps the inferred unit
            // stable, e.g. 1 m is exactly 60 s and would not exceed TotalMinutes > 1 otherwise;
            // at the max it is dropped, so 60 m stays exactly one hour and still reads as 60 m.
            set
            {
                var part = TimeToRefreshPart;
                var partMax = TimeToRefreshPartCountMax;
                var valueInRange = DataHelper.ValueToRange(value, 1, partMax);
                TimeToRefresh = new TimeSpan(
                    0,
                    part == TimePart.Hours   ? valueInRange : 0,
                    part == TimePart.Minutes ? valueInRange : 0,
                    part == TimePart.Seconds ? valueInRange : 0,
                    valueInRange == partMax ? 0 : 1
                );
            }
        }

        #endregion

        #region Constructor

        public GridViewRefreshSection(IGridViewAutoRefresh autoRefreshGridView)
        {
            Guard.ArgumentNotNull(autoRefreshGridView, nameof(TimeScheduler));

            m_autoRefreshGridView = autoRefreshGridView;

            Cursor = Cursors.Hand;

            // The timer follows the visual lifetime, so it stops when the control is unloaded.
            Loaded += (s, e) => TimerEnabled = true;
            Unloaded += (s, e) => TimerEnabled = false;
        }

        #endregion

        #region Timer

        public bool TimerEnabled
        {
            get { return m_dispatcherTimer != null; }
            set
            {
                // The timer may only run with a positive interval while loaded, so a request to
                // enable can turn into off.
                value = (value && TimeToRefresh.Ticks > 0 && IsLoaded);

                if (TimerEnabled != value)
                {
                    if (!value)
                    {
                        // Disabled before the reference is dropped, so the old timer stops
                        // ticking.
                        m_dispatcherTimer.IsEnabled = false;
                        m_dispatcherTimer = null;
                    }
                    else
                    {
                        // Each start begins a fresh countdown.
                        TimeElapsed = new TimeSpan();

                        m_dispatcherTimer = new DispatcherTimer();
                        m_dispatcherTimer.Tick += (s, e) =>
                        {
                            // Holding the left mouse button pauses the countdown, so no timed
                            // refresh fires during a press.
                            if (Mouse.LeftButton != MouseButtonState.Pressed)
                                TimeElapsed += m_dispatcherTimer.Interval;

                            // Each 60 ms tick adds its interval. With a 1 minute interval a
                            // refresh fires after 1000 unpaused ticks, and then counting restarts.
                            if (TimeElapsed >= TimeToRefresh)
                            {
                                TimeElapsed = new TimeSpan();
                                RefreshTimeScheduler(false);
                            }

                            // Redrawn on every tick so the elapsed-time fill grows.
                            InvalidateVisual();
                        };
                        m_dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 60);
                        m_dispatcherTimer.Start();
                    }

                    InvalidateVisual();
                }
            }
        }
        private TimeSpan TimeElapsed { get; set; }
        /// <summary>
        /// Backed by the grid's AutoRefresh. Any change restarts the countdown and redraws.
        /// </summary>
        private TimeSpan TimeToRefresh
        {
            get { return m_autoRefreshGridView.AutoRefresh; }
            set
            {
                if (m_autoRefreshGridView.AutoRefresh != value)
                {
                    m_autoRefreshGridView.AutoRefresh = value;
                    TimeElapsed = new TimeSpan();
                    InvalidateVisual();
                }
            }
        }

        private void OnClickRefresh()
        {
            // A manual refresh skips the visibility and one-second checks and also restarts the
            // countdown.
            RefreshTimeScheduler(true);
            TimeElapsed = new TimeSpan();
        }
        private void OnClickEnabled()
        {
            if (TimerEnabled)
                TimerEnabled = false;
            else
            {
                // Turning on raises the interval to at least one minute, so a zero interval, which
                // TimerEnabled would refuse, can still be started.
                TimeToRefresh = DataHelper.Max(TimeToRefresh, new TimeSpan(0, 1, 0));
                TimerEnabled = true;
            }
        }
        private void OnClickPart()
        {
            // Advances in declaration order Seconds, Minutes, Hours and then wraps to Seconds; the
            // count carries over through the unit setter.
            var values = Enum.GetValues(typeof(TimePart)).Cast<TimePart>().ToList();
            TimeToRefreshPart = values[(values.IndexOf(TimeToRefreshPart) + 1) % values.Count];
        }
        private void OnClickPartCount(int newCount)
        {
            TimeToRefreshPartCount = newCount;
        }

        private void RefreshTimeScheduler(bool force)
        {
            // Timed refreshes happen only when the panel overlaps its parent and the last refresh
            // is more than one second old.
            if (force || (IsVisibleToUser() && (DateTime.Now - m_autoRefreshGridView.LastRefresh).TotalSeconds > 1))
                m_autoRefreshGridView.Refresh();
        }

        private bool IsVisibleToUser()
        {
            var element = this;
            if (!element.IsVisible)
                return false;

            // Visibility is judged only against the direct parent: the control's rendered
            // rectangle, mapped into parent coordinates, must overlap the parent's actual size.
            var container = VisualTreeHelper.GetParent(element) as FrameworkElement;
            Guard.ArgumentNotNull(container, nameof(container));

            // Get Bounds
            var bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0, element.RenderSize.Width, element.RenderSize.Height));
            var clippedBounds = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);
            return clippedBounds.IntersectsWith(bounds);
        }

        #endregion

        #region Mouse events

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Capture keeps move and up events coming here after the pointer leaves the control,
            // so drags and clicks can end outside it.
            Mouse.Capture(this, CaptureMode.SubTree);

            if (e.ChangedButton == MouseButton.Left)
            {
                m_isMouseDown = true;
                m_mouseFirstDown = e.GetPosition(this);

                if (TimerEnabled && m_timeTicksRectangle.Contains(m_mouseFirstDown))
                {
                    // A left press on the count adds one and a right press subtracts one; the
                    // setter clamps the result to 1..max.
                    TimeToRefreshPartCount++;
                }
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                if (TimerEnabled && m_timeTicksRectangle.Contains(e.GetPosition(this)))
                {
                    TimeToRefreshPartCount--;
                }
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Dragging only changes the count if the press started on the count.
            if (m_isMouseDown
                && e.LeftButton == MouseButtonState.Pressed
                && TimerEnabled
                && m_timeTicksRectangle.Contains(m_mouseFirstDown))
            {
                var start = 0.0;
                var end = ActualWidth;
                // Uses the X position as a fraction of the width: at X 20 of width 40 in minutes
                // the count becomes 60 × 0.5 = 30. X at 0 gives 0, which the setter raises to 1.
                var f = (DataHelper.ValueToRange(e.GetPosition(this).X, start, end) - start) / (end - start);
                OnClickPartCount((int)(TimeToRefreshPartCountMax * f));
            }
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            ReleaseMouseCapture();

            if (m_isMouseDown && e.ChangedButton == MouseButton.Left)
            {
                var mouseLastUp = e.GetPosition(this);
                // A click is a press and release inside the same area. The unit area counts only
                // while the timer runs; otherwise the refresh icon is checked.
                if (TimerEnabled && m_timePartRectangle.Contains(m_mouseFirstDown) && m_timePartRectangle.Contains(mouseLastUp))
                {
                    OnClickPart();
                }
                else if (m_refreshRectangle.Contains(m_mouseFirstDown) && m_refreshRectangle.Contains(mouseLastUp))
                {
                    OnClickRefresh();
                }
            }

            // Cleared for any button, so a later move does not continue an earlier drag.
            m_isMouseDown = false;
        }
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (e.ChangedButton == MouseButton.Left)
            {
                // Double-clicking in the upper area toggles the timer. That area is the count and
                // the unit, or only the count while the timer is off.
                if (e.GetPosition(this).Y <= m_timePartRectangle.Bottom)
                    OnClickEnabled();
            }
        }

        #endregion

        #region Render

        protected override void OnRender(DrawingContext drawingContext)
        {
            var gridView = (GridViewControl)m_autoRefreshGridView;
            var timerEnabled = TimerEnabled;
            var drawingCache = gridView.DrawingCache;

            // Bounds
            var bounds = new Rect(0, 0, ActualWidth, ActualHeight);

            // Background
            drawingContext.DrawRectangle(Brushes.White, null, bounds);

            if (timerEnabled)
            {
                // Draw elapsed time
                var heightPercent = (double)Math.Min(TimeElapsed.Ticks, TimeToRefresh.Ticks) / TimeToRefresh.Ticks;
                var fillRectangle = new Rect(0, (1 - heightPercent) * bounds.Height, bounds.Width, heightPercent * bounds.Height);
                drawingContext.DrawRectangle(drawingCache.GetSolidBrush(gridView.ViewStyle.CellFocusedBackgroundColor), null, fillRectangle);
            }

            // Time
            var part = TimeToRefreshPart;
            var count = TimeToRefreshPartCount;
            var partSymbol = part == TimePart.Hours ? "h" : part == TimePart.Minutes ? "m" : "s";
            var countSymbol = timerEnabled ? count.ToString() : "-";
            // Share of the maximum count: 30 of 60 minutes is 0.5, drawn as a gray line to the
            // middle and silver after it.
            var countFactor = (double)TimeToRefreshPartCount / TimeToRefreshPartCountMax;
            var height = 0.0;

            // DrawText returns the text's rectangle, which is widened to the full width and made 2
            // px taller to leave room for the tick bar under it.
            m_timeTicksRectangle = drawingContext.DrawText(drawingCache, countSymbol, gridView.ViewStyle.FontColor, bounds, AlignmentX.Center, AlignmentY.Top);
            m_timeTicksRectangle.X = 0;
            m_timeTicksRectangle.Width = bounds.Width;
            m_timeTicksRectangle.Height += 2;

            height += m_timeTicksRectangle.Height;

            if (timerEnabled)
            {
                // Time tick bar
                var lineY = bounds.Top + height - 2;
                var lineX1 = bounds.Left + 2;
                var lineX2 = bounds.Right - 2;
                var barX = DataHelper.ValueToRange(lineX1 + (lineX2 - lineX1) * countFactor, lineX1, lineX2);
                drawingContext.DrawLine(new Pen(Brushes.Gray, 1), new Point(lineX1, lineY), new Point(barX, lineY));
                drawingContext.DrawLine(new Pen(Brushes.Silver, 1), new Point(barX, lineY), new Point(lineX2, lineY));

                // Part
                var partBounds = new Rect(0, height - 1, bounds.Width, bounds.Height - height);
                m_timePartRectangle = drawingContext.DrawText(drawingCache, partSymbol, gridView.ViewStyle.FontColor, partBounds, AlignmentX.Center, AlignmentY.Top);
                m_timePartRectangle.X = 0;
                m_timePartRectangle.Width = bounds.Width;
                height += m_timePartRectangle.Height;
            }
            else
            {
                // With the timer off no unit is drawn, so the unit area equals the count area for
                // the double-click test.
                m_timePartRectangle = m_timeTicksRectangle;
            }

            // Refresh
            m_refreshRectangle = new Rect(
                (bounds.Width - m_refreshBitmap.Width) / 2,
                bounds.Height - m_refreshBitmap.Height - (timerEnabled ? 2 : (bounds.Height - m_refreshBitmap.Height) / 2 - 3),
               m_refreshBitmap.Width,
               m_refreshBitmap.Height
            );
            // The icon is centred horizontally. With the timer on it sits 2 px above the bottom;
            // with it off its top is at (height - icon height) / 2 + 3, just below centre.
            drawingContext.DrawImage(m_refreshBitmap, m_refreshRectangle);
            // After drawing, the hit area is widened to the full width, and while the timer is off
            // it is stretched down to the bottom edge.
            m_refreshRectangle.X = 0;
            m_refreshRectangle.Width = bounds.Width;
            if (!timerEnabled)
                m_refreshRectangle.Height = bounds.Height - m_refreshRectangle.Y;
        }

        #endregion

        /// <summary>
        /// OnClickPart cycles through these values in declaration order.
        /// </summary>
        private enum TimePart
        {
            Seconds = 0,
            Minutes = 1,
            Hours = 2
        }
    }
}
