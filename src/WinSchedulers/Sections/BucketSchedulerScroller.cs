using System;
using System.Collections.Generic;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Scrolls the rows or the columns of a <see cref="BucketScheduler"/>, all of one zoomable
    /// size.
    /// </summary>
    public abstract class BucketSchedulerScroller : GridViewConstSizeOffsetScroller
    {
        #region Fields

        // Each zoom step scales the size by this factor, within these bounds. The minimum leaves
        // room for the default 20 pixel bucket header plus the 2 pixel task padding on each side.
        private const double ZoomFactor = 1.25;
        private const int MinimumHeaderSize = 24;
        private const int MaximumHeaderSize = 480;

        #endregion

        #region Constructor

        private protected BucketSchedulerScroller(int headerSize)
        {
            HeaderSize = headerSize;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Size of every header in pixels.
        /// </summary>
        public int HeaderSize { get; private set; }

        /// <summary>
        /// The loaded rows or columns of the owner; null before the scroller is attached.
        /// </summary>
        private protected abstract IList<object> Items { get; }

        /// <summary>
        /// Number of loaded rows or columns.
        /// </summary>
        public override long HeaderCount => Items?.Count ?? 0;

        #endregion

        #region Methods

        /// <summary>
        /// The row or column object at the index.
        /// </summary>
        public override object GetHeader(long index) => Items[(int)index];
        /// <summary>
        /// Every header has the same size.
        /// </summary>
        public override double GetHeaderSize(long index) => HeaderSize;

        /// <summary>
        /// Enlarges the headers by one step.
        /// </summary>
        public void ZoomIn() => Zoom(HeaderSize * ZoomFactor);
        /// <summary>
        /// Shrinks the headers by one step.
        /// </summary>
        public void ZoomOut() => Zoom(HeaderSize / ZoomFactor);

        private void Zoom(double size)
        {
            // Whole pixels, so the laid-out headers add up to the extent the scroll bar uses.
            var headerSize = DataHelper.ValueToRange((int)Math.Round(size), MinimumHeaderSize, MaximumHeaderSize);
            if (HeaderSize == headerSize)
                return;

            // The normalized offset is kept, so the view stays at the same relative position.
            HeaderSize = headerSize;
            RefreshView();
        }

        #endregion
    }
}
