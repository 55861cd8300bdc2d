using System.Collections.Generic;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// What one frame of a <see cref="BucketScheduler"/> shows: the data source fills it with the
    /// buckets and tasks of the visible rows and columns, and the scheduler lays them out.
    /// </summary>
    public class BucketSchedulerDataSourceView
    {
        #region Fields

        private readonly IBucketSchedulerDataSource m_dataSource;
        private readonly List<BucketResourceSeparator> m_resourceSeparators = new List<BucketResourceSeparator>();

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an empty view of the given rows and columns.
        /// </summary>
        public BucketSchedulerDataSourceView(IBucketSchedulerDataSource dataSource, IEnumerable<object> rows, IEnumerable<object> columns, IList<object> selectedTasks)
        {
            m_dataSource = dataSource;
            Rows = rows;
            Columns = columns;
            SelectedTasks = selectedTasks;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The visible rows, whose buckets should be loaded.
        /// </summary>
        public IEnumerable<object> Rows { get; }
        /// <summary>
        /// The visible columns, whose buckets should be loaded.
        /// </summary>
        public IEnumerable<object> Columns { get; }
        /// <summary>
        /// The selected task objects.
        /// </summary>
        public IEnumerable<object> SelectedTasks { get; }

        internal Dictionary<object, BucketTask> Tasks { get; } = new Dictionary<object, BucketTask>();
        internal Dictionary<object, Bucket> Buckets { get; } = new Dictionary<object, Bucket>();
        internal IEnumerable<BucketResourceSeparator> ResourceSeparators => m_resourceSeparators;

        #endregion

        #region Methods

        /// <summary>
        /// Adds a bucket; its row and column come from the bucket descriptor.
        /// </summary>
        public void AddBucket(object bucket)
        {
            if (Buckets.ContainsKey(bucket))
                return;

            var descriptor = m_dataSource.BucketDescriptor;
            Buckets.Add(bucket, new Bucket(bucket, descriptor.RowDelegate(bucket), descriptor.ColumnDelegate(bucket)));
        }

        /// <summary>
        /// Adds a task; its bucket comes from the task descriptor. A task already added is kept.
        /// </summary>
        public void AddTask(object task)
        {
            // The scheduler adds the selected and the dragged tasks again after the data source,
            // so a second add must not replace or duplicate the first.
            if (Tasks.ContainsKey(task))
                return;

            Tasks.Add(task, new BucketTask(task, m_dataSource.TaskDescriptor.BucketDelegate(task)));
        }

        /// <summary>
        /// Adds a separator line after the given row or column.
        /// </summary>
        public void AddResourceSeparator(object resource)
        {
            m_resourceSeparators.Add(new BucketResourceSeparator(resource));
        }

        #endregion
    }
}
