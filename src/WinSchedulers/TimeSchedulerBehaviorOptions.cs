using System;
using FenraNix.WinSchedulers.Sections;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// How a <see cref="TimeScheduler"/> reacts to the user; a change redraws the owner.
    /// </summary>
    public class TimeSchedulerBehaviorOptions
    {
        #region Fields

        private readonly TimeScheduler m_owner;

        private bool _allowMoveTask = true;
        private TimeSpan _autoRefresh;
        private bool _autoRefreshPanel;

        #endregion

        #region Constructor

        internal TimeSchedulerBehaviorOptions(TimeScheduler owner)
        {
            m_owner = owner;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whether a task can be dragged to another time or resource, or resized.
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
                // Replacing the corner section refreshes the owner by itself.
                m_owner.TopRightSection = value
                    ? new GridViewControlSection(new GridViewRefreshSection(m_owner))
                    : new GridViewSection();
            }
        }

        #endregion
    }
}
