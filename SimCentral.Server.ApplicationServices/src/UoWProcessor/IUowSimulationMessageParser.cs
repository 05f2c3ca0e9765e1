using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    /// <summary>
    /// Parses the simulation-level unit of work of one message type and applies it.
    /// </summary>
    public interface IUowSimulationMessageParser
    {
        UpdateUoWProcessor.MessageType MessageType { get; }

        bool TryParseSimulationMessage(UnitOfWorkMsg work, out BaseSimulationData result);

        Task<Saved> ProcessSimulationMessage(IUpdateUoWProcessor processor, BaseSimulationData parsedResult);
    }
}
