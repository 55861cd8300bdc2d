using System.Collections.Generic;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// How a <see cref="BucketScheduler"/> lays out its buckets; a change redraws the owner.
    /// </summary>
    public class BucketSchedulerViewOptions
    {
        #region Fields

        private readonly BucketScheduler m_owner;

        private bool _isBucketHeaderVisible = true;
        private int _bucketHeaderSize = 20;
        private BucketSchedulerBucketHeaderAlignment _bucketHeaderAlignment = BucketSchedulerBucketHeaderAlignment.Top;
        private bool _isBucketContentFilled;
        private bool _verticalBucketContent = true;

        #endregion

        #region Constructor

        internal BucketSchedulerViewOptions(BucketScheduler owner)
        {
            m_owner = owner;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whether each bucket shows a header strip with its text.
        /// </summary>
        public bool IsBucketHeaderVisible { get => _isBucketHeaderVisible; set => Set(ref _isBucketHeaderVisible, value); }
        /// <summary>
        /// Thickness of the bucket header strip in pixels.
        /// </summary>
        public int BucketHeaderSize { get => _bucketHeaderSize; set => Set(ref _bucketHeaderSize, value); }
        /// <summary>
        /// Side of the bucket the header strip is on.
        /// </summary>
        public BucketSchedulerBucketHeaderAlignment BucketHeaderAlignment { get => _bucketHeaderAlignment; set => Set(ref _bucketHeaderAlignment, value); }
        /// <summary>
        /// Whether tasks share a bucket equally instead of in proportion to their consumption.
        /// </summary>
        public bool IsBucketContentFilled { get => _isBucketContentFilled; set => Set(ref _isBucketContentFilled, value); }
        /// <summary>
        /// Whether tasks stack upward from the bucket bottom (otherwise rightward from its left).
        /// </summary>
        public bool VerticalBucketContent { get => _verticalBucketContent; set => Set(ref _verticalBucketContent, value); }

        #endregion

        #region Methods

        private void Set<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;

            field = value;
            // The buckets are laid out again on the next arrange, which the refresh triggers.
            m_owner.RefreshView();
        }

        #endregion
    }
}
