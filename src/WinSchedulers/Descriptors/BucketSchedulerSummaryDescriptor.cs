using System;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Descriptors
{
    /// <summary>
    /// Describes the row or column summaries of a <see cref="BucketScheduler"/>.
    /// </summary>
    public class BucketSchedulerSummaryDescriptor
    {
        /// <summary>
        /// Creates a descriptor.
        /// </summary>
        public BucketSchedulerSummaryDescriptor(Func<object, string> textDelegate)
        {
            Guard.ArgumentNotNull(textDelegate, nameof(textDelegate));

            TextDelegate = textDelegate;
        }

        /// <summary>
        /// Row or column to its summary text.
        /// </summary>
        public Func<object, string> TextDelegate { get; }
    }
}
