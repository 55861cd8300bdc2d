using System.Windows.Media;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Corner section showing how many elements the last frame drew and how long it took.
    /// </summary>
    internal class GridViewCountSection : GridViewSection
    {
        protected internal override void OnRender(GridViewDrawingContext context)
        {
            if (GridView is IGridViewDiagnosticInfo info)
                context.DrawText($"{info.RenderElementCount} / {info.RenderTime} ms", context.GridStyle.FontColor, context.Bounds, AlignmentX.Center, AlignmentY.Center);
        }
    }
}
