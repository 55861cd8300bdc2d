using System;
using System.Windows.Media;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Descriptors
{
    /// <summary>
    /// Describes how a <see cref="TimeScheduler"/> reads the task objects of its data source.
    /// </summary>
    public class TimeSchedulerTaskDescriptor
    {
        #region Constructor

        /// <summary>
        /// Creates a descriptor; the maximum height percentage and colour delegates are optional.
        /// </summary>
        public TimeSchedulerTaskDescriptor(Func<object, TimeSchedulerInterval> intervalDelegate, Func<object, object> resourceDelegate, Func<object, string> descriptionDelegate,
            Func<object, string> textDelegate, Func<object, double> maximumHeightPercentageDelegate = null, Func<object, Color> colorDelegate = null)
        {
            Guard.ArgumentNotNull(intervalDelegate, nameof(intervalDelegate));
            Guard.ArgumentNotNull(resourceDelegate, nameof(resourceDelegate));
            Guard.ArgumentNotNull(descriptionDelegate, nameof(descriptionDelegate));
            Guard.ArgumentNotNull(textDelegate, nameof(textDelegate));

            IntervalDelegate = intervalDelegate;
            ResourceDelegate = resourceDelegate;
            DescriptionDelegate = descriptionDelegate;
            TextDelegate = textDelegate;
            MaximumHeightPercentageDelegate = maximumHeightPercentageDelegate;
            ColorDelegate = colorDelegate;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Task to its time interval.
        /// </summary>
        public Func<object, TimeSchedulerInterval> IntervalDelegate { get; }
        /// <summary>
        /// Task to the resource object it is planned on.
        /// </summary>
        public Func<object, object> ResourceDelegate { get; }
        /// <summary>
        /// Task to its tooltip text; must not return null.
        /// </summary>
        public Func<object, string> DescriptionDelegate { get; }
        /// <summary>
        /// Task to the title drawn on it.
        /// </summary>
        public Func<object, string> TextDelegate { get; }
        /// <summary>
        /// Task to the share (0 to 1) of its lane width it may take. Optional: the whole lane.
        /// </summary>
        public Func<object, double> MaximumHeightPercentageDelegate { get; }
        /// <summary>
        /// Task to its fill colour. Optional.
        /// </summary>
        public Func<object, Color> ColorDelegate { get; }

        #endregion
    }
}
