/*
 * Enumerates three placements along one axis: near, centered and far.
 */
namespace FenraNix.WinSchedulers.Drawing
{
    public enum Alignment
    {
        Near,
        Center,
        Far
    }
}
