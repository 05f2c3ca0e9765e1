namespace SimCentral.Client.SimEditor.View.TernaryPlot
{
    /// <summary>The camera directions of the ternary plot (sides and the isometric corners, by sign of x, y, z).</summary>
    public enum TernaryCameraViews
    {
        Top,
        Bottom,
        Left,
        Right,
        IsometricPpp,
        IsometricMpp,
        IsometricPmp,
        IsometricMmp,
    }
}
