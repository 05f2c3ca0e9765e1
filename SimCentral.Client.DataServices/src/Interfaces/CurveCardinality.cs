namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>Whether a heat curve is one curve or one per pressure.</summary>
    public enum CurveCardinality
    {
        Composition,
        CompositionAndPressure
    }
}
