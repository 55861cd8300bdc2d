using System.Collections.Generic;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Scrolls the rows of a <see cref="BucketScheduler"/>.
    /// </summary>
    public class BucketSchedulerRowScroller : BucketSchedulerScroller
    {
        /// <summary>
        /// Creates a scroller of 60 pixel rows.
        /// </summary>
        public BucketSchedulerRowScroller() : base(60) { }

        private protected override IList<object> Items => (GridView as BucketScheduler)?.Rows;
    }
}
