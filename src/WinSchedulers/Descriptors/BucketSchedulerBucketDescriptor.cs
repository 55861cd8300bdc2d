using System;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Descriptors
{
    /// <summary>
    /// Describes how a <see cref="BucketScheduler"/> reads the bucket objects of its data source.
    /// </summary>
    public class BucketSchedulerBucketDescriptor
    {
        #region Constructor

        /// <summary>
        /// Creates a descriptor; the capacity and text delegates are optional.
        /// </summary>
        public BucketSchedulerBucketDescriptor(Func<object, object> rowDelegate, Func<object, object> columnDelegate, Func<object, double> capacityDelegate = null, Func<object, string> textDelegate = null)
        {
            Guard.ArgumentNotNull(rowDelegate, nameof(rowDelegate));
            Guard.ArgumentNotNull(columnDelegate, nameof(columnDelegate));

            RowDelegate = rowDelegate;
            ColumnDelegate = columnDelegate;
            CapacityDelegate = capacityDelegate;
            TextDelegate = textDelegate;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Bucket to its row object.
        /// </summary>
        public Func<object, object> RowDelegate { get; }
        /// <summary>
        /// Bucket to its column object.
        /// </summary>
        public Func<object, object> ColumnDelegate { get; }
        /// <summary>
        /// Bucket to its capacity. Optional.
        /// </summary>
        public Func<object, double> CapacityDelegate { get; }
        /// <summary>
        /// Bucket to the text of its header strip. Optional.
        /// </summary>
        public Func<object, string> TextDelegate { get; }

        #endregion
    }
}
