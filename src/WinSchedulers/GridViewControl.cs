/*
 * Lays out and draws a WPF grid as a one-pixel-bordered frame of sections: stacks of column and
 * row header and summary sections around a required content section, plus up to four corner
 * sections. ArrangeOverride computes every section's bounds from the visible sections' sizes.
 * ArrangeWindow then asks the derived class's horizontal and vertical scrollers for the headers
 * that fit, builds a GridViewWindow from them and lets the derived class prepare content for it.
 * OnRender walks Sections and hands each visible, non-empty section a clipped drawing context
 * carrying that window. Button-downs with a click count of two are re-raised as double-click
 * events, and a timer drives a delayed tooltip.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using FenraNix.Collections;
using FenraNix.Reflection;
using FenraNix.Utils;
using FenraNix.WinSchedulers.ComponentModel;
using FenraNix.WinSchedulers.Drawing;
using FenraNix.WinSchedulers.Licensing;
using FenraNix.WinSchedulers.Sections;
using FenraNix.WinSchedulers.Skins;
using Orientation = FenraNix.WinSchedulers.Drawing.Orientation;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// Derived classes supply the scrollers, header preparation and content preparation, while this
    /// base owns section layout, rendering, input and tooltips.
    /// </summary>
    [ContentProperty("Children")]
    public abstract class GridViewControl : Panel
    {
        #region Members

        /// <summary>
        /// Fixed-position sections, assigned only through SetStaticSection, which attaches the new
        /// section to this control and detaches the one it replaces.
        /// </summary>
        private GridViewSection _topLeftSection;
        private GridViewSection _topRightSection;
        private GridViewSection _bottomLeftSection;
        private GridViewSection _bottomRightSection;
        private GridViewSection _contentSection;

        /// <summary>
        /// Both are registered with Direct routing in the static constructor, so they are raised on
        /// this control only and neither tunnel nor bubble.
        /// </summary>
        public static readonly RoutedEvent PreviewMouseDoubleClickEvent;
        public static readonly RoutedEvent MouseDoubleClickEvent;

        /// <summary>
        /// The timer and tooltip are created in ShowToolTip and released together in ClearToolTip;
        /// ClearToolTip tests only the timer, so the tooltip is expected to be non-null whenever
        /// the timer is.
        /// </summary>
        private DispatcherTimer m_toolTipTimer;
        private ToolTip m_toolTip;
        /// <summary>
        /// Static, so it is shared by every instance in the process; 0 means no reminder is
        /// scheduled, otherwise it holds the UTC tick count after which Evaluate shows the message.
        /// </summary>
        private static long s_nextEvaluationTime;

        #endregion
        #region Scrollers

        /// <summary>
        /// ArrangeWindow passes the content section's truncated width or height to Arrange and
        /// wraps the returned headers in the window; the wheel and arrow-key handlers pass scroll
        /// deltas to Scroll.
        /// </summary>
        protected internal abstract GridViewScroller HorizontalScroller { get; }
        protected internal abstract GridViewScroller VerticalScroller { get; }

        #endregion

        #region Initialize

        /// <summary>
        /// Called at the start of every ArrangeWindow, before either scroller arranges, so header
        /// data is ready when the scrollers build the window.
        /// </summary>
        protected abstract void PrepareHeaders();

        /// <summary>
        /// CalculateStart is stamped when PrepareContent begins; LastCalculateDuration covers
        /// PrepareContentCore alone, while LastRenderDuration is measured from the same start, so
        /// it spans calculation plus everything until rendering finishes.
        /// </summary>
        public DateTime CalculateStart { get; private set; }
        public TimeSpan LastCalculateDuration { get; private set; }
        public TimeSpan LastRenderDuration { get; private set; }

        /// <summary>
        /// The class handlers pass handledEventsToo as true, so a double click is still detected
        /// after another handler has marked the button-down handled; preview and bubbling downs of
        /// both buttons feed HandleDoubleClick.
        /// </summary>
        static GridViewControl()
        {
            PreviewMouseDoubleClickEvent = EventManager.RegisterRoutedEvent("PreviewMouseDoubleClick", RoutingStrategy.Direct, typeof(MouseButtonEventHandler), typeof(GridViewControl));
            MouseDoubleClickEvent = EventManager.RegisterRoutedEvent("MouseDoubleClick", RoutingStrategy.Direct, typeof(MouseButtonEventHandler), typeof(GridViewControl));

            EventManager.RegisterClassHandler(typeof(GridViewControl), PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(HandleDoubleClick), true);
            EventManager.RegisterClassHandler(typeof(GridViewControl), MouseLeftButtonDownEvent, new MouseButtonEventHandler(HandleDoubleClick), true);
            EventManager.RegisterClassHandler(typeof(GridViewControl), PreviewMouseRightButtonDownEvent, new MouseButtonEventHandler(HandleDoubleClick), true);
            EventManager.RegisterClassHandler(typeof(GridViewControl), MouseRightButtonDownEvent, new MouseButtonEventHandler(HandleDoubleClick), true);
        }
        /// <summary>
        /// Aliased edges and device-pixel snapping keep the one-pixel grid lines sharp; the control
        /// is focusable so arrow keys reach OnKeyDown, with the focus rectangle suppressed.
        /// </summary>
        public GridViewControl()
        {
            ViewStyle = new GridViewStyle();
            DrawingCache = new DrawingCache(ViewStyle.FontName);

            SnapsToDevicePixels = true;
            SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            Focusable = true;
            FocusVisualStyle = null;

            // Column collections are horizontal and row collections vertical; each receives this
            // control as its owner.
            ColumnHeaderSections = new GridViewHeaderSectionCollection(this, Orientation.Horizontal);
            ColumnSummarySections = new GridViewHeaderSectionCollection(this, Orientation.Horizontal);
            RowHeaderSections = new GridViewHeaderSectionCollection(this, Orientation.Vertical);
            RowSummarySections = new GridViewHeaderSectionCollection(this, Orientation.Vertical);

            // The static SkinManager event is subscribed on Loaded and released on Unloaded so the
            // static event does not keep an unloaded control alive; while unloaded, skin and style
            // changes are not seen.
            Loaded += (s, e) =>
            {
                SkinManager.SkinChanged += SkinManager_SkinChanged;
                ViewStyle.Changed += ViewStyle_Changed;
            };
            Unloaded += (s, e) =>
            {
                SkinManager.SkinChanged -= SkinManager_SkinChanged;
                ViewStyle.Changed -= ViewStyle_Changed;
            };

            // The first control constructed in an unlicensed process schedules the shared
            // reminder.
            StartEvaluation();
        }

        #endregion
        #region Style

        public GridViewStyle ViewStyle { get; }

        /// <summary>
        /// Pushes the skin change into the style; any Changed event that results returns through
        /// ViewStyle_Changed.
        /// </summary>
        private void SkinManager_SkinChanged(object sender, EventArgs e)
        {
            ViewStyle.OnCurrentSkinChanged();
        }
        /// <summary>
        /// Derived classes react first through OnViewStyleChanged, and only then is the whole
        /// control redrawn.
        /// </summary>
        private void ViewStyle_Changed(object sender, EventArgs e)
        {
            OnViewStyleChanged();
            InvalidateVisual();
        }
        protected virtual void OnViewStyleChanged() { }

        #endregion
        #region Drawing

        public DrawingCache DrawingCache { get; }

        /// <summary>
        /// Window must already exist, set by ArrangeWindow, because the context constructor rejects
        /// a null window. The whole area is filled with the border colour, then each section paints
        /// its background over its own bounds, so the one-pixel gaps left by ArrangeOverride remain
        /// visible as grid lines.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            DrawingCache.Begin();

            var context = new GridViewDrawingContext(Window, dc, DrawingCache, ViewStyle, new Rect(0, 0, ActualWidth, ActualHeight), new Point(0, 0));
            context.Dc.DrawRectangle(context.Cache.GetSolidBrush(context.GridStyle.GridBorderColor), null, context.Bounds);

            foreach (var section in Sections)
            {
                var bounds = section.Bounds;
                if (section.Visible && bounds.Width > 0 && bounds.Height > 0)
                {
                    // Disposing the clipped context pops its clip and translation, so each section
                    // draws in coordinates starting at its own top-left corner.
                    using (var sectionContext = context.Clip(bounds))
                    {
                        sectionContext.Dc.DrawRectangle(context.Cache.GetSolidBrush(context.GridStyle.GridBackgroundColor), null, sectionContext.Bounds);
                        section.OnRender(sectionContext);
                    }
                }
            }

            DrawingCache.End();
            LastRenderDuration = DateTime.Now - CalculateStart;
        }

        #endregion
        #region Sections

        public IList<GridViewHeaderSection> ColumnHeaderSections { get; }
        public IList<GridViewHeaderSection> ColumnSummarySections { get; }
        public IList<GridViewHeaderSection> RowHeaderSections { get; }
        public IList<GridViewHeaderSection> RowSummarySections { get; }

        /// <summary>
        /// In the callers shown, corner and content sections are always given horizontal
        /// orientation when they are header sections.
        /// </summary>
        public GridViewSection TopLeftSection
        {
            get { return _topLeftSection; }
            protected set { SetStaticSection(ref _topLeftSection, value, Orientation.Horizontal); }
        }

        public GridViewSection TopRightSection
        {
            get { return _topRightSection; }
            protected internal set { SetStaticSection(ref _topRightSection, value, Orientation.Horizontal); }
        }

        public GridViewSection BottomLeftSection
        {
            get { return _bottomLeftSection; }
            protected set { SetStaticSection(ref _bottomLeftSection, value, Orientation.Horizontal); }
        }

        public GridViewSection BottomRightSection
        {
            get { return _bottomRightSection; }
            protected set { SetStaticSection(ref _bottomRightSection, value, Orientation.Horizontal); }
        }

        /// <summary>
        /// Null is rejected because ArrangeOverride and ArrangeWindow use ContentSection without a
        /// null check.
        /// </summary>
        public GridViewSection ContentSection
        {
            get { return _contentSection; }
            protected set
            {
                Guard.ArgumentNotNull(value, "value");
                SetStaticSection(ref _contentSection, value, Orientation.Horizontal);
            }
        }

        /// <summary>
        /// Order is column headers, row headers, row summaries, column summaries, then the non-null
        /// fixed sections; rendering and the Arrange calls follow this order, so later sections
        /// paint over earlier ones.
        /// </summary>
        public IEnumerable<GridViewSection> Sections => CollectionHelper.Combine(ColumnHeaderSections, RowHeaderSections, RowSummarySections, ColumnSummarySections, CollectionHelper.AsEnumerableWithoutNulls(TopLeftSection, TopRightSection, BottomLeftSection, BottomRightSection, ContentSection));

        /// <summary>
        /// Assigning the same instance does nothing and triggers no refresh. A new section must not
        /// belong to any grid yet, the old one is detached before the field changes, and every real
        /// change ends in a view refresh.
        /// </summary>
        private void SetStaticSection(ref GridViewSection section, GridViewSection value, Orientation orientation)
        {
            if (section == value)
                return;

            if (value != null)
                ValidateElement(value);

            if (section != null)
                section.GridView = null;

            section = value;

            if (value != null)
            {
                if (value is GridViewHeaderSection headerSection)
                    headerSection.Orientation = orientation;

                value.GridView = this;
            }

            OnSectionsChanged();
        }
        /// <summary>
        /// Same attach and detach rules as SetStaticSection, but with no orientation and no
        /// refresh; the result tells the caller whether anything changed.
        /// </summary>
        protected bool SetElement(ref GridViewElement element, GridViewElement value)
        {
            if (element == value)
                return false;

            if (value != null)
                ValidateElement(value);

            if (element != null)
                element.GridView = null;

            element = value;

            if (element != null)
                element.GridView = this;

            return true;
        }
        /// <summary>
        /// Throws for any element already attached to a grid, this one included, so moving an
        /// element between slots requires clearing its old slot first.
        /// </summary>
        internal void ValidateElement(GridViewElement value)
        {
            if (value.GridView != null)
                throw new ArgumentException();
        }
        internal void OnSectionsChanged()
        {
            RefreshView();
        }

        #endregion
        #region Windows

        /// <summary>
        /// Rebuilt on every arrange and null until the first arrange.
        /// </summary>
        public GridViewWindow Window { get; private set; }

        protected abstract void PrepareContentCore(GridViewWindow view);

        /// <summary>
        /// A stack's size is the sum of each visible section's Size plus a one-pixel border, minus
        /// one trailing border. For example, visible column headers of 20 and 30 give 21 + 31 - 1 =
        /// 51, and no visible sections give Max(0, -1) = 0. With an arrange width of 500, 80 pixels
        /// of row headers and no row summaries, the content starts at X = 1 + 80 + 1 = 82 with
        /// width 500 - 2 - 80 - 1 = 417.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var borderSize = 1;

            var columnHeadersSize = Math.Max(0, ColumnHeaderSections.Where(x => x.Visible).Sum(x => x.Size + borderSize) - borderSize);
            var rowHeadersSize = Math.Max(0, RowHeaderSections.Where(x => x.Visible).Sum(x => x.Size + borderSize) - borderSize);
            var columnSummariesSize = Math.Max(0, ColumnSummarySections.Where(x => x.Visible).Sum(x => x.Size + borderSize) - borderSize);
            var rowSummariesSize = Math.Max(0, RowSummarySections.Where(x => x.Visible).Sum(x => x.Size + borderSize) - borderSize);

            var viewBounds = new Rect(
                borderSize,
                borderSize,
                Math.Max(0, (int)arrangeSize.Width - 2 * borderSize),
                Math.Max(0, (int)arrangeSize.Height - 2 * borderSize));

            var contentBounds = new Rect(
                borderSize + rowHeadersSize + (rowHeadersSize > 0 ? borderSize : 0),
                borderSize + columnHeadersSize + (columnHeadersSize > 0 ? borderSize : 0),
                Math.Max(0, (int)arrangeSize.Width - 2 * borderSize - rowHeadersSize - rowSummariesSize - (rowHeadersSize > 0 ? borderSize : 0) - (rowSummariesSize > 0 ? borderSize : 0)),
                Math.Max(0, (int)arrangeSize.Height - 2 * borderSize - columnHeadersSize - columnSummariesSize - (columnHeadersSize > 0 ? borderSize : 0) - (columnSummariesSize > 0 ? borderSize : 0)));

            ContentSection.Bounds = contentBounds;

            if (TopLeftSection != null)
                TopLeftSection.Bounds = new Rect(viewBounds.X, viewBounds.Y, rowHeadersSize, columnHeadersSize);
            if (TopRightSection != null)
                TopRightSection.Bounds = new Rect(viewBounds.Right - rowSummariesSize, viewBounds.Y, rowSummariesSize, columnHeadersSize);
            if (BottomLeftSection != null)
                BottomLeftSection.Bounds = new Rect(viewBounds.X, viewBounds.Bottom - columnSummariesSize, rowHeadersSize, columnSummariesSize);
            if (BottomRightSection != null)
                BottomRightSection.Bounds = new Rect(viewBounds.Right - rowSummariesSize, viewBounds.Bottom - columnSummariesSize, rowSummariesSize, columnSummariesSize);

            // Each row header sits right of the previous one plus a one-pixel gap. The position
            // advances only after a section of non-zero width, so an invisible section gets zero
            // width at the spot where the next one begins. For example, with visible 80, hidden,
            // then visible 50, the sections start at X = 1, 82 and 82.
            var bounds = new Rect(viewBounds.X, contentBounds.Y, 0, contentBounds.Height);
            foreach (var section in RowHeaderSections)
            {
                if (bounds.Width > 0)
                    bounds.X += bounds.Width + borderSize;

                bounds.Width = section.Visible ? section.Size : 0;
                section.Bounds = bounds;
            }

            bounds = new Rect(contentBounds.X, viewBounds.Y, contentBounds.Width, 0);
            foreach (var section in ColumnHeaderSections)
            {
                if (bounds.Height > 0)
                    bounds.Y += bounds.Height + borderSize;

                bounds.Height = section.Visible ? section.Size : 0;
                section.Bounds = bounds;
            }

            // Row summaries are anchored so they end at the right edge of the view bounds, and
            // they then stack left to right like the row headers.
            bounds = new Rect(viewBounds.Right - rowSummariesSize, contentBounds.Y, 0, contentBounds.Height);
            foreach (var section in RowSummarySections)
            {
                if (bounds.Width > 0)
                    bounds.X += bounds.Width + borderSize;

                bounds.Width = section.Visible ? section.Size : 0;
                section.Bounds = bounds;
            }

            bounds = new Rect(contentBounds.X, viewBounds.Bottom - columnSummariesSize, contentBounds.Width, 0);
            foreach (var section in ColumnSummarySections)
            {
                if (bounds.Height > 0)
                    bounds.Y += bounds.Height + borderSize;

                bounds.Height = section.Visible ? section.Size : 0;
                section.Bounds = bounds;
            }

            // Each section arranges only after all bounds are assigned. The tooltip is then
            // cleared because its placement rectangle may no longer match the new layout.
            foreach (var section in Sections)
                section.Arrange();

            ArrangeWindow();
            ClearToolTip();

            return base.ArrangeOverride(arrangeSize);
        }
        /// <summary>
        /// Both scrollers receive the content size truncated to whole pixels. The evaluation check
        /// runs at the end, so it is repeated on every arrange.
        /// </summary>
        private void ArrangeWindow()
        {
            PrepareHeaders();

            var width = (int)ContentSection.Bounds.Width;
            var height = (int)ContentSection.Bounds.Height;

            Window = new GridViewWindow(
                new ReadOnlyCollection<GridViewHeader>(HorizontalScroller.Arrange(width)),
                new ReadOnlyCollection<GridViewHeader>(VerticalScroller.Arrange(height)));

            PrepareContent(Window);
            Evaluate();
        }
        private void PrepareContent(GridViewWindow view)
        {
            CalculateStart = DateTime.Now;
            PrepareContentCore(view);
            LastCalculateDuration = DateTime.Now - CalculateStart;
        }

        /// <summary>
        /// Does nothing before the control is loaded. WPF's InvalidateVisual also invalidates
        /// arrange, so layout and the window are rebuilt before the next render, and the call is
        /// routed through ObjectSuspender.ExecuteWhenRelease rather than made directly.
        /// </summary>
        public void RefreshView()
        {
            if (IsLoaded)
                ObjectSuspender.ExecuteWhenRelease(this, InvalidateVisual);
        }

        #endregion
        #region Input

        /// <summary>
        /// Only an unmodified wheel scrolls, and it is marked handled so no parent scrolls as well.
        /// Delta is negated so wheel-up scrolls back; one notch of 120 gives a scroll of -72.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.None)
            {
                VerticalScroller.Scroll(-e.Delta * 0.6);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Subtree capture keeps mouse-up events arriving here even when the button is released
        /// outside the control.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Focus();
            Mouse.Capture(this, CaptureMode.SubTree);
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
        }
        /// <summary>
        /// Each arrow key scrolls 40 units along its axis; any other key returns unhandled so it
        /// can be processed elsewhere.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            var step = 40;
            var horizontal = 0;
            var vertical = 0;

            if (e.Key == Key.Down)
                vertical = step;
            else if (e.Key == Key.Up)
                vertical = -step;
            else if (e.Key == Key.Left)
                horizontal = -step;
            else if (e.Key == Key.Right)
                horizontal = step;
            else
                return;

            if (horizontal != 0)
                HorizontalScroller.Scroll(horizontal);
            if (vertical != 0)
                VerticalScroller.Scroll(vertical);

            e.Handled = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Hidden from designers, but still the content property named on the class; sections add
        /// their own controls through AddChildControl and RemoveChildControl.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new UIElementCollection Children => base.Children;

        internal void AddChildControl(UIElement value)
        {
            base.Children.Add(value);
        }
        internal void RemoveChildControl(UIElement value)
        {
            base.Children.Remove(value);
        }

        public event MouseButtonEventHandler PreviewMouseDoubleClick
        {
            add { AddHandler(PreviewMouseDoubleClickEvent, value); }
            remove { RemoveHandler(PreviewMouseDoubleClickEvent, value); }
        }
        public event MouseButtonEventHandler MouseDoubleClick
        {
            add { AddHandler(MouseDoubleClickEvent, value); }
            remove { RemoveHandler(MouseDoubleClickEvent, value); }
        }

        /// <summary>
        /// The arguments already carry the double-click routed event, so raising them invokes that
        /// event's handlers.
        /// </summary>
        protected virtual void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            RaiseEvent(e);
        }
        protected virtual void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            RaiseEvent(e);
        }

        /// <summary>
        /// Only a ClickCount of exactly 2 counts, so a third click in a row is ignored. Preview
        /// downs raise PreviewMouseDoubleClick and bubbling downs raise MouseDoubleClick, so one
        /// double click produces both events. Source is set to the original source, then
        /// OverrideSource is invoked with the incoming Source, and marking the new arguments
        /// handled also marks the original event handled.
        /// </summary>
        private static void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
                return;

            var control = (GridViewControl)sender;
            var args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton, e.StylusDevice);

            if (e.RoutedEvent == PreviewMouseLeftButtonDownEvent || e.RoutedEvent == PreviewMouseRightButtonDownEvent)
            {
                args.RoutedEvent = PreviewMouseDoubleClickEvent;
                args.Source = e.OriginalSource;
                MethodHelper.Invoke(args, "OverrideSource", true, new object[] { e.Source });
                control.OnPreviewMouseDoubleClick(args);
            }
            else
            {
                args.RoutedEvent = MouseDoubleClickEvent;
                args.Source = e.OriginalSource;
                MethodHelper.Invoke(args, "OverrideSource", true, new object[] { e.Source });
                control.OnMouseDoubleClick(args);
            }

            if (args.Handled)
                e.Handled = true;
        }

        #endregion
        #region ToolTip

        /// <summary>
        /// Closes and drops both the tooltip and its timer, so the next ShowToolTip starts from
        /// scratch.
        /// </summary>
        protected void ClearToolTip()
        {
            if (m_toolTipTimer != null)
            {
                m_toolTip.IsOpen = false;
                m_toolTip = null;
                m_toolTipTimer.Stop();
                m_toolTipTimer = null;
            }
        }
        /// <summary>
        /// While the timer runs and the mouse is still inside the current placement rectangle, the
        /// existing tooltip is kept unchanged; otherwise it is replaced. The value must be non-null
        /// because ToString is called on it. The first tick, 300 ms after showing, opens the
        /// tooltip, and each later tick closes it once the mouse has left the rectangle.
        /// </summary>
        protected void ShowToolTip(Rect bounds, object value)
        {
            if (m_toolTipTimer != null && m_toolTipTimer.IsEnabled)
            {
                if (m_toolTip.PlacementRectangle.Contains(Mouse.GetPosition(this)))
                    return;

                ClearToolTip();
            }

            if (m_toolTip == null)
                m_toolTip = new ToolTip();

            m_toolTip.Content = new TextBlock
            {
                Text = value.ToString(),
                MaxWidth = 500,
                MaxHeight = 500,
                TextWrapping = TextWrapping.Wrap
            };
            m_toolTip.PlacementTarget = this;
            m_toolTip.PlacementRectangle = bounds;

            if (m_toolTipTimer != null)
                m_toolTipTimer.Stop();
            else
            {
                m_toolTipTimer = new DispatcherTimer();
                m_toolTipTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
                m_toolTipTimer.Tick += (s, e) =>
                {
                    // Tag accumulates the time elapsed since this show started and is reset to
                    // zero on each show.
                    var elapsed = (TimeSpan)m_toolTipTimer.Tag;
                    elapsed += m_toolTipTimer.Interval;
                    m_toolTipTimer.Tag = elapsed;

                    if (!m_toolTip.IsOpen)
                    {
                        m_toolTip.IsOpen = true;
                        return;
                    }

                    if (!m_toolTip.PlacementRectangle.Contains(Mouse.GetPosition(this)))
                        ClearToolTip();
                };
            }

            m_toolTipTimer.Tag = default(TimeSpan);
            m_toolTipTimer.Start();
        }

        #endregion
        #region Evaluation

        /// <summary>
        /// Licensed processes never schedule a reminder. Otherwise only the first call sets the due
        /// time five minutes ahead, and later calls keep the existing time.
        /// </summary>
        private void StartEvaluation()
        {
            if (Licensing.LicenseManager.HasLicense)
                return;

            if (s_nextEvaluationTime == 0)
                s_nextEvaluationTime = DateTime.UtcNow.Ticks + TimeSpan.FromMinutes(5).Ticks;
        }
        /// <summary>
        /// Once the due time has passed, the next reminder is set two minutes later and the message
        /// box is queued on the dispatcher, so the arrange pass in progress is not blocked by it.
        /// </summary>
        private void Evaluate()
        {
            if (s_nextEvaluationTime > 0)
            {
                var now = DateTime.UtcNow.Ticks;
                if (s_nextEvaluationTime < now)
                {
                    s_nextEvaluationTime = now + TimeSpan.FromMinutes(2).Ticks;
                    Dispatcher.BeginInvoke(new Action(() => MessageBox.Show("This is evaluation version. Please purchase a license.", "FenraNix.WinSchedulers")));
                }
            }
        }

        #endregion
    }
}
