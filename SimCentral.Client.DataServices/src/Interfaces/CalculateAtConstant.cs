namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>What a binary phase diagram holds constant, numbered as the server's (the editor sends the int).</summary>
    public enum CalculateAtConstant
    {
        Pressure,
        Temperature
    }
}
