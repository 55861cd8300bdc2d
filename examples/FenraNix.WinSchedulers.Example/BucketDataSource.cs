using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using FenraNix.WinSchedulers.Descriptors;

namespace FenraNix.WinSchedulers.Example
{
    /// <summary>
    /// Three teams by the next four days, kept in memory, for a <see cref="BucketScheduler"/>: a
    /// bucket is a team's day with a capacity in hours, and each order consumes some of them.
    /// </summary>
    public class BucketDataSource : IBucketSchedulerDataSource
    {
        private readonly List<object> m_teams = new List<object> { "Team A", "Team B", "Team C" };
        private readonly List<object> m_days = new List<object>();
        private readonly List<Slot> m_slots = new List<Slot>();
        private readonly List<Order> m_orders = new List<Order>();

        public BucketDataSource()
        {
            for (var day = 0; day < 4; day++)
                m_days.Add(DateTime.Today.AddDays(day));

            // One bucket at each crossing; team C works shorter days.
            foreach (var team in m_teams)
                foreach (var day in m_days)
                    m_slots.Add(new Slot(team, day, Equals(team, "Team C") ? 6 : 8));

            // Slots run team by team: 0 to 3 are team A's days, 4 to 7 team B's, 8 to 11 team C's.
            m_orders.Add(new Order("Order 101", m_slots[0], 3, Colors.SteelBlue));
            m_orders.Add(new Order("Order 102", m_slots[0], 4, Colors.SeaGreen));
            m_orders.Add(new Order("Order 103", m_slots[1], 6, Colors.IndianRed));
            m_orders.Add(new Order("Order 104", m_slots[5], 2, Colors.Orange));
            m_orders.Add(new Order("Order 105", m_slots[6], 5, Colors.SteelBlue));
            m_orders.Add(new Order("Order 106", m_slots[11], 4, Colors.SeaGreen));

            TaskDescriptor = new BucketSchedulerTaskDescriptor(
                x => ((Order)x).Slot,
                x => $"{((Order)x).Title}, {((Order)x).Hours} h",
                x => ((Order)x).Title,
                consumptionDelegate: x => ((Order)x).Hours,
                colorDelegate: x => ((Order)x).Color);
            BucketDescriptor = new BucketSchedulerBucketDescriptor(
                x => ((Slot)x).Team,
                x => ((Slot)x).Day,
                x => ((Slot)x).Capacity,
                x => $"{Used((Slot)x)} / {((Slot)x).Capacity} h");
            RowDescriptor = new BucketSchedulerRowColumnDescriptor(x => (string)x);
            ColumnDescriptor = new BucketSchedulerRowColumnDescriptor(x => ((DateTime)x).ToString("ddd d.M."));
            RowSummaryDescriptor = new BucketSchedulerSummaryDescriptor(x => Summary(m_slots.Where(s => Equals(s.Team, x))));
            ColumnSummaryDescriptor = new BucketSchedulerSummaryDescriptor(x => Summary(m_slots.Where(s => Equals(s.Day, x))));
        }

        public BucketSchedulerTaskDescriptor TaskDescriptor { get; }
        public BucketSchedulerBucketDescriptor BucketDescriptor { get; }
        public BucketSchedulerRowColumnDescriptor RowDescriptor { get; }
        public BucketSchedulerRowColumnDescriptor ColumnDescriptor { get; }
        public BucketSchedulerSummaryDescriptor RowSummaryDescriptor { get; }
        public BucketSchedulerSummaryDescriptor ColumnSummaryDescriptor { get; }

        public IList<object> LoadRows() => m_teams.ToList();
        public IList<object> LoadColumns() => m_days.ToList();

        /// <summary>
        /// Adds the buckets of the visible rows and columns and the orders in them.
        /// </summary>
        public void LoadContent(BucketSchedulerDataSourceView view)
        {
            var teams = new HashSet<object>(view.Rows);
            var days = new HashSet<object>(view.Columns);

            foreach (var slot in m_slots)
                if (teams.Contains(slot.Team) && days.Contains(slot.Day))
                    view.AddBucket(slot);

            foreach (var order in m_orders)
                if (teams.Contains(order.Slot.Team) && days.Contains(order.Slot.Day))
                    view.AddTask(order);

            // Teams A and B share a hall; the line sets team C apart.
            if (teams.Contains("Team B"))
                view.AddResourceSeparator("Team B");
        }

        /// <summary>
        /// Applies a drop: the order goes to the bucket the scheduler reports.
        /// </summary>
        public void MoveTask(object task, object bucket)
        {
            ((Order)task).Slot = (Slot)bucket;
        }

        /// <summary>
        /// Nothing is cached between loads: LoadContent reads the lists each time.
        /// </summary>
        public void Reset()
        {
        }

        private double Used(Slot slot) => m_orders.Where(x => x.Slot == slot).Sum(x => x.Hours);

        private string Summary(IEnumerable<Slot> slots) => $"{slots.Sum(Used)} / {slots.Sum(x => x.Capacity)} h";

        private class Slot
        {
            public Slot(object team, object day, double capacity) => (Team, Day, Capacity) = (team, day, capacity);

            public object Team { get; }
            public object Day { get; }
            public double Capacity { get; }
        }

        private class Order
        {
            public Order(string title, Slot slot, double hours, Color color) => (Title, Slot, Hours, Color) = (title, slot, hours, color);

            public string Title { get; }
            public Slot Slot { get; set; }
            public double Hours { get; }
            public Color Color { get; }
        }
    }
}
