namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// How a cut set divides its temperature range: by a number of cuts (fixed) or by a
    /// temperature increment (variable).
    /// </summary>
    public enum TemperatureCutTypes
    {
        NumberOfCuts,
        Number = NumberOfCuts,
        Fixed = NumberOfCuts,
        NBP = NumberOfCuts,
        TemperatureIncrement,
        IncrementSize = TemperatureIncrement,
        Variable = TemperatureIncrement,
    }
}
