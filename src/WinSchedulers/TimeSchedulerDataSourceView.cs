using System;
using System.Collections.Generic;
using FenraNix.Utils;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// What one frame of a <see cref="TimeScheduler"/> shows: the data source fills it with the
    /// tasks, connections, work times, graphs and markers of the visible resources and interval,
    /// and the scheduler lays them out.
    /// </summary>
    public class TimeSchedulerDataSourceView
    {
        #region Fields

        private readonly ITimeSchedulerDataSource m_dataSource;
        private readonly List<TimeWorkTime> m_workTimes = new List<TimeWorkTime>();
        private readonly List<TimeGraph> m_graphs = new List<TimeGraph>();
        private readonly List<TimeMarker> m_markers = new List<TimeMarker>();
        private readonly List<TimeIntervalMarker> m_intervalMarkers = new List<TimeIntervalMarker>();

        #endregion

        #region Constructor

        internal TimeSchedulerDataSourceView(ITimeSchedulerDataSource dataSource, IEnumerable<object> resources, TimeSchedulerInterval interval, IList<object> selectedTasks)
        {
            m_dataSource = dataSource;
            Resources = resources;
            Interval = interval;
            SelectedTasks = selectedTasks;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The visible resources, whose content should be loaded.
        /// </summary>
        public IEnumerable<object> Resources { get; }
        /// <summary>
        /// The visible time interval, whose content should be loaded.
        /// </summary>
        public TimeSchedulerInterval Interval { get; }
        /// <summary>
        /// The selected task objects.
        /// </summary>
        public IEnumerable<object> SelectedTasks { get; }

        internal Dictionary<object, TimeTask> Tasks { get; } = new Dictionary<object, TimeTask>();
        internal double NowPosition { get; set; }
        internal IList<TimeScaleLine> TimeScaleLines { get; } = new List<TimeScaleLine>();
        internal ICollection<TimeScaleSection> TimeScaleSections { get; } = new List<TimeScaleSection>();
        internal IList<TimeConnection> Connections { get; } = new List<TimeConnection>();
        internal IEnumerable<TimeWorkTime> WorkTimes => m_workTimes;
        internal IEnumerable<TimeGraph> Graphs => m_graphs;
        internal IEnumerable<TimeMarker> Markers => m_markers;
        internal IEnumerable<TimeIntervalMarker> IntervalMarkers => m_intervalMarkers;

        #endregion

        #region Methods

        /// <summary>
        /// Adds a task; its resource and interval come from the task descriptor. A task already
        /// added is kept, and a task without a resource is left out.
        /// </summary>
        public void AddTask(object task)
        {
            Guard.ArgumentNotNull(task, nameof(task));

            // The scheduler adds the selected and the dragged tasks again after the data source,
            // so a second add must not replace or duplicate the first.
            if (Tasks.ContainsKey(task))
                return;

            // The layout groups and looks up tasks by resource, which cannot be null.
            var descriptor = m_dataSource.TaskDescriptor;
            var resource = descriptor.ResourceDelegate(task);
            if (resource == null)
                return;

            Tasks.Add(task, new TimeTask(task, resource, descriptor.IntervalDelegate(task)));
        }

        /// <summary>
        /// Adds a connection line from one task to another; it is drawn only when both tasks are
        /// added.
        /// </summary>
        public void AddConnection(object startTask, object endTask)
        {
            Guard.ArgumentNotNull(startTask, nameof(startTask));
            Guard.ArgumentNotNull(endTask, nameof(endTask));

            Connections.Add(new TimeConnection(startTask, endTask));
        }

        /// <summary>
        /// Marks an interval of a resource as working time.
        /// </summary>
        public void AddWorkTime(object resource, TimeSchedulerInterval interval)
        {
            Guard.ArgumentNotNull(resource, nameof(resource));

            m_workTimes.Add(new TimeWorkTime(resource, interval));
        }

        /// <summary>
        /// Adds a graph drawn over the lane of a resource.
        /// </summary>
        public void AddGraph(object resource, TimeSchedulerGraph graph)
        {
            Guard.ArgumentNotNull(resource, nameof(resource));
            Guard.ArgumentNotNull(graph, nameof(graph));

            m_graphs.Add(new TimeGraph(resource, graph));
        }

        /// <summary>
        /// Adds a marker line at a time, across one resource or, with a null resource, all.
        /// </summary>
        public void AddMarker(object resource, DateTime dateTime)
        {
            m_markers.Add(new TimeMarker(resource, dateTime));
        }

        /// <summary>
        /// Highlights an interval across all resources.
        /// </summary>
        public void AddIntervalMarker(TimeSchedulerInterval interval)
        {
            m_intervalMarkers.Add(new TimeIntervalMarker(interval));
        }

        #endregion
    }
}
