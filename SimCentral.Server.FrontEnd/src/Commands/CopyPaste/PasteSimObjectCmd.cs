namespace SimCentral.Server.FrontEnd.Commands.CopyPaste
{
    using System.Linq;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Shared;
    using SimulationBuilding.Engineering.Simulations;
    using SimulationBuilding.Engineering.Simulations.SimulationBuilder;
    using SimulationBuilding.Interfaces;

    /// <summary>
    /// Pastes the XML of the first new item's "Paste" (or "PasteReference") string into the
    /// simulation at the item's X and Y, as one undoable step (undone by removing the pasted objects), then solves and saves.
    /// </summary>
    public class PasteSimObjectCmd : Command
    {
        private readonly UnitOfWorkMsg work;
        private readonly ISimulationInternal simulation;

        public PasteSimObjectCmd(UnitOfWorkMsg work, SessionDetail sessionDetail, ISimulationInternal simulation)
            : base(sessionDetail)
        {
            this.work = work;
            this.simulation = simulation;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            ItemMsg item = work.NewItems[0];
            var pasteSource = new PasteSource
            {
                Data = item.Strings.TryGetValue("Paste", out var data) ? data : item.Strings["PasteReference"],
                Position = new GraphicalProperties { X = item.Doubles["X"], Y = item.Doubles["Y"] },
            };

            if (item.Strings.TryGetValue("OwnerFlowsheetId", out var ownerFlowsheetId))
            {
                pasteSource.Position.OwnerFlowsheetId = ownerFlowsheetId;
            }

            var flowsheet = simulation.MainIFlowsheet;
            using (new RequiredSimLocker(simulation, false))
            {
                // The undo engine records the paste as the removal of the pasted objects (its new items).
                var pasted = flowsheet.Paste(SessionDetail.SessionId, pasteSource.Data, pasteSource.Position);
                work.NewItems = pasted.Select(o => new ItemMsg { Name = o.Name, ObjectId = o.ObjectId, ItemType = o.ItemTypeString }).ToArray();
                simulation.UndoRedoService.TrackCopyPaste(pasteSource, work, flowsheet);
                simulation.UndoRedoService.CommitTrackChanges();

                var sim = (ISimulation)simulation;
                sim.SetNeedsSolveAnalyzeForTopObject();
                sim.AnalyzeAndSolveSimulation();
                FfTaskItems.AnalyzeAndSolveResultTask.Add(AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(true)));
            }

            response = null;
        }
    }
}
