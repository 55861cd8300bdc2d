using System.Collections.Generic;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Scrolls the columns of a <see cref="BucketScheduler"/>.
    /// </summary>
    public class BucketSchedulerColumnScroller : BucketSchedulerScroller
    {
        /// <summary>
        /// Creates a scroller of 120 pixel columns.
        /// </summary>
        public BucketSchedulerColumnScroller() : base(120) { }

        private protected override IList<object> Items => (GridView as BucketScheduler)?.Columns;
    }
}
