/*
 * Enumerates two layout directions, vertical and horizontal, as distinct values.
 */
namespace FenraNix.WinSchedulers.Drawing
{
    public enum Orientation
    {
        Vertical,
        Horizontal
    }
}
