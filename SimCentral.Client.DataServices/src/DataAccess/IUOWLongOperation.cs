/*
 * Declares how a long operation gets a new id with its task, and how a unit-of-work message later
 * completes that task.
 */
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;
using System.Threading.Tasks;

namespace SimCentral.Client.DataServices.DataAccess
{
    public interface IUOWLongOperation
    {
        (long operationId, Task<Messages.ItemMsg> result) CreateLongOperationTask();
        void ProcessLongOperation(long operationId, Messages.UnitOfWorkMsg work);
    }
}
