/*
 * Bundles a WPF DrawingContext with the grid window, drawing cache and style. It keeps a rectangle
 * in local coordinates (Bounds) and the same rectangle shifted by an offset (RealBounds). Clip
 * pushes a clip and translation so callers draw relative to a section's corner, and Dispose pops
 * both; Create makes a child context offset by this context's real position without pushing
 * anything. The text helpers build formatted text through the cache and place it by alignment.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers
{
    public class GridViewDrawingContext : IDisposable
    {
        #region Properties

        public GridViewWindow Window { get; }
        public DrawingContext Dc { get; }
        public Drawing.DrawingCache Cache { get; }
        public GridViewStyle GridStyle { get; }
        public Rect Bounds { get; }
        public Rect RealBounds { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Rect is a struct, so offsetting the parameter leaves Bounds unchanged; bounds (0, 0,
        /// 100, 20) with offset (30, 40) give RealBounds (30, 40, 100, 20).
        /// </summary>
        public GridViewDrawingContext(GridViewWindow window, DrawingContext dc, Drawing.DrawingCache cache, GridViewStyle gridStyle, Rect bounds, Point offset)
        {
            Guard.ArgumentNotNull(window, "window");
            Guard.ArgumentNotNull(dc, "dc");
            Guard.ArgumentNotNull(cache, "cache");
            Guard.ArgumentNotNull(gridStyle, "gridStyle");

            Window = window;
            Dc = dc;
            Cache = cache;
            GridStyle = gridStyle;
            Bounds = bounds;
            bounds.Offset(offset.X, offset.Y);
            RealBounds = bounds;
        }

        #endregion

        #region Text

        /// <summary>
        /// Text is cut to an estimated capacity of about 5 pixels per character and 14 per line
        /// inside a 2-pixel margin; a 104 by 32 rect gives (100 / 5) * (28 / 14) = 40 characters.
        /// Text is drawn only when the computed origin is non-negative, and any exception from
        /// drawing is swallowed.
        /// </summary>
        public void DrawText(string text, Color color, Rect rect, AlignmentX horizontalAlignment = AlignmentX.Left, AlignmentY verticalAlignment = AlignmentY.Top)
        {
            if (string.IsNullOrWhiteSpace(text) || rect.Width < 10 || rect.Height < 10)
                return;

            int max = (int)((rect.Width - 4) / 5 * ((rect.Height - 4) / 14));
            if (text.Length > max)
                text = text.Substring(0, max);

            var ft = Cache.GetFormattedText(text, color, Math.Min(3579139, (int)rect.Width - 4), Math.Min(3579139, (int)rect.Height - 4));

            var x = 0D;
            var y = 0d;

            if (horizontalAlignment == AlignmentX.Left)
                x = rect.Left;
            else if (horizontalAlignment == AlignmentX.Center)
                x = rect.Left + (rect.Width - ft.Width) / 2;
            else
                x = rect.Left + rect.Width - ft.Width;

            if (verticalAlignment == AlignmentY.Top)
                y = rect.Top;
            else if (verticalAlignment == AlignmentY.Center)
                y = rect.Top + (rect.Height - ft.Height) / 2;
            else
                y = rect.Top + rect.Height - ft.Height;

            if (x >= 0 && y >= 0)
            {
                try
                {
                    Dc.DrawText(ft, new Point(x, y));
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// The point is an anchor that the alignment shifts the text away from; this overload
        /// applies no size check or truncation.
        /// </summary>
        public void DrawText(string text, Color color, Point point, AlignmentX alignment, AlignmentY verticalAlignment)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;

            var ft = Cache.GetFormattedText(text, color);

            var x = point.X;
            if (alignment == AlignmentX.Center)
                x -= ft.Width / 2;
            else if (alignment == AlignmentX.Right)
                x -= ft.Width;

            var y = point.Y;
            if (verticalAlignment == AlignmentY.Center)
                y -= ft.Height / 2;
            else if (verticalAlignment == AlignmentY.Bottom)
                y -= ft.Height;

            Dc.DrawText(ft, new Point(x, y));
        }
        /// <summary>
        /// Centres like the rect-based DrawText, but without truncation, the size clamp or the
        /// non-negative origin check.
        /// </summary>
        public void DrawTextCenter(string text, Color color, Rect rect)
        {
            if (string.IsNullOrWhiteSpace(text) || rect.Width < 10 || rect.Height < 10)
                return;

            var ft = Cache.GetFormattedText(text, color, (int)rect.Width - 4, (int)rect.Height - 4);
            var x = rect.Left + (rect.Width - ft.Width) / 2;
            var y = rect.Top + (rect.Height - ft.Height) / 2;

            Dc.DrawText(ft, new Point(x, y));
        }

        #endregion

        #region Clip

        /// <summary>
        /// Nothing is pushed, so disposing the returned context does nothing.
        /// </summary>
        public GridViewDrawingContext Create(Rect newBounds)
            => new GridViewDrawingContext(Window, Dc, Cache, GridStyle, newBounds, RealBounds.TopLeft);

        /// <summary>
        /// Set only on contexts returned by Clip and cleared on the first Dispose, so repeated
        /// Dispose calls pop the drawing context only once.
        /// </summary>
        bool m_popOnDispose;

        /// <summary>
        /// The bounds are in this context's drawing coordinates. The result has Bounds of the same
        /// size at (0, 0) and RealBounds equal to the given rectangle, not added to this context's
        /// RealBounds. Clipped contexts must be disposed in reverse order of creation so the pops
        /// match.
        /// </summary>
        public GridViewDrawingContext Clip(Rect bounds)
        {
            Dc.PushClip(new RectangleGeometry(bounds));
            Dc.PushTransform(new TranslateTransform(bounds.X, bounds.Y));

            var offset = bounds.TopLeft;
            bounds.X = 0;
            bounds.Y = 0;
            return new GridViewDrawingContext(Window, Dc, Cache, GridStyle, bounds, offset) { m_popOnDispose = true };
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// The two pops remove the translation and then the clip, matching the reverse order in
        /// which Clip pushed them.
        /// </summary>
        public void Dispose()
        {
            if (m_popOnDispose)
            {
                Dc.Pop();
                Dc.Pop();
                m_popOnDispose = false;
            }
        }

        #endregion
    }
}
