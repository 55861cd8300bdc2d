using FenraNix.WinSchedulers.Drawing;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// A strip of headers, summaries or a scroll bar along one side of the content.
    /// </summary>
    public class GridViewHeaderSection : GridViewSection
    {
        /// <summary>
        /// Thickness of the strip: height of a horizontal strip, width of a vertical one.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Set by the grid from the list or slot the section is placed in.
        /// </summary>
        public Orientation Orientation { get; internal set; }
    }
}
