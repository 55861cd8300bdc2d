using System;
using System.Collections.Generic;
using System.Windows;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// One bucket (a row and column cell) of a frame, in content-local coordinates.
    /// </summary>
    internal class Bucket
    {
        public Bucket(object data, object row, object column)
        {
            Data = data;
            Row = row;
            Column = column;
        }

        public object Data { get; }
        public object Row { get; }
        public object Column { get; }
        // Empty until laid out, so a bucket never placed is hit by no point.
        public Rect Bounds { get; private set; } = Rect.Empty;
        public Rect ContentBounds { get; private set; } = Rect.Empty;
        /// <summary>
        /// The header strip cut off the bounds; zero thick when headers are hidden.
        /// </summary>
        public Rect HeaderBounds { get; private set; } = Rect.Empty;
        public bool Visible { get; set; }
        public IList<BucketTask> Tasks { get; } = new List<BucketTask>();

        /// <summary>
        /// Cuts a strip of headerSize off the aligned side; the rest is left for the tasks.
        /// </summary>
        public void SetBounds(Rect bounds, int headerSize, BucketSchedulerBucketHeaderAlignment headerAlignment)
        {
            var header = bounds;
            var content = bounds;

            // The strip is never thicker than the bucket, since a Rect refuses a negative size.
            switch (headerAlignment)
            {
                case BucketSchedulerBucketHeaderAlignment.Left:
                    header.Width = Math.Min(headerSize, bounds.Width);
                    content.X += header.Width;
                    content.Width -= header.Width;
                    break;
                case BucketSchedulerBucketHeaderAlignment.Right:
                    header.Width = Math.Min(headerSize, bounds.Width);
                    header.X = bounds.Right - header.Width;
                    content.Width -= header.Width;
                    break;
                case BucketSchedulerBucketHeaderAlignment.Top:
                    header.Height = Math.Min(headerSize, bounds.Height);
                    content.Y += header.Height;
                    content.Height -= header.Height;
                    break;
                default:
                    header.Height = Math.Min(headerSize, bounds.Height);
                    header.Y = bounds.Bottom - header.Height;
                    content.Height -= header.Height;
                    break;
            }

            Bounds = bounds;
            HeaderBounds = header;
            ContentBounds = content;
        }
    }

    /// <summary>
    /// One task of a frame, in content-local coordinates.
    /// </summary>
    internal class BucketTask
    {
        public BucketTask(object data, object bucket)
        {
            Data = data;
            Bucket = bucket;
        }

        public object Data { get; }
        /// <summary>
        /// The bucket object the task is drawn in; the dragged task's is its drop target.
        /// </summary>
        public object Bucket { get; set; }
        // Empty until laid out, so a task outside the loaded range is hit by no point.
        public Rect Bounds { get; set; } = Rect.Empty;
        public bool Visible { get; set; }
        public bool Selected { get; set; }
        /// <summary>
        /// Shares a group with a selected task.
        /// </summary>
        public bool UseWithConnection { get; set; }
    }

    /// <summary>
    /// A separator line at the far edge of a row or column.
    /// </summary>
    internal class BucketResourceSeparator
    {
        public BucketResourceSeparator(object resource)
        {
            Resource = resource;
        }

        /// <summary>
        /// The row or column object.
        /// </summary>
        public object Resource { get; }
        public bool Visible { get; set; }
        public bool IsRow { get; set; }
        /// <summary>
        /// Content-local pixel position along the row (or column) axis.
        /// </summary>
        public int ResourcePosition { get; set; }
    }
}
