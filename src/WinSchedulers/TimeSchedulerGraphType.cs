/*
 * Enumerates three graph styles: line, step, and step with fill.
 */
namespace FenraNix.WinSchedulers
{
    public enum TimeSchedulerGraphType
    {
        Line,
        Step,
        StepWithFill
    }
}
