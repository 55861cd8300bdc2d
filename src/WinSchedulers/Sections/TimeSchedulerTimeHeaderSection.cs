using System;
using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// The time scale beside the content: a band per day, month or year with its caption, and a
    /// tick with its label per scale line.
    /// </summary>
    internal class TimeSchedulerTimeHeaderSection : GridViewHeaderSection
    {
        protected internal override bool IsPrintable => true;

        /// <summary>
        /// Worked out as if the time line were vertical (X across the strip, Y along the time) and
        /// mapped by the orientation transform. The strip lines up with the content along the
        /// time axis, so the view's positions need no shift.
        /// </summary>
        protected internal override void OnRender(GridViewDrawingContext context)
        {
            var style = context.GridStyle;
            var cache = context.Cache;
            var dc = context.Dc;
            dc.DrawRectangle(cache.GetSolidBrush(style.HeaderBackgroundColor), null, context.Bounds);

            var scheduler = GridView as TimeScheduler;
            var view = scheduler?.View;
            if (view == null)
                return;

            var transform = scheduler.VerticalTimeLine ? OrientationTransform.None : OrientationTransform.SwitchAxises;
            var area = transform.Transform(context.Bounds);
            var pen = cache.GetSimplePen(style.HeaderBorderColor);

            // The bands take the first part of the strip and the ticks the rest; upright, band
            // captions have two lines (date and day name) and need the wider part.
            var split = view.TimeScaleSections.Count == 0 ? 0 : Math.Round(area.Width * (scheduler.VerticalTimeLine ? 0.6 : 0.5));
            if (split > 0)
                dc.DrawLine(pen, transform.ToPoint(split, area.Top), transform.ToPoint(split, area.Bottom));

            foreach (var section in view.TimeScaleSections)
            {
                dc.DrawLine(pen, transform.ToPoint(area.Left, section.StartPosition), transform.ToPoint(area.Right, section.StartPosition));

                // The caption keeps to the visible part of its band, so it stays in view while the
                // band's start is scrolled away.
                var start = Math.Max(section.StartPosition, area.Top);
                var end = Math.Min(section.EndPosition, area.Bottom);
                if (end - start > 2)
                    context.DrawText(section.Title, style.FontColor, transform.ToRect(area.Left + 2, start + 2, Math.Max(0, split - 2), end - start - 2));
            }

            // A label runs up to the next tick, the last one up to the end of the strip. (A Rect
            // refuses a negative size, hence the Max for very thin strips.)
            var lines = view.TimeScaleLines;
            for (var i = 0; i < lines.Count; i++)
            {
                var position = lines[i].Position;
                var next = i + 1 < lines.Count ? lines[i + 1].Position : area.Bottom;

                dc.DrawLine(pen, transform.ToPoint(split, position), transform.ToPoint(area.Right, position));
                if (next - position > 2)
                    context.DrawText(lines[i].Title, style.FontColor, transform.ToRect(split + 2, position + 2, Math.Max(0, area.Width - split - 2), next - position - 2));
            }
        }
    }
}
