/*
 * Defines the contract a grid scroller implements (header count, headers, sizes and scrolling) and
 * turns the current position into a laid-out list of headers. Arrange starts from the fractional
 * index that GetCurrentPossition reports and fills the available space forward. When it runs out
 * of headers it fills backward, so the last header ends at the viewport edge. Each resulting
 * header gets its index, a pixel position and its size.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using FenraNix.Utils;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    public abstract class GridViewScroller : GridViewElement
    {
        #region Abstract

        public abstract long HeaderCount { get; }

        public abstract object GetHeader(long index);
        public abstract double GetHeaderSize(long index);
        public abstract void Scroll(double shift);
        public abstract void ScrollTo(long index, Alignment alignment);

        protected internal abstract double GetCurrentPossition(double availableSize);

        #endregion

        #region Properties

        /// <summary>
        /// Horizontal scrollers use the content width and the vertical scroller uses the height;
        /// the value is 0 until the scroller is attached to a grid.
        /// </summary>
        public double ViewportSize
        {
            get
            {
                var gv = GridView;
                if (gv == null)
                    return 0;

                var bounds = gv.ContentSection.Bounds;

                if (gv.VerticalScroller != this)
                    return bounds.Width;

                return bounds.Height;
            }
        }

        #endregion

        #region Arrange

        internal GridViewHeader[] Arrange(double availableSize)
        {
            // Calculate included headers
            var headerCount = HeaderCount;
            if (headerCount <= 0)
                return new GridViewHeader[0];

            var startPos = DataHelper.ValueToRange(GetCurrentPossition(availableSize), 0, headerCount);
            var rowIndex = 0L;
            var shift = 0.0;

            // Past the end, the last header is taken with a full-size shift, so it starts scrolled
            // away and the back fill below pulls earlier headers in.
            if (startPos >= headerCount)
            {
                rowIndex = headerCount - 1;
                shift = 1;
            }
            else if (startPos > 0)
            {
                rowIndex = (long)startPos;
                shift = startPos - (long)startPos;
            }

            var headerSize = new List<double>();
            var size = GetHeaderSize(rowIndex);

            headerSize.Add(size);

            // The fraction into the first header becomes a truncated negative pixel shift: 0.4 of
            // size 20 gives -8, so that header starts 8 px before the edge.
            shift = (long)(shift * -size);
            availableSize -= size + shift;

            // Forward
            for (var rowIndexForward = headerSize.Count + rowIndex; availableSize > 0 && rowIndexForward < headerCount; rowIndexForward++)
            {
                size = GetHeaderSize(rowIndexForward);

                headerSize.Add(size);
                availableSize -= size;
            }

            // Back
            if (availableSize > 0)
            {
                // The forward fill ran out of headers, so the partial shift is dropped and the
                // first header is no longer cut off. With viewport 100, ten headers of 20 and
                // start 9.5, 90 px remain, then 80, and headers 5 to 8 are inserted before header
                // 9 to fill that space.
                availableSize += shift;
                shift = 0;
            }

            if (availableSize > 0)
            {
                while (availableSize > 0 && rowIndex - 1 >= 0)
                {
                    size = GetHeaderSize(--rowIndex);
                    headerSize.Insert(0, size);
                    availableSize -= size;
                }

                // Overshoot from the back fill becomes a negative shift that hides the top of the
                // first header, so the last header still ends at the edge.
                if (availableSize < 0)
                    shift = availableSize;
            }

            // Header
            var orientation = GridView.VerticalScroller == this ? Orientation.Horizontal : Orientation.Vertical;
            var headers = new GridViewHeader[headerSize.Count];

            for (var i = 0; i < headers.Length; i++)
            {
                // Positions accumulate from the shift in whole pixels, because sizes are truncated
                // to int.
                headers[i] = new GridViewHeader(GetHeader(rowIndex + i), rowIndex + i, orientation, (int)shift, (int)headerSize[i]);
                shift += (int)headerSize[i];
            }

            return headers;
        }

        #endregion
    }
}
