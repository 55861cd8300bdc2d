using System;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Descriptors
{
    /// <summary>
    /// Describes the row or column objects of a <see cref="BucketScheduler"/>.
    /// </summary>
    public class BucketSchedulerRowColumnDescriptor
    {
        /// <summary>
        /// Creates a descriptor.
        /// </summary>
        public BucketSchedulerRowColumnDescriptor(Func<object, string> textDelegate)
        {
            Guard.ArgumentNotNull(textDelegate, nameof(textDelegate));

            TextDelegate = textDelegate;
        }

        /// <summary>
        /// Row or column to its header text.
        /// </summary>
        public Func<object, string> TextDelegate { get; }
    }
}
