/*
 * Connects two flowsheet models, optionally through a referenced model instance that sits inside
 * the connection. Connect records the previous endpoints, lets the owner process the port
 * connection, and then rewires only the changed sides to the referenced model's matching ports.
 * The From endpoint links to a providing port and the To endpoint to an accepting port, and each
 * port's connection count is kept in step. Disconnect and PreDelete undo those internal links
 * before the base behaviour runs. PreDelete also deletes the referenced model unless
 * KeepReferencedModel is set, and notifies every registered model event handler.
 */
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace NewCode
{
    /// <summary>
    /// Represents a connection between 2 models in a flowsheet.
    /// </summary>
    [DebuggerDisplay("ConnectionModel {this.Name} RefModel {this.referencedModelInstance.ModelType} From:{((ModelKernel)this.FromPortModel).OriginalFullName} To: {((ModelKernel)this.ToPortModel).OriginalFullName}")]
    public class ConnectorModel : Connector, IConnectionModel, IPortConnector, IModelInstance, ISimObject, IDataExtension
    {
        /// <summary>
        /// When true, PreDelete leaves the referenced model instance in place. The default of false
        /// deletes it along with the connector.
        /// </summary>
        public bool KeepReferencedModel { get; set; } = false;
        /// <summary>
        /// Optional model that sits inside the connection. While it is null, every reference-model
        /// wiring step is skipped and StreamName falls back to Name.
        /// </summary>
        private ModelKernel referencedModelInstance;

        public ConnectorModel(Simulation sim, IConnection connType, ISimObject o) : base(sim, connType, o)
        { }

        /// <summary>Will perform the following actions:
        /// 1) Disconnect any port connections
        /// 2) Delete any instance variable reference created for this connection (e.g. Ports.Air.OutFlow)
        /// 3) Optionally delete the referenced model instance if this connection has one (e.g. steam meter connector deletion)
        /// 4) Fire off the OnModelDelete event if # 3 occurs.
        /// </summary>
        /// <param name="simulation"></param>
        public override void PreDelete(Simulation simulation)
        {
            // The reference-model links are undone before base.PreDelete. Both helpers need
            // FromPortModel and ToPortModel to locate the links and do nothing when these are
            // null.
            DisconnectFromPortOfRefModelInstance(simulation);
            DisconnectToPortOfRefModelInstance(simulation);

            base.PreDelete(simulation); // will perform any port connections

            // The submodel is found through the referenced model's Owner and its container's Type.
            // If either is missing, the null-conditional chain deletes nothing, but the handlers
            // below are still notified.
            if (!KeepReferencedModel && referencedModelInstance != null)
            {
                ((ModelKernel)referencedModelInstance?.Owner)?.DeleteSubmodel(simulation, ((Submodel)referencedModelInstance?.container)?.Type, false); // find owning model then calls DeleteModel
            
                // Handlers are told only when the referenced model was meant to be deleted, that
                // is, when it exists and KeepReferencedModel is false.
                foreach (var eh in ModelHelpers.ModelEventHandlers)
                {
                    eh.OnModelDelete(referencedModelInstance);
                }
            }
        }

        /// <summary>
        /// Will disconnect the connection from both its connector and port models, as such, will not call DisconnectModel as handled here
        /// </summary>
        /// <param name="sim"></param>
        /// <param name="portName"></param>
        /// <param name="portValue"></param>
        public override void Disconnect(Simulation sim, string portName, string portValue)
        {
            if (referencedModelInstance != null)
            {
                // Any port name other than FromPortKey, including an unknown one, is treated as
                // the To side. base.Disconnect runs whether or not a referenced model exists.
                if (portName == FromPortKey)
                {
                    DisconnectFromPortOfRefModelInstance(sim);
                }
                else
                {
                    DisconnectToPortOfRefModelInstance(sim);
                }
            }
            base.Disconnect(sim, portName, portValue);
        }


        /// <summary>
        /// Finds the referenced model's single (non-multiple) accepting port whose SourceModelType
        /// matches ToPortModel's. Its first element is the inner source linked to ToPortModel, so
        /// that link is removed. If no port matches, the source is null and no connection count is
        /// decremented.
        /// </summary>
        private void DisconnectToPortOfRefModelInstance(Simulation sim)
        {
            if (ToPortModel != null && referencedModelInstance != null)
            {
                var toModelType = ((ModelKernel)ToPortModel).SourceModelType;
                var toPort = referencedModelInstance.Ports.FirstOrDefault(p => p.Direction == DirectionType.PORTACCEPTTYPE && !p.IsMultiple && p.SourceModelType == toModelType);
                var fromPortModel = toPort?.Arr.Element[0];
                var toPortModel = (ModelKernel)ToPortModel;                
                // We need to remove an SCL connection to avoid having the steaming model stored it's connections in the $SCL of each db file
                ModelKernel.RemovePortConnectionInner(sim, fromPortModel, toPortModel);


                if (fromPortModel != null)
                {
                    ((Port)fromPortModel.container).DecrementConnectionCount(sim, fromPortModel.Name);
                }
            }
        }

        /// <summary>
        /// Mirrors the To-side helper. It matches a providing port on FromPortModel's
        /// SourceModelType and removes the link from FromPortModel to that port's first element,
        /// then lowers that port's count.
        /// </summary>
        private void DisconnectFromPortOfRefModelInstance(Simulation sim)
        {
            if (FromPortModel != null && referencedModelInstance != null)
            {
                var fromPortModel = (ModelKernel)FromPortModel;
                var fromType = ((ModelKernel)FromPortModel).SourceModelType;
                var fromPort = referencedModelInstance.Ports.FirstOrDefault(p => p.Direction == DirectionType.PORTPROVIDETYPE && !p.IsMultiple && p.SourceModelType == fromType);
                var toPortModel = fromPort?.Arr.Element[0];

                ModelKernel.RemovePortConnectionInner(sim, fromPortModel, toPortModel);

                if (toPortModel != null)
                {
                    ((Port)toPortModel.container).DecrementConnectionCount(sim, toPortModel.Name);
                }
            }
        }


        /// <summary>
        /// A connection that routes through a referenced model reports that model's name as its
        /// stream name.
        /// </summary>
        public override string StreamName
        {
            get
            {
                if (referencedModelInstance == null)
                    return Name;

                return referencedModelInstance.Name;
            }
        }

        /// <summary>
        /// Only endpoints on multiple ports update their port's stream-name reference, at their
        /// Index. Revision is incremented even when neither endpoint qualifies.
        /// </summary>
        public override void SetStreamName(Simulation sim, string cName)
        {
            if (FromPortModel != null && ((ModelKernel)FromPortModel).IsMultiple)
            {
                ((Port)((ModelKernel)FromPortModel).container).UpdateReferenceForStreamName(sim, ((ModelKernel)FromPortModel).Index, cName);
            }

            if (ToPortModel != null && ((ModelKernel)ToPortModel).IsMultiple)
            {
                ((Port)((ModelKernel)ToPortModel).container).UpdateReferenceForStreamName(sim, ((ModelKernel)ToPortModel).Index, cName);
            }

            this.Revision++;
        }

        public override bool Connect(bool isBulkConnectInProgress = false, bool isForExpandingInternalPort = false)
        {
            // The simulation is reached through the owner's container, so the owner must sit in a
            // Flowsheet or this cast throws.
            var sim = ((Flowsheet)((ModelKernel)owner).container).Simulation;
            // The endpoints are captured before ProcessPortConnection, which may replace them.
            // ConnectingReferenceModel compares against these copies to rewire only the sides that
            // changed.
            var prevFromPortModel = (ModelKernel)FromPortModel;
            var prevToPortModel = (ModelKernel)ToPortModel;

            var result = ((ModelKernel)owner).ProcessPortConnection(connectionType, sim, null,
                this, null, -1,
                true, null);
            ConnectingReferenceModel(sim, prevFromPortModel, prevToPortModel);
            // The reference-model wiring above runs even when the result is zero or negative. Only
            // the return value reflects failure.
            return result > 0;
        }

        /// <summary>
        /// Each side is handled only when its endpoint is set and differs, by reference, from the
        /// previous one. An existing link from the previous endpoint is removed and its count
        /// decremented before the new link is made and the count incremented. A replacement
        /// therefore leaves the count unchanged, while a first connection raises it by one. The
        /// counter is shared by reference across both sides.
        /// </summary>
        public void ConnectingReferenceModel(Simulation sim, ModelKernel prevFromPortModel, ModelKernel prevToPortModel)
        {
            int counter = 0;
            if (referencedModelInstance != null)
            {
                // Both handles are reused. The To-side block overwrites the models the From side
                // set.
                VariableXHandle fromPortModel = new(), toPortModel = new();

                // map the inport of connection with the outport of ref. model
                if (FromPortModel != null && prevFromPortModel != FromPortModel)
                {
                    fromPortModel.model = (ModelKernel)FromPortModel;

                    var fromToPort = referencedModelInstance.Ports.FirstOrDefault(p => p.Direction == DirectionType.PORTPROVIDETYPE && !p.IsMultiple && p.SourceModelType == ((ModelKernel)FromPortModel).SourceModelType);
                    toPortModel.model = fromToPort?.Arr.Element[0];

                    // If the referenced model has no matching port, this side is skipped entirely,
                    // including removal of the previous endpoint's link.
                    if (toPortModel.model != null)
                    {
                        if (prevFromPortModel != null)
                        {
                            ModelKernel.RemovePortConnectionInner(sim, prevFromPortModel, toPortModel.model);
                            ((Port)toPortModel.model.container).DecrementConnectionCount(sim, toPortModel.model.Name);
                        }

                        ((ModelKernel)owner).PerformAllParametersAndVariablesConnection(sim, fromPortModel, toPortModel, ref counter);
                        ((Port)toPortModel.model.container).IncrementConnectionCount(sim, toPortModel.model.Name);
                    }
                }

                // map the outport of connection with the inport of ref. model
                if (ToPortModel != null && prevToPortModel != ToPortModel)
                {
                    toPortModel.model = (ModelKernel)ToPortModel;
                    var toPort = referencedModelInstance.Ports.FirstOrDefault(p => p.Direction == DirectionType.PORTACCEPTTYPE && !p.IsMultiple && p.SourceModelType == ((ModelKernel)ToPortModel).SourceModelType);
                    fromPortModel.model = toPort?.Arr.Element[0];

                    // The same rule as the From side applies here: without a matching accepting
                    // port, the previous To link is left untouched.
                    if (fromPortModel.model != null)
                    {
                        if (prevToPortModel != null)
                        {
                            ModelKernel.RemovePortConnectionInner(sim, fromPortModel.model, prevToPortModel);
                            ((Port)fromPortModel.model.container).DecrementConnectionCount(sim, fromPortModel.model.Name);
                        }

                        ((ModelKernel)owner).PerformAllParametersAndVariablesConnection(sim, fromPortModel, toPortModel, ref counter);
                        ((Port)fromPortModel.model.container).IncrementConnectionCount(sim, fromPortModel.model.Name);
                    }
                }

            }
        }

        public IModelInstance ReferencedModelInstance
        {
            get { return referencedModelInstance; }

            // A non-null value that is not a ModelKernel makes this cast throw
            // InvalidCastException. A null value is stored as is.
            set { referencedModelInstance = (ModelKernel)value; }
        }

        public string OldInputConnectorName { get; set; }
        public string OldOutputConnectorName { get; set; }

        public Dictionary<string, string> OutConnectorStrings { get; set; }
        public Dictionary<string, double> OutConnectorDouble { get; set; }

        public void RenameFromToMultiPortElementEndPoints(string newConnectorName)
        {
        }

        /// <summary>
        /// The empty body means any call through this virtual on a ConnectorModel removes nothing.
        /// Links to the referenced model are removed by the private helpers through the static
        /// ModelKernel.RemovePortConnectionInner.
        /// </summary>
        protected override void RemovePortConnectionInner(Simulation sim, ModelKernel fromPortModel, ModelKernel toPortModel) {
        }
    }
}
