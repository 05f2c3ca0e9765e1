using System;
using System.Threading.Tasks;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.SimulationBuilding.UndoEngine;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// The helper connects a Repository to the Framework and API calls.
    /// </summary>
    internal class SimManagerHelper : ISimManagerHelper, IHelper
    {
        private readonly ISimulationManager simulationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimManagerHelper"/> class.
        /// </summary>
        public SimManagerHelper()
        {
            this.simulationManager = DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance);
        }

        /// <summary>
        /// Gets or sets Id of current session.
        /// </summary>
        public int SessionId { get; set; }

        /// <summary>
        /// attempts to find and return the simulation with the given handle key
        /// </summary>
        /// <param name="handleKey">The handle key of the simulation to be found and returned.</param>
        /// <returns>the simulation if any.</returns>
        public ISimulation FindSimulation(long handleKey)
        {
            return this.simulationManager.FindSimulation(handleKey);
        }

        /// <summary>
        /// attempts to find and return the simulation of the user with the unique key provided.
        /// </summary>
        /// <param name="simName">the name of the simulation to look for.</param>
        /// <param name="simulation">the simulation if any</param>
        /// <returns>true is simulation is found, false otherwise.</returns>
        public bool TryFindingSimulationInSession(string simName, out ISimulation simulation)
        {
            simulation = this.simulationManager.FindSimulationInSession(simName, this.SessionId);
            return simulation != null;
        }

        /// <summary>
        /// Attempt to open the simulation.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <returns>Simulation instance and initialize library task.</returns>
        public Tuple<ISimulation, Task> OpenSimulation(string simulationName)
        {
            Task libraryTask = null;

            // Session 0 is only logged, and opening goes ahead with it.
            if (this.SessionId == 0)
            {
                LogUtilities.LogInfo<int>("//Conn [{0}] Using default session Id.", this.SessionId);
            }

            // Library initialisation starts only when the library is not ready; under testing it
            // uses the Initialize call, otherwise InitializeAsync.
            if (LibManager.LibState != LibManager.State.Ready)
            {
                libraryTask = this.SimulationManager.IsTesting ? LibManager.Initialize(this.SessionId) : LibManager.InitializeAsync(this.SessionId);
            }

            var simulation = this.simulationManager.OpenSimulationAsync(this.SessionId, simulationName);

            // An undo-redo engine is attached only if the simulation has none, so reopening keeps
            // its existing history.
            if (simulation.SimulationUndoRedo == null)
            {
                simulation.SimulationUndoRedo = new ApplicationServices.UndoEngine.SimulationUndoRedo(simulation);
            }

            // Callers always get a task to await, already completed when no initialisation was
            // needed.
            return Tuple.Create(simulation, libraryTask ?? Task.CompletedTask);
        }

        /// <summary>
        /// Attempts to find the ISimulation via the names repository.
        /// </summary>
        /// <param name="simName">The repository item key to find.</param>
        /// <param name="simulation">The simulation that fits the criteria.</param>
        /// <returns>True if the simulation was found otherwise false.</returns>
        public bool TryFindingSimulation(string simName, out ISimulation simulation)
        {
            simulation = this.simulationManager.FindSimulation(simName);
            return simulation != null;
        }

        /// <summary>
        /// Finds the simulation with the given name
        /// </summary>
        /// <param name="simName">The name of the simulation  to close.</param>
        public void CloseSimulation(string simName)
        {
            // Session 0 is never closed here, so nothing is disconnected or closed for the default
            // session.
            if (this.SessionId == 0)
            {
                return;
            }

            LogUtilities.LogDebug<int>("//Conn [{0}] IBrowseImplementation.SimManagerHelper - CloseSimulation", this.SessionId);

            // The client is disconnected from the library only when it is ready, before the
            // simulation itself is closed.
            if (LibManager.LibState == LibManager.State.Ready)
            {
                LibManager.DisconnectClient(this.SessionId);
            }

            this.simulationManager.CloseSimulation(this.SessionId, simName);
        }

        /// <summary>
        /// Gets the simulation manager used to broker the opening and closing of simulations
        /// </summary>
        public ISimulationManager SimulationManager
        {
            get { return this.simulationManager; }
        }
    }
}
