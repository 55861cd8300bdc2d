/*
 * Builds the settings context menu of the owning TimeScheduler: checkable items for the time line
 * orientation and for the view and behaviour options, then zoom commands on its time scroller.
 * After the menu is resolved, the menu is passed in event args to the owner's
 * settings-menu-resolved handler, if one is set.
 */
using System.Windows.Controls;
using FenraNix.WinSchedulers.ComponentModel;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// The settings menu of a <see cref="TimeScheduler"/>.
    /// </summary>
    internal class TimeSchedulerSettingsSection : GridViewSettingsSection
    {
        private readonly TimeScheduler m_owner;

        public TimeSchedulerSettingsSection(TimeScheduler owner) : base(owner)
        {
            m_owner = owner;
        }

        protected override ContextMenu CreateMenu()
        {
            // The option objects are captured once, so every item's initial check state and its
            // setter use the same instances.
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
            // The method group binds to the time scroller held now, so the item keeps zooming that
            // instance if the owner later exposes another.
            menu.Items.Add(CreateItem("Zoom in", m_owner.TimeScroller.ZoomIn));
            menu.Items.Add(CreateItem("Zoom out", m_owner.TimeScroller.ZoomOut));

            return menu;
        }

        protected override void OnMenuResolved(ContextMenu menu)
        {
            // Without a handler the null-conditional call skips raising, so resolving the menu
            // needs no listener.
            m_owner.GetSettingsMenuResolvedDelegate()?.Invoke(m_owner, new TimeSettingsMenuResolvedEventArgs(menu));
        }
    }
}
