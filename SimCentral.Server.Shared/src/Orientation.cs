namespace SimCentral.Server.Shared
{
    /// <summary>
    /// The direction of a point port (<see cref="NamedPoint.Orientation"/>); None (UnSpecified) is not
    /// written to the library.
    /// </summary>
    public enum Orientation
    {
        None,
        UnSpecified = None,
        Horizontal,
        Vertical,
    }
}
