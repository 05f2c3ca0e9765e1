namespace SimCentral.Server.FrontEnd.Commands.CopyPaste
{
    using ApplicationServices.CopyPasteProcessor;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Shared;
    using SimulationBuilding.Interfaces;

    /// <summary>
    /// Pastes CSV values into grid records (the first dirty item's "GridType") through the
    /// copy/paste manager, as one undoable step.
    /// </summary>
    public class PasteRecordsCmd : Command
    {
        private readonly UnitOfWorkMsg work;
        private readonly ISimulationInternal simulation;

        public PasteRecordsCmd(UnitOfWorkMsg work, SessionDetail sessionDetail, ISimulationInternal simulation)
            : base(sessionDetail)
        {
            this.work = work;
            this.simulation = simulation;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            var manager = DependencyContainer.ServiceProvider.GetService<ICopyPasteManager>(DependencyContainer.ServiceProvider.Instance);
            // Pasted values are one undoable step of the simulation (a library grid's paste has none).
            simulation?.UndoRedoService.TrackCopyPasteRecords(work, simulation.MainIFlowsheet);
            FfTaskItems.AnalyzeAndSolveResultTask.Add(manager.PasteData(work, simulation));
            simulation?.UndoRedoService.CommitTrackChanges();
            response = null;
        }
    }
}
