namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>The dynamics mode of a simulation.</summary>
    public enum DynamicsMode
    {
        Static,
        Steady,
        Normal,
        RealTime,
        Shutdown
    }
}
