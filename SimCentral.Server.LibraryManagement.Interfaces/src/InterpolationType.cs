namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// How a curve's dependent variable is interpolated between its table points.
    /// </summary>
    public enum InterpolationType
    {
        Spline,
        UnivariateSpline = Spline,
        Linear,
        LinearCorelated = Linear,
        Table = Linear,
    }
}
