using FenraNix.Utils;

namespace FenraNix.WinSchedulers.Sections
{
    /// <summary>
    /// Scrolls the resources of its <see cref="TimeScheduler"/>, one header of HeaderSize pixels
    /// each.
    /// </summary>
    public class TimeSchedulerResourceScroller : GridViewConstSizeOffsetScroller
    {
        #region Fields

        private double _headerSize = 100;

        #endregion

        #region Properties

        /// <summary>
        /// Pixels of every resource header, kept within 10 to 1000 so that repeated zooming stays
        /// usable.
        /// </summary>
        public double HeaderSize
        {
            get => _headerSize;
            set
            {
                value = DataHelper.ValueToRange(value, 10.0, 1000.0);
                if (_headerSize == value)
                    return;

                _headerSize = value;
                RefreshView();
            }
        }

        private TimeScheduler Scheduler => GridView as TimeScheduler;

        #endregion

        #region Abstract implementation

        public override long HeaderCount => Scheduler?.Resources.Count ?? 0;

        public override object GetHeader(long index) => Scheduler.Resources[(int)index];

        public override double GetHeaderSize(long index) => HeaderSize;

        #endregion
    }
}
