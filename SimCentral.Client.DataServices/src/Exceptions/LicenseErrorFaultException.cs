/*
 * Reports a license error that the server returned as a command fault.
 */
using System;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;

namespace SimCentral.Client.DataServices.Exceptions
{
    [Serializable]
    public class LicenseErrorFaultException : ExpectedServerCommandFaultException
    {
        /// <summary>
        /// Static so the title is available without an instance, for example before the fault
        /// arrives.
        /// </summary>
        public static string Title
        {
            get
            {
                return DataServicesResources.LicenseErrorFaultExceptionTitle;
            }
        }

        public LicenseErrorFaultException(Messages.CommandFault commandFault) : base(commandFault)
        {
        }

        public override string ErrorTitle
        {
            get
            {
                return Title;
            }
        }

        public override string UserMessage
        {
            get
            {
                // The server's fault text is shown as it is, with a period and a line break added,
                // e.g. "No seat free" becomes "No seat free." plus NewLine.
                return ServerCommandFault.Message + "." + NewLine;
            }
        }
    }
}
