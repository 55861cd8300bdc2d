namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// How a <see cref="TimeScheduler"/> reacts to the user; a change redraws the owner.
    /// </summary>
    public class TimeSchedulerBehaviorOptions : GridViewBehaviorOptions
    {
        internal TimeSchedulerBehaviorOptions(TimeScheduler owner) : base(owner) { }
    }
}
