using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using FenraNix.WinSchedulers.ComponentModel;
using FenraNix.WinSchedulers.Descriptors;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Draws the owner's current view: interval markers, work times, scale lines, resource
    /// separators, tasks, connections, graphs, markers and the now line, in that order.
    /// </summary>
    internal class TimeSchedulerContentSection : GridViewSection
    {
        protected internal override bool IsPrintable => true;

        /// <summary>
        /// Lines and bands are worked out as if the time line were vertical (X across the
        /// resources, Y along the time) and mapped by the orientation transform. Tasks, work times
        /// and connections come already mapped from the scheduler's layout.
        /// </summary>
        protected internal override void OnRender(GridViewDrawingContext context)
        {
            var scheduler = GridView as TimeScheduler;
            var view = scheduler?.View;
            if (view == null)
                return;

            var vertical = scheduler.VerticalTimeLine;
            var transform = vertical ? OrientationTransform.None : OrientationTransform.SwitchAxises;
            var area = transform.Transform(context.Bounds);
            var style = context.GridStyle;
            var cache = context.Cache;
            var dc = context.Dc;

            // Interval markers
            var intervalMarkerBrush = cache.GetSolidBrush(style.CellFocusedBackgroundColor);
            foreach (var marker in view.IntervalMarkers.Where(x => x.Visible))
                FillVisiblePart(dc, intervalMarkerBrush, context.Bounds, transform.ToRect(area.Left, marker.StartIntervalPosition, area.Width, marker.EndIntervalPosition - marker.StartIntervalPosition));

            // Work times of resources that are not visible keep empty bounds.
            var workTimeBrush = cache.GetSolidBrush(style.WorkTimeBackgroundColor);
            foreach (var workTime in view.WorkTimes)
                FillVisiblePart(dc, workTimeBrush, context.Bounds, workTime.Bounds);

            // Scale lines
            var scaleLinePen = cache.GetSimplePen(style.GridBorderColor);
            foreach (var line in view.TimeScaleLines)
                DrawTimeLine(dc, transform, scaleLinePen, area, area.Left, area.Right, line.Position);

            // Resource separators, at the far edge of each resource
            var resourceHeaders = context.Window.GetHeaders(vertical ? Orientation.Vertical : Orientation.Horizontal).ToList();
            var separatorPen = cache.GetSimplePen(style.HeaderBorderColor);
            foreach (var header in resourceHeaders)
                dc.DrawLine(separatorPen, transform.ToPoint(header.Shift + header.Size, area.Top), transform.ToPoint(header.Shift + header.Size, area.Bottom));

            // Tasks need the descriptor; a view has tasks only with a data source anyway.
            var descriptor = scheduler.DataSource?.TaskDescriptor;
            if (descriptor != null)
                DrawTasks(context, scheduler, view, descriptor);

            // Connections, over the tasks they join
            var connectionPen = cache.GetSimplePen(style.FontColor);
            var connectionBrush = cache.GetSolidBrush(style.FontColor);
            foreach (var connection in view.Connections)
                DrawConnection(dc, connectionPen, connectionBrush, connection.Points);

            // Graphs, in the lane of their resource
            var headersByResource = resourceHeaders.ToDictionary(x => x.Data);
            foreach (var graph in view.Graphs.Where(x => x.Visible))
            {
                if (headersByResource.TryGetValue(graph.Resource, out var header))
                    DrawGraph(context, transform, vertical, graph, header.Shift + 2, header.Size - 4);
            }

            // Markers; one without a resource crosses all resources.
            var markerPen = cache.GetSimplePen(style.MarkerColor);
            foreach (var marker in view.Markers.Where(x => x.Visible))
            {
                var start = marker.Resource == null ? area.Left : marker.StartShift;
                var end = marker.Resource == null ? area.Right : marker.EndShift;
                DrawTimeLine(dc, transform, markerPen, area, start, end, marker.DateTimePosition);
            }

            // Now line
            DrawTimeLine(dc, transform, cache.GetSimplePen(style.NowLineColor), area, area.Left, area.Right, view.NowPosition);
        }

        /// <summary>
        /// Long bands are cut to the section first: WPF renders in single precision, which would
        /// blur the edges of far-off coordinates.
        /// </summary>
        private static void FillVisiblePart(DrawingContext dc, Brush brush, Rect bounds, Rect rect)
        {
            rect.Intersect(bounds);
            if (!rect.IsEmpty)
                dc.DrawRectangle(brush, null, rect);
        }

        /// <summary>
        /// A line across the resource axis at a time position; positions off the area are skipped.
        /// </summary>
        private static void DrawTimeLine(DrawingContext dc, IOrientationTransform transform, Pen pen, Rect area, double start, double end, double position)
        {
            if (position >= area.Top && position <= area.Bottom)
                dc.DrawLine(pen, transform.ToPoint(start, position), transform.ToPoint(end, position));
        }

        private static void DrawTasks(GridViewDrawingContext context, TimeScheduler scheduler, TimeSchedulerDataSourceView view, TimeSchedulerTaskDescriptor descriptor)
        {
            var style = context.GridStyle;
            var customDrawBackground = scheduler.GetCustomDrawTaskBackgroundDelegate();
            var customDraw = scheduler.GetCustomDrawTaskDelegate();
            var borderPen = context.Cache.GetSimplePen(style.HeaderBorderColor);
            var selectedPen = new Pen(context.Cache.GetSolidBrush(style.FontColor), 2);
            selectedPen.Freeze();

            foreach (var task in view.Tasks.Values.Where(x => x.Visible))
            {
                // Each handler may draw its part itself; the default of that part is then skipped.
                if (!RaiseCustomDraw(customDrawBackground, scheduler, context, task))
                {
                    var color = descriptor.ColorDelegate != null ? descriptor.ColorDelegate(task.Data) : style.TaskBackgroundColor;
                    context.Dc.DrawRectangle(context.Cache.GetSolidBrush(color), borderPen, task.Bounds);
                }

                if (!RaiseCustomDraw(customDraw, scheduler, context, task))
                {
                    var textBounds = task.Bounds;
                    textBounds.Inflate(-2, -2);
                    context.DrawText(descriptor.TextDelegate(task.Data), style.FontColor, textBounds);
                }

                // Selected tasks get a thick dark frame over whatever was drawn.
                if (task.Selected)
                    context.Dc.DrawRectangle(null, selectedPen, task.Bounds);
            }
        }

        private static bool RaiseCustomDraw(EventHandler<TimeSchedulerCustomDrawObjectEventArgs> handler, TimeScheduler scheduler, GridViewDrawingContext context, TimeTask task)
        {
            if (handler == null)
                return false;

            var args = new TimeSchedulerCustomDrawObjectEventArgs(context, task.Data, task.Bounds);
            handler(scheduler, args);
            return args.Handled;
        }

        /// <summary>
        /// The polyline through the points, with an arrow head where it enters the end task.
        /// </summary>
        private static void DrawConnection(DrawingContext dc, Pen pen, Brush brush, Point[] points)
        {
            for (var i = 1; i < points.Length; i++)
                dc.DrawLine(pen, points[i - 1], points[i]);

            var end = points[points.Length - 1];
            var direction = end - points[points.Length - 2];
            if (direction.Length == 0)
                return;

            direction.Normalize();
            var back = end - direction * 5;
            var side = new Vector(-direction.Y, direction.X) * 3;

            var arrow = new StreamGeometry();
            using (var g = arrow.Open())
            {
                g.BeginFigure(end, true, true);
                g.LineTo(back + side, false, false);
                g.LineTo(back - side, false, false);
            }
            arrow.Freeze();
            dc.DrawGeometry(brush, null, arrow);
        }

        /// <summary>
        /// Draws the graph's visible points across the lane: ScaleMinValue at the lane's left
        /// side, ScaleMaxValue at its right. On a horizontal time line the lane is turned so that
        /// larger values are higher up. A step keeps each value until the next point's time; the
        /// filled step is closed along the ScaleMinValue side.
        /// </summary>
        private static void DrawGraph(GridViewDrawingContext context, IOrientationTransform transform, bool vertical, TimeGraph graph, double laneStart, double laneSize)
        {
            var points = graph.Graph.Points;
            var step = graph.Graph.GraphType != TimeSchedulerGraphType.Line;
            var fill = graph.Graph.GraphType == TimeSchedulerGraphType.StepWithFill;
            var baseLine = vertical ? laneStart : laneStart + laneSize;
            var direction = vertical ? 1 : -1;
            var range = graph.ScaleMaxValue - graph.ScaleMinValue;

            var geometry = new StreamGeometry();
            using (var g = geometry.Open())
            {
                var lastX = 0d;
                var lastY = 0d;
                for (var i = graph.StartPointIndex; i < graph.EndPointIndex; i++)
                {
                    var x = baseLine + direction * (points[i].Value - graph.ScaleMinValue) / range * laneSize;
                    var y = points[i].DateTimePosition;

                    if (i == graph.StartPointIndex)
                    {
                        g.BeginFigure(transform.ToPoint(fill ? baseLine : x, y), fill, fill);
                        if (fill)
                            g.LineTo(transform.ToPoint(x, y), true, false);
                    }
                    else
                    {
                        if (step)
                            g.LineTo(transform.ToPoint(lastX, y), true, false);
                        g.LineTo(transform.ToPoint(x, y), true, false);
                    }

                    lastX = x;
                    lastY = y;
                }

                if (fill)
                    g.LineTo(transform.ToPoint(baseLine, lastY), true, false);
            }
            geometry.Freeze();

            var color = graph.Graph.Color;
            var brush = fill ? context.Cache.GetSolidBrush(Color.FromArgb(64, color.R, color.G, color.B)) : null;
            context.Dc.DrawGeometry(brush, context.Cache.GetSimplePen(color), geometry);
        }
    }
}
