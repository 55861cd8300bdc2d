/*
 * Draws a scroll bar for a GridViewOffsetScroller inside a grid header section, with a decrease
 * arrow at the start, an increase arrow at the end and a thumb between them. GetButton gives the
 * rectangles used both for painting and for hit testing in the mouse handlers. MinimumOffset and
 * MaximumOffset select the part of the scroller's normalized offset that maps onto the full thumb
 * travel. Pressing an arrow starts a repeat scroll that keeps posting itself, while dragging the
 * thumb writes NormalizedOffset directly.
 */
using System;
using System.Linq;
using FenraNix.WinSchedulers.Drawing;
using FenraNix.Utils;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace FenraNix.WinSchedulers.Sections
{
    public class GridViewScrollSection : GridViewHeaderSection
    {
        #region Inner

        private enum ButtonType
        {
            IncreaseButton,
            DecreaseButton,
            BarButton
        }

        #endregion

        #region Fields

        /// <summary>
        /// The maximum starts at 1, so by default the whole 0..1 offset maps onto the track.
        /// </summary>
        private double _minimumOffset, _maximumOffset = 1;

        // Properties
        internal GridViewOffsetScroller Scroller { get; }
        public double MinimumOffset
        {
            get { return _minimumOffset; }
            set
            {
                value = DataHelper.ValueToRange(value, 0.0, 1.0);
                if (_minimumOffset != value)
                {
                    _minimumOffset = value;
                    // Raising the minimum past the maximum drags the maximum along with it,
                    // keeping minimum ≤ maximum.
                    _maximumOffset = DataHelper.Max(_minimumOffset, _maximumOffset);

                    RefreshView();
                }
            }
        }
        public double MaximumOffset
        {
            get { return _maximumOffset; }
            set
            {
                value = DataHelper.ValueToRange(value, 0.0, 1.0);
                if (_maximumOffset != value)
                {
                    _maximumOffset = value;
                    // Lowering the maximum below the minimum drags the minimum down with it.
                    _minimumOffset = DataHelper.Min(_minimumOffset, _maximumOffset);

                    RefreshView();
                }
            }
        }

        // Mouse
        private Point m_mouseStart;
        /// <summary>
        /// The thumb's top-left at press time. Drag positions are computed from it plus the mouse
        /// delta rather than from the thumb's current place.
        /// </summary>
        private Point m_mouseBar;
        private bool m_mouseDown;
        /// <summary>
        /// Which part was pressed; meaningful only while m_mouseDown is set.
        /// </summary>
        private ButtonType m_mouseDownButton;

        #endregion

        #region Constructor

        public GridViewScrollSection(GridViewOffsetScroller scroller)
        {
            // Thickness of the bar and side length of both arrow buttons.
            Size = 17;

            // RegisterEvents
            RegisterMouseDownEvent(GridView_MouseDown);
            RegisterMouseUpEvent(GridView_MouseUp);
            RegisterMouseMoveEvent(GridView_MouseMove);

            Scroller = scroller;
        }

        #endregion

        #region Paint

        protected internal override void OnRender(GridViewDrawingContext context)
        {
            var brushBackground = context.Cache.GetSolidBrush(context.GridStyle.ScrollBackgroundColor);
            var brushScroll = context.Cache.GetSolidBrush(context.GridStyle.ScrollBarColor);

            // Background
            context.Dc.DrawRectangle(brushBackground, null, context.Bounds);

            // Increase button
            var pathIncrease = GetButtonGeometry(true, GetButton(ButtonType.IncreaseButton, context.Bounds));
            context.Dc.DrawGeometry(brushScroll, null, pathIncrease);

            // Decrease button
            var pathDecrease = GetButtonGeometry(false, GetButton(ButtonType.DecreaseButton, context.Bounds));
            context.Dc.DrawGeometry(brushScroll, null, pathDecrease);

            // Scroll bar
            var rectBarButton = GetButton(ButtonType.BarButton, context.Bounds);
            // Empty when the viewport shows the whole extent, so no thumb is drawn.
            if (!rectBarButton.IsEmpty)
                context.Dc.DrawRectangle(brushScroll, null, rectBarButton);
        }

        #endregion

        #region Buttons

        private Rect GetButton(ButtonType buttonType, Rect bounds)
        {
            // Layout is done along the transformed rectangle's height and top, and the result is
            // passed through the same transform again before it is returned.
            var transform = OrientationTransform.GetTransform(Orientation);
            bounds = transform.Transform(bounds);

            // Bar
            if (buttonType == ButtonType.BarButton)
            {
                // Extent Size
                var vs = Scroller.ViewportSize;
                var es = Scroller.ExtentSize;

                // View Bigger
                if (vs >= es)
                    return Rect.Empty;

                // Current position
                var pos = Scroller.NormalizedOffset;

                // Offsets outside the window pin the thumb to an end, and offsets inside it are
                // rescaled: with window 0.2..0.8, an offset of 0.5 gives 0.5 and 0.35 gives 0.25.
                if (pos < MinimumOffset)
                    pos = 0;
                else if (pos >= MaximumOffset)
                    pos = 1;
                else
                    pos = (pos - MinimumOffset) / (MaximumOffset - MinimumOffset);

                // The track is the bar's own length between the two buttons, as the drag maps it.
                var scrollRange = bounds.Height - Size * 2;
                // The thumb length follows the visible share but never drops below Size. A track
                // of 183 with viewport 400 of extent 1000 gives 73.2, which leaves 109.8 of
                // travel, so position 0.5 puts the thumb's top 17 + 54.9 past the start.
                var scrollLength = Math.Max(Size, scrollRange * (vs / es)); // X% of scroll range

                scrollRange -= scrollLength;

                return transform.Transform(new Rect(
                    bounds.Left + 3,
                    bounds.Top + Size + scrollRange * pos,
                    bounds.Width - 6,
                    scrollLength
                ));
            }

            // Increase / Decrease button
            return transform.Transform(buttonType == ButtonType.IncreaseButton
                ? new Rect(
                    bounds.Left,
                    bounds.Bottom - Size,
                    Size,
                    Size)
                : new Rect(
                    bounds.Left,
                    bounds.Top,
                    Size,
                    Size)
            );
        }
        /// <summary>
        /// Builds a closed triangle inset 6 px along the bar and 4 px across it. It points toward
        /// the end the button moves to: right or down for increase, left or up for decrease.
        /// </summary>
        private Geometry GetButtonGeometry(bool increment, Rect buttonRect)
        {
            Point start = new Point();
            LineSegment[] segments = null;
            if (Orientation == Orientation.Horizontal)
            {
                // Adjust
                buttonRect.Y += 4;
                buttonRect.X += 6;
                buttonRect.Width -= 12;
                buttonRect.Height -= 8;

                if (increment)
                {
                    start.X = buttonRect.Right;
                    start.Y = buttonRect.Y + buttonRect.Height / 2.0;
                    segments = new LineSegment[] { new LineSegment(buttonRect.TopLeft, true), new LineSegment(buttonRect.BottomLeft, true) };
                }
                else
                {
                    start.X = buttonRect.Left;
                    start.Y = buttonRect.Y + buttonRect.Height / 2.0;
                    segments = new LineSegment[] { new LineSegment(buttonRect.TopRight, true), new LineSegment(buttonRect.BottomRight, true) };
                }
            }
            else
            {
                // Adjust
                buttonRect.Y += 6;
                buttonRect.X += 4;
                buttonRect.Width -= 8;
                buttonRect.Height -= 12;

                if (increment)
                {
                    start.X = buttonRect.X + buttonRect.Width / 2.0;
                    start.Y = buttonRect.Bottom;
                    segments = new LineSegment[] { new LineSegment(buttonRect.TopLeft, true), new LineSegment(buttonRect.TopRight, true) };
                }
                else
                {
                    start.X = buttonRect.X + buttonRect.Width / 2.0;
                    start.Y = buttonRect.Top;
                    segments = new LineSegment[] { new LineSegment(buttonRect.BottomLeft, true), new LineSegment(buttonRect.BottomRight, true) };
                }
            }

            var figure = new PathFigure(start, segments, true);
            return new PathGeometry(new[] { figure });
        }

        #endregion

        #region Events

        private void GridView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Position
            var pos = e.GetPosition(GridView);
            var bounds = Bounds;
            // Only left presses inside this section are handled; the position is taken in GridView
            // coordinates, the same space GetMousePossition treats Bounds as using.
            if (e.ChangedButton != MouseButton.Left || !bounds.Contains(pos))
                return;

            // Button
            foreach (ButtonType bt in Enum.GetValues(typeof(ButtonType)))
            {
                // Button rect
                var rect = GetButton(bt, bounds);

                // Press button
                if (rect.Contains(pos))
                {
                    // Save mouse pos after down
                    m_mouseDownButton = bt;
                    m_mouseStart = pos;
                    m_mouseBar = rect.TopLeft;
                    m_mouseDown = true;

                    // Scroll
                    if (m_mouseDownButton != ButtonType.BarButton)
                        TryScroll();
                    break;
                }
            }
        }
        private void GridView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends a thumb drag. A repeat scroll stops by itself once the left button is up.
            m_mouseDown = false;
        }
        private void GridView_MouseMove(object sender, MouseEventArgs e)
        {
            // Mouse down move
            if (m_mouseDown && m_mouseDownButton == ButtonType.BarButton && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Bar move
                var pt = e.GetPosition(GridView);
                var barRect = GetButton(ButtonType.BarButton, Bounds);

                // Translete mouse move to 0.0 -1.0
                var scrollValue = 0.0;

                if (Orientation == Orientation.Horizontal)
                {
                    var scrollRange = Bounds.Width - Size * 2 - barRect.Width;
                    // The new thumb start is its press-time start plus the mouse delta, measured
                    // from the track start after the decrease button and divided by the travel.
                    // With travel 109.8, the thumb at 54.9 and an 11 px move, the result is about
                    // 0.6.
                    scrollValue = m_mouseBar.X - Bounds.X - Size - (m_mouseStart.X - pt.X);
                    scrollValue /= scrollRange;
                }
                else
                {
                    var scrollRange = Bounds.Height - Size * 2 - barRect.Height;
                    scrollValue = m_mouseBar.Y - Bounds.Y - Size - (m_mouseStart.Y - pt.Y);
                    scrollValue /= scrollRange;
                }

                // The 0..1 thumb fraction is mapped back into the Minimum..Maximum window and
                // clamped: with window 0.2..0.8, a fraction of 0.6 gives 0.56.
                scrollValue = scrollValue * (MaximumOffset - MinimumOffset) + MinimumOffset;
                scrollValue = DataHelper.ValueToRange(scrollValue, MinimumOffset, MaximumOffset);
                Scroller.NormalizedOffset = scrollValue;
            }
        }

        private void TryScroll()
        {
            // Repeats only while the left button is down; once it is released no new post is made,
            // and the loop ends.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Check mouse position
                if (GetButton(m_mouseDownButton, Bounds).Contains(Mouse.GetPosition(GridView)))
                {
                    var sign = m_mouseDownButton == ButtonType.IncreaseButton ? 1 : -1;
                    // Each step shifts by 15 units, and Scroll clamps the result.
                    Scroller.Scroll(sign * 5 * 3);
                }

                // Runs DoEvents on the grid's dispatcher, then posts the next step with 150 / 5 =
                // 30 as the delay argument.
                SynchronizationUtils.DoEvents(GridView.Dispatcher);
                SynchronizationUtils.Post(GridView.Dispatcher, 150 / 5, () => TryScroll());
            }
        }

        #endregion

    }
}
