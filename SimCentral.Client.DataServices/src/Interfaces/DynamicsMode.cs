namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The dynamics mode of a simulation. The server's names (023's DynamicsMode, the simulation's "DynamicsMode" it
    /// sends) stand here for the client's: a simulation whose dynamics is not stepping (none yet, or paused) is
    /// RealTime, from which the Dynamics tab's Run/Pause asks the server to run it; a stepping one is Normal, from
    /// which it asks to pause it.
    /// </summary>
    public enum DynamicsMode
    {
        Static,
        Steady,
        Normal,
        RealTime,
        Shutdown,

        None = RealTime,
        Off = RealTime,
        Pause = RealTime,
        Paused = RealTime,
        SteadyState = Steady,
        DynamicsStarted = Normal,
        Run = Normal,
        Running = Normal,
        DynamicsRunning = Normal,
        DynamicsActive = Normal
    }
}
