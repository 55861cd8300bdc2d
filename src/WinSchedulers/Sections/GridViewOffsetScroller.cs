/*
 * Holds a scroller's position as a fraction from 0 to 1 of the scrollable range and derives the
 * pixel offset from it. Because the fraction is what is stored, a change in extent or viewport
 * moves the pixel offset proportionally. Every change goes through NormalizedOffset, which raises
 * OffsetChanged and then refreshes the view.
 */
using System;
using FenraNix.Utils;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    public abstract class GridViewOffsetScroller : GridViewScroller
    {
        #region Events

        public event EventHandler OffsetChanged;

        #endregion

        #region Constructor

        internal GridViewOffsetScroller()
        {
        }

        #endregion

        #region Properties

        private double _normalizedOffset;

        public double NormalizedOffset
        {
            get { return _normalizedOffset; }
            set
            {
                Guard.ArgumentInRange(value, nameof(value), 0, 1);

                // Equal values are ignored, so no event and no refresh happen.
                if (_normalizedOffset != value)
                {
                    _normalizedOffset = value;

                    OffsetChanged?.Invoke(this, EventArgs.Empty);

                    RefreshView();
                }
            }
        }

        public double Offset
        {
            // With extent 1000 and viewport 400 the scrollable size is 600, so fraction 0.5 reads
            // as 300; once the extent grows to 1600 it reads as 600.
            get { return NormalizedOffset * ScrollableSize; }
            set
            {
                var ss = ScrollableSize;
                Guard.ArgumentInRange(value, nameof(value), 0, ss);
                // With nothing to scroll, the fraction falls back to 0.
                NormalizedOffset = ss > 0 ? value / ss : 0;
            }
        }
        public double ScrollableSize
        {
            get
            {
                var size = ExtentSize - ViewportSize;
                return size > 0 ? size : 0;
            }
        }

        public abstract double ExtentSize { get; }

        #endregion

        #region Abstract implementation

        public sealed override void Scroll(double shift)
        {
            // Clamped first, so shifts past either end stop at the edge instead of failing the
            // range check in Offset.
            Offset = DataHelper.ValueToRange(Offset + shift, 0, ScrollableSize);
        }

        #endregion
    }
}
