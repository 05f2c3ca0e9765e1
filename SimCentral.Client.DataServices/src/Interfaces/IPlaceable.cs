/*
 * Graphical object that builds an item message for a configuration change from read-only string
 * and double maps.
 */
using System.Collections.Generic;

using NextGenServices.Proxy.ISimSessionService;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IPlaceable : IGraphicalObject
    {
        string PlacableName { get; }

        Messages.ItemMsg GenerateItemMsgForConfigurationChange(
            IReadOnlyDictionary<string, string> strings,
            IReadOnlyDictionary<string, double> doubles);

    }
}
