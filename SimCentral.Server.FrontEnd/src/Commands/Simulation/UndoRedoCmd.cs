namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    using System;
    using System.Linq;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Ixvoto.Utilities;
    using Shared;
    using SimulationBuilding.Interfaces;
    using SimulationBuilding.Managers;

    /// <summary>
    /// Undo Redo Command extends from Command
    /// </summary>
    public class UndoRedoCmd : Command
    {
        private readonly ISimulationManager manager;
        private readonly UnitOfWorkMsg work;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedoCmd"/> class.
        /// </summary>
        /// <param name="work">Unit Of Work Messages.</param>
        /// <param name="sessionDetail">Session detail.</param>
        public UndoRedoCmd(UnitOfWorkMsg work, SessionDetail sessionDetail)
            : this(work, sessionDetail, DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedoCmd" /> class.
        /// </summary>
        /// <param name="work">Unit Of Work Messages.</param>
        /// <param name="sessionDetail">Session detail.</param>
        /// <param name="manager">The manager.</param>
        /// <exception cref="System.ArgumentNullException">The Unit of Work must not be null</exception>
        public UndoRedoCmd(UnitOfWorkMsg work, SessionDetail sessionDetail, ISimulationManager manager)
            : base(sessionDetail)
        {
            try
            {
                if (work == null)
                {
                    throw new ArgumentNullException("work", "The Unit of Work must not be null");
                }

                // Validation runs after the null check and reads the first dirty item; an empty
                // DirtyItems list throws an argument exception. Either failure disposes the instance.
                ValidateWorkItem(work);
            }
            catch
            {
                this.Dispose();
                throw;
            }

            this.manager = manager;
            this.work = work;
            this.PrimaryKey = new PrimaryKey(work.Namespace, work.NameKey);
        }

        /// <summary>
        /// Gets the primary key.
        /// </summary>
        /// <value>
        /// The primary key.
        /// </value>
        public PrimaryKey PrimaryKey { get; }

        private static void ValidateWorkItem(UnitOfWorkMsg work)
        {
            // The check is for an "UndoRedo" entry, even though the message speaks of dirty items.
            if (!work.DirtyItems.Any() || !work.DirtyItems[0].Strings.ContainsKey("UndoRedo"))
            {
                throw new ArgumentException("The Unit of Work must have at least one dirty item");
            }
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="response">The response.</param>
        protected override void ExecuteTask(out IResponse response)
        {
            AssertUtilities.IsNotNull(this.work);
            // The target is looked up by the first dirty item's name; a simulation that is not
            // found is not handled here.
            var simulation = this.manager.FindSimulation(this.work.DirtyItems.First().Name);
            var analyzeAndSolveTask = simulation.SimulationUndoRedo.UpdateSimulationOnUndoRedo(this.work, this.SessionDetail.SessionId);
            // The save is chained after the undo or redo update so that both finish before the
            // combined task completes.
            analyzeAndSolveTask = analyzeAndSolveTask.With(((ISimulationInternal)simulation).Save(true));
            // No direct reply is sent; the result travels through the queued task.
            response = null;

            this.FfTaskItems.AnalyzeAndSolveResultTask.Add(analyzeAndSolveTask);
        }
    }
}
