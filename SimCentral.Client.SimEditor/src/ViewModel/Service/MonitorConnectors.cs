/*
 * Keeps a monitoring context's connector view models in step with the connectors of its flowsheet.
 * With stores the context and must come before RegisterCollectionChangedEvents, since every other
 * member reads it. Registering subscribes to the flowsheet's connector collection, watches each
 * connector's "ParentCanvas" graphical object for property changes and adds view models for the
 * connectors the context counts as related. Later adds and removes take the same path through
 * ConnectorCollectionChanged. A connector whose OwnerFlowsheetId changes is added to or removed
 * from the context, depending on whether it is related after the move.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.Service.Monitoring;
using Syncfusion.UI.Xaml.Diagram;
using IConnector = Syncfusion.UI.Xaml.Diagram.IConnector;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so each instance holds its own
    /// context.
    /// </summary>
    [Export(typeof(IMonitoringCollection))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MonitorConnectors : IMonitoringCollection, ISetContext<IMonitoringCollection, IServerMonitoringContext>
    {
        private IServerMonitoringContext context;
        private readonly IClientDataModel clientDataModel;

        #region Public Constructor

        [ImportingConstructor]
        public MonitorConnectors(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }
        #endregion
        #region IMonitoringCollection Members

        public bool IsMonitoringConnectors() { return true; }

        /// <summary>
        /// Builds a new SimConnectorViewModel on each call from the context's nodes, writer and
        /// resource dictionary, plus the client model's preferences and data access.
        /// </summary>
        private IConnector CreateConnector(IConnectorInstance connector)
        {
            SimConnectorViewModel passportConnector = new SimConnectorViewModel(connector, context.Nodes, context.Writer,
                context.ResourceDictionary, this.clientDataModel.Preferences, this.clientDataModel.ClientDataAccess);
            return passportConnector;
        }

        public IMonitoringCollection With(IServerMonitoringContext context)
        {
            this.context = context;

            return this;
        }

        /// <summary>
        /// Connectors must implement INotifyCollectionChanged: otherwise the as-cast yields null
        /// and the subscription throws.
        /// </summary>
        public void RegisterCollectionChangedEvents()
        {
            (context.Flowsheet.Connectors as INotifyCollectionChanged).CollectionChanged += ConnectorCollectionChanged;
            MonitorForMoveBetweenFlowsheet(context.Flowsheet.Connectors);
            // Only related connectors get view models, but every connector is watched, so one
            // moved into this context's flowsheet later can still be picked up.
            context.AddConnectors(context.Flowsheet.Connectors.Where(AreRelated).Select(CreateConnector));

        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", MessageId = "GraphicalContainer`1<SimCentral.Client.DataServices.Interfaces.ConnectorGraphicalObject>", Justification = "False positive violation")]
        private bool AreRelated(IConnectorInstance connectorInstance)
        {
            // Tests the "ParentCanvas" graphical object, the same object whose PropertyChanged is
            // watched, so this filter and the move handler judge the same thing.
            return context.AreRelated(connectorInstance.GetGraphicalObject("ParentCanvas"));
        }

        /// <summary>
        /// Unhooks the items that are in Connectors at the time of the call, using the context set
        /// by With.
        /// </summary>
        public void UnRegisterCollectionChangedEvents()
        {
            (context.Flowsheet.Connectors as INotifyCollectionChanged).CollectionChanged -= ConnectorCollectionChanged;
            UnmonitorForMoveBetweenFlowsheet(context.Flowsheet.Connectors);
        }
        internal void ConnectorCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; other actions such as Replace or Reset leave both
            // the context and the subscriptions unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    IEnumerable<IConnectorInstance> connectors = e.NewItems.OfType<IConnectorInstance>();

                    MonitorForMoveBetweenFlowsheet(connectors);

                    context.AddConnectors(connectors.Where(AreRelated).Select(CreateConnector));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    IEnumerable<IConnectorInstance> removedConnectors = e.OldItems.OfType<IConnectorInstance>();

                    UnmonitorForMoveBetweenFlowsheet(removedConnectors);

                    // The AreRelated filter is applied at removal time, so a connector that is no
                    // longer related is not passed to RemoveConnectors.
                    context.RemoveConnectors(removedConnectors.Where(AreRelated));
                    break;
            }
        }

        private void MonitorForMoveBetweenFlowsheet(IEnumerable<IConnectorInstance> connectorInstances)
        {
            foreach (var connectorInstance in connectorInstances)
            {
                var connector = connectorInstance.GetGraphicalObject("ParentCanvas");
                connector.PropertyChanged += MoveBetweenFlowsheetIfRequired;
            }
        }

        private void UnmonitorForMoveBetweenFlowsheet(IEnumerable<IConnectorInstance> connectorInstances)
        {
            foreach (var connectorInstance in connectorInstances)
            {
                var connector = connectorInstance.GetGraphicalObject("ParentCanvas");
                connector.PropertyChanged -= MoveBetweenFlowsheetIfRequired;
            }
        }

        /// <summary>
        /// Reacts only to OwnerFlowsheetId. The sender must be an IConnectorGraphicalObject whose
        /// Owner is an IConnectorInstance, or the casts throw.
        /// </summary>
        private void MoveBetweenFlowsheetIfRequired(object sender, PropertyChangedEventArgs e)
        {
            IConnectorGraphicalObject connector = (IConnectorGraphicalObject)sender;

            if (e.PropertyName == "OwnerFlowsheetId")
            {
                IConnectorInstance connectorInstance = (IConnectorInstance)connector.Owner;
                if (context.AreRelated(connector))
                {
                    SimConnectorViewModel passportConnector = (SimConnectorViewModel)CreateConnector(connectorInstance);
                    context.AddConnectors(new[] { passportConnector });

                    // Once the new view model is in the context, listeners are notified of both
                    // end references again.
                    connector.OnPropertyChanged("ToReference");
                    connector.OnPropertyChanged("FromReference");
                }
                else
                {
                    // Not related after the move, so the instance is taken out of this context.
                    context.RemoveConnectors(new[] { connectorInstance });
                }
            }
        }
        #endregion
    }
}
