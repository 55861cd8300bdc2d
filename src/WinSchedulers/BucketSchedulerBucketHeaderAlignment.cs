namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// Represents alignment of <see cref="BucketSchedulerBucketHeader"/>.
    /// </summary>
    public enum BucketSchedulerBucketHeaderAlignment
    {
        /// <summary>
        /// Header is on the left side.
        /// </summary>
        Left,
        /// <summary>
        /// Header is on the top edge.
        /// </summary>
        Top,
        /// <summary>
        /// Header is on the right side.
        /// </summary>
        Right,
        /// <summary>
        /// Header is on the bottom edge.
        /// </summary>
        Bottom
    }
}
