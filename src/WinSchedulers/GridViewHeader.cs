using System.Windows;
using FenraNix.WinSchedulers.Drawing;
using FenraNix.WinSchedulers.Sections;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// One laid-out header of a scroller: its data and its pixel start and size along the scroll
    /// axis, relative to the start of the content section.
    /// </summary>
    public class GridViewHeader
    {
        #region Properties

        public object Data { get; }
        public int Shift { get; }
        public int Size { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// The scroller also passes the header's index and orientation; nothing reads them back,
        /// since a section's own orientation decides how its headers lie.
        /// </summary>
        internal GridViewHeader(object data, long index, Orientation orientation, int shift, int size)
        {
            Data = data;
            Shift = shift;
            Size = size;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The header's rectangle in the section's own coordinates: a horizontal strip lays its
        /// headers side by side, a vertical one stacks them.
        /// </summary>
        public Rect GetBounds(GridViewHeaderSection section)
        {
            var bounds = section.Bounds;
            return section.Orientation == Orientation.Horizontal
                ? new Rect(Shift, 0, Size, bounds.Height)
                : new Rect(0, Shift, bounds.Width, Size);
        }

        #endregion
    }
}
