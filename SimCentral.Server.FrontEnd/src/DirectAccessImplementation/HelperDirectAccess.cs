/*
 * Runs a unit-of-work request synchronously through the session's command queue and returns the
 * response as a completed task. The command is created from the session details and the request's
 * unit-of-work message, then queued. Its result is read, and WaitForFfTasks is called before the
 * response message is built. Request is an immutable bundle of interface name, method name,
 * unit-of-work message, parameters and timeout.
 */
using System.Threading.Tasks;
using SimCentral.Server.FrontEnd.Commands;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation
{
    internal static class HelperDirectAccess
    {
        internal static Task<Response> ExecuteUOWCommand(Request request, SimSession simSession)
        {
            var command = simSession.CommandCreator.Create(SimSessionCommand.UpdateUnitOfWork, simSession.GetSessionDetail(), request.UowMsg);
            simSession.AddCommand(command);
            var response = command.Result;
            // The response message is built only after this wait returns, so it reflects the
            // command's final State and CommandStatus.
            command.WaitForFfTasks();

            var reponseMsg = new ResponseUnitOfWorkMsg((NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg)response, command.State, command.CommandStatus);
            // No real asynchronous work happens here, so the returned task has already completed.
            return Task.FromResult((Response)reponseMsg);
        }
    }

    public class Request
    {
        public readonly string InterfaceName;
        public readonly string MethodName;
        public readonly NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg UowMsg;
        public readonly object[] Parameters;
        public readonly int Timeout;

        public Request(string interfaceName, string methodName,
            NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg uowMsg,
            object[] parameters, int timeout)
        {
            InterfaceName = interfaceName;
            MethodName = methodName;
            UowMsg = uowMsg;
            Parameters = parameters;
            Timeout = timeout;
        }
    }
}
