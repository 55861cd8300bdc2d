using System.Windows;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Hosts a WPF element in a section: the element is a child of the grid while the section is
    /// attached, and is placed on the section's bounds at every arrange.
    /// </summary>
    internal class GridViewControlSection : GridViewSection
    {
        private readonly UIElement m_control;

        public GridViewControlSection(UIElement control)
        {
            Guard.ArgumentNotNull(control, nameof(control));

            m_control = control;
        }

        protected override void OnGridViewChanged(GridViewControl oldGridView)
        {
            base.OnGridViewChanged(oldGridView);

            oldGridView?.RemoveChildControl(m_control);
            GridView?.AddChildControl(m_control);
        }

        /// <summary>
        /// A Panel does not arrange its children by itself, so the section does it.
        /// </summary>
        protected internal override void Arrange()
        {
            m_control.Visibility = Visible ? Visibility.Visible : Visibility.Collapsed;
            m_control.Measure(Bounds.Size);
            m_control.Arrange(Bounds);
        }
    }
}
