namespace FenraNix;

/// <summary>
/// Calendar unit used to step and round dates.
/// </summary>
internal enum DateTimePart
{
    Year,
    Month,
    Week,
    Day,
    Hour,
    Minute,
    Second,
    Millisecond
}
