using System.Collections.Specialized;
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.UndoEngine;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// Array variable with one element per stream connected to a multiple port named in the
    /// dimension, e.g. "Inlet.StreamList" uses port "Inlet".
    /// </summary>
    public class VariableInstanceStreamList : VariableInstanceState
    {
        const string StreamListString = ".StreamList";
        private string dimension = null;
        // From this port, the array variable elements should be created/realized
        private PortInstance port = null;

        public VariableInstanceStreamList(IVariableInstance variableState, string dimension) : base(variableState)
        {
            this.dimension = dimension;
            // Clearing for refreshing old variable instance data.
            VariableInstancePrimaryParent.VariableState.ClearVarData();
            if (SetPortReferenceFromDimensionString())
            {
                RealizeVariableArrayElements(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), null);
                // Subscribed only after the initial build so the first realization is not driven
                // by an event; Unregister must detach it or the port keeps this state alive.
                port.ConnectionsChanged += this.PortConnectionsChanged;
            }
        }

        #region Event Handlers

        internal void PortConnectionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Assumes the port's top object is an ISimulation; the undo context lets removals and
            // additions be recorded.
            ISimulationUndoRedo undoRedo = ((ISimulation)port.TopObject).SimulationUndoRedo;
            RealizeVariableArrayElements(e, undoRedo);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets type of the variable implementing state.
        /// </summary>
        public override ArraySupportVectorType VariableVectorType
        {
            get
            {
                return ArraySupportVectorType.StreamList;
            }
        }

        /// <summary>
        /// GetArray length
        /// </summary>
        public override int ArraySize
        {
            get
            {
                return this.VariableInstanceParent.VariableDataList.Count;
            }
        }

        /// <summary>
        /// Gets or sets the dimension.
        /// </summary>
        public override string Dimension
        {
            get
            {
                return dimension;
            }

            set
            {
                if (this.dimension != value)
                {
                    this.dimension = value;
                }
            }
        }

        /// <summary>
        /// Gets the array element.
        /// </summary>
        public override List<IVariableData> VariableDataList
        {
            get
            {
                return this.VariableInstanceParent.VariableDataList;
            }
        }


        /// <summary>
        /// Gets or sets FluidType information in this variable instance.
        /// </summary>
        public override IFluidType CurrentFluidType { get; set; }

        /// <summary>
        /// Provides subscript based access for IVariableInstanceState
        /// </summary>
        /// <param name="index">subscript. indexer value can only access elements at [0] to [VariableInstanceParent.VariableDataList.Count-1]</param>
        public override IVariableData this[int index]
        {
            get
            {
                // Out-of-range indexes return null instead of throwing.
                if ((index >= 0) && (index < VariableInstanceParent.VariableDataList.Count))
                {
                    return VariableInstanceParent.VariableDataList[index];
                }

                return null;
            }
        }

        /// <summary>
        /// Provides subscript based access for IVariableInstanceState
        /// </summary>
        /// <param name="elementName">name of the array element</param>
        public override IVariableData this[string elementName]
        {
            get
            {
                return this.VariableInstancePrimaryParent.GetArrayElement(elementName);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Implement IDispose interface
        /// </summary>
        public override void Dispose()
        {
            VariableInstancePrimaryParent.VariableState.ClearVarData();
            Unregister();
        }

        /// <summary>
        /// unregisters from PortConnectionsChanged
        /// </summary>
        public override void Unregister()
        {
            if (port != null)
            {
                port.ConnectionsChanged -= this.PortConnectionsChanged;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Realize the VariableInstanceParent VariableElements, based on the port connections change
        /// </summary>
        /// <param name="e">notifyCollectionChanged Event Arguments</param>
        private void RealizeVariableArrayElements(NotifyCollectionChangedEventArgs e, ISimulationUndoRedo undoRedo = null)
        {
            // Move actions are ignored; element order is set only on reset or by appending.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    RealizeVariableArrayElementOnAddition(e, undoRedo);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RealizeVariableArrayElementsOnRemoval(e, undoRedo);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    RealizeVariableArrayElementOnReset();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    RealizeVariableArrayElementsOnReplace(e);
                    break;
            }
        }

        /// <summary>
        /// Realize the VariableElements on reset
        /// </summary>
        private void RealizeVariableArrayElementOnReset()
        {
            VariableInstancePrimaryParent.VariableState.ClearVarData();
            // A single port gets no per-stream elements, so it ends with only the placeholder
            // element.
            if (port.IsMultiple)
            {
                int index = 0;
                foreach (PortInstance portElementInstance in port.Instances)
                {
                    // Elements are keyed by the connected container name, and the index follows
                    // the order of the port's instances.
                    IVariableData variableElement = CreateVariableData(portElementInstance, index);
                    SetVariableElementFixedState(variableElement);
                    VariableInstancePrimaryParent.VariableState.InsertVarData(variableElement, index);
                    index++;
                }
            }

            // The list is never left empty; a placeholder with an empty component name stands in
            // when nothing is connected.
            AddDummyVariableDataItemToVariableInstanceIfNeeded();
        }

        /// <summary>
        /// Create variable data element passing port element instance 
        /// </summary>
        /// <param name="portElementInstance">Port element instance for which to create the variable</param>
        private IVariableData CreateVariableData(PortInstance portElementInstance, int index)
        {
            return new VariableData(VariableInstancePrimaryParent, portElementInstance.Container.Name, GetConnectorName(portElementInstance.ConnectorName))
            { Index = index };
        }

        /// <summary>
        /// Helper method to get the connector name for the connector given connector name
        /// </summary>
        /// <param name="connectorName">model name for the model for which the connector is to be found </param>
        private string GetConnectorName(string connectorName)
        {
            // If the connector refers to a differently named model, that model's name is used, so
            // the element follows the referenced model.
            IConnectionModel connection = ((IModelBase)this.VariableInstanceParent.MainFlowsheet()).FindConnectorByName(connectorName) as IConnectionModel;
            if (connection != null && connection.ReferencedModelInstance != null &&
                !connection.ReferencedModelInstance.Name.Equals(connectorName, StringComparison.OrdinalIgnoreCase))
            {
                return connection.ReferencedModelInstance.Name;
            }
            else
            {
                return connectorName;
            }
        }

        /// <summary>
        /// Realize the VariableElements on removal of a variable element
        /// </summary>
        /// <param name="e">notifyCollectionChanged Event Arguments</param>
        private void RealizeVariableArrayElementsOnRemoval(NotifyCollectionChangedEventArgs e, ISimulationUndoRedo undoRedo)
        {
            IVariableData targetVariableElement = GetTargetVariableElementOldItems(e);

            if (targetVariableElement != null)
            {
                VariableInstancePrimaryParent.VariableState.RemoveVarData(targetVariableElement);
            }

            if (undoRedo != null)
            {
                // Records port and removed stream name, e.g. "Inlet:S1", so undo can tie the
                // removal back to this port.
                undoRedo.SetCustomData(port.Name + ":" + (string)e.OldItems[0]);
            }

            AddDummyVariableDataItemToVariableInstanceIfNeeded();
        }

        /// <summary>
        /// Return the corresponding variable element to the port removed from collection.
        /// </summary>
        /// <param name="e">notifyCollectionChanged Event Arguments</param>
        private IVariableData GetTargetVariableElementOldItems(NotifyCollectionChangedEventArgs e)
        {
            // Only the first old item is handled; the event is assumed to carry one stream name
            // per change.
            return VariableInstanceParent.VariableDataList.Find(variableElement => variableElement.ComponentName == (string)e.OldItems[0]);
        }

        /// <summary>
        /// Realize the VariableElements on replace of a variable element
        /// </summary>
        /// <param name="e">notifyCollectionChanged Event Arguments</param>
        private void RealizeVariableArrayElementsOnReplace(NotifyCollectionChangedEventArgs e)
        {
            IVariableData targetVariableElement = VariableInstanceParent.VariableDataList.Find(variableElement => variableElement.ComponentName == (string)e.OldItems[0]);
            if (targetVariableElement != null)
            {
                // Renames keep the same element, so its value and specification survive the
                // rename.
                targetVariableElement.ComponentName = (string)e.NewItems[0];
                targetVariableElement.ProcessRename();
            }
        }

        /// <summary>
        /// Realize the VariableElements on addition of a variable element
        /// </summary>
        /// <param name="e">notifyCollectionChanged Event Arguments</param>
        private void RealizeVariableArrayElementOnAddition(NotifyCollectionChangedEventArgs e, ISimulationUndoRedo undoRedo)
        {
            IVariableData targetVariableElement = GetTargetVariableElementNewItems(e);
            // An existing element with the same name means the stream is already realized, which
            // avoids duplicates on repeated events.
            if (targetVariableElement == null)
            {
                // The placeholder goes before the real element so the new element's index equals
                // the count of real elements.
                RemoveDummyVariableDataItemFromVariableInstanceIfAny();
                PortInstance portElementInstance = this.port[e.NewItems[0] as string];
                IVariableData variableElement = CreateVariableData(portElementInstance, VariableInstanceParent.VariableDataList.Count);
                SetVariableElementFixedState(variableElement);
                AddVarData(variableElement);
                if (undoRedo != null && undoRedo.HintedSnapshot != null)
                {
                    undoRedo.HintedSnapshot.RecordChange(VariableInstanceParent.FlattenName());
                }
            }
        }

        /// <summary>
        /// Add the given variable data to var data list
        /// </summary>
        /// <param name="varElement">Var data for the port instance for which variable data is added</param>
        private void AddVarData(IVariableData varElement)
        {
            VariableInstancePrimaryParent.VariableState.AddVarData(varElement);
        }

        /// <summary>
        /// Return the corresponding variable element in new items
        /// </summary>
        /// <param name="e">notifyCollectionChanged Event Arguments</param>
        private IVariableData GetTargetVariableElementNewItems(NotifyCollectionChangedEventArgs e)
        {
            return VariableInstanceParent.VariableDataList.Find(variableElement => variableElement.ComponentName == (string)e.NewItems[0]);
        }

        private void SetVariableElementFixedState(IVariableData varElement)
        {
            if (VariableInstanceParent.TopObject as Simulation is Simulation simulation)
            {
                // A new element takes its specified flag from the merged declaration for the
                // current simulation mode; it is left unchanged outside a Simulation.
                varElement.IsSpecified = VariableInstancePrimaryParent.VariableState.MergedDeclaration.IsSpecified[(int)simulation.CurrentSimulationMode];
            }
        }

        /// <summary>
        /// Remove Dummy Variable Data from Variable Data Instance if any exist
        /// </summary>
        private void RemoveDummyVariableDataItemFromVariableInstanceIfAny()
        {
            if (VariableInstanceParent.VariableDataList != null)
            {
                // A placeholder is recognised by its empty component name; only the first one is
                // removed.
                IVariableData dummyVariableDataItem = VariableInstanceParent.VariableDataList.Find(variableElement => string.IsNullOrEmpty(variableElement.ComponentName));

                if (dummyVariableDataItem != null)
                {
                    VariableInstancePrimaryParent.VariableState.RemoveVarData(dummyVariableDataItem);
                }
            }
        }

        /// <summary>
        /// Add Dummy Variable Data to Variable Data Instance if connected port dont exist
        /// </summary>
        private void AddDummyVariableDataItemToVariableInstanceIfNeeded()
        {
            if (VariableInstanceParent.VariableDataList.Count == 0)
            {
                VariableData dummyVariableDataItem = new VariableData(VariableInstancePrimaryParent);
                // The placeholder is marked specified and user-set, so it is counted as a fixed
                // value.
                dummyVariableDataItem.IsSpecified = true;
                dummyVariableDataItem.IsSetByUser = true;
                VariableInstancePrimaryParent.VariableState.AddVarData(dummyVariableDataItem);
            }
        }

        /// <summary>
        /// Set the Port reference
        /// </summary>
        private bool SetPortReferenceFromDimensionString()
        {
            bool status = false;
            // Throws ArgumentOutOfRangeException when the dimension has no ".StreamList" part,
            // since IndexOf returns -1.
            string portName = dimension.Substring(0, dimension.IndexOf(StreamListString, StringComparison.OrdinalIgnoreCase));
            ModelBase ownerModel = VariableInstanceParent.Owner as ModelBase;

            if (ownerModel != null)
            {
                ModelBase simObject;
                bool portInstanceFound = ownerModel.PortInstanceDictionary.TryGetSimObject(portName, out simObject);
                if (portInstanceFound)
                {
                    port = simObject as PortInstance;
                    status = port != null;
                }
            }

            return status;
        }
        #endregion
    }
}
