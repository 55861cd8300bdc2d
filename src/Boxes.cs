namespace FenraNix;

/// <summary>
/// Don't allocate new objects every time.
/// </summary>
static class Boxes
{
    /// <summary>
    /// Shared zero-length array, reused so callers avoid allocating empty arrays.
    /// </summary>
    public static readonly object[] EmptyObjectArray = new object[0];
}
