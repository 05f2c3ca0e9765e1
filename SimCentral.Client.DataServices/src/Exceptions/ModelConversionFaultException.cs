/*
 * Reports model conversion warnings that the server sent as a command fault, with the same message
 * shape as the license fault.
 */
using System;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;

namespace SimCentral.Client.DataServices.Exceptions
{
    [Serializable]
    public class ModelConversionFaultException : ExpectedServerCommandFaultException
    {
        public ModelConversionFaultException(Messages.CommandFault commandFault) : base(commandFault)
        {
        }

        public override string ErrorTitle
        {
            get
            {
                // Unlike the other faults, this title is a fixed literal, not a resource, so it is
                // not localized.
                return "Model Conversion Warnings";
            }
        }

        public override string UserMessage
        {
            get
            {
                return ServerCommandFault.Message + "." + NewLine;
            }
        }
    }
}
