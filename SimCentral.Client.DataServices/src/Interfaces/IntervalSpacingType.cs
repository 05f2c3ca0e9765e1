namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>How a heat curve spaces its points.</summary>
    public enum IntervalSpacingType
    {
        Even,
        Equimolar
    }
}
