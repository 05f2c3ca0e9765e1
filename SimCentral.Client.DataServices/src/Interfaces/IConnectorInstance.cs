/*
 * A model that is a connector. It identifies the ports at each end both by name and by numeric id,
 * and builds an item message for a change to its graphical properties.
 */
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Helpers;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.Json;
using System.Threading.Tasks;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IConnectorInstance : IModel
    {
        ItemMsg GenerateItemMsgForConnectorPropertiesChange(IReadOnlyDictionary<string, string> graphicStrings);


        /// <summary>
        /// FromPort and ToPort match the same-named keys in RelDBConstants; each port's name and id
        /// are set separately.
        /// </summary>
        string FromPort { get; set; }

        long FromPortId { get; set; }

        string ToPort { get; set; }

        long ToPortId { get; set; }
    }
}
