namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>What a binary phase diagram holds constant.</summary>
    public enum CalculateAtConstant
    {
        Temperature,
        Pressure
    }
}
