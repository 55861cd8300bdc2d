using System;
using System.Windows;
using System.Windows.Controls;

namespace FenraNix.WinSchedulers.ComponentModel
{
    /// <summary>
    /// A row or column header of a <see cref="BucketScheduler"/> was clicked.
    /// </summary>
    public class BucketSchedulerColumnRowHeaderEventArgs : EventArgs
    {
        internal BucketSchedulerColumnRowHeaderEventArgs(object header)
        {
            Header = header;
        }

        /// <summary>
        /// The row or column object of the header.
        /// </summary>
        public object Header { get; }
    }

    /// <summary>
    /// A task of a <see cref="BucketScheduler"/> was selected or clicked.
    /// </summary>
    public class BucketSchedulerTaskEventArgs : EventArgs
    {
        internal BucketSchedulerTaskEventArgs(object task)
        {
            Task = task;
        }

        /// <summary>
        /// The task object.
        /// </summary>
        public object Task { get; }
    }

    /// <summary>
    /// A task is being dragged onto another bucket; the handler may redirect or cancel the move.
    /// </summary>
    public class BucketSchedulerTaskMovingEventArgs : EventArgs
    {
        internal BucketSchedulerTaskMovingEventArgs(object task, object bucket)
        {
            Task = task;
            Bucket = bucket;
        }

        /// <summary>
        /// The dragged task object.
        /// </summary>
        public object Task { get; }
        /// <summary>
        /// The target bucket object; a handler may replace it.
        /// </summary>
        public object Bucket { get; set; }
        /// <summary>
        /// Set to keep the task in the bucket it was in before this move.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// A task was dropped; the handler is expected to move it in the data.
    /// </summary>
    public class BucketSchedulerTaskMovedEventArgs : EventArgs
    {
        internal BucketSchedulerTaskMovedEventArgs(object task, object bucket)
        {
            Task = task;
            Bucket = bucket;
        }

        /// <summary>
        /// The moved task object.
        /// </summary>
        public object Task { get; }
        /// <summary>
        /// The bucket object the task was dropped on.
        /// </summary>
        public object Bucket { get; }
        /// <summary>
        /// Set when the handler refreshes the view itself.
        /// </summary>
        public bool SkipRefresh { get; set; }
    }

    /// <summary>
    /// A bucket of a <see cref="BucketScheduler"/> was selected.
    /// </summary>
    public class BucketSchedulerBucketEventArgs : EventArgs
    {
        internal BucketSchedulerBucketEventArgs(object bucket)
        {
            Bucket = bucket;
        }

        /// <summary>
        /// The bucket object.
        /// </summary>
        public object Bucket { get; }
    }

    /// <summary>
    /// Lets a handler draw a task's background itself; setting Handled skips the default fill.
    /// </summary>
    public class BucketSchedulerCustomDrawObjectEventArgs : GridViewCustomDrawObjectEventArgs
    {
        internal BucketSchedulerCustomDrawObjectEventArgs(GridViewDrawingContext context, object data, Rect bounds) : base(context, data, bounds) { }
    }

    /// <summary>
    /// The settings menu is built and about to open; a handler may change its items.
    /// </summary>
    public class BucketSettingsMenuResolvedEventArgs : GridViewSettingsMenuResolvedEventArgs
    {
        internal BucketSettingsMenuResolvedEventArgs(ContextMenu menu) : base(menu) { }
    }
}
