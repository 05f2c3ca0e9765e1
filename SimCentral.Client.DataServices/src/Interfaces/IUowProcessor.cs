/*
 * Takes in one UnitOfWorkMsg at a time through a single call with no result.
 */
using Ixvoto.Utilities.Logging;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataModel.UowProcessor;
using System.Linq;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IUowProcessor
    {

        void ProcessUnitOfWork(UnitOfWorkMsg work);
    }
}
