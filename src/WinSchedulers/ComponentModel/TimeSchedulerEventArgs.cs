using System;
using System.Windows;
using System.Windows.Controls;

namespace FenraNix.WinSchedulers.ComponentModel
{
    /// <summary>
    /// An empty place of a <see cref="TimeScheduler"/> was clicked.
    /// </summary>
    public class TimeSchedulerEventArgs : EventArgs
    {
        public TimeSchedulerEventArgs(object resource, DateTime dateTime)
        {
            Resource = resource;
            DateTime = dateTime;
        }

        /// <summary>
        /// The resource object under the click.
        /// </summary>
        public object Resource { get; }
        /// <summary>
        /// The time under the click.
        /// </summary>
        public DateTime DateTime { get; }
    }

    /// <summary>
    /// A resource header of a <see cref="TimeScheduler"/> was clicked.
    /// </summary>
    public class TimeSchedulerResourceHeaderEventArgs : EventArgs
    {
        public TimeSchedulerResourceHeaderEventArgs(object resource)
        {
            Resource = resource;
        }

        /// <summary>
        /// The resource object of the header.
        /// </summary>
        public object Resource { get; }
    }

    /// <summary>
    /// A task of a <see cref="TimeScheduler"/> was selected or clicked.
    /// </summary>
    public class TimeSchedulerTaskEventArgs : EventArgs
    {
        public TimeSchedulerTaskEventArgs(object task)
        {
            Task = task;
        }

        /// <summary>
        /// The task object.
        /// </summary>
        public object Task { get; }
    }

    /// <summary>
    /// A task is being dragged or resized; the handler may adjust the interval or cancel the step.
    /// </summary>
    public class TimeSchedulerTaskMovingEventArgs : EventArgs
    {
        public TimeSchedulerTaskMovingEventArgs(object task, object resource, TimeSchedulerInterval interval, bool isResize)
        {
            Task = task;
            Resource = resource;
            Interval = interval;
            IsResize = isResize;
        }

        /// <summary>
        /// The dragged task object.
        /// </summary>
        public object Task { get; }
        /// <summary>
        /// The proposed resource object.
        /// </summary>
        public object Resource { get; }
        /// <summary>
        /// The proposed interval; a handler may replace it, for example to snap it.
        /// </summary>
        public TimeSchedulerInterval Interval { get; set; }
        /// <summary>
        /// True when the step resized the task, changing its duration.
        /// </summary>
        public bool IsResize { get; }
        /// <summary>
        /// Set to keep the resource and interval the task had before this step.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// A task was dropped; the handler is expected to change it in the data.
    /// </summary>
    public class TimeSchedulerTaskMovedEventArgs : EventArgs
    {
        public TimeSchedulerTaskMovedEventArgs(object task, object resource, TimeSchedulerInterval interval)
        {
            Task = task;
            Resource = resource;
            Interval = interval;
        }

        /// <summary>
        /// The moved task object.
        /// </summary>
        public object Task { get; }
        /// <summary>
        /// The resource object the task was dropped on.
        /// </summary>
        public object Resource { get; }
        /// <summary>
        /// The new interval of the task.
        /// </summary>
        public TimeSchedulerInterval Interval { get; }
        /// <summary>
        /// Set when the handler refreshes the view itself.
        /// </summary>
        public bool SkipRefresh { get; set; }
    }

    /// <summary>
    /// Lets a handler draw a task's background or title itself; setting Handled skips the
    /// default drawing of that part.
    /// </summary>
    public class TimeSchedulerCustomDrawObjectEventArgs : GridViewCustomDrawObjectEventArgs
    {
        public TimeSchedulerCustomDrawObjectEventArgs(GridViewDrawingContext context, object data, Rect bounds) : base(context, data, bounds) { }
    }

    /// <summary>
    /// The settings menu is built and about to open; a handler may change its items.
    /// </summary>
    public class TimeSettingsMenuResolvedEventArgs : GridViewSettingsMenuResolvedEventArgs
    {
        public TimeSettingsMenuResolvedEventArgs(ContextMenu menu) : base(menu) { }
    }
}
