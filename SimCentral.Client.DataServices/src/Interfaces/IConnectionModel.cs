/*
 * A connector instance that also carries a settable model name and a read-only referenced model.
 * Because IConnectorInstance extends IModel, the connection is itself a model as well.
 */
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Helpers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IConnectionModel : IConnectorInstance
    {

        string ConnModelName { get; set; }

        IModel ReferencedModel { get; }
    }
}
