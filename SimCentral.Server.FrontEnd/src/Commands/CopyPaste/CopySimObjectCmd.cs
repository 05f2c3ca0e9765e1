namespace SimCentral.Server.FrontEnd.Commands.CopyPaste
{
    using System.Linq;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Shared;
    using SimulationBuilding.Engineering.Models;
    using SimulationBuilding.Interfaces;

    /// <summary>
    /// Copies the sim objects the unit of work's dirty items name (their "Copy" strings hold the
    /// primary keys) to XML; SimSession.GetCopySimObjectHandle keeps it as the session's clipboard.
    /// </summary>
    public class CopySimObjectCmd : Command
    {
        private readonly UnitOfWorkMsg work;
        private readonly ISimulationInternal simulation;

        public CopySimObjectCmd(UnitOfWorkMsg work, SessionDetail sessionDetail, ISimulationInternal simulation)
            : base(sessionDetail)
        {
            this.work = work;
            this.simulation = simulation;
        }

        /// <summary>
        /// The copied sim objects as XML, set once the command has run.
        /// </summary>
        public string CopiedSimObjects { get; private set; }

        protected override void ExecuteTask(out IResponse response)
        {
            var keys = work.DirtyItems.Select(item => item.Strings["Copy"]).ToList();
            CopiedSimObjects = ((IInternalFlowsheet)simulation.MainIFlowsheet).CopySelectedItems(keys);
            response = null;
        }
    }
}
