namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// What a ternary phase diagram calculates besides its envelope. The editor sends the flags by name, which the
    /// server parses: LLETielines is the server's name of LleTieLines (declared after it, so that ToString gives it).
    /// </summary>
    [System.Flags]
    public enum TernaryDiagramCalculationOptions
    {
        None = 0,
        Azeotropes = 1,
        LleTieLines = 2,
        LLETielines = LleTieLines
    }
}
