namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>What a ternary phase diagram calculates besides its envelope.</summary>
    [System.Flags]
    public enum TernaryDiagramCalculationOptions
    {
        None = 0,
        Azeotropes = 1,
        LleTieLines = 2
    }
}
