using System;
using System.Windows;
using System.Windows.Controls;

namespace FenraNix.WinSchedulers.Example
{
    /// <summary>
    /// One window with a <see cref="TimeScheduler"/> above a <see cref="BucketScheduler"/>, each
    /// fed by an in-memory data source that takes the tasks the user drags.
    /// </summary>
    public class MainWindow : Window
    {
        private readonly TimeDataSource m_timeData = new TimeDataSource();
        private readonly BucketDataSource m_bucketData = new BucketDataSource();
        private readonly TimeScheduler m_timeScheduler = new TimeScheduler();
        private readonly BucketScheduler m_bucketScheduler = new BucketScheduler();

        public MainWindow()
        {
            Title = "FenraNix.WinSchedulers example";
            Width = 1000;
            Height = 700;

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(m_bucketScheduler, 1);
            grid.Children.Add(m_timeScheduler);
            grid.Children.Add(m_bucketScheduler);
            Content = grid;

            m_timeScheduler.DataSource = m_timeData;
            m_timeScheduler.VisibleDateTimeInterval = new DateTimeInterval(DateTime.Today.AddDays(-7), DateTime.Today.AddDays(8));
            m_timeScheduler.TaskMoved += OnTimeTaskMoved;

            m_bucketScheduler.DataSource = m_bucketData;
            m_bucketScheduler.IsRowSummaryVisible = true;
            m_bucketScheduler.IsColumnSummaryVisible = true;
            m_bucketScheduler.TaskMoved += OnBucketTaskMoved;

            // The time scale is fitted to the viewport, which has a size only after the first
            // layout; Loaded comes after it.
            m_timeScheduler.Loaded += (sender, e) => m_timeScheduler.ScrollTo(m_timeData.JobsInterval.Start, m_timeData.JobsInterval.End);
        }

        // The scheduler only reports the drop: the data changes here, and Refresh reloads it.
        private void OnTimeTaskMoved(object sender, ComponentModel.TimeSchedulerTaskMovedEventArgs e)
        {
            m_timeData.MoveTask(e.Task, e.Resource, e.Interval);
            e.SkipRefresh = true;
            m_timeScheduler.Refresh();
        }

        private void OnBucketTaskMoved(object sender, ComponentModel.BucketSchedulerTaskMovedEventArgs e)
        {
            m_bucketData.MoveTask(e.Task, e.Bucket);
            e.SkipRefresh = true;
            m_bucketScheduler.Refresh();
        }

        [STAThread]
        public static void Main()
        {
            new Application().Run(new MainWindow());
        }
    }
}
