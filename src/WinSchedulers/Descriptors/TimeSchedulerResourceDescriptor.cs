using System;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Descriptors
{
    /// <summary>
    /// Describes how a <see cref="TimeScheduler"/> reads the resource objects of its data source.
    /// </summary>
    public class TimeSchedulerResourceDescriptor
    {
        #region Constructor

        public TimeSchedulerResourceDescriptor(Func<object, string> textDelegate)
        {
            Guard.ArgumentNotNull(textDelegate, nameof(textDelegate));

            TextDelegate = textDelegate;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Resource to its header text.
        /// </summary>
        public Func<object, string> TextDelegate { get; }

        #endregion
    }
}
