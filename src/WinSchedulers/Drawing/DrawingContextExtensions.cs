using System.Windows;
using System.Windows.Media;

namespace FenraNix.WinSchedulers.Drawing
{
    internal static class DrawingContextExtensions
    {
        /// <summary>
        /// Draws the text aligned inside the bounds and returns the rectangle it takes, so callers
        /// can stack rows of text and use them as hit areas.
        /// </summary>
        public static Rect DrawText(this DrawingContext dc, DrawingCache cache, string text, Color color, Rect bounds, AlignmentX horizontalAlignment, AlignmentY verticalAlignment)
        {
            var ft = cache.GetFormattedText(text, color);

            var x = horizontalAlignment == AlignmentX.Left ? bounds.Left
                : horizontalAlignment == AlignmentX.Center ? bounds.Left + (bounds.Width - ft.Width) / 2
                : bounds.Right - ft.Width;
            var y = verticalAlignment == AlignmentY.Top ? bounds.Top
                : verticalAlignment == AlignmentY.Center ? bounds.Top + (bounds.Height - ft.Height) / 2
                : bounds.Bottom - ft.Height;

            dc.DrawText(ft, new Point(x, y));
            return new Rect(x, y, ft.Width, ft.Height);
        }
    }
}
