/*
 * Exposes an auto-refresh interval, a panel flag, the last refresh time and a Refresh call.
 */
using System;
using System.Windows;

namespace FenraNix.WinSchedulers
{
    internal interface IGridViewAutoRefresh
    {
        TimeSpan AutoRefresh { get; set; }
        bool AutoRefreshPanel { get; set; }

        DateTime LastRefresh { get; }

        void Refresh();
    }
}
