/*
 * Lays out and handles input for a scheduling grid that places tasks along a time axis against a
 * list of resources, with time running either down the control (the default) or across it. A data
 * source supplies resources and loads tasks, connections, work times, graphs and markers into
 * View. PrepareContentCore then turns them into on-screen positions, scale lines, task rectangles,
 * connection polylines and graph ranges. Mouse handlers select tasks, raise click events and drive
 * a MovingTaskInfo drag state that moves or resizes a task until mouse up raises TaskMoved. Most
 * state changes run inside an ObjectSuspender scope and end in RefreshView, and the resource list
 * stays cached until headers are prepared again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenraNix.Collections;
using FenraNix.Utils;
using FenraNix.WinSchedulers.ComponentModel;
using FenraNix.WinSchedulers.Descriptors;
using FenraNix.WinSchedulers.Drawing;
using FenraNix.WinSchedulers.Sections;
using FenraNix.WinSchedulers.TimeSchedulers.Print;
using Point = System.Windows.Point;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// Implements the auto-refresh and diagnostic interfaces by forwarding to BehaviorOptions, View
    /// and the last render duration rather than keeping state of its own.
    /// </summary>
    public class TimeScheduler : GridViewControl, IGridViewAutoRefresh, IGridViewDiagnosticInfo
    {
        /// <summary>
        /// Cached, read-only resource list; null means the next read of Resources reloads it from
        /// the data source.
        /// </summary>
        private IList<object> _resources;
        private ITimeSchedulerDataSource _dataSource;
        private TimeSchedulerInterval _visibleDateTimeInterval;
        /// <summary>
        /// True puts time on the vertical axis with resources side by side in columns; the
        /// constructor's default sections are built for this value.
        /// </summary>
        private bool _verticalTimeLine = true;

        public event EventHandler<TimeSchedulerEventArgs> TimeClick;
        public event EventHandler<TimeSchedulerResourceHeaderEventArgs> ResourceHeaderClick;
        public event EventHandler<TimeSchedulerResourceHeaderEventArgs> ResourceHeaderDoubleClick;
        public event EventHandler SelectedTasksChanged;
        public event EventHandler<TimeSchedulerTaskEventArgs> TaskSelected;
        public event EventHandler<TimeSchedulerTaskEventArgs> TaskClick;
        public event EventHandler<TimeSchedulerTaskEventArgs> TaskDoubleClick;
        public event EventHandler<TimeSchedulerTaskMovingEventArgs> TaskMoving;
        public event EventHandler<TimeSchedulerTaskMovedEventArgs> TaskMoved;
        public event EventHandler OrientationChanged;
        public event EventHandler<MouseEventArgs> MouseMove;
        public event EventHandler<TimeSchedulerCustomDrawObjectEventArgs> CustomDrawTaskBackground;
        public event EventHandler<TimeSchedulerCustomDrawObjectEventArgs> CustomDrawTask;
        public event EventHandler<TimeSettingsMenuResolvedEventArgs> SettingsMenuResolved;

        public TimeSchedulerViewOptions ViewOptions { get; }
        public TimeSchedulerBehaviorOptions BehaviorOptions { get; }
        /// <summary>
        /// Hosted in the top-left corner section and recoloured whenever the view style changes.
        /// </summary>
        private Sections.TimeSchedulerSettingsSection SettingsControl { get; }

        internal IList<object> Resources
        {
            get
            {
                // Loads lazily; with no data source it yields an empty read-only list, so every
                // IndexOf lookup returns -1.
                if (_resources == null)
                    _resources = _dataSource != null ? new ReadOnlyCollection<object>(_dataSource.LoadResources()) : new ReadOnlyCollection<object>(Boxes.EmptyObjectArray);
                return _resources;
            }
        }

        public ITimeSchedulerDataSource DataSource
        {
            get => _dataSource;
            set
            {
                // Reassigning the same instance does nothing, so no refresh and no loss of
                // selection.
                if (_dataSource == value)
                    return;

                using (new ObjectSuspender(this))
                {
                    // Selection, cached resources and any drag in progress all refer to objects of
                    // the previous source, so they are dropped together before the view is
                    // rebuilt.
                    _dataSource = value;
                    SelectedTasks.Clear();
                    _resources = null;
                    m_movingTaskInfo = null;

                    RefreshView();
                }
            }
        }

        TimeSpan IGridViewAutoRefresh.AutoRefresh { get => BehaviorOptions.AutoRefresh; set => BehaviorOptions.AutoRefresh = value; }
        bool IGridViewAutoRefresh.AutoRefreshPanel { get => BehaviorOptions.AutoRefreshPanel; set => BehaviorOptions.AutoRefreshPanel = value; }
        DateTime IGridViewAutoRefresh.LastRefresh => CalculateStart;

        /// <summary>
        /// Counts only the tasks that the last layout marked as visible, not every task loaded into
        /// View.
        /// </summary>
        int IGridViewDiagnosticInfo.RenderElementCount => View.Tasks.Values.Count(x => x.Visible);
        int IGridViewDiagnosticInfo.RenderTime => (int)LastRenderDuration.TotalMilliseconds;

        public object SelectedTask
        {
            get
            {
                // While a drag is active and the dragged task is still selected, the dragged task
                // is reported; otherwise the most recently added selected object, or null when
                // nothing is selected.
                if (m_movingTaskInfo == null || !SelectedTasks.Contains(m_movingTaskInfo.Task))
                    return SelectedTasks.LastOrDefault();

                return m_movingTaskInfo.Task;
            }
            set
            {
                // Setting null clears the selection, and any other value replaces it with that
                // single object; either way any drag in progress is abandoned.
                if (value == SelectedTask)
                    return;

                using (new ObjectSuspender(this))
                {
                    SelectedTasks.Clear();
                    m_movingTaskInfo = null;
                    if (value != null)
                        SelectedTasks.Add(value);
                }
            }
        }

        public IList<object> SelectedTasks { get; }
        public TimeSchedulerDataSourceView View { get; private set; }

        public TimeSchedulerInterval VisibleDateTimeInterval
        {
            get => _visibleDateTimeInterval;
            set
            {
                if (_visibleDateTimeInterval == value)
                    return;

                // The scrollbar range is recalculated right away so it matches the new interval.
                _visibleDateTimeInterval = value;
                RefreshVisibleDateTimeInterval();
            }
        }

        public Sections.TimeSchedulerResourceScroller ResourceScroller { get; }
        public Sections.TimeSchedulerTimeScroller TimeScroller { get; }

        /// <summary>
        /// The scroller roles swap with orientation, so code using VerticalScroller or
        /// HorizontalScroller works in both layouts.
        /// </summary>
        protected internal override GridViewScroller VerticalScroller => VerticalTimeLine ? TimeScroller : ResourceScroller;
        protected internal override GridViewScroller HorizontalScroller => VerticalTimeLine ? ResourceScroller : TimeScroller;

        public bool VerticalTimeLine
        {
            get => _verticalTimeLine;
            set
            {
                if (_verticalTimeLine == value)
                    return;

                _verticalTimeLine = value;
                using (new ObjectSuspender(this))
                {
                    // Records which headers and scrollbars exist before everything is cleared, so
                    // only those are rebuilt on the swapped sides; any other section in these four
                    // collections is not restored.
                    var hasTimeHeader = RowHeaderSections.OfType<Sections.TimeSchedulerTimeHeaderSection>().Any() || ColumnHeaderSections.OfType<Sections.TimeSchedulerTimeHeaderSection>().Any();
                    var hasResourceHeader = RowHeaderSections.OfType<Sections.TimeSchedulerHeaderSection>().Any() || ColumnHeaderSections.OfType<Sections.TimeSchedulerHeaderSection>().Any();

                    var hasTimeScrollbar = RowSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == TimeScroller) || ColumnSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == TimeScroller);
                    var hasResourceScrollbar = RowSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == ResourceScroller) || ColumnSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == ResourceScroller);

                    ColumnHeaderSections.Clear();
                    RowHeaderSections.Clear();

                    ColumnSummarySections.Clear();
                    RowSummarySections.Clear();

                    // Column headers always get size 40 and row headers size 120, whichever header
                    // type ends up on that side.
                    if (value)
                    {
                        if (hasResourceHeader)
                            ColumnHeaderSections.Add(new Sections.TimeSchedulerHeaderSection { Size = 40 });
                        if (hasTimeHeader)
                            RowHeaderSections.Add(new Sections.TimeSchedulerTimeHeaderSection { Size = 120 });
                        if (hasResourceScrollbar)
                            ColumnSummarySections.Add(new GridViewScrollSection(ResourceScroller));
                        if (hasTimeScrollbar)
                            RowSummarySections.Add(new GridViewScrollSection(TimeScroller));
                    }
                    else
                    {
                        if (hasTimeHeader)
                            ColumnHeaderSections.Add(new Sections.TimeSchedulerTimeHeaderSection { Size = 40 });
                        if (hasResourceHeader)
                            RowHeaderSections.Add(new Sections.TimeSchedulerHeaderSection { Size = 120 });
                        if (hasTimeScrollbar)
                            ColumnSummarySections.Add(new GridViewScrollSection(TimeScroller));
                        if (hasResourceScrollbar)
                            RowSummarySections.Add(new GridViewScrollSection(ResourceScroller));
                    }

                    // The scrollbars have just been recreated on different sides, so their time
                    // and resource ranges must be set again before listeners hear of the change.
                    RefreshVisibleDateTimeInterval();
                    OrientationChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #region Task

        /// <summary>
        /// Drag state: created on a left-button press over a task when moving is allowed, and
        /// cleared on mouse up or when the data source or selection is replaced.
        /// </summary>
        private MovingTaskInfo m_movingTaskInfo;

        /// <summary>
        /// First scroll section in the row summaries, or null when there is none.
        /// </summary>
        private GridViewScrollSection VerticalScrollbar => RowSummarySections.FirstOrDefault(x => x is GridViewScrollSection) as GridViewScrollSection;
        private GridViewScrollSection HorizontalScrollbar => ColumnSummarySections.FirstOrDefault(x => x is GridViewScrollSection) as GridViewScrollSection;

        #endregion
        #region Constructor

        /// <summary>
        /// Builds the same section layout that the VerticalTimeLine setter produces for true:
        /// resource header and resource scrollbar on the columns, time header and time scrollbar on
        /// the rows.
        /// </summary>
        public TimeScheduler()
        {
            ViewOptions = new TimeSchedulerViewOptions(this);
            BehaviorOptions = new TimeSchedulerBehaviorOptions(this);
            // A TaskCollection, whose change hook raises SelectedTasksChanged and refreshes the
            // view.
            SelectedTasks = new TaskCollection(this);

            ResourceScroller = new Sections.TimeSchedulerResourceScroller { GridView = this };
            TimeScroller = new Sections.TimeSchedulerTimeScroller { GridView = this };

            ColumnHeaderSections.Add(new Sections.TimeSchedulerHeaderSection { Size = 40 });
            RowHeaderSections.Add(new Sections.TimeSchedulerTimeHeaderSection { Size = 120 });

            // Controls            
            SettingsControl = new Sections.TimeSchedulerSettingsSection(this);

            TopLeftSection = new GridViewControlSection(SettingsControl);
            TopRightSection = new GridViewSection();
            BottomLeftSection = new GridViewCountSection();
            BottomRightSection = new GridViewSection();

            ColumnSummarySections.Add(new GridViewScrollSection(ResourceScroller));
            RowSummarySections.Add(new GridViewScrollSection(TimeScroller));

            ContentSection = new Sections.TimeSchedulerContentSection();
        }

        #endregion

        /// <summary>
        /// Without a data source this is a no-op; otherwise the source is reset before the view is
        /// rebuilt.
        /// </summary>
        public void Refresh()
        {
            var dataSource = DataSource;
            if (dataSource == null)
                return;

            dataSource.Reset();
            RefreshView();
        }

        /// <summary>
        /// A null task clears the selection without scrolling; any other task becomes the single
        /// selection and is centred in view.
        /// </summary>
        public void Select(object task)
        {
            using (new ObjectSuspender(this))
            {
                if (task == null)
                {
                    SelectedTasks.Clear();
                    return;
                }

                SelectedTask = task;
                ScrollTo(task);
            }
        }
        /// <summary>
        /// Centres the view on the task's start time and its resource; nothing scrolls when there
        /// is no data source or the task's resource is not in Resources.
        /// </summary>
        public void ScrollTo(object task)
        {
            var dataSource = DataSource;
            if (dataSource == null)
                return;

            var taskStart = dataSource.TaskDescriptor.IntervalDelegate(task).Start;
            var resourceIndex = GetTaskResourceIndex(task);
            if (resourceIndex == -1)
                return;

            using (new ObjectSuspender(this))
            {
                TimeScroller.ScrollTo(taskStart, Alignment.Center);
                ResourceScroller.ScrollTo(resourceIndex, Alignment.Center);
            }
        }
        public void ScrollTo(DateTime dateTime, Alignment alignment)
        {
            TimeScroller.ScrollTo(dateTime, alignment);
        }
        public void ScrollTo(DateTime start, DateTime end)
        {
            TimeScroller.ScrollTo(new TimeSchedulerInterval(start, end));
        }

        /// <summary>
        /// Maps VisibleDateTimeInterval to fractions of the time extent for the time scrollbar. For
        /// example, an extent of 00:00–24:00 and a visible interval of 06:00–12:00 give a minimum
        /// of 0.25 and a maximum of 0.5. An empty interval selects the full 0–1 range, and the
        /// resource scrollbar always gets the full range.
        /// </summary>
        private void RefreshVisibleDateTimeInterval()
        {
            var timeScrollbar = VerticalTimeLine ? VerticalScrollbar : HorizontalScrollbar;
            var resourceScrollbar = !VerticalTimeLine ? VerticalScrollbar : HorizontalScrollbar;

            if (VisibleDateTimeInterval.IsEmpty)
            {
                timeScrollbar.MinimumOffset = 0;
                timeScrollbar.MaximumOffset = 1;
            }
            else
            {
                // Only the part of the visible interval that lies inside the extent is used, so
                // the resulting offsets are measured from the extent start.
                var visibleInterval = VisibleDateTimeInterval.Intersect(TimeScroller.ExtentInterval);

                var ticks = TimeScroller.ExtentInterval.Duration.Ticks;
                var start = (double)(visibleInterval.Start.Ticks - TimeScroller.ExtentInterval.Start.Ticks) / ticks;
                var end = (double)(visibleInterval.End.Ticks - TimeScroller.ExtentInterval.Start.Ticks) / ticks;

                timeScrollbar.MinimumOffset = start;
                timeScrollbar.MaximumOffset = end;
            }

            resourceScrollbar.MinimumOffset = 0;
            resourceScrollbar.MaximumOffset = 1;
        }

        /// <summary>
        /// Returns -1 when there is no data source, when the task has no resource, or when that
        /// resource is not in Resources.
        /// </summary>
        public int GetTaskResourceIndex(object task)
        {
            var resource = DataSource?.TaskDescriptor.ResourceDelegate(task);
            if (resource == null)
                return -1;

            return GetResourceIndex(resource);
        }
        /// <summary>
        /// The position in the cached Resources list, so it reflects the resource order the data
        /// source supplied.
        /// </summary>
        public int GetResourceIndex(object resource)
        {
            Guard.ArgumentNotNull(resource, nameof(resource));
            return Resources.IndexOf(resource);
        }

        /// <summary>
        /// The point is in control coordinates. It is made relative to the content section, then
        /// tested against the window's resource headers along the axis across time: X when time
        /// runs vertically, Y otherwise. Both ends are inclusive, so a point exactly on the border
        /// between two headers matches the first one listed. For example, a header with shift 40
        /// and size 40 matches X from 40 to 80.
        /// </summary>
        public object GetResourceAtPoint(Point point)
        {
            var contentSection = ContentSection;
            var window = Window;

            if (contentSection == null || window == null || !contentSection.Bounds.Contains(point))
                return null;

            var vertical = VerticalTimeLine;
            var headers = window.GetHeaders(vertical ? Orientation.Vertical : Orientation.Horizontal);
            // Point is a struct passed by value, so this offset changes only the local copy.
            point.Offset(-contentSection.Bounds.Left, -contentSection.Bounds.Top);

            foreach (var header in headers)
            {
                if (vertical)
                {
                    if (point.X >= header.Shift && point.X <= header.Shift + header.Size)
                        return header.Data;
                }
                else
                {
                    if (point.Y >= header.Shift && point.Y <= header.Shift + header.Size)
                        return header.Data;
                }
            }

            return null;
        }
        public object GetTaskAtPoint(Point point)
        {
            return GetTaskAtPointInner(point)?.Data;
        }
        /// <summary>
        /// Task bounds are stored relative to the content section, so the point is shifted into
        /// that space. The first task in View whose bounds contain it wins.
        /// </summary>
        internal TimeTask GetTaskAtPointInner(Point point)
        {
            var contentSection = ContentSection;
            if (contentSection == null || !contentSection.Bounds.Contains(point))
                return null;

            point.Offset(-contentSection.Bounds.Left, -contentSection.Bounds.Top);
            return View?.Tasks.Values.FirstOrDefault(x => x.Bounds.Contains(point));
        }
        /// <summary>
        /// Finds the header section under the point on the resource side, then asks the window for
        /// that section's headers, comparing each header's bounds after moving the point into
        /// section-relative space.
        /// </summary>
        public object GetResourceHeaderAtPoint(Point point)
        {
            var headerSections = VerticalTimeLine ? ColumnHeaderSections : RowHeaderSections;
            var headerSection = headerSections?.FirstOrDefault(x => x.Bounds.Contains(point));
            if (headerSection == null)
                return null;

            var window = Window;
            point.Offset(-headerSection.Bounds.Left, -headerSection.Bounds.Top);

            return window.GetHeaders(headerSection).FirstOrDefault(x => x.GetBounds(headerSection).Contains(point))?.Data;
        }
        /// <summary>
        /// Dropping the resource cache here makes the next layout reload resources from the data
        /// source.
        /// </summary>
        protected override void PrepareHeaders()
        {
            _resources = null;
        }
        /// <summary>
        /// Rebuilds View for the current window. Content is loaded first, then the selected and
        /// dragged tasks are added. Scale labels come next, then task positions along time, then
        /// task lanes across each resource, then connection routes from those task bounds, then
        /// work times, graphs and markers. Later steps read values written by earlier ones, so the
        /// order matters.
        /// </summary>
        protected override void PrepareContentCore(GridViewWindow view)
        {
            var scroller = TimeScroller;
            var vertical = VerticalTimeLine;
            // Layout is computed as if time ran down the Y axis and resources across X;
            // SwitchAxises converts those coordinates when time runs horizontally.
            var orientation = vertical ? OrientationTransform.None : OrientationTransform.SwitchAxises;

            var viewport = scroller.ViewportInterval;
            var extent = scroller.ExtentInterval;
            var scale = scroller.Scale;
            var scalePart = ViewOptions.ScalePartSize; // Tick
            var tasksSection = ContentSection;
            var dataSource = DataSource;
            var ganttConnections = ViewOptions.GanttConnections;

            var resources = Resources;
            var resourceHeaders = vertical ? view.Columns : view.Rows;
            // Only resources with a header in the current window are keys. ToDictionary throws if
            // two headers share the same Data or a header's Data is null.
            var resourceHeadersByResource = resourceHeaders.ToDictionary(x => x.Data);

            // View is replaced before the early return, so hit tests never see the previous
            // layout's tasks even when nothing can be laid out.
            View = new TimeSchedulerDataSourceView(dataSource, resourceHeadersByResource.Keys, viewport, SelectedTasks);
            if (tasksSection == null || dataSource == null || resourceHeaders.Count == 0)
                return;

            var maximumHeightPercentageDelegate = dataSource.TaskDescriptor.MaximumHeightPercentageDelegate;
            //
            // Source
            //
            dataSource.LoadContent(View);
            
            //
            // Selected task
            //
            foreach (var task in View.SelectedTasks)
            {
                // Selected tasks are added even if the source did not load them, so they stay in
                // the view and are flagged as selected. The lookup is guarded in case no entry
                // results.
                View.AddTask(task);
                var taskInfo = View.Tasks.TryGetValueDefault(task);
                if (taskInfo != null)
                    taskInfo.Selected = true;
            }
            //
            // Moving task
            //
            if (m_movingTaskInfo != null)
            {
                // The dragged task is shown at the resource and interval it is being dragged to,
                // not at the values the data source still holds.
                View.AddTask(m_movingTaskInfo.Task);
                var taskInfo = View.Tasks.TryGetValueDefault(m_movingTaskInfo.Task);
                if (taskInfo != null)
                {
                    taskInfo.Resource = m_movingTaskInfo.Resource;
                    taskInfo.Interval = m_movingTaskInfo.Interval;
                }
            }

            // Content-local bounds with origin 0,0, matching the space in which task positions are
            // computed.
            var bounds = new Rect(0, 0, tasksSection.Bounds.Width, tasksSection.Bounds.Height);

            //
            // Vertical "lines"
            //
            var timeStart = DateTime.MinValue;
            var timeEnd = DateTime.MinValue;

            View.NowPosition = scroller.DateTimeToPositionOnScreen(DateTime.Now);
            Func<DateTime, string> ScaleSectionTextProvider = null;
            Func<DateTime, string> ScaleLineTextProvider = null;
            // Defaults are used by the branches that do not override them: day sections with lines
            // every minute.
            var scaleSectionPart = DateTimePart.Day;
            var scaleLinePart = DateTimePart.Minute;
            var scaleLinePartCount = 1;

            // Picks the time-scale labels from the length of one scale step: under 8 hours shows
            // hour lines within day sections, weekday included under 2.4 hours; under 91.25 days
            // shows day lines within month or year sections; longer shows year lines only.
            if (scale.Ticks < 288000000000)
            {
                if (scale.Ticks < 86400000000)
                {
                    ScaleSectionTextProvider = (x) => string.Format("{0:yyyy-MM-dd}{1}{2}", x,
                        vertical ? '\n' : ' ', Thread.CurrentThread.CurrentUICulture.DateTimeFormat.GetDayName(x.DayOfWeek));
                }
                else
                    ScaleSectionTextProvider = (x) => x.ToString("yyyy-MM-dd");

                ScaleLineTextProvider = (x) => x.ToString("HH:mm");
                // Line spacing follows the scale step in whole minutes. A 30-minute step gives a
                // line every 30 minutes, while a 20-second step truncates to 0 and is raised to 1
                // minute.
                scaleLinePartCount = Math.Max(1, (int)scale.TotalMinutes);
            }
            else if (scale.Ticks < 78840000000000)
            {
                // Steps at or below this threshold get month sections labelled with year-month and
                // the month name; larger steps get year sections.
                if (scale.Ticks <= 6048000000000)
                {
                    ScaleSectionTextProvider = (x) => string.Format("{0:yyyy}-{1:00}{2}{3}", x, x.Month, vertical ? '\n' : ' ', Thread.CurrentThread.CurrentUICulture.DateTimeFormat.GetMonthName(x.Month));
                    scaleSectionPart = DateTimePart.Month;
                }
                else
                {
                    ScaleSectionTextProvider = (x) => x.ToString("yyyy");
                    scaleSectionPart = DateTimePart.Year;
                }

                ScaleLineTextProvider = (x) => x.ToString("dd-MM");
                scaleLinePart = DateTimePart.Day;
                // A 3-day step gives a line every 3 days, while a step of a fraction of a day is
                // raised to one day.
                scaleLinePartCount = Math.Max(1, (int)scale.TotalDays);
            }
            else
            {
                ScaleLineTextProvider = (x) => x.ToString("yyyy");
                scaleLinePart = DateTimePart.Year;
                // A step of 730 days gives a line every 2 years; a step shorter than 365 days
                // truncates to 0 and becomes 1 year.
                scaleLinePartCount = Math.Max(1, (int)(scale.TotalDays / 365));
            }

            // Only the longest-scale branch leaves the section provider null, so the view then
            // shows lines without a section band.
            if (ScaleSectionTextProvider == null)
            {
                // When time runs horizontally, a line closer than 50 units to the previous one is
                // skipped. A first line at position 0 is also skipped while the scroller sits at
                // offset 0.
                for (var dateTime = viewport.Start.RoundTo(scaleLinePart); dateTime < viewport.End; dateTime = dateTime.SafeAdd(scaleLinePart, scaleLinePartCount))
                {
                    var position = scroller.DateTimeToPositionOnScreen(dateTime);
                    if (View.TimeScaleLines.Count > 0)
                    {
                        if (!vertical && (position - View.TimeScaleLines[View.TimeScaleLines.Count - 1].Position) < 50)
                            continue;
                    }
                    else if (position == 0 && scroller.Offset == 0)
                        continue;

                    var line = new TimeScaleLine
                    {
                        DateTime = dateTime,
                        Position = position,
                        Title = ScaleLineTextProvider(dateTime)
                    };
                    View.TimeScaleLines.Add(line);
                }
            }
            else
            {
                // Sections are generated up to one section past the rounded viewport end, so the
                // section containing the viewport end is included.
                var end = viewport.End.RoundTo(scaleSectionPart).SafeAdd(scaleSectionPart, 1);
                var dateTime = viewport.Start.RoundTo(scaleSectionPart);

                // Sections that begin before the extent start are skipped, so the first drawn
                // section starts inside the extent.
                while (dateTime < extent.Start)
                    dateTime = dateTime.SafeAdd(scaleSectionPart, 1);
                var startPosition = scroller.DateTimeToPositionOnScreen(dateTime);

                while (dateTime < end)
                {
                    var endDateTime = dateTime.SafeAdd(scaleSectionPart, 1);
                    var endPosition = scroller.DateTimeToPositionOnScreen(endDateTime);

                    var section = new TimeScaleSection
                    {
                        DateTime = dateTime,
                        StartPosition = startPosition,
                        EndPosition = endPosition,
                        Title = ScaleSectionTextProvider(dateTime)
                    };
                    View.TimeScaleSections.Add(section);

                    // The last line in a section is one line step before the section's end. If
                    // that line falls within 20 units (vertical) or 40 (horizontal) of the end,
                    // one more step is dropped so its label does not crowd the next section's
                    // start.
                    var lastDateTime = endDateTime.Add(scaleLinePart, -scaleLinePartCount);
                    if ((endPosition - scroller.DateTimeToPositionOnScreen(lastDateTime)) < (vertical ? 20 : 40))
                        lastDateTime = lastDateTime.Add(scaleLinePart, -scaleLinePartCount);
                    var d = dateTime;
                    while (d <= lastDateTime)
                    {
                        var position = scroller.DateTimeToPositionOnScreen(d);

                        // Stops once lines pass 40 units beyond the content's far edge along the
                        // time axis.
                        if (position > orientation.GetBottom(bounds) + 40)
                            break;

                        // Vertical layouts keep every line; horizontal layouts need at least 40
                        // units from the previous line.
                        if (vertical || View.TimeScaleLines.Count <= 0 || (position - View.TimeScaleLines[View.TimeScaleLines.Count - 1].Position) >= 40)
                        {
                            var line = new TimeScaleLine
                            {
                                DateTime = d,
                                Position = position,
                                Title = ScaleLineTextProvider(d)
                            };
                            View.TimeScaleLines.Add(line);
                        }

                        d = d.SafeAdd(scaleLinePart, scaleLinePartCount);
                    }

                    dateTime = endDateTime;
                    startPosition = endPosition;
                }
            }
            
            // Snapping applies only when one scale step is two hours or less.
            var snapToScale = scroller.Scale.TotalHours <= 2;

            //
            // Task positions
            //
            foreach (var task in View.Tasks.Values)
            {
                // Snaps both ends to scale steps counted from midnight, with 2 units of gap at the
                // start and 1 at the end. With a 30-minute step, a 09:10–10:05 task has 10 minutes
                // removed from its start, giving 09:00. Its end has a 5-minute remainder, so it
                // becomes 10:05 − 5 + 30 = 10:30. If the ends meet or cross, the task gets a
                // length of scalePart − 3.
                if (!ViewOptions.ExactTaskDates && snapToScale)
                {
                    // Task Interval
                    timeStart = new DateTime(task.Interval.Start.Ticks - task.Interval.Start.TimeOfDay.Ticks % scroller.Scale.Ticks);
                    timeEnd = task.Interval.End.TimeOfDay.Ticks % scroller.Scale.Ticks is long rest && rest != 0 ? new DateTime(task.Interval.End.Ticks - rest + scroller.Scale.Ticks) : task.Interval.End;

                    task.StartPosition = scroller.DateTimeToPositionOnScreen(timeStart) + 2;
                    task.EndPosition = scroller.DateTimeToPositionOnScreen(timeEnd) - 1;

                    if (task.StartPosition >= task.EndPosition)
                        task.EndPosition = task.StartPosition + (scalePart - 3);
                }
                else
                {
                    task.StartPosition = scroller.DateTimeToPositionOnScreen(task.Interval.Start);
                    task.EndPosition = scroller.DateTimeToPositionOnScreen(task.Interval.End);

                    // With MinimalTaskSize and a step under one day, a task is never shorter than
                    // scalePart − 3 units, so very short tasks stay visible.
                    if (ViewOptions.MinimalTaskSize && scale.TotalDays < 1)
                        task.EndPosition = task.StartPosition + Math.Max(scalePart - 3, task.EndPosition - task.StartPosition);
                }

                // Visibility here only checks the time axis against the content's near and far
                // edges; the resource axis is handled below.
                task.Visible = task.IntersectsWith(orientation.GetTop(bounds), orientation.GetBottom(bounds));
            }

            //
            // Tasks bounds
            //
            foreach (var resourceTasks in View.Tasks.Values.GroupBy(x => x.Resource))
            {
                // LayoutTasks gives each task a StartShift and EndShift as fractions of its
                // resource's width, so overlapping tasks share the width side by side.
                LayoutTasks(resourceTasks);

                // Tasks of a resource with no header in the window get zero-width bounds just
                // before the first shown header (-10) or just after the last one, based on order
                // in Resources, and are hidden. A resource missing from Resources gives index -1
                // and is placed before. Connection routing below still reads these bounds.
                if (!resourceHeadersByResource.TryGetValue(resourceTasks.Key, out var resourceHeader))
                {
                    var resourceIndex = resources.IndexOf(resourceTasks.Key);
                    var lastHeader = resourceHeaders.Last();
                    var lastIndex = resources.IndexOf(lastHeader.Data);
                    var x1 = resourceIndex < lastIndex ? -10 : lastHeader.Shift + lastHeader.Size + 10;

                    foreach (var task in resourceTasks)
                    {
                        task.Bounds = orientation.ToRect(x1, task.StartPosition, 0, task.EndPosition - task.StartPosition);
                        task.Visible = false;
                    }
                }
                else
                {
                    foreach (var task in resourceTasks)
                    {
                        // For example, a 40-unit header gives size 36. A task with lane fraction
                        // 0.5 and no height delegate is 0.5 × 36 − 3 = 15 units wide, placed 3
                        // units inside the header plus its lane offset, and never less than 2.
                        var size = resourceHeader.Size - 4;
                        // Without the delegate the cap is 1, so the lane fraction alone decides
                        // the task's width; a value of 0.3 limits a task to 30% of the usable
                        // width.
                        var maximumHeightPercentage = maximumHeightPercentageDelegate?.Invoke(task.Data) ?? 1;
                        var taskHeight = Math.Max(2, Math.Min(task.EndShift - task.StartShift, maximumHeightPercentage) * size - 3);
                        
                        task.Bounds = orientation.ToRect(resourceHeader.Shift + 3 + task.StartShift * size, task.StartPosition, taskHeight, task.EndPosition - task.StartPosition);
                    }
                }
            }
            //
            // Connections Bounds
            //
            for (var i = View.Connections.Count - 1; i >= 0; i--)
            {
                var connection = View.Connections[i];

                connection.StartTask = View.Tasks.TryGetValueDefault(connection.StartTaskData);
                connection.EndTask = View.Tasks.TryGetValueDefault(connection.EndTaskData);

                // A connection is dropped unless both of its tasks are present in View.
                if (connection.StartTask == null || connection.EndTask == null)
                {
                    View.Connections.RemoveAt(i);
                    continue;
                }

                // Each connection takes the next output slot of its start task and the next input
                // slot of its end task; the final counts spread the attachment points below.
                connection.OutputConnectionIndex = connection.StartTask.OutputConnectionCount++;
                connection.InputConnectionIndex = connection.EndTask.InputConnectionCount++;
            }
            if (View.Connections.Count > 0)
            {
                var linesPositions = new HashSet<double>();
                var columnsPositions = new HashSet<double>();

                foreach (var connection in View.Connections)
                {
                    var taskStart = connection.StartTask;
                    var taskEnd = connection.EndTask;

                    var boundStart = orientation.Transform(taskStart.Bounds);
                    var boundEnd = orientation.Transform(taskEnd.Bounds);

                    // Where the link leaves and enters the tasks, across the time axis
                    var xS = boundStart.X + (ganttConnections ? boundStart.Width / 2 : (boundStart.Width / (taskStart.OutputConnectionCount + 1)) * (connection.OutputConnectionIndex + 1));
                    var xE = boundEnd.X + (ganttConnections ? boundEnd.Width / 2 : (boundEnd.Width / (taskEnd.InputConnectionCount + 1)) * (connection.InputConnectionIndex + 1));
                    var centerX = 0d;
                    // Gantt links turn 5 units after the start task ends; other links turn midway
                    // between the start task's end and the end task's start.
                    var centerY = ganttConnections ? taskStart.EndPosition + 5 : (taskEnd.StartPosition + taskStart.EndPosition) / 2;

                    // The vertical leg runs between the tasks when they do not overlap across the
                    // resource axis. If they overlap, it runs midway between the attachment points
                    // when the end task starts later in time. Otherwise it runs just past the
                    // right edge of the wider of the two.
                    if (boundStart.Right < boundEnd.Left)
                        centerX = (boundStart.Right + boundEnd.Left) / 2;
                    else if (boundStart.Left > boundEnd.Right)
                        centerX = (boundStart.Left + boundEnd.Right) / 2;
                    else if (taskStart.EndPosition < taskEnd.StartPosition)
                        centerX = (xS + xE) / 2;
                    else
                        centerX = Math.Max(boundStart.Right, boundEnd.Right) + 2;

                    // Check positions                        
                    if (!ganttConnections)
                    {
                        // Inside the content, a position already taken by another connection is
                        // pushed by 2 units until a free one is found. The counter alternates
                        // between -1 and 0, so the value moves down by 2 every second try: with
                        // 100 and 98 taken, the tries are 100, 98, 98, then 96 succeeds.
                        var i = 0;
                        if (centerX > 0 && centerX < bounds.Right)
                        {
                            while (!columnsPositions.Add(centerX))
                                centerX += 2 * (i = (i + 1) * -1);
                        }

                        i = 0;
                        if (centerY > 0 && centerY < bounds.Bottom)
                        {
                            while (!linesPositions.Add(centerY))
                                centerY += 2 * (i = (i + 1) * -1);
                        }
                    }

                    // Uses a direct four-point route when the end task starts after the start task
                    // ends; differing attachment points need one extra unit of gap. Otherwise it
                    // uses a six-point detour with 5-unit stubs that goes around via centerX.
                    if (xS == xE ? (taskStart.EndPosition <= taskEnd.StartPosition) : (taskStart.EndPosition + 1 < taskEnd.StartPosition))
                    {
                        // In horizontal layouts the same route is built with the time coordinate
                        // as X.
                        connection.Points = vertical
                            ? new[] { new Point(xS, taskStart.EndPosition), new Point(xS, centerY), new Point(xE, centerY), new Point(xE, taskEnd.StartPosition) }
                            : new[] { new Point(taskStart.EndPosition, xS), new Point(centerY, xS), new Point(centerY, xE), new Point(taskEnd.StartPosition, xE) };
                    }
                    else
                    {
                        connection.Points = vertical
                            ? new[] { new Point(xS, taskStart.EndPosition), new Point(xS, taskStart.EndPosition + 5), new Point(centerX, taskStart.EndPosition + 5), new Point(centerX, taskEnd.StartPosition - 5), new Point(xE, taskEnd.StartPosition - 5), new Point(xE, taskEnd.StartPosition) }
                            : new[] { new Point(taskStart.EndPosition, xS), new Point(taskStart.EndPosition + 5, xS), new Point(taskStart.EndPosition + 5, centerX), new Point(taskEnd.StartPosition - 5, centerX), new Point(taskEnd.StartPosition - 5, xE), new Point(taskEnd.StartPosition, xE) };
                    }
                }
            }

            //
            // Work time Bounds
            //
            foreach (var workTime in View.WorkTimes)
            {
                // Work times for resources without a header in the window are not given bounds
                // here.
                if (resourceHeadersByResource.TryGetValue(workTime.Resource, out var resourceHeader))
                {
                    var startPosition = scroller.DateTimeToPositionOnScreen(workTime.Interval.Start);
                    var endPosition = scroller.DateTimeToPositionOnScreen(workTime.Interval.End);

                    workTime.Bounds = orientation.ToRect(resourceHeader.Shift, startPosition, resourceHeader.Size, endPosition - startPosition);
                }
            }
            //
            // Graph Bounds
            //
            foreach (var graph in View.Graphs)
            {
                if (!resourceHeadersByResource.TryGetValue(graph.Resource, out var resourceHeader))
                {
                    graph.Visible = false;
                    continue;
                }

                // True when no fixed minimum is set, so the range is taken from the visible points.
                var scaleFromPoints = !graph.Graph.ScaleMinValue.HasValue;
                // With no fixed minimum, the minimum starts at 0 and only ever decreases through
                // Math.Min, so an automatic range never has a minimum above zero.
                var visibleMinValue = graph.Graph.ScaleMinValue.GetValueOrDefault();
                var visibleMaxValue = graph.Graph.ScaleMaxValue.GetValueOrDefault();
                var positionInit = true;
                var maxTimePos = orientation.GetBottom(bounds);
                var count = 0;
                var visibleCount = 0;

                // Points are walked in list order. Those before the visible area are counted, the
                // last of them is pulled back in so the line enters from the edge, and the walk
                // stops after the first point beyond the far edge. For example, positions -30,
                // -10, 5, 50 and 900 with a far edge of 600 give a start index of 1 and an end
                // index of 5.
                foreach (var point in graph.Graph.Points)
                {
                    point.DateTimePosition = scroller.DateTimeToPositionOnScreen(point.DateTime);
                    if (point.DateTimePosition < 0)
                    {
                        count++;
                        continue;
                    }

                    if (scaleFromPoints)
                    {
                        if (positionInit)
                        {
                            if (count > 0)
                            {
                                count--;
                                visibleCount++;
                                visibleMinValue = Math.Min(visibleMinValue, graph.Graph.Points[count].Value);
                                visibleMaxValue = graph.Graph.Points[count].Value;
                            }
                            else
                            {
                                visibleMinValue = Math.Min(visibleMinValue, point.Value);
                                visibleMaxValue = point.Value;
                            }
                            positionInit = false;
                        }

                        if (point.Value < visibleMinValue)
                            visibleMinValue = point.Value;
                        else if (point.Value > visibleMaxValue)
                            visibleMaxValue = point.Value;
                    }
                    else if (positionInit)
                    {
                        if (count > 0)
                        {
                            count--;
                            visibleCount++;
                        }
                        positionInit = false;
                    }

                    visibleCount++;
                    if (point.DateTimePosition <= maxTimePos)
                        continue;

                    break;
                }

                // A line needs at least two points, so a graph with fewer in range is hidden.
                graph.Visible = visibleCount > 1;
                if (graph.Visible)
                {
                    // A flat range is widened by one so the graph still has a non-zero scale
                    // height.
                    if (visibleMinValue == visibleMaxValue)
                        visibleMaxValue++;

                    graph.VisibleMinValue = visibleMinValue;
                    graph.VisibleMaxValue = visibleMaxValue;
                    graph.ScaleMinValue = visibleMinValue;
                    graph.ScaleMaxValue = visibleMaxValue;
                    graph.StartPointIndex = count;
                    graph.EndPointIndex = count + visibleCount;
                }
            }
            // Combines the ranges of all visible graphs and applies that combined range to each of
            // them, so their values are drawn on one common scale.
            if (ViewOptions.UseSingleGraphScale)
            {
                var first = true;
                var minValue = 0d;
                var maxValue = 0d;

                foreach (var graph in View.Graphs)
                {
                    if (!graph.Visible)
                        continue;

                    if (first)
                    {
                        minValue = graph.ScaleMinValue;
                        maxValue = graph.ScaleMaxValue;
                        first = false;
                    }
                    else
                    {
                        if (graph.ScaleMinValue < minValue)
                            minValue = graph.ScaleMinValue;
                        if (graph.ScaleMaxValue > maxValue)
                            maxValue = graph.ScaleMaxValue;
                    }
                }
                foreach (var graph in View.Graphs)
                {
                    if (!graph.Visible)
                        continue;

                    graph.ScaleMinValue = minValue;
                    graph.ScaleMaxValue = maxValue;
                }
            }

            //
            // Markers
            //
            foreach (var marker in View.Markers)
            {
                // A marker tied to a resource spans only that resource's header and is hidden when
                // the resource has no header in the window.
                if (marker.Resource != null)
                {
                    if (!resourceHeadersByResource.TryGetValue(marker.Resource, out var header))
                    {
                        marker.Visible = false;
                        continue;
                    }

                    marker.StartShift = header.Shift;
                    marker.EndShift = marker.StartShift + header.Size;
                }

                marker.Visible = View.Interval.Contains(marker.DateTime);
                if (marker.Visible)
                    marker.DateTimePosition = scroller.DateTimeToPositionOnScreen(marker.DateTime);
            }

            // Positions are computed even for interval markers outside the view interval, though
            // those are marked not visible.
            foreach (var marker in View.IntervalMarkers)
            {
                marker.Visible = View.Interval.IntersectsWith(marker.Interval);
                marker.StartIntervalPosition = scroller.DateTimeToPositionOnScreen(marker.Interval.Start);
                marker.EndIntervalPosition = scroller.DateTimeToPositionOnScreen(marker.Interval.End);
            }
        }

        #region ExportPng

        /// <summary>
        /// File.Create overwrites any existing file at that path.
        /// </summary>
        public void ExportToPng(string fileName, TimeSchedulerExportOptions options)
        {
            var outputFrame = BitmapFrame.Create(RenderExportBitmap(options));
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(outputFrame);

            using (var fileStream = File.Create(fileName))
            {
                encoder.Save(fileStream);
            }
        }
        /// <summary>
        /// Renders at the control's current size, truncated to whole pixels. With GrayScale set,
        /// the result is converted to a 16-bit grayscale bitmap.
        /// </summary>
        internal BitmapSource RenderExportBitmap(TimeSchedulerExportOptions options)
        {
            var bitmap = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 0, 0, PixelFormats.Default);
            var visual = new DrawingVisual();

            using (var dc = visual.RenderOpen())
                RenderExportOptions(dc, options);

            bitmap.Render(visual);

            if (!options.GrayScale)
                return bitmap;

            var newBitmap = new FormatConvertedBitmap();
            newBitmap.BeginInit();
            newBitmap.Source = bitmap;
            newBitmap.DestinationFormat = PixelFormats.Gray16;
            newBitmap.EndInit();

            return newBitmap;
        }
        /// <summary>
        /// Draws an export image with a new window arranged for the content size. The background
        /// and border are drawn first, then each printable, visible, non-empty section is drawn
        /// clipped to its bounds. MinimalColor changes only the header background, to white.
        /// </summary>
        private void RenderExportOptions(DrawingContext dc, TimeSchedulerExportOptions options)
        {
            DrawingCache.Begin();

            var style = new GridViewStyle();
            if (options.MinimalColor)
                style.HeaderBackgroundColor = Colors.White;

            var scrollX = (int)ContentSection.Bounds.Width;
            var scrollY = (int)ContentSection.Bounds.Height;

            var drawingContext = new GridViewDrawingContext(
                new GridViewWindow(new ReadOnlyCollection<GridViewHeader>(HorizontalScroller.Arrange(scrollX)),
                    new ReadOnlyCollection<GridViewHeader>(VerticalScroller.Arrange(scrollY))),
                dc, DrawingCache,
                style,
                new Rect(0, 0, ActualWidth, ActualHeight), new Point(0, 0));

            drawingContext.Dc.DrawRectangle(drawingContext.Cache.GetSolidBrush(drawingContext.GridStyle.GridBackgroundColor),
                drawingContext.Cache.GetSimplePen(drawingContext.GridStyle.HeaderBorderColor), drawingContext.Bounds);


            var sections = Sections.Where(x => x.IsPrintable && x.Visible && x.Bounds.Width > 0 && x.Bounds.Height > 0);
            foreach (var section in sections)
            {
                var bounds = section.Bounds;

                using (var sectionDrawingContext = drawingContext.Clip(bounds))
                {
                    sectionDrawingContext.Dc.DrawRectangle(drawingContext.Cache.GetSolidBrush(drawingContext.GridStyle.GridBackgroundColor),
                        drawingContext.Cache.GetSimplePen(drawingContext.GridStyle.HeaderBorderColor), sectionDrawingContext.Bounds);

                    section.OnRender(sectionDrawingContext);
                }
            }

            DrawingCache.End();
        }

        #endregion

        /// <summary>
        /// True from the moment a drag state is created on mouse down, before any movement has
        /// happened.
        /// </summary>
        internal bool IsMovingOrResizingMode
        {
            get { return m_movingTaskInfo != null; }
        }

        /// <summary>
        /// Lays out the tasks of one resource in clusters. Tasks are sorted by start, end and hash;
        /// a cluster closes when the next task starts at or after the latest end seen so far.
        /// Within a cluster each task goes into the first column whose last task it does not
        /// overlap. For example, A 0–10, B 5–15 and C 12–20 give columns [A, C] and [B]. Hidden
        /// tasks get EndShift 1 and take no part.
        /// </summary>
        private void LayoutTasks(IEnumerable<TimeTask> tasks)
        {
            var columns = new List<List<TimeTask>>();
            var lastEnd = double.NaN;
            foreach (var task in tasks.OrderBy(x => x.StartPosition).ThenBy(x => x.EndPosition).ThenBy(x => x.Data.GetHashCode()))
            {
                if (!task.Visible)
                {
                    task.EndShift = 1;
                    continue;
                }

                if (!(double.IsNaN(lastEnd) || task.StartPosition < lastEnd))
                {
                    PackTasks(columns);
                    columns.Clear();
                    lastEnd = double.NaN;
                }

                var placed = false;
                foreach (var col in columns)
                {
                    if (!col.Last().IntersectsWith(task))
                    {
                        col.Add(task);
                        placed = true;
                        break;
                    }
                }
                if (!placed)
                    columns.Add(new List<TimeTask> { task });

                if (double.IsNaN(lastEnd) || task.EndPosition > lastEnd)
                    lastEnd = task.EndPosition;
            }

            if (columns.Count > 0)
                PackTasks(columns);
        }
        /// <summary>
        /// Converts column positions to fractions of the width. With two columns, column 0 starts
        /// at 0 and column 1 starts at 0.5, and ExpandTask decides how far each task reaches.
        /// </summary>
        private void PackTasks(List<List<TimeTask>> columns)
        {
            var width = (float)columns.Count;
            var index = 0;

            foreach (var col in columns)
            {
                foreach (var task in col)
                {
                    var count = ExpandTask(task, index, columns);
                    task.StartShift = index / width;
                    task.EndShift = (index + count) / width;
                }
                ++index;
            }
        }
        /// <summary>
        /// Counts how many columns to the right a task can widen into before a column holds a task
        /// overlapping it. In the A, B, C example, A is blocked by B and ends at 0.5. Had no later
        /// column overlapped it, it would reach the full width.
        /// </summary>
        private int ExpandTask(TimeTask task, int columnIndex, List<List<TimeTask>> columns)
        {
            var expand = 1;
            foreach (var col in columns.Skip(columnIndex + 1))
            {
                foreach (var other in col)
                {
                    if (other.IntersectsWith(task))
                        return expand;
                }
                ++expand;
            }
            return expand;
        }

        protected override void OnViewStyleChanged()
        {
            SettingsControl.RefreshColors();
        }

        /// <summary>
        /// Content clicks with the left or right button hit-test tasks; other buttons act as a
        /// click on empty space. Clicking an already selected task keeps the current
        /// multi-selection, while clicking a new task or empty space replaces or clears it.
        /// TaskSelected and TaskClick fire on every task click. An empty-space click raises
        /// TimeClick only over a resource. A left press on a task starts a drag when moving is
        /// allowed.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseDown(e);
                if (e.Handled)
                    return;

                var p = e.GetPosition(this);

                if (ContentSection.Bounds.Contains(p))
                {
                    var taskInfo = (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right) ? GetTaskAtPointInner(p) : null;
                    if (taskInfo == null)
                    {
                        SelectedTasks.Clear();
                    }
                    else if (!SelectedTasks.Contains(taskInfo.Data))
                    {
                        SelectedTasks.Clear();
                        SelectedTasks.Add(taskInfo.Data);
                    }

                    if (taskInfo != null)
                    {
                        var args = new TimeSchedulerTaskEventArgs(taskInfo.Data);

                        TaskSelected?.Invoke(this, args);
                        TaskClick?.Invoke(this, args);
                    }
                    else
                    {
                        var resource = GetResourceAtPoint(p);
                        // The time is read along the time axis, measured from the content
                        // section's near edge.
                        var offsetPosition = VerticalTimeLine
                            ? (p.Y - ContentSection.Bounds.Y)
                            : (p.X - ContentSection.Bounds.X);
                        var dateTime = TimeScroller.PositionOnScreenToDateTime(offsetPosition);

                        if (resource != null)
                            TimeClick?.Invoke(this, new TimeSchedulerEventArgs(resource, dateTime));
                    }
                    
                    e.Handled = true;

                    // The drag state records where within the task the pointer was pressed, which
                    // decides between moving and resizing.
                    if (BehaviorOptions.AllowMoveTask && taskInfo != null && e.ChangedButton == MouseButton.Left)
                        m_movingTaskInfo = new MovingTaskInfo(this, taskInfo, p);

                    RefreshView();
                }
                else if ((VerticalTimeLine && ColumnHeaderSections.Any(x => x.Bounds.Contains(p)))
                    || !VerticalTimeLine && RowHeaderSections.Any(x => x.Bounds.Contains(p)))
                {
                    // Header clicks with other buttons are still marked handled, but they raise no
                    // event.
                    var resource = (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right) ? GetResourceHeaderAtPoint(p) : null;

                    if (resource != null)
                        ResourceHeaderClick?.Invoke(this, new TimeSchedulerResourceHeaderEventArgs(resource));

                    e.Handled = true;
                    RefreshView();
                }
            }
        }
        /// <summary>
        /// The public MouseMove event runs first and can mark the event handled, which suppresses
        /// tooltips and dragging. With the left button up, hovering a task shows its description as
        /// a tooltip positioned in control coordinates. With it down and a drag active, the task
        /// follows the pointer.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseMove(e);
                if (e.Handled)
                    return;

                MouseMove?.Invoke(this, e);
                if (e.Handled)
                    return;

                var p = Mouse.LeftButton == MouseButtonState.Pressed ? e.GetPosition(this) : (Point?)null;
                if (p == null)
                {
                    var p1 = e.GetPosition(this);
                    var contentSection = ContentSection;

                    if (contentSection.Bounds.Contains(p1))
                    {
                        var taskInfo = GetTaskAtPointInner(p1);
                        var descriptor = DataSource?.TaskDescriptor;
                        if (taskInfo == null || descriptor == null)
                            ClearToolTip();
                        else
                        {
                            var bounds = taskInfo.Bounds;
                            bounds.Offset(contentSection.Bounds.X, contentSection.Bounds.Y);

                            ShowToolTip(bounds, descriptor.DescriptionDelegate(taskInfo.Data));
                        }

                        e.Handled = true;
                    }
                }
                else if (m_movingTaskInfo != null && Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    // Movement within the first 150 ms after the press is ignored, so a plain
                    // click does not shift the task.
                    if ((DateTime.Now - m_movingTaskInfo.StartDateTime).TotalMilliseconds < 150)
                        return;

                    var resource = m_movingTaskInfo.Resource;
                    var interval = m_movingTaskInfo.Interval;

                    var handler = TaskMoving;
                    var result = m_movingTaskInfo.SetNewInfo(e.GetPosition(this));
                    // TaskMoving fires only when the resource or interval actually changed. On
                    // cancel both revert to their previous values; otherwise only the interval
                    // from the arguments is taken back, while the resource stays as SetNewInfo set
                    // it.
                    if (result && handler != null)
                    {
                        // The last argument is true only for a resize that changed the duration,
                        // not for a plain move.
                        var args = new TimeSchedulerTaskMovingEventArgs(m_movingTaskInfo.Task, m_movingTaskInfo.Resource, m_movingTaskInfo.Interval, (m_movingTaskInfo.ResizeTop || m_movingTaskInfo.ResizeBottom) && interval.Duration != m_movingTaskInfo.Interval.Duration);
                        handler(this, args);

                        if (!args.Cancel)
                            m_movingTaskInfo.Interval = args.Interval;
                        else
                        {
                            m_movingTaskInfo.Resource = resource;
                            m_movingTaskInfo.Interval = interval;
                        }
                    }

                    e.Handled = true;
                    RefreshView();
                }
            }
        }
        /// <summary>
        /// A left release ends the drag; the state is cleared first so the refresh lays out from
        /// the data source's values. TaskMoved fires only when the result differs from the source's
        /// values, and a handler can set SkipRefresh to suppress the rebuild.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseUp(e);
                if (e.Handled)
                    return;

                if (m_movingTaskInfo != null && e.ChangedButton == MouseButton.Left)
                {
                    var oldMovingTaskInfo = m_movingTaskInfo;
                    m_movingTaskInfo = null;

                    TimeSchedulerTaskMovedEventArgs args = null;
                    var handler = TaskMoved;
                    if (oldMovingTaskInfo.HasChanged && handler != null)
                    {
                        args = new TimeSchedulerTaskMovedEventArgs(oldMovingTaskInfo.Task, oldMovingTaskInfo.Resource, oldMovingTaskInfo.Interval);
                        handler(this, args);
                    }

                    e.Handled = true;
                    if (args?.SkipRefresh != true)
                        RefreshView();
                }
                // Reached only when a different button is released during a drag. The drag ends,
                // and TaskMoved reports the task's current resource and interval from the data
                // source.
                if (m_movingTaskInfo != null)
                {
                    var task = m_movingTaskInfo.Task;
                    m_movingTaskInfo = null;

                    TimeSchedulerTaskMovedEventArgs args = null;
                    var handler = TaskMoved;
                    var dataSource = DataSource;
                    if (dataSource != null && handler != null)
                    {
                        args = new TimeSchedulerTaskMovedEventArgs(task, dataSource.TaskDescriptor.ResourceDelegate(task), dataSource.TaskDescriptor.IntervalDelegate(task));
                        handler(this, args);
                    }

                    if (args?.SkipRefresh != true)
                        RefreshView();
                }
            }
        }
        /// <summary>
        /// Double clicks on a task or resource header raise the matching double-click events; any
        /// double click over content or the resource header is marked handled, even when no task or
        /// header is hit.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseDoubleClick(e);

                if (e.Handled)
                    return;

                var p = e.GetPosition(this);

                if (ContentSection.Bounds.Contains(p))
                {
                    var taskInfo = GetTaskAtPointInner(p);

                    if (taskInfo != null && TaskDoubleClick != null)
                        TaskDoubleClick(this, new TimeSchedulerTaskEventArgs(taskInfo.Data));

                    e.Handled = true;
                }
                else if ((VerticalTimeLine && ColumnHeaderSections.Any(x => x.Bounds.Contains(p)))
                    || !VerticalTimeLine && RowHeaderSections.Any(x => x.Bounds.Contains(p)))
                {
                    var resource = GetResourceHeaderAtPoint(p);

                    if (resource != null)
                        ResourceHeaderDoubleClick?.Invoke(this, new TimeSchedulerResourceHeaderEventArgs(resource));

                    e.Handled = true;
                }
            }
        }
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    // A standard wheel notch of 120 scrolls by -72 units.
                    var p = -(int)(e.Delta * 0.6);

                    // Without modifiers the wheel scrolls along the time axis in either
                    // orientation; Alt below scrolls along the resource axis instead.
                    var horizontal = VerticalTimeLine ? 0 : 1;
                    var vertical = VerticalTimeLine ? 1 : 0;

                    if (horizontal != 0)
                        HorizontalScroller.Scroll(horizontal * p);
                    if (vertical != 0)
                        VerticalScroller.Scroll(vertical * p);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    var p = -(int)(e.Delta * 0.6);

                    var horizontal = VerticalTimeLine ? 1 : 0;
                    var vertical = VerticalTimeLine ? 0 : 1;

                    if (horizontal != 0)
                        HorizontalScroller.Scroll(horizontal * p);
                    if (vertical != 0)
                        VerticalScroller.Scroll(vertical * p);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // Ctrl zooms while keeping the time under the cursor in place. The time at the
                    // cursor is read, the zoom is applied, and then the view is scrolled by the
                    // difference. If that time moves from 200 to 260 after zooming, the view
                    // scrolls by 60 so it is back under the cursor.
                    var p = Mouse.GetPosition(this);
                    var ok = false;
                    var timeAtCursor = DateTime.MinValue;
                    var shift = 0d;
                    if (ContentSection.Bounds.Contains(p))
                    {
                        p.Offset(-ContentSection.Bounds.X, -ContentSection.Bounds.Y);
                        shift = VerticalTimeLine ? p.Y : p.X;
                        timeAtCursor = TimeScroller.PositionOnScreenToDateTime(shift);
                        ok = true;
                    }

                    if (e.Delta > 0)
                        TimeScroller.ZoomIn();
                    else
                        TimeScroller.ZoomOut();

                    if (ok)
                    {
                        var x = TimeScroller.DateTimeToPositionOnScreen(timeAtCursor);
                        TimeScroller.Scroll(x - shift);
                    }
                }
                else if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    // Shift grows or shrinks resource headers by 10%. One step in each direction
                    // does not restore the size exactly: 100 becomes 110, then 99.
                    if (e.Delta > 0)
                        ResourceScroller.HeaderSize += ResourceScroller.HeaderSize * 0.1;
                    else
                        ResourceScroller.HeaderSize -= ResourceScroller.HeaderSize * 0.1;
                }
                else
                    return;

                e.Handled = true;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Only the numeric keypad plus and minus keys zoom; other keys are left unhandled.
            if (e.Key == Key.Add)
                TimeScroller.ZoomIn();
            else if (e.Key == Key.Subtract)
                TimeScroller.ZoomOut();
            else
                return;

            e.Handled = true;
        }

        /// <summary>
        /// Events can only be invoked inside the declaring class, so these accessors hand their
        /// delegates to other types that do the drawing.
        /// </summary>
        internal EventHandler<TimeSchedulerCustomDrawObjectEventArgs> GetCustomDrawTaskBackgroundDelegate() => CustomDrawTaskBackground;
        internal EventHandler<TimeSchedulerCustomDrawObjectEventArgs> GetCustomDrawTaskDelegate() => CustomDrawTask;
        internal EventHandler<TimeSettingsMenuResolvedEventArgs> GetSettingsMenuResolvedDelegate() => SettingsMenuResolved;

        #region class MovingTaskInfo

        /// <summary>
        /// Holds the live state of one drag: the task being dragged, its provisional resource and
        /// interval, and whether the press started a move or a resize at either end.
        /// </summary>
        private class MovingTaskInfo
        {
            private readonly TimeScheduler m_timeScheduler;

            public object Task { get; }
            public object Resource { get; set; }
            public TimeSchedulerInterval Interval { get; set; }

            /// <summary>
            /// Distance along the time axis from the task's leading edge to the pointer at press
            /// time; for a trailing-edge resize, it is measured from the trailing edge.
            /// </summary>
            public double Offset { get; }
            public bool ResizeTop { get; }
            public bool ResizeBottom { get; }

            public DateTime StartDateTime { get; }

            /// <summary>
            /// Compares the provisional values with what the data source currently reports for the
            /// task; without a data source it is always false.
            /// </summary>
            public bool HasChanged
            {
                get
                {
                    var dataSource = m_timeScheduler.DataSource;
                    if (dataSource == null)
                        return false;

                    return !Equals(dataSource.TaskDescriptor.ResourceDelegate(Task), Resource) ||
                           !Equals(dataSource.TaskDescriptor.IntervalDelegate(Task), Interval);
                }
            }

            public MovingTaskInfo(TimeScheduler timeScheduler, TimeTask task, Point point)
            {
                m_timeScheduler = timeScheduler;

                Task = task.Data;
                Resource = task.Resource;
                Interval = task.Interval;

                // Example with vertical time: a task with top 100 and height 50 pressed at content
                // Y 148 has Offset 48. Since 48 is at least 46, ResizeBottom is set and Offset
                // becomes -2. A press at Y 102 gives Offset 2 and ResizeTop.
                Offset = timeScheduler.VerticalTimeLine
                    ? (point.Y - timeScheduler.ContentSection.Bounds.Y) - task.Bounds.Top
                    : (point.X - timeScheduler.ContentSection.Bounds.X) - task.Bounds.Left;

                // Both resize modes require the task's Width to exceed 10; narrower tasks can only
                // be moved.
                ResizeTop = Offset <= 4 && task.Bounds.Width > 10;
                ResizeBottom = Offset >= (timeScheduler.VerticalTimeLine ? task.Bounds.Height : task.Bounds.Width) - 4 && task.Bounds.Width > 10;
                if (ResizeBottom)
                    Offset = Offset - (timeScheduler.VerticalTimeLine ? task.Bounds.Height : task.Bounds.Width);

                StartDateTime = DateTime.Now;
            }

            /// <summary>
            /// Applies a pointer position to the drag. Only a plain move may change the resource,
            /// keeping the old one when no resource is under the pointer. A top resize keeps the
            /// start no later than the end, and a bottom resize keeps the end no earlier than the
            /// start. A move keeps the duration, capped at 36500 days. Returns true when the
            /// resource or interval changed.
            /// </summary>
            public bool SetNewInfo(Point point)
            {
                var oldResource = Resource;
                var oldInterval = Interval;

                if (!ResizeTop && !ResizeBottom)
                    Resource = m_timeScheduler.GetResourceAtPoint(point) ?? Resource;

                // Removing the press offset makes the task's edge, not the pointer, follow the
                // time under the mouse.
                if (m_timeScheduler.VerticalTimeLine)
                    point.Y -= Offset;
                else
                    point.X -= Offset;

                var dateTime = m_timeScheduler.TimeScroller.PositionOnScreenToDateTime(point);
                if (ResizeTop)
                    Interval = new TimeSchedulerInterval(DataHelper.Min(dateTime, Interval.End), Interval.End);
                else if (ResizeBottom)
                    Interval = new TimeSchedulerInterval(Interval.Start, DataHelper.Max(dateTime, Interval.Start));
                else
                    Interval = new TimeSchedulerInterval(dateTime, TimeSpan.FromDays(Math.Min(Interval.Duration.TotalDays, 36500)));

                return !Equals(oldResource, Resource) || !Equals(oldInterval, Interval);
            }
        }

        #endregion
        #region class TaskCollection

        /// <summary>
        /// Selection list whose every change notifies the owner: SelectedTasksChanged is raised and
        /// the view is rebuilt so selection flags and highlighting follow.
        /// </summary>
        private class TaskCollection : FenraNix.Collections.ObjectModel.ListCollection<object>
        {
            private TimeScheduler Owner { get; }

            public TaskCollection(TimeScheduler owner)
            {
                Owner = owner;
            }

            protected override void OnCollectionChanged()
            {
                using (new ObjectSuspender(this))
                {
                    Owner.SelectedTasksChanged?.Invoke(Owner, EventArgs.Empty);
                    Owner.RefreshView();
                }
            }
        }

        #endregion
    }
}
