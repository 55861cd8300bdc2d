using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using FenraNix.Utils;
using FenraNix.WinSchedulers.ComponentModel;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// The top-left corner of a <see cref="TimeScheduler"/>: a click opens a menu of the
    /// scheduler's settings.
    /// </summary>
    internal class TimeSchedulerSettingsSection : Control
    {
        #region Fields

        private readonly TimeScheduler m_owner;

        /// <summary>
        /// Set by a left press here, so only a press and release on this control open the menu
        /// (a drag that ends here must reach the grid).
        /// </summary>
        private bool m_isMouseDown;

        #endregion

        #region Constructor

        public TimeSchedulerSettingsSection(TimeScheduler owner)
        {
            Guard.ArgumentNotNull(owner, nameof(owner));

            m_owner = owner;
            Cursor = Cursors.Hand;

            RefreshColors();
        }

        #endregion

        #region Colors

        /// <summary>
        /// Takes the background and glyph colours from the owner's view style.
        /// </summary>
        public void RefreshColors()
        {
            Background = new SolidColorBrush(m_owner.ViewStyle.HeaderBackgroundColor);
            Foreground = new SolidColorBrush(m_owner.ViewStyle.FontColor);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var bounds = new Rect(RenderSize);
            drawingContext.DrawRectangle(Background, null, bounds);

            // A three-line menu glyph in the middle tells that a click opens a menu.
            var pen = new Pen(Foreground, 2);
            var center = new Point(bounds.Width / 2, bounds.Height / 2);
            for (var i = -1; i <= 1; i++)
                drawingContext.DrawLine(pen, new Point(center.X - 7, center.Y + i * 5), new Point(center.X + 7, center.Y + i * 5));
        }

        #endregion

        #region Menu

        private ContextMenu CreateMenu()
        {
            var viewOptions = m_owner.ViewOptions;
            var behaviorOptions = m_owner.BehaviorOptions;
            var menu = new ContextMenu();

            // One checkable item per boolean setting, checked with its current value.
            menu.Items.Add(CreateCheckItem("Vertical time line", m_owner.VerticalTimeLine, x => m_owner.VerticalTimeLine = x));
            menu.Items.Add(new Separator());
            menu.Items.Add(CreateCheckItem("Gantt connections", viewOptions.GanttConnections, x => viewOptions.GanttConnections = x));
            menu.Items.Add(CreateCheckItem("Exact task dates", viewOptions.ExactTaskDates, x => viewOptions.ExactTaskDates = x));
            menu.Items.Add(CreateCheckItem("Minimal task size", viewOptions.MinimalTaskSize, x => viewOptions.MinimalTaskSize = x));
            menu.Items.Add(CreateCheckItem("Single graph scale", viewOptions.UseSingleGraphScale, x => viewOptions.UseSingleGraphScale = x));
            menu.Items.Add(CreateCheckItem("Move tasks", behaviorOptions.AllowMoveTask, x => behaviorOptions.AllowMoveTask = x));
            menu.Items.Add(CreateCheckItem("Auto refresh panel", behaviorOptions.AutoRefreshPanel, x => behaviorOptions.AutoRefreshPanel = x));
            menu.Items.Add(new Separator());
            menu.Items.Add(CreateItem("Zoom in", m_owner.TimeScroller.ZoomIn));
            menu.Items.Add(CreateItem("Zoom out", m_owner.TimeScroller.ZoomOut));

            return menu;
        }

        private static MenuItem CreateCheckItem(string header, bool value, Action<bool> setValue)
        {
            var item = new MenuItem { Header = header, IsCheckable = true, IsChecked = value };
            // A checkable item has already toggled IsChecked when Click is raised.
            item.Click += (s, e) => setValue(item.IsChecked);
            return item;
        }

        private static MenuItem CreateItem(string header, Action action)
        {
            var item = new MenuItem { Header = header };
            item.Click += (s, e) => action();
            return item;
        }

        #endregion

        #region Mouse

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Handled, so the grid does not take the press as its own.
            m_isMouseDown = true;
            e.Handled = true;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            m_isMouseDown = false;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (!m_isMouseDown)
                return;

            m_isMouseDown = false;

            var menu = CreateMenu();
            // The host may change the items before the menu opens.
            m_owner.GetSettingsMenuResolvedDelegate()?.Invoke(m_owner, new TimeSettingsMenuResolvedEventArgs(menu));

            menu.PlacementTarget = this;
            menu.Placement = PlacementMode.Bottom;
            menu.IsOpen = true;
            e.Handled = true;
        }

        #endregion
    }
}
