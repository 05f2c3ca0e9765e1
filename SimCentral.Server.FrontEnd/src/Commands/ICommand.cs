/*
 * Declares the contract for a session's queued command: its identity, its owning session, the task
 * that produces its response, its state and a history text. Queue (with or without an
 * ITaskStarter), RunSync, Stop and Abort drive it, and it is disposable.
 */
using System;
using System.Threading.Tasks;
using SimCentral.Server.FrontEnd.Commands.Utilities;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.Shared;
using ISimSessionServiceMessages = NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.FrontEnd.Commands
{
    /// <summary>
    /// A session's queued command as the session and the command factory handle it (see <see cref="Command"/>).
    /// </summary>
    public interface ICommand : IDisposable
    {
        int Id { get; }

        Guid GuidHandle { get; }

        SessionDetail SessionDetail { get; set; }

        FfTaskItems FfTaskItems { get; }

        Task<ISimSessionServiceMessages.IResponse> Task { get; }

        ISimSessionServiceMessages.IResponse Result { get; }

        ISimSessionServiceMessages.StatusMsg.State State { get; }

        OperationState CommandStatus { get; }

        string History { get; }

        void Queue();

        void Queue(ITaskStarter taskStarter);

        void RunSync();

        void Stop();

        void Abort();
    }
}
