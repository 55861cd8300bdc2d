/*
 * Draws the resource header strip. It first fills the section with the header background. Then, if
 * the owning scheduler has a data source with a resource descriptor, it outlines each header the
 * window returns for this section and centres that descriptor's text for the header's data.
 */
using System.Windows.Media;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// The resource headers: one per visible resource, with the text of the resource descriptor.
    /// </summary>
    internal class TimeSchedulerHeaderSection : GridViewHeaderSection
    {
        protected internal override bool IsPrintable => true;

        protected internal override void OnRender(GridViewDrawingContext context)
        {
            var style = context.GridStyle;
            context.Dc.DrawRectangle(context.Cache.GetSolidBrush(style.HeaderBackgroundColor), null, context.Bounds);

            // The background is already painted, so without a scheduler, data source or descriptor
            // the strip stays empty.
            var descriptor = (GridView as TimeScheduler)?.DataSource?.ResourceDescriptor;
            if (descriptor == null)
                return;

            var pen = context.Cache.GetSimplePen(style.HeaderBorderColor);
            foreach (var header in context.Window.GetHeaders(this))
            {
                var bounds = header.GetBounds(this);
                context.Dc.DrawRectangle(null, pen, bounds);
                context.DrawText(descriptor.TextDelegate(header.Data), style.FontColor, bounds, AlignmentX.Center, AlignmentY.Center);
            }
        }
    }
}
