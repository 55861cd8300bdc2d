using System;
using System.Windows.Media;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Descriptors
{
    /// <summary>
    /// Describes how a <see cref="BucketScheduler"/> reads the task objects of its data source.
    /// </summary>
    public class BucketSchedulerTaskDescriptor
    {
        #region Constructor

        /// <summary>
        /// Creates a descriptor; the group, consumption and colour delegates are optional.
        /// </summary>
        public BucketSchedulerTaskDescriptor(Func<object, object> bucketDelegate, Func<object, string> descriptionDelegate, Func<object, string> textDelegate,
            Func<object, object> groupDelegate = null, Func<object, double> consumptionDelegate = null, Func<object, Color> colorDelegate = null)
        {
            Guard.ArgumentNotNull(bucketDelegate, nameof(bucketDelegate));
            Guard.ArgumentNotNull(descriptionDelegate, nameof(descriptionDelegate));
            Guard.ArgumentNotNull(textDelegate, nameof(textDelegate));

            BucketDelegate = bucketDelegate;
            DescriptionDelegate = descriptionDelegate;
            TextDelegate = textDelegate;
            GroupDelegate = groupDelegate;
            ConsumptionDelegate = consumptionDelegate;
            ColorDelegate = colorDelegate;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Task to the bucket object it is in.
        /// </summary>
        public Func<object, object> BucketDelegate { get; }
        /// <summary>
        /// Task to its tooltip text; must not return null.
        /// </summary>
        public Func<object, string> DescriptionDelegate { get; }
        /// <summary>
        /// Task to the title drawn on it.
        /// </summary>
        public Func<object, string> TextDelegate { get; }
        /// <summary>
        /// Task to its group key: tasks sharing a selected task's key are marked. Optional.
        /// </summary>
        public Func<object, object> GroupDelegate { get; }
        /// <summary>
        /// Task to the share of bucket capacity it consumes. Optional.
        /// </summary>
        public Func<object, double> ConsumptionDelegate { get; }
        /// <summary>
        /// Task to its fill colour. Optional.
        /// </summary>
        public Func<object, Color> ColorDelegate { get; }

        #endregion
    }
}
