/*
 * Exposes two read-only rendering figures: element count and render time.
 */
using System.Windows;

namespace FenraNix.WinSchedulers
{
    internal interface IGridViewDiagnosticInfo
    {
        int RenderElementCount { get; }
        int RenderTime { get; }
    }
}
