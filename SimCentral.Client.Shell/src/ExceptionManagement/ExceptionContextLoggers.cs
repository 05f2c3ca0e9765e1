/*
 * Writes the state of each open simulation into the log as context for an exception.
 * ClientExceptionManager.LogExceptionWithContext calls LogContext on every logger it was given and
 * logs a failing logger without stopping the others. Both classes are shared exports of
 * IExceptionContextLogger and wrap their output in a header and separator lines. One class lists
 * compiling and solving progress, and the other lists undo and redo tooltips.
 */
namespace SimCentral.Client.Shell.ExceptionManagement
{
    using System;
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.DataModel.TreeBranchNodes;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Simulation activity context for logging.
    /// </summary>
    [Export(typeof(IExceptionContextLogger))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationActivityContext : IExceptionContextLogger
    {
        /// <summary>
        /// Logs the activity state of the open simulations.
        /// </summary>
        /// <param name="e">exception</param>
        public void LogContext(Exception e)
        {
            LogUtilities.LogInfo("Simulation Activity State");
            LogUtilities.LogSeparatorLine();
            foreach (var sim in ServerFactory.ClientDataModel.OpenSims)
            {
                // Simulations without the server activities extension are skipped and produce no
                // line.
                var simActivities = sim.GetExtension<IServerActivitiesIDataConsumer>();
                if (simActivities != null)
                {
                    LogUtilities.WriteLine("Simulation {0} Activities : Compiling : {1}  / Solving {2}", sim.Name, simActivities.CompilingProgress, simActivities.SolvingProgress);
                }
            }

            // The closing separator is written even when no simulation is open.
            LogUtilities.LogSeparatorLine();
        }
    }

    /// <summary>
    /// Import Simulation undo redo context for logging
    /// </summary>
    [Export(typeof(IExceptionContextLogger))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationUndoRedoContext : IExceptionContextLogger
    {
        /// <summary>
        /// Logs the undo and redo stack.
        /// </summary>
        /// <param name="e">Exception</param>
        public void LogContext(Exception e)
        {
            LogUtilities.LogInfo("UndoRedo State");
            LogUtilities.LogSeparatorLine();
            // Simulations are listed only when ServerFactory.ClientDataAccess is set. Otherwise
            // only the header and the two separators appear.
            if (ServerFactory.ClientDataAccess != null)
            {
                foreach (var sim in ServerFactory.ClientDataModel.OpenSims)
                {
                    LogUtilities.WriteLine(sim.Name);
                    LogUtilities.WriteLine("\tUndo Stack :{0}", sim.IsUndoAvailable ? sim.UndoTooltips : "<none>");
                    LogUtilities.WriteLine("\tRedo Stack :{0}", sim.IsRedoAvailable ? sim.RedoTooltips : "<none>");
                }
            }

            LogUtilities.LogSeparatorLine();
        }
    }
}
