using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using FenraNix.WinSchedulers.Descriptors;

namespace FenraNix.WinSchedulers.Example
{
    /// <summary>
    /// Three machines and their jobs of today, kept in memory, for a <see cref="TimeScheduler"/>.
    /// </summary>
    public class TimeDataSource : ITimeSchedulerDataSource
    {
        // The machine names are the resource objects themselves.
        private const string Press = "Press", Lathe = "Lathe", Paint = "Paint shop";

        private readonly List<Job> m_jobs = new List<Job>
        {
            new Job("Frames", Press, 6, 3, Colors.SteelBlue),
            new Job("Brackets", Press, 10, 2.5, Colors.SteelBlue),
            new Job("Shafts", Lathe, 7, 4, Colors.SeaGreen),
            new Job("Bolts", Lathe, 12, 2, Colors.SeaGreen),
            new Job("Frames coat", Paint, 9.5, 3, Colors.IndianRed),
            new Job("Touch-up", Paint, 14, 1.5, Colors.IndianRed),
        };

        public TimeSchedulerTaskDescriptor TaskDescriptor { get; } = new TimeSchedulerTaskDescriptor(
            x => ((Job)x).Interval,
            x => ((Job)x).Machine,
            x => $"{((Job)x).Title}, {((Job)x).Interval.Start:t} - {((Job)x).Interval.End:t}",
            x => ((Job)x).Title,
            colorDelegate: x => ((Job)x).Color);
        public TimeSchedulerResourceDescriptor ResourceDescriptor { get; } = new TimeSchedulerResourceDescriptor(x => (string)x);

        /// <summary>
        /// From the first job's start to the last job's end, for scrolling the view to the jobs.
        /// </summary>
        public DateTimeInterval JobsInterval => new DateTimeInterval(m_jobs.Min(x => x.Interval.Start), m_jobs.Max(x => x.Interval.End));

        public IList<object> LoadResources() => new List<object> { Press, Lathe, Paint };

        /// <summary>
        /// Adds only what touches the view's resources and interval: the scheduler asks again
        /// on every scroll, so a large source would not hand over all its data each time.
        /// </summary>
        public void LoadContent(TimeSchedulerDataSourceView view)
        {
            var today = DateTime.Today;
            var machines = new HashSet<object>(view.Resources);

            foreach (var job in m_jobs)
                if (machines.Contains(job.Machine) && job.Interval.IntersectsWith(view.Interval))
                    view.AddTask(job);

            // The frames are painted after pressing; the line is drawn while both are loaded.
            view.AddConnection(m_jobs[0], m_jobs[4]);

            if (machines.Contains(Press))
                view.AddWorkTime(Press, new DateTimeInterval(today.AddHours(6), today.AddHours(14)));

            // The lathe's load in percent over the day, one step per hour.
            if (machines.Contains(Lathe))
            {
                var load = new TimeSchedulerGraph(TimeSchedulerGraphType.StepWithFill, Colors.Orange) { ScaleMinValue = 0, ScaleMaxValue = 100 };
                for (var hour = 0; hour <= 24; hour++)
                    load.Points.Add(new TimeSchedulerGraphPoint(today.AddHours(hour), hour >= 7 && hour < 14 ? 60 + 5 * (hour % 4) : 10));
                view.AddGraph(Lathe, load);
            }

            // The shift change, across all machines.
            view.AddMarker(null, today.AddHours(14));
        }

        /// <summary>
        /// Applies a drop: the job takes the machine and interval the scheduler reports.
        /// </summary>
        public void MoveTask(object task, object resource, DateTimeInterval interval)
        {
            var job = (Job)task;
            job.Machine = (string)resource;
            job.Interval = interval;
        }

        /// <summary>
        /// Nothing is cached between loads: LoadContent reads the list each time.
        /// </summary>
        public void Reset()
        {
        }

        private class Job
        {
            public Job(string title, string machine, double startHour, double hours, Color color) =>
                (Title, Machine, Interval, Color) = (title, machine, new DateTimeInterval(DateTime.Today.AddHours(startHour), TimeSpan.FromHours(hours)), color);

            public string Title { get; }
            public string Machine { get; set; }
            public DateTimeInterval Interval { get; set; }
            public Color Color { get; }
        }
    }
}
