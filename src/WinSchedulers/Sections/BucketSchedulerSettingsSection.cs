/*
 * Builds the settings menu of a bucket scheduler. Each checkable item writes its toggled value
 * back to the scheduler or to one of its option objects, and each zoom item steps a scroller. The
 * base section calls CreateMenu on a click, then OnMenuResolved, and only then opens the menu, so
 * a host handler can still change the items.
 */
using System.Windows.Controls;
using FenraNix.WinSchedulers.ComponentModel;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// The settings menu of a <see cref="BucketScheduler"/>.
    /// </summary>
    internal class BucketSchedulerSettingsSection : GridViewSettingsSection
    {
        /// <summary>
        /// Kept as the scheduler type because the menu reads and writes scheduler settings that the
        /// base class's owner field does not expose.
        /// </summary>
        private readonly BucketScheduler m_owner;

        public BucketSchedulerSettingsSection(BucketScheduler owner) : base(owner)
        {
            m_owner = owner;
        }

        protected override ContextMenu CreateMenu()
        {
            // The option objects are fetched once, and each item's lambda writes into the instance
            // captured here.
            var viewOptions = m_owner.ViewOptions;
            var behaviorOptions = m_owner.BehaviorOptions;
            var menu = new ContextMenu();

            // One checkable item per boolean setting, checked with its current value.
            menu.Items.Add(CreateCheckItem("Vertical rows", m_owner.VerticalRow, x => m_owner.VerticalRow = x));
            menu.Items.Add(CreateCheckItem("Row summary", m_owner.IsRowSummaryVisible, x => m_owner.IsRowSummaryVisible = x));
            menu.Items.Add(CreateCheckItem("Column summary", m_owner.IsColumnSummaryVisible, x => m_owner.IsColumnSummaryVisible = x));
            menu.Items.Add(new Separator());
            menu.Items.Add(CreateCheckItem("Bucket headers", viewOptions.IsBucketHeaderVisible, x => viewOptions.IsBucketHeaderVisible = x));
            menu.Items.Add(CreateCheckItem("Fill buckets", viewOptions.IsBucketContentFilled, x => viewOptions.IsBucketContentFilled = x));
            menu.Items.Add(CreateCheckItem("Vertical bucket content", viewOptions.VerticalBucketContent, x => viewOptions.VerticalBucketContent = x));
            menu.Items.Add(CreateCheckItem("Move tasks", behaviorOptions.AllowMoveTask, x => behaviorOptions.AllowMoveTask = x));
            menu.Items.Add(CreateCheckItem("Auto refresh panel", behaviorOptions.AutoRefreshPanel, x => behaviorOptions.AutoRefreshPanel = x));
            menu.Items.Add(new Separator());
            // Each click is one zoom step, clamped by the scroller to 24–480 pixels: 60-pixel rows
            // zoom in to 75, and 24-pixel rows do not shrink further.
            menu.Items.Add(CreateItem("Zoom in rows", m_owner.RowScroller.ZoomIn));
            menu.Items.Add(CreateItem("Zoom out rows", m_owner.RowScroller.ZoomOut));
            menu.Items.Add(CreateItem("Zoom in columns", m_owner.ColumnScroller.ZoomIn));
            menu.Items.Add(CreateItem("Zoom out columns", m_owner.ColumnScroller.ZoomOut));

            return menu;
        }

        protected override void OnMenuResolved(ContextMenu menu)
        {
            // Without a handler nothing happens. The event args wrap this same menu instance, so a
            // handler's changes appear when the base class opens it.
            m_owner.GetSettingsMenuResolvedDelegate()?.Invoke(m_owner, new BucketSettingsMenuResolvedEventArgs(menu));
        }
    }
}
