using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine.Assemblers;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Resources;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.UndoEngine;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// Represents Command Handler that implements the stragety for holding UndoRedo Commands for moving objects between flowsheets.
    /// Methods include strategy in executing the command, stragety in rolling back the command, and command merging strategy
    /// This class is used by UndoRedo engine to to deciding how to operation the given command decendant
    /// </summary>
    [Export(typeof(IUnitOfWorkExtensionUndoRedoHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoveBetweenFlowsheetUndoRedoHandler : IUnitOfWorkExtensionUndoRedoHandler
    {
        /// <summary>
        /// Key of the unit of work command handled by this handler
        /// </summary>
        public string UnitOfWorkCommandKey => "Simulation.MoveBetweenFlowsheet";

        /// <summary>
        /// Factory for creating proper <see cref="IUndoRedoCommandAssembler"/>
        /// </summary>
        /// <param name="simulation">Simulation instance</param>
        /// <param name="unitOfWorkMsg"><see cref="UnitOfWorkMsg"/></param>
        /// <returns>Return a <see cref="IUndoRedoCommandAssembler"/></returns>
        public IUndoRedoCommandAssembler CreateUndoRedoAssembler(ISimulation simulation, UnitOfWorkMsg unitOfWorkMsg)
        {
            // A new assembler is created per unit of work; only the handler itself is shared as a
            // single MEF instance.
            return new MoveBetweenFlowsheetAssembler(simulation, unitOfWorkMsg);
        }

        /// <summary>
        /// Factory for creating proper <see cref="IUndoRedoCommand"/> decendant
        /// </summary>
        /// <param name="simObject">The simulation object that commits work and work owner</param>
        /// <param name="changeset">The changeset includes each UnitOfWorkMsg and the work performed results</param>
        /// <param name="simulation">The UndoRedoCommand instance will be executed or unexecuted on</param>
        /// <param name="undoRedoCommandAssembler">Command assembler</param>
        /// <returns>Return a <see cref="IUndoRedoCommand"/> instance</returns>
        public IUndoRedoCommand CreateUndoRedoCommand(ISimObject simObject, Changeset changeset, IUndoRedoCommandAssembler undoRedoCommandAssembler, ISimulation simulation)
        {
            return new MoveBetweenFlowsheetCommand(simObject, changeset, undoRedoCommandAssembler, simulation);
        }

        /// <summary>
        /// Gets the localized tooltip to indicate to the user that this command moves objects to the given flowsheet. 
        /// </summary>
        /// <param name="simulation">The UndoRedoCommand instance will be executed or unexecuted on</param>
        /// <param name="unitOfWorkMsg">UnitOfWorkMsg for this handler</param>
        /// <returns>Localized tooltip for Undo and Redo of moving objects between flowsheets</returns>
        public string GetTooltip(ISimulation simulation, UnitOfWorkMsg unitOfWorkMsg)
        {
            // Stays empty when the owner id is not found, so the tooltip is still formatted, just
            // with a blank flowsheet name.
            string flowsheetName = String.Empty;
            // Only the first dirty item is read, so the unit of work must contain at least one
            // item carrying an "OwnerFlowsheetId" string.
            string dirtyFlowsheetId = unitOfWorkMsg.DirtyItems[0].Strings["OwnerFlowsheetId"];
            // An id of "0" stands for the main flowsheet, which is looked up by name rather than
            // by handle.
            if (dirtyFlowsheetId == "0")
            {
                flowsheetName = simulation.MainFlowsheet.Name;
            }
            else 
            {
                // The id is parsed with the invariant culture so the result does not depend on the
                // server's locale; a non-numeric id throws here.
                if (simulation.MainFlowsheet.PrimaryKeyDictionary.TryGetValueFromHandle(Convert.ToInt64(dirtyFlowsheetId, CultureInfo.InvariantCulture), out var target))
                {
                    flowsheetName = target.Name;
                }
            }
            return StringResources.TooltipMoveObjectsBetweenFlowsheets.FormatWith(flowsheetName);
        }
    }
}
