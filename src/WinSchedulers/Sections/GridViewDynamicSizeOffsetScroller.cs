/*
 * Scrolls headers of varying sizes and turns pixel offsets into header positions by summing sizes
 * from the first header. The extent and each ScrollTo target come from GetOffsetToIndex. The
 * fractional start position used by arrangement comes from a scan that stops at the header
 * containing the offset. Both walk the headers one by one, so the cost grows with the index.
 */
using System;
using FenraNix.Utils;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    public abstract class GridViewDynamicSizeOffsetScroller : GridViewOffsetScroller
    {
        #region  Properties

        /// <summary>
        /// The sum of every header's size, recomputed on each read.
        /// </summary>
        public override double ExtentSize => GetOffsetToIndex(HeaderCount);

        #endregion

        #region Abstract implementation

        public sealed override void ScrollTo(long index, Alignment alignment)
        {
            var count = HeaderCount;
            Guard.ArgumentIndexInRange(index, nameof(index), count, 0L);

            // Offset
            var offset = GetOffsetToIndex(index);

            // Size
            var size = GetHeaderSize(index);

            // Uses the same alignment rules as the constant-size scroller, but with the header's
            // own size: offset 300, size 40 and viewport 100 put Center at 270.
            switch (alignment)
            {
                case Alignment.Center:
                    Offset = DataHelper.ValueToRange(offset - (ViewportSize - size) / 2, 0, ScrollableSize);
                    break;
                case Alignment.Far:
                    Offset = DataHelper.ValueToRange(offset - (ViewportSize - size), 0, ScrollableSize);
                    break;
                default:
                    Offset = DataHelper.ValueToRange(offset, 0, ScrollableSize);
                    break;
            }
        }

        protected internal sealed override double GetCurrentPossition(double availableSize)
        {
            var count = HeaderCount;

            if (count == 0)
                return 0;

            // Offset >= Scroll.Offset
            var offset = Offset;
            var offsetStart = 0.0;

            // Offset
            for (var i = 0; i < count; i++)
            {
                var itemSize = GetHeaderSize(i);
                // Returns the header index plus the fraction passed into it: sizes 10 and 30 with
                // offset 25 give 1 + 15/30 = 1.5. An offset exactly on a boundary matches the
                // earlier header with fraction 1, which is the same value.
                if (offsetStart + itemSize >= offset)
                    return i + (offset - offsetStart) / itemSize;

                offsetStart += itemSize;
            }

            // Reached only when the offset lies beyond the sum of all sizes.
            return count;
        }

        #endregion

        #region  Offset -> Index

        /// <summary>
        /// Sums the sizes of the headers before index, giving that header's start; an index equal
        /// to HeaderCount gives the total extent.
        /// </summary>
        private double GetOffsetToIndex(long index)
        {
            var offset = 0.0;

            for (var i = 0L; i < index; i++)
                offset += GetHeaderSize(i);

            return offset;
        }

        #endregion
    }
}
