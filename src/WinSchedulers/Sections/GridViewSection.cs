/*
 * Base for a rectangular region of a grid view that can be shown, hidden, arranged and painted.
 * The grid sets Bounds, and mouse positions are converted into the section's own coordinates by
 * subtracting the Bounds origin.
 */
using FenraNix.Utils;
using System.Windows;
using System.Windows.Input;

namespace FenraNix.WinSchedulers.Sections
{
    public class GridViewSection : GridViewElement
    {
        #region  Fields

        public Rect Bounds { get; internal set; }
        /// <summary>
        /// Same size as Bounds but placed at the origin, for drawing in local coordinates.
        /// </summary>
        public Rect ContentBounds => new Rect(0, 0, Bounds.Width, Bounds.Height);

        private bool _visible = true;

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    // Showing or hiding changes the layout, so the grid, when attached, is asked
                    // to arrange again.
                    GridView?.InvalidateArrange();
                }
            }
        }

        #endregion

        protected internal virtual bool IsPrintable => false;

        protected internal virtual void Arrange() { }
        protected internal virtual void OnRender(GridViewDrawingContext context) { }
        
        protected Point GetMousePossition(MouseEventArgs e)
        {
            var pt = e.GetPosition(GridView);
            var bounds = Bounds;
            pt.Offset(-bounds.X, -bounds.Y);
            return pt;
        }
    }
}
