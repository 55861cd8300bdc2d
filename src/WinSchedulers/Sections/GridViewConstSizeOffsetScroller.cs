/*
 * Scrolls headers while treating every header as having the size of header 0, so every position is
 * an index multiplied by that size. The base class stores the offset. This class derives the
 * extent, the fractional header index at the viewport's start and end, and the target offset for
 * ScrollTo from that one size.
 */
using System;
using FenraNix.Utils;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    public abstract class GridViewConstSizeOffsetScroller : GridViewOffsetScroller
    {
        #region  Properties

        /// <summary>
        /// Header 0 stands for every header: with size 20 and 50 headers the extent is 1000.
        /// </summary>
        public sealed override double ExtentSize => GetHeaderSize(0) * HeaderCount;

        public double ViewportStartIndexWithOffset
        {
            get
            {
                if (HeaderCount == 0)
                    return 0;

                // This reduces to Offset divided by the header size: with size 20 and offset 50 it
                // gives 2.5, halfway into header 2.
                return HeaderCount * (Offset / ExtentSize);
            }
        }
        public double ViewportEndIndexWithOffset
        {
            get
            {
                if (HeaderCount == 0)
                    return 0;

                return HeaderCount * ((Offset + ViewportSize) / ExtentSize);
            }
        }

        #endregion

        #region Abstract implementation

        public sealed override void ScrollTo(long index, Alignment alignment)
        {
            var count = HeaderCount;
            Guard.ArgumentIndexInRange(index, nameof(index), count, 0L);

            // Size
            var size = GetHeaderSize(0);

            // With size 20, viewport 100 and index 10, Near gives 200, Center gives 200 - 40 = 160
            // and Far gives 200 - 80 = 120, so the header ends at the viewport edge. Each result
            // is clamped to 0..ScrollableSize.
            switch (alignment)
            {
                case Alignment.Center:
                    Offset = DataHelper.ValueToRange(index * size - (ViewportSize - size) / 2, 0, ScrollableSize);
                    break;
                case Alignment.Far:
                    Offset = DataHelper.ValueToRange(index * size - (ViewportSize - size), 0, ScrollableSize);
                    break;
                default:
                    Offset = DataHelper.ValueToRange(index * size, 0, ScrollableSize);
                    break;
            }
        }

        /// <summary>
        /// Gives the same fractional index as ViewportStartIndexWithOffset; availableSize is not
        /// needed for it.
        /// </summary>
        protected internal sealed override double GetCurrentPossition(double availableSize)
        {
            if (HeaderCount == 0)
                return 0;

            return HeaderCount * (Offset / ExtentSize);
        }

        #endregion
    }
}
