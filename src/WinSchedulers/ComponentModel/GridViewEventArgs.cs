using System;
using System.Windows;
using System.Windows.Controls;

namespace FenraNix.WinSchedulers.ComponentModel
{
    /// <summary>
    /// Lets a handler draw an object itself; setting Handled skips the default drawing.
    /// </summary>
    public abstract class GridViewCustomDrawObjectEventArgs : EventArgs
    {
        protected GridViewCustomDrawObjectEventArgs(GridViewDrawingContext context, object data, Rect bounds)
        {
            Context = context;
            Data = data;
            Bounds = bounds;
        }

        /// <summary>
        /// The drawing context of the content section.
        /// </summary>
        public GridViewDrawingContext Context { get; }
        /// <summary>
        /// The object being drawn.
        /// </summary>
        public object Data { get; }
        /// <summary>
        /// Where the object is drawn, in the context's coordinates.
        /// </summary>
        public Rect Bounds { get; }
        /// <summary>
        /// Set when the handler has drawn the object.
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// The settings menu is built and about to open; a handler may change its items.
    /// </summary>
    public abstract class GridViewSettingsMenuResolvedEventArgs : EventArgs
    {
        protected GridViewSettingsMenuResolvedEventArgs(ContextMenu menu)
        {
            Menu = menu;
        }

        /// <summary>
        /// The menu that will open.
        /// </summary>
        public ContextMenu Menu { get; }
    }
}
