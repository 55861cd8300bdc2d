using System.Collections.Generic;
using FenraNix.WinSchedulers.Descriptors;
using System.Windows;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// Represents the provider of the data for <see cref="BucketScheduler"/>.
    /// </summary>
    public interface IBucketSchedulerDataSource
    {
        /// <summary>
        /// Gets the descriptor of the tasks.
        /// </summary>
        BucketSchedulerTaskDescriptor TaskDescriptor { get; }
        /// <summary>
        /// Gets the descriptor of the buckets.
        /// </summary>
        BucketSchedulerBucketDescriptor BucketDescriptor { get; }
        /// <summary>
        /// Gets the descriptor of the rows.
        /// </summary>
        BucketSchedulerRowColumnDescriptor RowDescriptor { get; }
        /// <summary>
        /// Gets the descriptor of the columns.
        /// </summary>
        BucketSchedulerRowColumnDescriptor ColumnDescriptor { get; }
        /// <summary>
        /// Gets the descriptor of the row summary columns in a data table created by <see cref="BucketScheduler"/>.
        /// </summary>
        BucketSchedulerSummaryDescriptor RowSummaryDescriptor { get; }
        /// <summary>
        /// Gets the descriptor of the column summary columns in a data table created by <see cref="BucketScheduler"/>.
        /// </summary>
        BucketSchedulerSummaryDescriptor ColumnSummaryDescriptor { get; }

        /// <summary>
        /// Loads rows list.
        /// </summary>
        IList<object> LoadRows();
        /// <summary>
        /// Loads columns list.
        /// </summary>
        IList<object> LoadColumns();
        /// <summary>
        /// Loads content for the specified view.
        /// </summary>
        /// <param name="view">The source view.</param>
        void LoadContent(BucketSchedulerDataSourceView view);
        /// <summary>
        /// Resets data source.
        /// </summary>
        void Reset();
    }
}
