namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// The dynamics state of a simulation, sent to clients as its name (ItemMsg string "DynamicsMode")
    /// and read back from them ("Run", "Pause"; the desktop's Run/Pause sends "Running" and "Paused").
    /// </summary>
    public enum DynamicsMode
    {
        /// <summary>No dynamics (a steady-state simulation that has not been analysed in a mode yet).</summary>
        None,
        Off = None,

        /// <summary>Dynamics set up, the simulation at steady state.</summary>
        SteadyState,

        /// <summary>A dynamic run paused by the client.</summary>
        Pause,
        Paused = Pause,

        /// <summary>A dynamic run requested and not yet stepping.</summary>
        DynamicsStarted,

        /// <summary>Dynamics stepping.</summary>
        Run,
        Running = Run,
        DynamicsRunning = Run,
        DynamicsActive = Run,
    }
}
