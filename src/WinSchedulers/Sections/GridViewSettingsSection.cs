using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// The top-left corner of a scheduler: a click opens a menu of the scheduler's settings, which
    /// the scheduler's SettingsMenuResolved handlers may change first.
    /// </summary>
    internal abstract class GridViewSettingsSection : Control
    {
        #region Fields

        private readonly GridViewControl m_owner;

        /// <summary>
        /// Set by a left press here, so only a press and release on this control open the menu
        /// (a drag that ends here must reach the grid).
        /// </summary>
        private bool m_isMouseDown;

        #endregion

        #region Constructor

        protected GridViewSettingsSection(GridViewControl owner)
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

        /// <summary>
        /// The scheduler's settings, each with its current value.
        /// </summary>
        protected abstract ContextMenu CreateMenu();

        /// <summary>
        /// Raises the scheduler's SettingsMenuResolved with the menu.
        /// </summary>
        protected abstract void OnMenuResolved(ContextMenu menu);

        protected static MenuItem CreateCheckItem(string header, bool value, Action<bool> setValue)
        {
            var item = new MenuItem { Header = header, IsCheckable = true, IsChecked = value };
            // A checkable item has already toggled IsChecked when Click is raised.
            item.Click += (s, e) => setValue(item.IsChecked);
            return item;
        }

        protected static MenuItem CreateItem(string header, Action action)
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

            // Handled, so the grid does not take the press as a click that clears its selection.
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
            OnMenuResolved(menu);

            menu.PlacementTarget = this;
            menu.Placement = PlacementMode.Bottom;
            menu.IsOpen = true;
            e.Handled = true;
        }

        #endregion
    }
}
