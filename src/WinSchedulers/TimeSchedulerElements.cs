using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// One task of a frame. Positions are pixels along the time axis and Bounds is content-local.
    /// </summary>
    internal class TimeTask
    {
        public TimeTask(object data, object resource, TimeSchedulerInterval interval)
        {
            Data = data;
            Resource = resource;
            Interval = interval;
        }

        public object Data { get; }
        public object Resource { get; set; }
        public TimeSchedulerInterval Interval { get; set; }
        public bool Selected { get; set; }
        public bool Visible { get; set; }
        // Empty until laid out, so a task never placed is hit by no point.
        public Rect Bounds { get; set; } = Rect.Empty;
        public double StartPosition { get; set; }
        public double EndPosition { get; set; }
        /// <summary>
        /// The task's lane as fractions (0 to 1) of the resource's width.
        /// </summary>
        public double StartShift { get; set; }
        public double EndShift { get; set; }
        public int OutputConnectionCount { get; set; }
        public int InputConnectionCount { get; set; }

        /// <summary>
        /// Strict comparisons: a task ending where the range starts (or the reverse) only touches
        /// it and does not intersect.
        /// </summary>
        public bool IntersectsWith(double start, double end)
        {
            return StartPosition < end && EndPosition > start;
        }
        public bool IntersectsWith(TimeTask task)
        {
            return IntersectsWith(task.StartPosition, task.EndPosition);
        }
    }

    /// <summary>
    /// A connection from one task to another; Points is the content-local polyline.
    /// </summary>
    internal class TimeConnection
    {
        public TimeConnection(object startTaskData, object endTaskData)
        {
            StartTaskData = startTaskData;
            EndTaskData = endTaskData;
        }

        public object StartTaskData { get; }
        public object EndTaskData { get; }
        public TimeTask StartTask { get; set; }
        public TimeTask EndTask { get; set; }
        public int OutputConnectionIndex { get; set; }
        public int InputConnectionIndex { get; set; }
        public Point[] Points { get; set; }
    }

    /// <summary>
    /// Working time of a resource.
    /// </summary>
    internal class TimeWorkTime
    {
        public TimeWorkTime(object resource, TimeSchedulerInterval interval)
        {
            Resource = resource;
            Interval = interval;
        }

        public object Resource { get; }
        public TimeSchedulerInterval Interval { get; }
        // Stays empty while the resource is not visible.
        public Rect Bounds { get; set; } = Rect.Empty;
    }

    /// <summary>
    /// The layout of one graph in a frame: the points from StartPointIndex up to, but not
    /// including, EndPointIndex are drawn between ScaleMinValue and ScaleMaxValue.
    /// </summary>
    internal class TimeGraph
    {
        public TimeGraph(object resource, TimeSchedulerGraph graph)
        {
            Resource = resource;
            Graph = graph;
        }

        public object Resource { get; }
        public TimeSchedulerGraph Graph { get; }
        public bool Visible { get; set; }
        public double VisibleMinValue { get; set; }
        public double VisibleMaxValue { get; set; }
        public double ScaleMinValue { get; set; }
        public double ScaleMaxValue { get; set; }
        public int StartPointIndex { get; set; }
        public int EndPointIndex { get; set; }
    }

    /// <summary>
    /// A line at one time; across one resource (StartShift to EndShift) or, without one, all.
    /// </summary>
    internal class TimeMarker
    {
        public TimeMarker(object resource, DateTime dateTime)
        {
            Resource = resource;
            DateTime = dateTime;
        }

        public object Resource { get; }
        public DateTime DateTime { get; }
        public bool Visible { get; set; }
        public int StartShift { get; set; }
        public int EndShift { get; set; }
        public double DateTimePosition { get; set; }
    }

    /// <summary>
    /// A highlighted interval across all resources.
    /// </summary>
    internal class TimeIntervalMarker
    {
        public TimeIntervalMarker(TimeSchedulerInterval interval)
        {
            Interval = interval;
        }

        public TimeSchedulerInterval Interval { get; }
        public bool Visible { get; set; }
        public double StartIntervalPosition { get; set; }
        public double EndIntervalPosition { get; set; }
    }

    /// <summary>
    /// A tick of the time scale with its label.
    /// </summary>
    internal class TimeScaleLine
    {
        public DateTime DateTime { get; set; }
        public double Position { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// A band of the time scale (a day, month or year) with its caption.
    /// </summary>
    internal class TimeScaleSection
    {
        public DateTime DateTime { get; set; }
        public double StartPosition { get; set; }
        public double EndPosition { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Values over time drawn in the lane of a resource.
    /// </summary>
    public class TimeSchedulerGraph
    {
        public TimeSchedulerGraph(TimeSchedulerGraphType graphType, Color color)
        {
            GraphType = graphType;
            Color = color;
        }

        /// <summary>
        /// The points in time order.
        /// </summary>
        public IList<TimeSchedulerGraphPoint> Points { get; } = new List<TimeSchedulerGraphPoint>();
        /// <summary>
        /// Value at the lane's start; null takes the smallest visible value.
        /// </summary>
        public double? ScaleMinValue { get; set; }
        /// <summary>
        /// Value at the lane's end, used with ScaleMinValue.
        /// </summary>
        public double? ScaleMaxValue { get; set; }
        public TimeSchedulerGraphType GraphType { get; }
        public Color Color { get; }
    }

    /// <summary>
    /// A value of a graph at a time.
    /// </summary>
    public class TimeSchedulerGraphPoint
    {
        public TimeSchedulerGraphPoint(DateTime dateTime, double value)
        {
            DateTime = dateTime;
            Value = value;
        }

        public DateTime DateTime { get; }
        public double Value { get; }
        /// <summary>
        /// Pixel position of DateTime in the last frame.
        /// </summary>
        public double DateTimePosition { get; internal set; }
    }
}
