using System;
using FenraNix.WinSchedulers.Sections;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// How a scheduler reacts to the user; a change redraws the owner.
    /// </summary>
    public abstract class GridViewBehaviorOptions
    {
        #region Fields

        private readonly GridViewControl m_owner;

        private bool _allowMoveTask = true;
        private TimeSpan _autoRefresh;
        private bool _autoRefreshPanel;
        private GridViewRefreshSection m_refreshPanel;

        #endregion

        #region Constructor

        private protected GridViewBehaviorOptions(GridViewControl owner)
        {
            m_owner = owner;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whether tasks can be dragged (and, in a time line, resized).
        /// </summary>
        public bool AllowMoveTask
        {
            get => _allowMoveTask;
            set
            {
                if (_allowMoveTask == value)
                    return;

                _allowMoveTask = value;
                m_owner.RefreshView();
            }
        }

        /// <summary>
        /// Interval of the automatic refresh run by the refresh panel; zero means none.
        /// </summary>
        public TimeSpan AutoRefresh
        {
            get => _autoRefresh;
            set
            {
                if (_autoRefresh == value)
                    return;

                _autoRefresh = value;
                // A shown panel restarts its timer as its Loaded handler starts it; TimerEnabled
                // refuses a zero interval, so the timer stays off then.
                if (m_refreshPanel != null)
                {
                    m_refreshPanel.TimerEnabled = false;
                    m_refreshPanel.TimerEnabled = true;
                }
                m_owner.RefreshView();
            }
        }

        /// <summary>
        /// Whether the auto-refresh panel is shown in the top-right corner.
        /// </summary>
        public bool AutoRefreshPanel
        {
            get => _autoRefreshPanel;
            set
            {
                if (_autoRefreshPanel == value)
                    return;

                _autoRefreshPanel = value;
                // Replacing the corner section refreshes the owner by itself. Both schedulers
                // refresh themselves through IGridViewAutoRefresh.
                m_refreshPanel = value ? new GridViewRefreshSection((IGridViewAutoRefresh)m_owner) : null;
                m_owner.TopRightSection = value
                    ? new GridViewControlSection(m_refreshPanel)
                    : new GridViewSection();
            }
        }

        #endregion
    }
}
