namespace SimCentral.Server.FrontEnd.Commands.CopyPaste
{
    using ApplicationServices.CopyPasteProcessor;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Shared;
    using SimulationBuilding.Interfaces;

    /// <summary>
    /// Copies grid records (the first dirty item's "SelectedSimObjectNames", by its "CopyType")
    /// through the copy/paste manager; the reply is a CopyRecordsMsg.
    /// </summary>
    public class CopyRecordsCmd : Command
    {
        private readonly UnitOfWorkMsg work;

        public CopyRecordsCmd(UnitOfWorkMsg work, SessionDetail sessionDetail, ISimulationInternal simulation)
            : base(sessionDetail)
        {
            this.work = work;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            var manager = DependencyContainer.ServiceProvider.GetService<ICopyPasteManager>(DependencyContainer.ServiceProvider.Instance);
            response = new CopyRecordsMsg { CopiedData = manager.GetCopiedData(work) };
        }
    }
}
