/*
 * Mirrors the context node's Connectors collection as connector view models for the simulation
 * manager tree. The constructor starts the list empty, so it fills only after
 * SubscribeToCollection, when add, remove and reset events arrive. Add and remove refresh the
 * flowsheet children afterward; reset does not. GetCollection builds a fresh ordered list on each
 * call, grouping connectors by how many of their port names still equal the FromPath and ToPath
 * resource strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using SimCentral.Client.DataServices.DataModel.Abstract;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.SimManager
{
    /// <inheritdoc />
    public class SimManagerModelConnectorProvider : SimManagerModelBaseProvider
    {
        private readonly ISimManagerNode<IModel> context;
        private readonly ObservableRangeCollection<ConnectorModelViewModel> simManagerConnectorViewModels;

        public SimManagerModelConnectorProvider(ISimManagerNode<IModel> context)
        {
            // A null context is rejected here, before any member reads context.Node or
            // context.Factory.
            context.ThrowIfNullArgument(nameof(context));
            this.context = context;
            simManagerConnectorViewModels = new ObservableRangeCollection<ConnectorModelViewModel>();
        }

        private void ConnectorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    InsertConnectorsToTreeView(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveConnectorsFromTreeView(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetConnectors();
                    break;
            }
        }

        private void InsertConnectorsToTreeView(IList newItems)
        {
            // Only items that are IConnectorInstance are converted through the factory; any other
            // item in the event is skipped. AddRange inserts the whole batch in one call.
            simManagerConnectorViewModels.AddRange(newItems.OfType<IConnectorInstance>().Select(context.Factory.GetFromConnector));
            context.RefreshFlowSheetChildren();
        }

        private void RemoveConnectorsFromTreeView(IList removedItems)
        {
            // Removed items are taken as IModel and matched against each view model's Model. For
            // each removed model, at most one view model is dropped: the first whose model has the
            // same name.
            foreach (var removedModel in removedItems.OfType<IModel>())
            {
                foreach (var viewModel in simManagerConnectorViewModels)
                {
                    if (RemoveConnectorFromModelView(removedModel, viewModel))
                    {
                        // Stops at the first match, which also ends enumeration of the collection
                        // that was just modified.
                        break;
                    }
                }
            }

            context.RefreshFlowSheetChildren();
        }

        private bool RemoveConnectorFromModelView(IModel model, ConnectorModelViewModel connectorViewModel)
        {
            var isRemoved = false;

            AssertUtilities.IsNotNull(connectorViewModel);

            // Matching is by Name only, so view models whose models share a name cannot be told
            // apart here.
            if (connectorViewModel.Model.Name == model.Name)
            {
                simManagerConnectorViewModels.Remove(connectorViewModel);
                connectorViewModel.RemoveHandlers();
                isRemoved = true;
            }

            return isRemoved;
        }

        private void ResetConnectors()
        {
            // Matches are gathered first and removed afterward, so the collection is not changed
            // while it is being enumerated. Only connectors whose model EOType is "Model" are
            // dropped. Others remain, and nothing is re-added from the node.
            var connectorInstancesToBeRemoved = new List<ConnectorModelViewModel>();
            foreach (var connector in simManagerConnectorViewModels)
            {
                if (connector.Model.EOType == "Model")
                {
                    connector.RemoveHandlers();
                    connectorInstancesToBeRemoved.Add(connector);
                }
            }

            foreach (var p in connectorInstancesToBeRemoved)
            {
                simManagerConnectorViewModels.Remove(p);
            }
        }

        private void SetConnectorsList(List<ConnectorModelViewModel> standAloneConnectors, List<ConnectorModelViewModel> danglingConnectors, List<ConnectorModelViewModel> connectorsWithFromAndToPorts)
        {
            foreach (var connector in simManagerConnectorViewModels)
            {
                // For example, FromPortName equal to FromPath and ToPortName equal to ToPath makes
                // the connector standalone. If only one of them matches, it is dangling. If
                // neither matches, it counts as connected.
                if (connector.FromPortName == StringResources.FromPath && connector.ToPortName == StringResources.ToPath)
                {
                    standAloneConnectors.Add(connector);
                }
                else if (connector.FromPortName == StringResources.FromPath || connector.ToPortName == StringResources.ToPath)
                {
                    danglingConnectors.Add(connector);
                }
                else
                {
                    connectorsWithFromAndToPorts.Add(connector);
                }
            }
        }

        public override void SubscribeToCollection()
        {
            context.Node.Connectors.CollectionChanged += ConnectorsCollectionChanged;
        }

        public override void UnsubscribeToCollection()
        {
            context.Node.Connectors.CollectionChanged -= ConnectorsCollectionChanged;
        }

        public override IEnumerable GetCollection()
        {
            var standalonePorts = new List<ConnectorModelViewModel>();
            var danglingPorts = new List<ConnectorModelViewModel>();
            var connectionportsViewModel = new List<ConnectorModelViewModel>();

            // The three lists are filled in one pass and appended below in the order standalone,
            // dangling, connected.
            SetConnectorsList(standalonePorts, danglingPorts, connectionportsViewModel);

            var connectorViewModelOrderedList = new List<ConnectorModelViewModel>();
            connectorViewModelOrderedList.AddRange(standalonePorts.OrderBy(c => c.Name));
            connectorViewModelOrderedList.AddRange(danglingPorts.OrderBy(p => p.ConnectionPortLibraryType).ThenBy(c => c.Name));
            // Connected connectors are sorted by library type, then by name with the alphanumeric
            // comparer. The other two groups order names with the default string comparison.
            connectorViewModelOrderedList.AddRange(connectionportsViewModel.OrderBy(p => p.ConnectionPortLibraryType)
                .ThenBy(c => c.Name, SimManagerModelViewModel.AlphaNumericStringComparer));

            return connectorViewModelOrderedList;
        }
    }
}
