namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>The properties of a profile item that the client sends to the server.</summary>
    public enum ProfileItemPropertyName
    {
        Label,
        Axis,
        DisplayUnits,
        XAxisLabelDisplayUnits,
        SeriesColor,
        LinePattern,
        MarkerStyle,
        GridLineStyle
    }
}
