using System;
using System.Windows.Media;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Drawing shared by the header and summary bands of a <see cref="BucketScheduler"/>: one cell
    /// per row or column of the window along the band. The bands derive from this, never from one
    /// another, since the scheduler tells them apart by type.
    /// </summary>
    internal abstract class BucketSchedulerHeaderSectionBase : GridViewHeaderSection
    {
        protected internal override bool IsPrintable => true;

        /// <summary>
        /// The owner's data source; null while detached or without one.
        /// </summary>
        protected IBucketSchedulerDataSource DataSource => (GridView as BucketScheduler)?.DataSource;

        /// <summary>
        /// A header band: the row or column descriptor's text, selected headers highlighted.
        /// </summary>
        protected void RenderHeaders(GridViewDrawingContext context)
        {
            var scheduler = GridView as BucketScheduler;
            var dataSource = scheduler?.DataSource;
            if (dataSource == null)
                return;

            // The band shows rows when the scroller that feeds its axis is the row scroller, so a
            // band keeps its place on screen and swaps its content when the orientation changes.
            var rows = (Orientation == Orientation.Horizontal ? scheduler.HorizontalScroller : scheduler.VerticalScroller) == scheduler.RowScroller;
            var descriptor = rows ? dataSource.RowDescriptor : dataSource.ColumnDescriptor;

            // A click fills the list named after the band's place (the side band is the row header
            // band) whatever it shows, while a host selects by content. In the vertical layout
            // both are the same list; in the horizontal one either marks the header.
            var selectedByContent = rows ? scheduler.SelectedRowHeaders : scheduler.SelectedColumnHeaders;
            var selectedByPlace = Orientation == Orientation.Vertical ? scheduler.SelectedRowHeaders : scheduler.SelectedColumnHeaders;

            RenderCells(context, descriptor.TextDelegate, x => selectedByContent.Contains(x) || selectedByPlace.Contains(x));
        }

        /// <summary>
        /// Draws a cell with the text for each header of the window along this band.
        /// </summary>
        protected void RenderCells(GridViewDrawingContext context, Func<object, string> textDelegate, Func<object, bool> isSelected)
        {
            var style = context.GridStyle;
            var borderPen = context.Cache.GetSimplePen(style.HeaderBorderColor);

            foreach (var header in context.Window.GetHeaders(this))
            {
                var bounds = header.GetBounds(this);
                var background = isSelected(header.Data) ? style.CellFocusedBackgroundColor : style.HeaderBackgroundColor;

                context.Dc.DrawRectangle(context.Cache.GetSolidBrush(background), borderPen, bounds);
                context.DrawText(textDelegate(header.Data), style.FontColor, bounds, AlignmentX.Center, AlignmentY.Center);
            }
        }
    }
}
