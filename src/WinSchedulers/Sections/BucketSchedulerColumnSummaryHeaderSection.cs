namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// The column summaries of a <see cref="BucketScheduler"/>. In either layout the scroller along
    /// it is the column scroller, so the window's headers here are always columns.
    /// </summary>
    internal class BucketSchedulerColumnSummaryHeaderSection : BucketSchedulerHeaderSectionBase
    {
        protected internal override void OnRender(GridViewDrawingContext context)
        {
            var dataSource = DataSource;
            if (dataSource != null)
                RenderCells(context, dataSource.ColumnSummaryDescriptor.TextDelegate, x => false);
        }
    }
}
