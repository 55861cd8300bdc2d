using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenraNix.WinSchedulers.Drawing;
using FenraNix.WinSchedulers.Sections;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// The headers laid out by one arrange pass: columns across the content width, rows down its
    /// height.
    /// </summary>
    public class GridViewWindow
    {
        #region Properties

        public ReadOnlyCollection<GridViewHeader> Columns { get; }
        public ReadOnlyCollection<GridViewHeader> Rows { get; }

        #endregion

        #region Constructor

        public GridViewWindow(ReadOnlyCollection<GridViewHeader> columns, ReadOnlyCollection<GridViewHeader> rows)
        {
            Columns = columns;
            Rows = rows;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Columns are vertical strips (GridViewScroller.Arrange gives them Vertical), rows
        /// horizontal ones.
        /// </summary>
        public IEnumerable<GridViewHeader> GetHeaders(Orientation orientation)
            => orientation == Orientation.Vertical ? Columns : Rows;

        /// <summary>
        /// A horizontal strip (above or below the content) shows the columns, a vertical one the
        /// rows.
        /// </summary>
        public IEnumerable<GridViewHeader> GetHeaders(GridViewHeaderSection section)
            => section.Orientation == Orientation.Horizontal ? Columns : Rows;

        #endregion
    }
}
