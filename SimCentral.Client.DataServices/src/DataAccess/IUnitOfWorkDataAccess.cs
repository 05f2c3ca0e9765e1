using System.Collections.Generic;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    /// <summary>
    /// Fetch, release and update sim objects through unit-of-work messages.
    /// </summary>
    public interface IUnitOfWorkDataAccess
    {
        /// <summary>
        /// Fetch and Release are called in pairs on the same key or object.
        /// </summary>
        void FetchUnitOfWork(PrimaryKey primaryKey);
        void FetchUnitOfWork(ISimObject simObject);

        void ReleaseUnitOfWork(PrimaryKey primaryKey);
        void ReleaseUnitOfWork(ISimObject simObject);

        /// <summary>
        /// Just send the uow to the server with Undo/Redo off
        /// </summary>
        Task UpdateUnitOfWork(Messages.UnitOfWorkMsg work);

        /// <summary>
        /// Send the uow to the server and notify that it is undo/redo-able.
        /// </summary>
        Task<bool> UpdateUndoRedo(Messages.UnitOfWorkMsg work);

        /// <summary>
        /// Send the uow to the server without recording into history log
        /// </summary>
        void UpdateUnitOfWorkWithoutLogMessage(Messages.UnitOfWorkMsg work);

        /// <summary>
        /// Discards the results held for a handle once its callbacks have run.
        /// </summary>
        void ClearUnitOfWorkResults(int handle);

        void CopySimObject(Messages.UnitOfWorkMsg work);

        void PasteSimObject(Messages.UnitOfWorkMsg work);

        /// <summary>
        /// The dictionary holds the copied records, keyed by string.
        /// </summary>
        Task<Dictionary<string, string>> CopyRecords(Messages.UnitOfWorkMsg work);

        Task PasteRecords(Messages.UnitOfWorkMsg work);

        /// <summary>
        /// specSet picks which specification set's variables are returned.
        /// </summary>
        Task<string> GetVariablesForSpecSet(string simName, int specSet);
    }
}
