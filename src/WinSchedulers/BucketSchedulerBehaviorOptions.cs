namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// How a <see cref="BucketScheduler"/> reacts to the user; a change redraws the owner.
    /// </summary>
    public class BucketSchedulerBehaviorOptions : GridViewBehaviorOptions
    {
        internal BucketSchedulerBehaviorOptions(BucketScheduler owner) : base(owner) { }
    }
}
