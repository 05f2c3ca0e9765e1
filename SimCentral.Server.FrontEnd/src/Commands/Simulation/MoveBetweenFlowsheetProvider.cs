namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using ApplicationServices.UoWProcessor.Extensibility;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimulationBuilding.Interfaces;

    /// <summary>
    /// Move between flowsheet UoW provider for extension manager.
    /// </summary>
    [Export(typeof(IUOWProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoveBetweenFlowsheetProvider : IUOWProvider
    {
        /// <summary>
        /// Gets the type of item associated with this provider.
        /// </summary>
        /// <value>
        /// The type of item.
        /// </value>
        public string ItemType => "Simulation.MoveBetweenFlowsheet";

        /// <summary>
        /// Parses a dirty Unit Work Message item into an extension data instance.
        /// </summary>
        /// <param name="work">Unit Of Work Message</param>
        /// <returns><see cref="MoveBetweenFlowsheetExtensionData"/> instance.</returns>
        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            // Only the first dirty item is read; an empty DirtyItems list throws here, and any
            // further items are ignored.
            var data = work.DirtyItems[0];
            var moveBetweenFlowsheetExtensionData = new MoveBetweenFlowsheetExtensionData { SimulationName = data.Name };

            // Each key must be present in Strings; a missing one throws when the dictionary
            // indexer is used on it.
            moveBetweenFlowsheetExtensionData.OwnerFlowsheetId = data.Strings["OwnerFlowsheetId"];
            moveBetweenFlowsheetExtensionData.FromFlowsheetId = data.Strings["FromFlowsheetId"];
            // The comma-split sets compare case-insensitively, so items differing only in case
            // collapse to one entry. An empty string yields a set holding one empty entry, not an
            // empty set.
            moveBetweenFlowsheetExtensionData.SelectedItems = new HashSet<string>(data.Strings["SelectedItems"].Split(','), StringComparer.InvariantCultureIgnoreCase);
            moveBetweenFlowsheetExtensionData.SelectedItemIds = new HashSet<string>(data.Strings["SelectedItemIds"].Split(','), StringComparer.InvariantCultureIgnoreCase);

            return moveBetweenFlowsheetExtensionData;
        }

        /// <summary>
        /// Parses a new Unit Work Message item into an extension data instance.
        /// </summary>
        /// <param name="work">Unit Of Work Message</param>
        /// <returns>Null. This method is not implemented.</returns>
        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            // Returning null signals that this provider produces no data for new items.
            return null;
        }

        /// <summary>
        /// Parses a removed Unit Work Message item into an extension data instance.
        /// </summary>
        /// <param name="work">Unit Of Work Message</param>
        /// <returns>Null. This method is not implemented.</returns>
        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            // Removed items are likewise not handled by this provider.
            return null;
        }
    }
}
