using System.Collections.Generic;
using System.Windows.Input;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// A part of a grid (section or scroller) that belongs to at most one grid at a time.
    /// </summary>
    public abstract class GridViewElement
    {
        #region Fields

        private GridViewControl _gridView;

        /// <summary>
        /// Handlers are kept here because elements register them before they are attached, e.g.
        /// in their constructor.
        /// </summary>
        private readonly List<MouseButtonEventHandler> m_mouseDownHandlers = new List<MouseButtonEventHandler>();
        private readonly List<MouseButtonEventHandler> m_mouseUpHandlers = new List<MouseButtonEventHandler>();
        private readonly List<MouseEventHandler> m_mouseMoveHandlers = new List<MouseEventHandler>();

        #endregion

        #region Properties

        /// <summary>
        /// The grid this element is attached to, null when detached.
        /// </summary>
        public GridViewControl GridView
        {
            get { return _gridView; }
            internal set
            {
                if (_gridView == value)
                    return;

                var oldGridView = _gridView;
                _gridView = value;
                OnGridViewChanged(oldGridView);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Moves the registered mouse handlers from the old grid to the new one.
        /// </summary>
        protected virtual void OnGridViewChanged(GridViewControl oldGridView)
        {
            if (oldGridView != null)
            {
                m_mouseDownHandlers.ForEach(x => oldGridView.MouseDown -= x);
                m_mouseUpHandlers.ForEach(x => oldGridView.MouseUp -= x);
                m_mouseMoveHandlers.ForEach(x => oldGridView.MouseMove -= x);
            }

            if (_gridView != null)
            {
                m_mouseDownHandlers.ForEach(x => _gridView.MouseDown += x);
                m_mouseUpHandlers.ForEach(x => _gridView.MouseUp += x);
                m_mouseMoveHandlers.ForEach(x => _gridView.MouseMove += x);
            }
        }

        /// <summary>
        /// Asks the owning grid, if any, to redraw.
        /// </summary>
        protected void RefreshView()
        {
            GridView?.RefreshView();
        }

        protected void RegisterMouseDownEvent(MouseButtonEventHandler handler)
        {
            m_mouseDownHandlers.Add(handler);
            if (GridView != null)
                GridView.MouseDown += handler;
        }
        protected void RegisterMouseUpEvent(MouseButtonEventHandler handler)
        {
            m_mouseUpHandlers.Add(handler);
            if (GridView != null)
                GridView.MouseUp += handler;
        }
        protected void RegisterMouseMoveEvent(MouseEventHandler handler)
        {
            m_mouseMoveHandlers.Add(handler);
            if (GridView != null)
                GridView.MouseMove += handler;
        }

        #endregion
    }
}
