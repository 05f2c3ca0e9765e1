namespace SimCentral.Client.DataServices.DataAccess
{
    using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

    /// <summary>
    /// ICommandCollection interface.
    /// </summary>
    public interface ICommandCollection : IRunOneStep
    {
        #region Properties
        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>
        /// The proxy.
        /// </value>
        Sim.ISimSession Proxy { get; set; }

        /// <summary>
        /// Gets the number of responses still pending.
        /// </summary>
        /// <value>
        /// The responses pending.
        /// </value>
        int Count { get; }

        /// <summary>
        /// Gets the number of completed commands.
        /// </summary>
        /// <value>
        /// The completed commands.
        /// </value>
        int CompletedCommandsCount { get; }

        #endregion

        #region Methods
        /// <summary>
        /// Adds the specified handle to this instance.
        /// </summary>
        /// <param name="handle">The handle.</param>
        void Add(int handle, System.Action<int> callback);

        /// <summary>
        /// Adds the specified handle with its callback and status.
        /// </summary>
        /// <param name="handle">The handle.</param>
        void Add(int handle, System.Tuple<System.Action<int>, IStatus> tulip);

        /// <summary>
        /// Runs the callbacks of commands the server has finished. Commands still pending are kept.
        /// </summary>
        void ProcessCompletedCommands();
        #endregion
    }
}
