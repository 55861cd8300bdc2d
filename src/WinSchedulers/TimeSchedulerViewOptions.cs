using FenraNix.Utils;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// How a <see cref="TimeScheduler"/> lays out its content; a change redraws the owner.
    /// </summary>
    public class TimeSchedulerViewOptions
    {
        #region Fields

        /// <summary>
        /// Also used by the time scroller while it has no scheduler, so both agree on the size.
        /// </summary>
        internal const int DefaultScalePartSize = 20;

        private readonly TimeScheduler m_owner;

        private int _scalePartSize = DefaultScalePartSize;
        private bool _ganttConnections;
        private bool _exactTaskDates;
        private bool _minimalTaskSize;
        private bool _useSingleGraphScale;

        #endregion

        #region Constructor

        internal TimeSchedulerViewOptions(TimeScheduler owner)
        {
            m_owner = owner;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Pixels of one scale step of the time axis.
        /// </summary>
        public int ScalePartSize
        {
            get => _scalePartSize;
            set
            {
                // The time scroller divides by it.
                Guard.ArgumentInRange(value, nameof(value), 1, int.MaxValue);
                if (_scalePartSize == value)
                    return;

                _scalePartSize = value;
                m_owner.RefreshView();
            }
        }

        /// <summary>
        /// Connections start at the middle of the task and bend just after it, as in a Gantt chart.
        /// </summary>
        public bool GanttConnections
        {
            get => _ganttConnections;
            set => SetValue(ref _ganttConnections, value);
        }

        /// <summary>
        /// Tasks are drawn at their exact times instead of whole scale steps on fine scales.
        /// </summary>
        public bool ExactTaskDates
        {
            get => _exactTaskDates;
            set => SetValue(ref _exactTaskDates, value);
        }

        /// <summary>
        /// Short tasks are drawn at least about one scale step long on scales under a day.
        /// </summary>
        public bool MinimalTaskSize
        {
            get => _minimalTaskSize;
            set => SetValue(ref _minimalTaskSize, value);
        }

        /// <summary>
        /// All visible graphs share one value scale.
        /// </summary>
        public bool UseSingleGraphScale
        {
            get => _useSingleGraphScale;
            set => SetValue(ref _useSingleGraphScale, value);
        }

        #endregion

        #region Methods

        private void SetValue(ref bool field, bool value)
        {
            if (field == value)
                return;

            field = value;
            m_owner.RefreshView();
        }

        #endregion
    }
}
