using System;
using System.Windows.Threading;

namespace FenraNix.Utils;

/// <summary>
/// Helpers that run work on a WPF dispatcher.
/// </summary>
internal static class SynchronizationUtils
{
    /// <summary>
    /// Runs the dispatcher's pending work down to background priority, so a repaint queued by the
    /// caller happens before it continues.
    /// </summary>
    public static void DoEvents(Dispatcher dispatcher)
    {
        var frame = new DispatcherFrame();
        dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
        Dispatcher.PushFrame(frame);
    }

    /// <summary>
    /// Runs the action once on the dispatcher after the delay.
    /// </summary>
    public static void Post(Dispatcher dispatcher, int delayMilliseconds, Action action)
    {
        var timer = new DispatcherTimer(DispatcherPriority.Normal, dispatcher) { Interval = TimeSpan.FromMilliseconds(delayMilliseconds) };
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            action();
        };
        timer.Start();
    }
}
