/*
 * Carries a handler's result: Response holds a status, an operation state and an optional string
 * value that is null when not given. ResponseUnitOfWorkMsg adds a unit-of-work message and its
 * Value is always null, because its constructor passes none to the base.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation
{
    public class Response
    {
        public readonly StatusMsg.State State;
        public readonly OperationState CommandStatus;
        public readonly string Value;

        public Response(StatusMsg.State state,
            OperationState commandStatus, string value = null)
        {
            State = state;
            CommandStatus = commandStatus;
            Value = value;
        }
    }

    public class ResponseUnitOfWorkMsg: Response
    {
        public readonly UnitOfWorkMsg UnitOfWorkMsg;

        public ResponseUnitOfWorkMsg(UnitOfWorkMsg unitOfWorkMsg,
            StatusMsg.State state, OperationState commandStatus) : 
            base(state, commandStatus)
        {
            this.UnitOfWorkMsg = unitOfWorkMsg;
        }
    }
}
