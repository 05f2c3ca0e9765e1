using Ixvoto.Utilities.NotificationObjects;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IVariableReference : IPlaceable, IDataReference
    {

        /// <summary>
        /// Gets the unit the reference shows its value in.
        /// </summary>
        string VarRefDisplayUnit { get; }

        /// <summary>
        /// Sends the reference's strings and doubles (styles, show options) to the server.
        /// </summary>
        bool UpdateVariableReference(Dictionary<string, string> strings, Dictionary<string, double> doubles);
    }
}
