namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// The row summaries of a <see cref="BucketScheduler"/>. In either layout the scroller along
    /// it is the row scroller, so the window's headers here are always rows.
    /// </summary>
    internal class BucketSchedulerRowSummaryHeaderSection : BucketSchedulerHeaderSectionBase
    {
        protected internal override void OnRender(GridViewDrawingContext context)
        {
            var dataSource = DataSource;
            if (dataSource != null)
                RenderCells(context, dataSource.RowSummaryDescriptor.TextDelegate, x => false);
        }
    }
}
