using System;
using System.Linq;
using System.Windows.Media;
using FenraNix.WinSchedulers.ComponentModel;
using FenraNix.WinSchedulers.Descriptors;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Draws the buckets, tasks and resource separators of the owner's current view, all laid out
    /// in content-local coordinates by the scheduler.
    /// </summary>
    internal class BucketSchedulerContentSection : GridViewSection
    {
        protected internal override bool IsPrintable => true;

        protected internal override void OnRender(GridViewDrawingContext context)
        {
            var scheduler = GridView as BucketScheduler;
            var dataSource = scheduler?.DataSource;
            if (scheduler?.View == null || dataSource == null)
                return;

            // Tasks are drawn over their buckets, separators over both.
            DrawBuckets(context, scheduler, dataSource.BucketDescriptor.TextDelegate);
            DrawTasks(context, scheduler, dataSource.TaskDescriptor);
            DrawResourceSeparators(context, scheduler);
        }

        private static void DrawBuckets(GridViewDrawingContext context, BucketScheduler scheduler, Func<object, string> textDelegate)
        {
            var style = context.GridStyle;
            var borderPen = context.Cache.GetSimplePen(style.GridBorderColor);
            var headerBrush = context.Cache.GetSolidBrush(style.HeaderBackgroundColor);
            var selectedBrush = context.Cache.GetSolidBrush(style.CellFocusedBackgroundColor);
            var headerVisible = scheduler.ViewOptions.IsBucketHeaderVisible;

            foreach (var bucket in scheduler.View.Buckets.Values.Where(x => x.Visible))
            {
                // The selected bucket is filled; the others keep the section background.
                var selected = scheduler.SelectedBuckets.Contains(bucket.Data);
                context.Dc.DrawRectangle(selected ? selectedBrush : null, borderPen, bucket.Bounds);

                if (headerVisible)
                {
                    context.Dc.DrawRectangle(headerBrush, borderPen, bucket.HeaderBounds);
                    if (textDelegate != null)
                        context.DrawText(textDelegate(bucket.Data), style.FontColor, bucket.HeaderBounds, AlignmentX.Left, AlignmentY.Center);
                }
            }
        }

        private static void DrawTasks(GridViewDrawingContext context, BucketScheduler scheduler, BucketSchedulerTaskDescriptor descriptor)
        {
            var style = context.GridStyle;
            var customDrawBackground = scheduler.GetCustomDrawTaskBackgroundDelegate();
            var selectedPen = new Pen(context.Cache.GetSolidBrush(style.FontColor), 2);
            var connectedPen = context.Cache.GetSimplePen(style.FontColor);
            var borderPen = context.Cache.GetSimplePen(style.HeaderBorderColor);

            foreach (var task in scheduler.View.Tasks.Values.Where(x => x.Visible))
            {
                // A handler may paint the background itself; the default fill is then skipped,
                // but the frame and the title are still drawn over it.
                var args = new BucketSchedulerCustomDrawObjectEventArgs(context, task.Data, task.Bounds);
                customDrawBackground?.Invoke(scheduler, args);
                if (!args.Handled)
                {
                    var color = descriptor.ColorDelegate != null ? descriptor.ColorDelegate(task.Data) : style.TaskBackgroundColor;
                    context.Dc.DrawRectangle(context.Cache.GetSolidBrush(color), null, task.Bounds);
                }

                // Selected tasks get a thick dark frame, tasks grouped with them a thin dark one.
                var pen = task.Selected ? selectedPen : task.UseWithConnection ? connectedPen : borderPen;
                context.Dc.DrawRectangle(null, pen, task.Bounds);
                context.DrawText(descriptor.TextDelegate(task.Data), style.FontColor, task.Bounds, AlignmentX.Center, AlignmentY.Center);
            }
        }

        private static void DrawResourceSeparators(GridViewDrawingContext context, BucketScheduler scheduler)
        {
            // Positions are in row and column terms (X along the columns, Y along the rows), as
            // in the scheduler's layout; the transform maps them onto the horizontal layout.
            var transform = scheduler.VerticalRow ? OrientationTransform.None : OrientationTransform.SwitchAxises;
            var area = transform.Transform(context.Bounds);
            var pen = context.Cache.GetSimplePen(context.GridStyle.FontColor);

            foreach (var separator in scheduler.View.ResourceSeparators.Where(x => x.Visible))
            {
                var position = separator.ResourcePosition;
                // A row separator runs across all columns, a column separator across all rows.
                if (separator.IsRow)
                    context.Dc.DrawLine(pen, transform.ToPoint(area.Left, position), transform.ToPoint(area.Right, position));
                else
                    context.Dc.DrawLine(pen, transform.ToPoint(position, area.Top), transform.ToPoint(position, area.Bottom));
            }
        }
    }
}
