namespace FenraNix.WinSchedulers.TimeSchedulers.Print
{
    /// <summary>
    /// Options of <see cref="TimeScheduler.ExportToPng"/>.
    /// </summary>
    public class TimeSchedulerExportOptions
    {
        /// <summary>
        /// Converts the image to shades of gray.
        /// </summary>
        public bool GrayScale { get; set; }
        /// <summary>
        /// Draws the headers on white instead of their background colour.
        /// </summary>
        public bool MinimalColor { get; set; }
    }
}
