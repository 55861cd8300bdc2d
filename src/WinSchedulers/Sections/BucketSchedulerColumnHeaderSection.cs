namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// The column header band of a <see cref="BucketScheduler"/>; it shows rows or columns,
    /// whichever the scroller along it holds.
    /// </summary>
    internal class BucketSchedulerColumnHeaderSection : BucketSchedulerHeaderSectionBase
    {
        protected internal override void OnRender(GridViewDrawingContext context)
        {
            RenderHeaders(context);
        }
    }
}
