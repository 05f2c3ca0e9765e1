namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>Where a ternary phase diagram is calculated.</summary>
    public enum TernaryCalculateAt
    {
        BubblePoint,
        DewPoint
    }
}
