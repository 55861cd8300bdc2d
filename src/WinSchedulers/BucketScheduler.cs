/*
 * Shows a grid of buckets, one per row and column pair supplied by an IBucketSchedulerDataSource,
 * stacks the tasks of each bucket inside it, and lets the user select, click, double-click and
 * drag tasks between buckets. Rows and columns load lazily into cached read-only lists, which
 * PrepareHeaders and the DataSource setter drop. PrepareContentCore rebuilds View on every pass:
 * it loads content, adds the selected and dragged tasks, assigns tasks to buckets and computes
 * every bound, and hit tests then read those bounds. Mouse handlers update four selection
 * collections, and each collection raises its changed event and calls RefreshView. A drag lives in
 * m_movingElementInfo from mouse down to mouse up, and _verticalRow decides which screen axis
 * carries the data rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenraNix.Collections;
using FenraNix.Collections.ObjectModel;
using FenraNix.Utils;
using FenraNix.WinSchedulers.ComponentModel;
using FenraNix.WinSchedulers.Drawing;
using FenraNix.WinSchedulers.Sections;

namespace FenraNix.WinSchedulers
{
    public class BucketScheduler : GridViewControl, IGridViewAutoRefresh, IGridViewDiagnosticInfo
    {
        #region Resources

        /// <summary>
        /// Null means not loaded yet. Rows fills it on first read, and the DataSource setter and
        /// PrepareHeaders set it back to null.
        /// </summary>
        private IList<object> _rows;
        private IList<object> _columns;

        /// <summary>
        /// Loads the rows from the data source once and wraps them read-only. With no data source
        /// the empty list is cached as well, so it stays empty until the cache is cleared, which
        /// the DataSource setter does.
        /// </summary>
        internal IList<object> Rows => _rows ??= _dataSource != null ? new ReadOnlyCollection<object>(_dataSource.LoadRows()) : new ReadOnlyCollection<object>(Boxes.EmptyObjectArray);
        /// <summary>
        /// Same caching rule as Rows, for the columns of the data source.
        /// </summary>
        internal IList<object> Columns => _columns ??= _dataSource != null ? new ReadOnlyCollection<object>(_dataSource.LoadColumns()) : new ReadOnlyCollection<object>(Boxes.EmptyObjectArray);

        #endregion

        #region Data Members

        /// <summary>
        /// True puts data rows down the side and data columns across the top, and false swaps them.
        /// This flag drives the scroller mapping, the section layout, the transform in
        /// PrepareContentCore, the wheel direction and the drag offsets.
        /// </summary>
        private bool _verticalRow = true;

        private IBucketSchedulerDataSource _dataSource;
        /// <summary>
        /// Non-null only between a left-button press on a task with AllowMoveTask on and the
        /// following mouse up. PrepareContentCore reads it to draw the dragged task in its target
        /// bucket.
        /// </summary>
        private MovingTaskInfo m_movingElementInfo;

        #endregion

        #region Properties

        #region General

        public event EventHandler SelectedRowsChanged;
        public event EventHandler<BucketSchedulerColumnRowHeaderEventArgs> RowHeaderClick;
        public event EventHandler<BucketSchedulerColumnRowHeaderEventArgs> RowHeaderDoubleClick;
        public event EventHandler SelectedColumnsChanged;
        public event EventHandler<BucketSchedulerColumnRowHeaderEventArgs> ColumnHeaderClick;
        public event EventHandler<BucketSchedulerColumnRowHeaderEventArgs> ColumnHeaderDoubleClick;
        public event EventHandler SelectedTasksChanged;
        public event EventHandler<BucketSchedulerTaskEventArgs> TaskSelected;
        public event EventHandler<BucketSchedulerTaskEventArgs> TaskClick;
        public event EventHandler<BucketSchedulerTaskEventArgs> TaskDoubleClick;
        public event EventHandler<BucketSchedulerTaskMovingEventArgs> TaskMoving;
        public event EventHandler<BucketSchedulerTaskMovedEventArgs> TaskMoved;
        public event EventHandler SelectedBucketsChanged;
        public event EventHandler<BucketSchedulerBucketEventArgs> BucketSelected;
        public event EventHandler OrientationChanged;
        /// <summary>
        /// Raised by OnMouseMove before tooltip and drag handling. A handler that sets Handled
        /// stops both.
        /// </summary>
        public event EventHandler<MouseEventArgs> MouseMove;
        /// <summary>
        /// This class never raises it. It only hands the handler list out through
        /// GetCustomDrawTaskBackgroundDelegate.
        /// </summary>
        public event EventHandler<BucketSchedulerCustomDrawObjectEventArgs> CustomDrawTaskBackground;
        public event EventHandler<BucketSettingsMenuResolvedEventArgs> SettingsMenuResolved;
        public BucketSchedulerViewOptions ViewOptions { get; }
        public BucketSchedulerBehaviorOptions BehaviorOptions { get; }

        /// <summary>
        /// Created in the constructor, placed in the top-left section, and recoloured by
        /// OnViewStyleChanged.
        /// </summary>
        private Sections.BucketSchedulerSettingsSection SettingsControl { get; }

        public IBucketSchedulerDataSource DataSource
        {
            get => _dataSource;
            set
            {
                // Reference equality, so assigning the same instance keeps the selection. For a
                // new source the selection is cleared and both caches are nulled before
                // RefreshView, so the next layout reloads rows and columns from the new source and
                // holds no task objects from the old one.
                if (!ReferenceEquals(_dataSource, value))
                    using (new ObjectSuspender(this))
                    {
                        _dataSource = value;
                        // This clear itself raises SelectedTasksChanged and triggers a refresh
                        // through TaskCollection.
                        SelectedTasks.Clear();
                        _rows = null;
                        _columns = null;

                        RefreshView();
                    }
            }
        }

        TimeSpan IGridViewAutoRefresh.AutoRefresh { get => BehaviorOptions.AutoRefresh; set => BehaviorOptions.AutoRefresh = value; }
        bool IGridViewAutoRefresh.AutoRefreshPanel { get => BehaviorOptions.AutoRefreshPanel; set => BehaviorOptions.AutoRefreshPanel = value; }
        DateTime IGridViewAutoRefresh.LastRefresh => CalculateStart;
        /// <summary>
        /// Counts only the tasks whose bounds intersected the content viewport in the last layout
        /// pass.
        /// </summary>
        int IGridViewDiagnosticInfo.RenderElementCount => View.Tasks.Values.Count(x => x.Visible);
        /// <summary>
        /// Truncates to whole milliseconds, so 12.9 ms reports 12.
        /// </summary>
        int IGridViewDiagnosticInfo.RenderTime => (int)LastRenderDuration.TotalMilliseconds;

        #endregion

        #region Selection

        public object SelectedTask
        {
            // The last item is the most recently added, so with several tasks selected this
            // returns the newest one. Returns null when the list is empty.
            get => SelectedTasks.LastOrDefault();
            set
            {
                // The != on object compares references. Assigning the selected instance again does
                // nothing, while a different object that is Equals-equal still replaces the
                // selection.
                if (value != SelectedTask)
                    using (new ObjectSuspender(this))
                    {
                        // Clear and Add each raise the changed notification of the collection.
                        // Assigning null leaves the selection empty.
                        SelectedTasks.Clear();

                        if (value != null)
                            SelectedTasks.Add(value);
                    }
            }
        }
        /// <summary>
        /// A TaskCollection: every change raises SelectedTasksChanged and refreshes the view.
        /// PrepareContentCore also adds these tasks to View when the loaded content lacks them.
        /// </summary>
        public IList<object> SelectedTasks { get; private set; }
        /// <summary>
        /// Same single-item pattern as SelectedTask, over SelectedBuckets. Assigning null clears
        /// the bucket selection.
        /// </summary>
        public object SelectedBucket
        {
            get => SelectedBuckets.LastOrDefault();
            set
            {
                if (value != SelectedBucket)
                    using (new ObjectSuspender(this))
                    {
                        SelectedBuckets.Clear();

                        if (value != null)
                            SelectedBuckets.Add(value);
                    }
            }
        }
        public IList<object> SelectedBuckets { get; private set; }
        /// <summary>
        /// Same single-item pattern, over the selected row header data objects.
        /// </summary>
        public object SelectedRowHeader
        {
            get => SelectedRowHeaders.LastOrDefault();
            set
            {
                if (value != SelectedRowHeader)
                    using (new ObjectSuspender(this))
                    {
                        SelectedRowHeaders.Clear();

                        if (value != null)
                            SelectedRowHeaders.Add(value);
                    }
            }
        }

        public IList<object> SelectedRowHeaders { get; private set; }

        /// <summary>
        /// Same single-item pattern, over the selected column header data objects.
        /// </summary>
        public object SelectedColumnHeader
        {
            get => SelectedColumnHeaders.LastOrDefault();
            set
            {
                if (value != SelectedColumnHeader)
                    using (new ObjectSuspender(this))
                    {
                        SelectedColumnHeaders.Clear();

                        if (value != null)
                            SelectedColumnHeaders.Add(value);
                    }
            }
        }

        public IList<object> SelectedColumnHeaders { get; private set; }

        #endregion

        #region Appearance

        public BucketSchedulerDataSourceView View { get; private set; }

        /// <summary>
        /// Reads the row summary section through RowSummary, which looks in the band that holds row
        /// summaries for the current orientation.
        /// </summary>
        public bool IsRowSummaryVisible
        {
            get => RowSummary.Visible;
            set
            {
                // Returns early so that an unchanged value causes no RefreshView.
                if (IsRowSummaryVisible == value)
                    return;

                RowSummary.Visible = value;

                RefreshView();
            }
        }
        public bool IsColumnSummaryVisible
        {
            get => ColumnSummary.Visible;
            set
            {
                if (IsColumnSummaryVisible == value)
                    return;

                ColumnSummary.Visible = value;

                RefreshView();
            }
        }

        /// <summary>
        /// In the vertical layout the row summary sits in RowSummarySections. After VerticalRow
        /// switches to horizontal it sits in ColumnSummarySections, so this swaps the list it
        /// searches.
        /// </summary>
        private BucketSchedulerRowSummaryHeaderSection RowSummary => (_verticalRow ? RowSummarySections : ColumnSummarySections).OfType<BucketSchedulerRowSummaryHeaderSection>().FirstOrDefault();
        /// <summary>
        /// Mirror of RowSummary for the column summary section.
        /// </summary>
        private BucketSchedulerColumnSummaryHeaderSection ColumnSummary => (_verticalRow ? ColumnSummarySections : RowSummarySections).OfType<BucketSchedulerColumnSummaryHeaderSection>().FirstOrDefault();

        #endregion

        #region Scroll

        public BucketSchedulerRowScroller RowScroller { get; }
        public BucketSchedulerColumnScroller ColumnScroller { get; }
        /// <summary>
        /// Vertical layout: data rows scroll vertically. Horizontal layout: data columns scroll
        /// vertically. The two scroller objects never change, only which screen axis they serve.
        /// </summary>
        protected internal override GridViewScroller VerticalScroller => _verticalRow ? RowScroller : ColumnScroller;
        protected internal override GridViewScroller HorizontalScroller => _verticalRow ? ColumnScroller : RowScroller;

        public bool VerticalRow
        {
            get => _verticalRow;
            set
            {
                // Returns early for an unchanged value, so the sections are rebuilt only on a real
                // switch.
                if (_verticalRow == value)
                    return;

                _verticalRow = value;

                // Rebuilds all four section lists for the new orientation. It records which kinds
                // of section exist and whether each summary was visible, clears the lists, then
                // adds fresh sections of the same kinds in their new places. Sizes come back as
                // the fixed values below, so a size set earlier is not carried over.
                using (new ObjectSuspender(this))
                {
                    // Both bands are searched because, depending on the previous orientation, a
                    // given section type may sit in either one.
                    bool rowHeaderVisible =
                        RowHeaderSections.OfType<BucketSchedulerRowHeaderSection>().Any()
                        || ColumnHeaderSections.OfType<BucketSchedulerRowHeaderSection>().Any();
                    bool columnHeaderVisible =
                        RowHeaderSections.OfType<BucketSchedulerColumnHeaderSection>().Any()
                        || ColumnHeaderSections.OfType<BucketSchedulerColumnHeaderSection>().Any();
                    // Matches scroll sections by the scroller they hold rather than by their band,
                    // so each scrollbar keeps belonging to the same data axis.
                    bool rowScrollerVisible =
                        RowSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == RowScroller)
                        || ColumnSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == RowScroller);
                    bool columnScrollerVisible =
                        RowSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == ColumnScroller)
                        || ColumnSummarySections.OfType<GridViewScrollSection>().Any(x => x.Scroller == ColumnScroller);
                    bool rowSummaryVisible =
                        RowSummarySections.OfType<BucketSchedulerRowSummaryHeaderSection>().Any()
                        || ColumnSummarySections.OfType<BucketSchedulerRowSummaryHeaderSection>().Any();
                    bool columnSummaryVisible =
                        RowSummarySections.OfType<BucketSchedulerColumnSummaryHeaderSection>().Any()
                        || ColumnSummarySections.OfType<BucketSchedulerColumnSummaryHeaderSection>().Any();

                    // Keeps the Visible state of each summary across the rebuild. A missing
                    // section counts as hidden.
                    bool rowSummaryFlag = (RowSummarySections.OfType<BucketSchedulerRowSummaryHeaderSection>().FirstOrDefault()?.Visible ?? false) || (ColumnSummarySections.OfType<BucketSchedulerRowSummaryHeaderSection>().FirstOrDefault()?.Visible ?? false);
                    bool columnSummaryFlag = (RowSummarySections.OfType<BucketSchedulerColumnSummaryHeaderSection>().FirstOrDefault()?.Visible ?? false) || (ColumnSummarySections.OfType<BucketSchedulerColumnSummaryHeaderSection>().FirstOrDefault()?.Visible ?? false);

                    // Cleared only after every read above, because those reads inspect the old
                    // lists.
                    ColumnHeaderSections.Clear();
                    RowHeaderSections.Clear();
                    ColumnSummarySections.Clear();
                    RowSummarySections.Clear();

                    if (value)
                    {
                        // Header bands are typed by place, not content: coming back from the
                        // horizontal layout, the side band showed columns and the top band rows,
                        // so each goes to the other place, as below.
                        if (rowHeaderVisible)
                            ColumnHeaderSections.Add(new BucketSchedulerColumnHeaderSection { Size = 40 });
                        if (columnHeaderVisible)
                            RowHeaderSections.Add(new BucketSchedulerRowHeaderSection { Size = 120 });
                        // Vertical: the column summary goes in the top band at size 40 and the row
                        // summary in the side band at size 80.
                        if (columnSummaryVisible)
                            ColumnSummarySections.Add(new BucketSchedulerColumnSummaryHeaderSection { Size = 40, Visible = columnSummaryFlag });
                        if (rowSummaryVisible)
                            RowSummarySections.Add(new BucketSchedulerRowSummaryHeaderSection { Size = 80, Visible = rowSummaryFlag });
                        // Scroll sections are added after the summary headers, so each band ends
                        // with its scrollbar. VerticalScrollbar and HorizontalScrollbar take the
                        // first scroll section in a band.
                        if (columnScrollerVisible)
                            ColumnSummarySections.Add(new GridViewScrollSection(ColumnScroller));
                        if (rowScrollerVisible)
                            RowSummarySections.Add(new GridViewScrollSection(RowScroller));
                    }
                    else
                    {
                        if (rowHeaderVisible)
                            ColumnHeaderSections.Add(new BucketSchedulerColumnHeaderSection { Size = 40 });
                        if (columnHeaderVisible)
                            RowHeaderSections.Add(new BucketSchedulerRowHeaderSection { Size = 120 });
                        // Horizontal: the row summary moves to ColumnSummarySections at size 40,
                        // the column summary to RowSummarySections at size 80, and the two
                        // scrollbars swap bands the same way.
                        if (rowSummaryVisible)
                            ColumnSummarySections.Add(new BucketSchedulerRowSummaryHeaderSection { Size = 40, Visible = rowSummaryFlag });
                        if (columnSummaryVisible)
                            RowSummarySections.Add(new BucketSchedulerColumnSummaryHeaderSection { Size = 80, Visible = columnSummaryFlag });
                        if (rowScrollerVisible)
                            ColumnSummarySections.Add(new GridViewScrollSection(RowScroller));
                        if (columnScrollerVisible)
                            RowSummarySections.Add(new GridViewScrollSection(ColumnScroller));
                    }

                    // Must run after the lists are rebuilt, because it reads the new scrollbar
                    // sections.
                    RefreshVisibleBucket();

                    // Raised inside the suspender scope, after the sections have been replaced.
                    OrientationChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// First scroll section in RowSummarySections, or null when that band has none.
        /// </summary>
        private GridViewScrollSection VerticalScrollbar => RowSummarySections.FirstOrDefault(x => x is GridViewScrollSection) as GridViewScrollSection;
        private GridViewScrollSection HorizontalScrollbar => ColumnSummarySections.FirstOrDefault(x => x is GridViewScrollSection) as GridViewScrollSection;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the vertical layout, since _verticalRow starts true. It matches the vertical
        /// branch of VerticalRow: column headers on top at size 40, row headers at the side at size
        /// 120, and each summary band ending with its scrollbar.
        /// </summary>
        public BucketScheduler()
        {
            ViewOptions = new BucketSchedulerViewOptions(this);
            BehaviorOptions = new BucketSchedulerBehaviorOptions(this);
            SelectedTasks = new TaskCollection(this);
            SelectedBuckets = new BucketCollection(this);
            SelectedColumnHeaders = new ColumnCollection(this);
            SelectedRowHeaders = new RowCollection(this);
            // Each scroller gets a back reference to this control.
            RowScroller = new BucketSchedulerRowScroller { GridView = this };
            ColumnScroller = new BucketSchedulerColumnScroller { GridView = this };

            ColumnHeaderSections.Add(new BucketSchedulerColumnHeaderSection { Size = 40 });
            RowHeaderSections.Add(new BucketSchedulerRowHeaderSection { Size = 120 });
            SettingsControl = new BucketSchedulerSettingsSection(this);
            TopLeftSection = new GridViewControlSection(SettingsControl);
            TopRightSection = new GridViewSection();
            BottomLeftSection = new GridViewCountSection();
            BottomRightSection = new GridViewSection();
            ColumnSummarySections.Add(new BucketSchedulerColumnSummaryHeaderSection { Size = 40 });
            ColumnSummarySections.Add(new GridViewScrollSection(ColumnScroller));
            RowSummarySections.Add(new BucketSchedulerRowSummaryHeaderSection { Size = 80 });
            RowSummarySections.Add(new GridViewScrollSection(RowScroller));
            ContentSection = new BucketSchedulerContentSection();

            // The summaries start hidden. Their sections still exist so they can be toggled later
            // and carried across by VerticalRow.
            IsRowSummaryVisible = false;
            IsColumnSummaryVisible = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// True only while a drag is in progress.
        /// </summary>
        internal bool IsMovingMode => m_movingElementInfo != null;

        /// <summary>
        /// Does nothing without a data source. Otherwise it resets the source and then rebuilds the
        /// view.
        /// </summary>
        public void Refresh()
        {
            if (DataSource == null)
                return;

            DataSource.Reset();

            RefreshView();
        }

        /// <summary>
        /// A null task clears the task selection without scrolling. Otherwise the selection becomes
        /// just this task, and the grid centres on its bucket.
        /// </summary>
        public void SelectTask(object task)
        {
            using (new ObjectSuspender(this))
            {
                if (task == null)
                {
                    SelectedTasks.Clear();
                    return;
                }

                SelectedTask = task;

                ScrollToTask(task);
            }
        }
        /// <summary>
        /// Finds the bucket of the task through TaskDescriptor.BucketDelegate. A task with no
        /// bucket causes no scroll.
        /// </summary>
        public void ScrollToTask(object task)
        {
            var dataSource = DataSource;
            if (dataSource == null)
                return;

            var bucket = dataSource.TaskDescriptor.BucketDelegate(task);
            if (bucket == null)
                return;

            ScrollToBucket(bucket);
        }

        public void SelectBucket(object bucket)
        {
            using (new ObjectSuspender(this))
            {
                // A null bucket changes nothing.
                if (bucket == null)
                    return;

                // Replaces the whole bucket selection with this one bucket, then centres the grid
                // on it.
                SelectedBucket = bucket;

                ScrollToBucket(bucket);
            }
        }
        /// <summary>
        /// Needs both indexes. If either the row or the column is not among the displayed ones
        /// (-1), nothing scrolls. The scrollers follow data axes, so this centres correctly in
        /// either orientation.
        /// </summary>
        public void ScrollToBucket(object bucket)
        {
            if (DataSource == null)
                return;

            var column = GetBucketColumnIndex(bucket);
            if (column == -1)
                return;

            var row = GetBucketRowIndex(bucket);
            if (row == -1)
                return;

            using (new ObjectSuspender(this))
            {
                ColumnScroller.ScrollTo(column, Alignment.Center);
                RowScroller.ScrollTo(row, Alignment.Center);
            }
        }

        /// <summary>
        /// Maps the bucket to its row through BucketDescriptor.RowDelegate, then to a position in
        /// Rows. Returns -1 with no data source, no row, or a row missing from Rows.
        /// </summary>
        public int GetBucketRowIndex(object bucket)
        {
            var dataSource = DataSource;
            if (dataSource == null)
                return -1;

            var row = dataSource.BucketDescriptor.RowDelegate(bucket);
            if (row == null)
                return -1;

            return GetRowIndex(row);
        }
        /// <summary>
        /// Column counterpart of GetBucketRowIndex, using ColumnDelegate and Columns.
        /// </summary>
        public int GetBucketColumnIndex(object bucket)
        {
            var dataSource = DataSource;
            if (dataSource == null)
                return -1;

            var column = dataSource.BucketDescriptor.ColumnDelegate(bucket);
            if (column == null)
                return -1;

            return GetColumnIndex(column);
        }

        /// <summary>
        /// Throws through Guard on null. IndexOf uses the equality of the row objects, and the
        /// first call loads Rows.
        /// </summary>
        public int GetRowIndex(object row)
        {
            Guard.ArgumentNotNull(row, nameof(row));

            return Rows.IndexOf(row);
        }
        public int GetColumnIndex(object column)
        {
            Guard.ArgumentNotNull(column, nameof(column));

            return Columns.IndexOf(column);
        }

        /// <summary>
        /// With the layouts built by the constructor and by VerticalRow, the bar chosen here is the
        /// one holding ColumnScroller in both orientations. Its offset range is reset to 0..1.
        /// </summary>
        private void RefreshVisibleBucket()
        {
            var bar = _verticalRow ? HorizontalScrollbar : VerticalScrollbar;
            bar.MinimumOffset = 0;
            bar.MaximumOffset = 1;
        }

        #endregion

        #region GetElementAtPoint

        /// <summary>
        /// Takes a point in control coordinates and returns the data object of the task there, or
        /// null.
        /// </summary>
        public object GetTaskAtPoint(Point point)
        {
            return GetTaskAtPointInner(point)?.Data;
        }
        /// <summary>
        /// Task bounds are stored relative to the content section, so the point is shifted by its
        /// origin first. Example: content at (150, 40) and click at (200, 100) gives (50, 60).
        /// Point is a struct, so the caller's value is unchanged. The first task in dictionary
        /// order whose bounds contain the point wins.
        /// </summary>
        internal BucketTask GetTaskAtPointInner(Point point)
        {
            var contentSection = ContentSection;
            if (contentSection == null || !contentSection.Bounds.Contains(point))
                return null;

            point.Offset(-contentSection.Bounds.Left, -contentSection.Bounds.Top);

            var view = View;
            if (view == null)
                return null;

            return view.Tasks.Values.FirstOrDefault(x => x.Bounds.Contains(point));
        }

        /// <summary>
        /// Takes a point in control coordinates and returns the data object of the bucket there, or
        /// null.
        /// </summary>
        public object GetBucketAtPoint(Point point)
        {
            return GetBucketAtPointInner(point)?.Data;
        }
        /// <summary>
        /// Same translation as GetTaskAtPointInner, tested against bucket bounds, which are also
        /// relative to the content section.
        /// </summary>
        private Bucket GetBucketAtPointInner(Point point)
        {
            var contentSection = ContentSection;
            if (contentSection == null || !contentSection.Bounds.Contains(point))
                return null;

            point.Offset(-contentSection.Bounds.Left, -contentSection.Bounds.Top);

            var view = View;
            if (view == null)
                return null;

            return view.Buckets.Values.FirstOrDefault(x => x.Bounds.Contains(point));
        }

        public object GetRowHeaderAtPoint(Point point)
        {
            return GetRowOrColumnHeaderAtPointInner(point, true)?.Data;
        }

        public object GetColumnHeaderAtPoint(Point point)
        {
            return GetRowOrColumnHeaderAtPointInner(point, false)?.Data;
        }

        /// <summary>
        /// Header section bounds are in control coordinates. The point is made relative to the
        /// section that was hit before it is matched against the bounds that Window reports for
        /// each header. Returns null when the point lies in no header section.
        /// </summary>
        private GridViewHeader GetRowOrColumnHeaderAtPointInner(Point point, bool isRow)
        {
            var headerSections = isRow ? RowHeaderSections : ColumnHeaderSections;
            if (headerSections == null)
                return null;

            var headerSection = headerSections.FirstOrDefault(x => x.Bounds.Contains(point));
            if (headerSection == null)
                return null;

            var window = Window;
            point.Offset(-headerSection.Bounds.Left, -headerSection.Bounds.Top);
            return window
                .GetHeaders(headerSection)
                .FirstOrDefault(x => x.GetBounds(headerSection).Contains(point));
        }

        #endregion

        #region GridViewControl

        /// <summary>
        /// Drops both caches so that each header preparation reloads rows and columns from the data
        /// source.
        /// </summary>
        protected override void PrepareHeaders()
        {
            _rows = null;
            _columns = null;
        }
        /// <summary>
        /// Lays out one frame. The rows and columns dictionaries are always keyed by data row and
        /// data column objects, whichever screen axis they occupy. ToDictionary throws if two
        /// headers carry the same data object.
        /// </summary>
        protected override void PrepareContentCore(GridViewWindow view)
        {
            var rowHeaders = _verticalRow ? view.Rows : view.Columns;
            var rows = rowHeaders.ToDictionary(x => x.Data);

            var columnHeaders = _verticalRow ? view.Columns : view.Rows;
            var columns = columnHeaders.ToDictionary(x => x.Data);

            // SwitchAxises swaps the axes so that bucket rectangles computed from data rows and
            // columns land on the right screen axes in the horizontal layout.
            var transform = _verticalRow ? OrientationTransform.None : OrientationTransform.SwitchAxises;

            // Local

            var contentSection = ContentSection;
            var dataSource = DataSource;

            // models
            View = new BucketSchedulerDataSourceView(dataSource, rows.Keys, columns.Keys, SelectedTasks);
            // The previous View is replaced on every pass, before any early exit.
            if (contentSection == null || dataSource == null)
                return;
            // With no rows or no columns no bucket can be placed, so nothing below runs.
            if (rowHeaders.Count == 0 || columnHeaders.Count == 0)
                return;
            // The capacity and consumption delegates may be null. The sizing below turns that into
            // NaN.
            var bucketDescriptor = dataSource.BucketDescriptor;
            var bucketCapacityDelegate = bucketDescriptor.CapacityDelegate;
            var taskDescriptor = dataSource.TaskDescriptor;
            var taskGroupDelegate = taskDescriptor.GroupDelegate;
            var taskConsumptionDelegate = taskDescriptor.ConsumptionDelegate;

            // view settings
            var bucketHeaderSize = ViewOptions.IsBucketHeaderVisible ? ViewOptions.BucketHeaderSize : 0;
            // The header size above is zero when the bucket header is hidden.
            var bucketHeaderAlignment = ViewOptions.BucketHeaderAlignment;
            var bucketContentFill = ViewOptions.IsBucketContentFilled;

            var verticalBucketContent = ViewOptions.VerticalBucketContent;
            // Padding insets each task on both sides across the stacking axis. taskMargin is the
            // gap between tasks along it.
            const int padding = 2;
            const int taskMargin = 1;
            // The viewport in content-relative coordinates. Any bucket or task intersecting it is
            // marked Visible.
            var rect = new Rect(0, 0, contentSection.Bounds.Width, contentSection.Bounds.Height);

            // inner

            dataSource.LoadContent(View);

            // Add selected tasks (that are outside the displayed range)
            foreach (var selectedTask in View.SelectedTasks)
            {
                // Added even when LoadContent did not include it, so the selected task is laid out
                // and marked Selected.
                View.AddTask(selectedTask);
                if (View.Tasks.TryGetValueDefault(selectedTask, null) is { } bucketTask)
                    bucketTask.Selected = true;
            }

            // Use with connected
            if (taskGroupDelegate != null)
            {
                // Flags every task whose group key matches the group of any selected task. HashSet
                // accepts one null, so a selected task with a null group also flags every task
                // whose group is null.
                var selectedTaskGroups = new HashSet<object>(View.SelectedTasks.Select(x => taskGroupDelegate(x)));
                foreach (var task in View.Tasks.Values)
                    if (selectedTaskGroups.Contains(taskGroupDelegate(task.Data)))
                        task.UseWithConnection = true;
            }

            // Add moving tasks (that are outside the displayed range)
            if (m_movingElementInfo != null)
            {
                // The dragged task is added and its bucket replaced by the drag target, so it is
                // drawn in the bucket under the pointer before TaskMoved fires.
                View.AddTask(m_movingElementInfo.Element);
                if (View.Tasks.TryGetValueDefault(m_movingElementInfo.Element, null) is { } bucketTask)
                    bucketTask.Bucket = m_movingElementInfo.Bucket;
            }

            // Set buckets
            foreach (var task in View.Tasks.Values)
                if (task.Bucket != null)
                    if (View.Buckets.TryGetValue(task.Bucket, out var bucket))
                        bucket.Tasks.Add(task);

            // Bounds
            foreach (var bucket in View.Buckets.Values)
            {
                // Buckets whose row or column is not displayed get no bounds this pass. Tasks
                // whose bucket was missing from View.Buckets were never added to any bucket above,
                // so they are not laid out either.
                if (rows.TryGetValue(bucket.Row, out var rowHeader) && columns.TryGetValue(bucket.Column, out var columnHeader))
                {
                    // The column header supplies the shift and size along one axis and the row
                    // header along the other. The transform decides which screen axis each one is.
                    var bounds = transform.ToRect(columnHeader.Shift, rowHeader.Shift, columnHeader.Size, rowHeader.Size);
                    bucket.SetBounds(bounds, bucketHeaderSize, bucketHeaderAlignment);
                    bucket.Visible = rect.IntersectsWith(bounds);

                    // NaN marks capacity or consumption as unknown when its delegate is missing.
                    var totalCapacity = bucketCapacityDelegate != null ? bucketCapacityDelegate(bucket.Data) : double.NaN;
                    var totalConsumption = taskConsumptionDelegate != null ? bucket.Tasks.Sum(x => taskConsumptionDelegate(x.Data)) : double.NaN;

                    var height = bucket.ContentBounds.Height;
                    var width = bucket.ContentBounds.Width;
                    var left = bucket.ContentBounds.Left;
                    var bottom = bucket.ContentBounds.Bottom;
                    var top = bucket.ContentBounds.Top;

                    var taskContentSize = verticalBucketContent ? height : width;
                    // Takes one margin per gap, counting the gap before the first task and after
                    // the last, plus 2 more, off the content size. Example: 100 with 3 tasks gives
                    // 100 - 4 - 2 = 94. A result of 0 or less, such as 5 with 3 tasks giving -1,
                    // falls back to the full size.
                    var taskCalculatedSize = taskContentSize - ((bucket.Tasks.Count + 1) * taskMargin) - 2;
                    var taskRatio = taskCalculatedSize > 0 ? taskCalculatedSize : taskContentSize;
                    // The vertical layout stacks upward, starting one margin above the bottom. The
                    // horizontal layout stacks rightward from the left edge.
                    var taskPosition = verticalBucketContent ? bottom - taskMargin : left;

                    // Tasks share the space equally when filling is switched on or when
                    // consumption is not known, whether or not capacity is. Otherwise each task
                    // gets a size in proportion to its consumption.
                    var calculateTaskSizeDynamic = bucketContentFill || double.IsNaN(totalConsumption);
                    // The larger of capacity and consumption is the full scale. Capacity 10 with
                    // consumption 6 makes the tasks fill 60% of the space, while capacity 4 with
                    // consumption 6 makes them fill all of it. NaN capacity fails the comparison,
                    // so consumption is used.
                    var totalMax = totalCapacity > totalConsumption && !double.IsNaN(totalCapacity) ? totalCapacity : totalConsumption;

                    // Elements in bucket
                    foreach (var task in bucket.Tasks)
                    {
                        // Equal sharing: 94 / 3 gives about 31.33 each. Proportional sizing:
                        // consumptions 2 and 4 with totalMax 10 and ratio 94 give 18.8 and 37.6.
                        var taskSize = calculateTaskSizeDynamic
                            ? taskRatio / bucket.Tasks.Count
                            : taskConsumptionDelegate(task.Data) / totalMax * taskRatio;

                        // Keeps tasks with zero or tiny consumption at least one unit in size, so
                        // they can still be seen and hit-tested; when every consumption is zero
                        // and there is no capacity, 0 / 0 gives NaN, which gets one unit too.
                        if (taskSize < 1 || double.IsNaN(taskSize))
                            taskSize = 1;

                        if (verticalBucketContent)
                        {
                            // Draw a task from the bottom
                            var point = taskPosition - taskSize - taskMargin;
                            // Stops at the first task that would start above the content top. That
                            // task and all after it get no new bounds and no Visible update this
                            // pass.
                            if (point < bucket.ContentBounds.Top) // element is outside the scope
                                break;

                            // Example: bottom 100, so taskPosition starts at 99. A size of 31.33
                            // gives y = 99 - 31.33 - 1 = 66.67, so the task ends at 98. The next
                            // task then stacks from 66.67.
                            task.Bounds = new Rect(left + padding, taskPosition - taskSize - taskMargin, width - 2 * padding, taskSize);
                            taskPosition = task.Bounds.Top;
                        }
                        else
                        {
                            // Draw a task from the left
                            var point = taskPosition + taskSize + taskMargin;
                            // Stops at the first task whose far edge plus margin would pass the
                            // right edge of the content.
                            if (point > bucket.ContentBounds.Right) // element is outside the scope
                                break;

                            // Each task starts one margin after the previous task's right edge,
                            // and the next one continues from this task's right edge.
                            task.Bounds = new Rect(taskPosition + taskMargin, top + padding, taskSize, height - 2 * padding);
                            taskPosition = task.Bounds.Right;
                        }

                        // Only tasks that got bounds this pass reach this line.
                        task.Visible = rect.IntersectsWith(task.Bounds);
                    }
                }
            }

            // Resource Separators
            foreach (var separator in View.ResourceSeparators)
            {
                // A separator with no resource is skipped and keeps whatever state it had.
                if (separator.Resource == null)
                    continue;

                // Rows are tried before columns, so an object present in both counts as a row. The
                // position is the far edge of the row: shift 120 and size 60 give 180.
                if (rows.TryGetValue(separator.Resource, out var row))
                {
                    separator.Visible = true;
                    separator.IsRow = true;
                    separator.ResourcePosition = row.Shift + row.Size;
                }
                else if (columns.TryGetValue(separator.Resource, out var column))
                {
                    separator.Visible = true;
                    separator.IsRow = false;
                    separator.ResourcePosition = column.Shift + column.Size;
                }
                else
                {
                    // Hidden when its resource is neither a displayed row nor a displayed column.
                    separator.Visible = false;
                }
            }
        }

        protected override void OnViewStyleChanged()
        {
            // Keeps the settings section's colours in step with the new style.
            SettingsControl.RefreshColors();
        }

        #endregion

        #region Events

        /// <summary>
        /// Checks three zones in turn: content, column headers, then row headers. Handled is not
        /// rechecked between zones, so all three run. A zone that was not hit clears its own
        /// selection, so a click in the content clears the header selections and the reverse.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseDown(e);
                if (e.Handled)
                    return;

                var point = e.GetPosition(this);

                // Only the left and right buttons hit-test. Any other button inside a zone finds
                // nothing and so clears that zone's selection.
                var single = e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right;

                // A press outside the content clears both the task selection and the bucket
                // selection.
                if (!ContentSection.Bounds.Contains(point))
                {
                    SelectedTasks.Clear();
                    SelectedBuckets.Clear();
                }
                else
                {
                    var task = single ? GetTaskAtPointInner(point) : null;
                    if (task == null)
                    {
                        // Task not found
                        SelectedTasks.Clear();
                    }
                    else
                    {
                        // Task found
                        if (!SelectedTasks.Contains(task.Data))
                        {
                            // Clicking a task that is already selected leaves the whole
                            // multi-selection as it is. Clicking any other task replaces the
                            // selection with that one task.
                            SelectedTasks.Clear();
                            SelectedTasks.Add(task.Data);
                        }

                        // Event
                        var eventArgs = new BucketSchedulerTaskEventArgs(task.Data);
                        // Both events fire on every hit, even when the task was already selected.
                        // After them, a left press with AllowMoveTask on starts a drag with the
                        // point in control coordinates.
                        TaskSelected?.Invoke(this, eventArgs);
                        TaskClick?.Invoke(this, eventArgs);

                        // Moving
                        if (BehaviorOptions.AllowMoveTask && e.ChangedButton == MouseButton.Left)
                            m_movingElementInfo = new MovingTaskInfo(this, task, point);
                    }

                    // Buckets are hit-tested only when no task was hit, so clicking a task clears
                    // the bucket selection.
                    var bucket = task == null && single ? GetBucketAtPointInner(point) : null;
                    if (bucket == null)
                    {
                        // Bucket not found
                        SelectedBuckets.Clear();
                    }
                    else
                    {
                        // Bucket found
                        if (!SelectedBuckets.Contains(bucket.Data))
                        {
                            SelectedBuckets.Clear();
                            SelectedBuckets.Add(bucket.Data);
                        }

                        // Event
                        BucketSelected?.Invoke(this, new BucketSchedulerBucketEventArgs(bucket.Data));
                    }

                    // A press in the content is always handled and refreshed, even when nothing
                    // changed.
                    e.Handled = true;
                    RefreshView();
                }

                // Same clear-or-select pattern as the content zone, applied to the column header
                // sections.
                if (!ColumnHeaderSections.Any(x => x.Bounds.Contains(point)))
                {
                    SelectedColumnHeaders.Clear();
                }
                else
                {
                    var columnHeader = single ? GetColumnHeaderAtPoint(point) : null;
                    if (columnHeader == null)
                    {
                        // Header not found
                        SelectedColumnHeaders.Clear();
                    }
                    else
                    {
                        // Header found
                        if (!SelectedColumnHeaders.Contains(columnHeader))
                        {
                            SelectedColumnHeaders.Clear();
                            SelectedColumnHeaders.Add(columnHeader);
                        }

                        // Event
                        ColumnHeaderClick?.Invoke(this, new BucketSchedulerColumnRowHeaderEventArgs(columnHeader));
                    }

                    e.Handled = true;
                    RefreshView();
                }

                // Same pattern for the row header sections.
                if (!RowHeaderSections.Any(x => x.Bounds.Contains(point)))
                {
                    SelectedRowHeaders.Clear();
                }
                else
                {
                    var rowHeader = single ? GetRowHeaderAtPoint(point) : null;
                    if (rowHeader == null)
                    {
                        // Header not found
                        SelectedRowHeaders.Clear();
                    }
                    else
                    {
                        // Header found
                        if (!SelectedRowHeaders.Contains(rowHeader))
                        {
                            SelectedRowHeaders.Clear();
                            SelectedRowHeaders.Add(rowHeader);
                        }

                        // Event
                        RowHeaderClick?.Invoke(this, new BucketSchedulerColumnRowHeaderEventArgs(rowHeader));
                    }

                    e.Handled = true;
                    RefreshView();
                }
            }
        }
        /// <summary>
        /// With the left button released, shows or clears the tooltip for the task under the
        /// pointer. With it pressed during a drag, tracks the drag target. A pressed button with no
        /// drag does nothing here.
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

                if (Mouse.LeftButton == MouseButtonState.Released)
                {
                    var position = e.GetPosition(this);
                    if (ContentSection.Bounds.Contains(position))
                    {
                        var task = GetTaskAtPointInner(position);
                        var taskDescriptor = DataSource?.TaskDescriptor;
                        if (task == null || taskDescriptor == null)
                            ClearToolTip();
                        else
                        {
                            // Tooltip
                            var bounds = task.Bounds;
                            // Task bounds are relative to the content section, so the content
                            // origin is added to place the tooltip in control coordinates.
                            bounds.Offset(ContentSection.Bounds.X, ContentSection.Bounds.Y);
                            ShowToolTip(bounds, taskDescriptor.DescriptionDelegate(task.Data));
                        }

                        e.Handled = true;
                    }
                }
                else if (m_movingElementInfo != null && Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    // Pointer movement in the first 150 ms after the press is ignored, so a click
                    // with slight jitter keeps the task in its bucket.
                    if ((DateTime.Now - m_movingElementInfo.StartDateTime).TotalMilliseconds < 150)
                        return;

                    var oldBucket = m_movingElementInfo.Bucket;
                    var eventHandler = TaskMoving;

                    // SetNewInfo runs first and updates the target even when TaskMoving has no
                    // handler. The event fires only when the pointer enters a different bucket. A
                    // handler can redirect the target through eventArgs.Bucket, or cancel to
                    // restore the bucket held before this move.
                    if (m_movingElementInfo.SetNewInfo(e.GetPosition(this)) && eventHandler != null)
                    {
                        var eventArgs = new BucketSchedulerTaskMovingEventArgs(m_movingElementInfo.Element, m_movingElementInfo.Bucket);
                        eventHandler(this, eventArgs);

                        if (!eventArgs.Cancel)
                            m_movingElementInfo.Bucket = eventArgs.Bucket;
                        else
                            m_movingElementInfo.Bucket = oldBucket;
                    }

                    // Every tracked move past the delay refreshes, so the dragged task is laid out
                    // again in its current target.
                    e.Handled = true;
                    RefreshView();
                }
            }
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseUp(e);
                if (e.Handled)
                    return;

                // A left-button release ends the drag. The field is cleared before TaskMoved, so
                // IsMovingMode is false inside the handler and layout stops overriding the task's
                // bucket. TaskMoved fires only when the target differs from the task's current
                // bucket, and a handler can set SkipRefresh.
                if (m_movingElementInfo != null && e.ChangedButton == MouseButton.Left)
                {
                    var movingElementInfo = m_movingElementInfo;
                    m_movingElementInfo = null;

                    BucketSchedulerTaskMovedEventArgs eventArgs = null;
                    var eventHandler = TaskMoved;
                    if (movingElementInfo.HasChanged && eventHandler != null)
                    {
                        eventArgs = new BucketSchedulerTaskMovedEventArgs(movingElementInfo.Element, movingElementInfo.Bucket);
                        eventHandler(this, eventArgs);
                    }

                    e.Handled = true;

                    if (eventArgs?.SkipRefresh != true)
                        RefreshView();
                }

                // Reached when a drag is still active after a release of another button. The drag
                // ends, and TaskMoved carries the bucket the data source reports for the task, not
                // the drag target.
                if (m_movingElementInfo != null)
                {
                    var movingElement = m_movingElementInfo.Element;
                    m_movingElementInfo = null;

                    BucketSchedulerTaskMovedEventArgs eventArgs = null;
                    var eventHandler = TaskMoved;
                    var dataSource = DataSource;
                    if (dataSource != null && eventHandler != null)
                    {
                        eventArgs = new BucketSchedulerTaskMovedEventArgs(movingElement, dataSource.TaskDescriptor.BucketDelegate(movingElement));
                        eventHandler(this, eventArgs);
                    }

                    e.Handled = true;

                    if (eventArgs?.SkipRefresh != true)
                        RefreshView();
                }
            }
        }
        /// <summary>
        /// Unlike OnMouseDown, the zones are exclusive here: content first, then column headers,
        /// then row headers. A hit zone is handled even when no element was found.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                base.OnMouseDoubleClick(e);
                if (e.Handled)
                    return;

                var point = e.GetPosition(this);

                if (ContentSection.Bounds.Contains(point))
                {
                    var task = GetTaskAtPointInner(point);
                    if (task != null)
                        TaskDoubleClick?.Invoke(this, new BucketSchedulerTaskEventArgs(task.Data));

                    e.Handled = true;
                }
                else if (ColumnHeaderSections.Any(x => x.Bounds.Contains(point)))
                {
                    var columnHeader = GetColumnHeaderAtPoint(point);
                    if (columnHeader != null)
                        ColumnHeaderDoubleClick?.Invoke(this, new BucketSchedulerColumnRowHeaderEventArgs(columnHeader));

                    e.Handled = true;
                }
                else if (RowHeaderSections.Any(x => x.Bounds.Contains(point)))
                {
                    var rowHeader = GetRowHeaderAtPoint(point);
                    if (rowHeader != null)
                        RowHeaderDoubleClick?.Invoke(this, new BucketSchedulerColumnRowHeaderEventArgs(rowHeader));

                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// With no modifier the wheel scrolls RowScroller in either orientation, and Alt scrolls
        /// ColumnScroller. Control zooms rows and Shift zooms columns. Any other combination
        /// returns with the event unhandled.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            using (new ObjectSuspender(this))
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    // One notch of +120 gives -(int)72 = -72, so turning the wheel away from the
                    // user scrolls back by 72.
                    var change = -(int)(e.Delta * 0.6);
                    // Vertical layout: 0 and 1 pick VerticalScroller, which is RowScroller.
                    // Horizontal layout: 1 and 0 pick HorizontalScroller, which is also
                    // RowScroller.
                    var horizontal = _verticalRow ? 0 : 1;
                    var vertical = !_verticalRow ? 0 : 1;

                    if (horizontal != 0)
                        HorizontalScroller.Scroll(horizontal * change);
                    if (vertical != 0)
                        VerticalScroller.Scroll(vertical * change);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    var change = -(int)(e.Delta * 0.6);
                    // The opposite of the plain-wheel mapping, which lands on ColumnScroller in
                    // both orientations.
                    var horizontal = _verticalRow ? 1 : 0;
                    var vertical = _verticalRow ? 0 : 1;

                    if (horizontal != 0)
                        HorizontalScroller.Scroll(horizontal * change);
                    if (vertical != 0)
                        VerticalScroller.Scroll(vertical * change);
                }
                else if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    var point = Mouse.GetPosition(this);
                    if (ContentSection.Bounds.Contains(point))
                        point.Offset(-ContentSection.Bounds.X, -ContentSection.Bounds.Y);

                    if (e.Delta > 0)
                    {
                        RowScroller.ZoomIn();
                    }
                    else
                    {
                        RowScroller.ZoomOut();
                    }
                }
                else if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    if (e.Delta > 0)
                    {
                        ColumnScroller.ZoomIn();
                    }
                    else
                    {
                        ColumnScroller.ZoomOut();
                    }
                }
                else
                {
                    return;
                }

                e.Handled = true;
            }
        }
        /// <summary>
        /// The keypad plus and minus keys zoom the row scroller. Every other key is left unhandled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Key == Key.Add)
                RowScroller.ZoomIn();
            else if (e.Key == Key.Subtract)
                RowScroller.ZoomOut();
            else
                return;

            e.Handled = true;
        }

        #endregion

        #region Utils

        /// <summary>
        /// Outside the declaring class a field-like event can only be subscribed to or unsubscribed
        /// from. These accessors hand out the handler lists so that other code can invoke them.
        /// </summary>
        internal EventHandler<BucketSchedulerCustomDrawObjectEventArgs> GetCustomDrawTaskBackgroundDelegate() => CustomDrawTaskBackground;
        internal EventHandler<BucketSettingsMenuResolvedEventArgs> GetSettingsMenuResolvedDelegate() => SettingsMenuResolved;

        #endregion

        #region Nested

        /// <summary>
        /// State of one drag: the task's data object, the current target bucket, the grab offset
        /// inside the task, and the start time used for the 150 ms delay.
        /// </summary>
        private class MovingTaskInfo
        {
            private readonly BucketScheduler m_control;

            public object Element { get; }
            public object Bucket { get; set; }
            public double OffsetX { get; }
            public double OffsetY { get; }
            public DateTime StartDateTime { get; }
            /// <summary>
            /// Compares the target with the bucket the data source currently reports for the task,
            /// using Equals. Always false with no data source.
            /// </summary>
            public bool HasChanged
            {
                get
                {
                    var dataSource = m_control.DataSource;
                    if (dataSource == null)
                        return false;

                    return !Equals(dataSource.TaskDescriptor.BucketDelegate(Element), Bucket);
                }
            }

            public MovingTaskInfo(BucketScheduler control, BucketTask task, Point point)
            {
                m_control = control;

                Element = task.Data;
                Bucket = task.Bucket;
                // The grab point relative to the task's top-left in content coordinates, with X
                // and Y swapped in the horizontal layout so they follow data axes. Example:
                // content at (150, 40), task at (10, 20) and press at (170, 70) give 10 and 10.
                OffsetX = m_control._verticalRow ? point.X - control.ContentSection.Bounds.X - task.Bounds.Left : point.Y - control.ContentSection.Bounds.Y - task.Bounds.Top;
                OffsetY = m_control._verticalRow ? point.Y - control.ContentSection.Bounds.Y - task.Bounds.Top : point.X - control.ContentSection.Bounds.X - task.Bounds.Left;
                StartDateTime = DateTime.Now;
            }

            /// <summary>
            /// Takes a point in control coordinates. A point over no bucket leaves the target
            /// unchanged and returns false. Otherwise it returns true only when the bucket under
            /// the pointer differs from the previous target.
            /// </summary>
            public bool SetNewInfo(Point point)
            {
                var oldBucket = Bucket;

                var bucket = m_control.GetBucketAtPointInner(point);
                if (bucket == null)
                    return false;

                Bucket = bucket?.Data ?? Bucket;

                return !Equals(oldBucket, Bucket);
            }
        }

        /// <summary>
        /// Base for the four selection lists. Any change raises the list's own changed event and
        /// then refreshes the owner.
        /// </summary>
        private abstract class ResourceElementCollection : ListCollection<object>
        {
            public BucketScheduler Owner { get; }

            public ResourceElementCollection(BucketScheduler owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// The event fires before RefreshView, so handlers see the new contents before the
            /// layout runs again.
            /// </summary>
            protected override void OnCollectionChanged()
            {
                using (new ObjectSuspender(this))
                {
                    InvokeChanged();
                    Owner.RefreshView();
                }
            }

            protected abstract void InvokeChanged();
        }

        /// <summary>
        /// Raises SelectedTasksChanged.
        /// </summary>
        private class TaskCollection : ResourceElementCollection
        {
            public TaskCollection(BucketScheduler owner) : base(owner) { }

            protected override void InvokeChanged() => Owner.SelectedTasksChanged?.Invoke(Owner, EventArgs.Empty);
        }
        /// <summary>
        /// Raises SelectedBucketsChanged.
        /// </summary>
        private class BucketCollection : ResourceElementCollection
        {
            public BucketCollection(BucketScheduler owner) : base(owner) { }

            protected override void InvokeChanged() => Owner.SelectedBucketsChanged?.Invoke(Owner, EventArgs.Empty);
        }
        /// <summary>
        /// Raises SelectedColumnsChanged for the column header selection.
        /// </summary>
        private class ColumnCollection : ResourceElementCollection
        {
            public ColumnCollection(BucketScheduler owner) : base(owner) { }

            protected override void InvokeChanged() => Owner.SelectedColumnsChanged?.Invoke(Owner, EventArgs.Empty);
        }
        /// <summary>
        /// Raises SelectedRowsChanged for the row header selection.
        /// </summary>
        private class RowCollection : ResourceElementCollection
        {
            public RowCollection(BucketScheduler owner) : base(owner) { }

            protected override void InvokeChanged() => Owner.SelectedRowsChanged?.Invoke(Owner, EventArgs.Empty);
        }

        #endregion
    }
}
