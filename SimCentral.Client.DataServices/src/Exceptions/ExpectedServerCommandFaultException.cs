/*
 * Abstract base for server command faults that are expected, as opposed to other
 * ServerCommandFaultException cases.
 */
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using System;

namespace SimCentral.Client.DataServices.Exceptions
{
    [Serializable]
    public abstract class ExpectedServerCommandFaultException : ServerCommandFaultException
    {
        protected ExpectedServerCommandFaultException(Messages.CommandFault commandFault) : base(commandFault)
        {
        }
    }
}
