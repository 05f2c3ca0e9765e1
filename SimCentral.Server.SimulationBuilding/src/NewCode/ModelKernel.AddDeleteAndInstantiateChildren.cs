using Ixvoto.RuleEngine;
using MoreLinq;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities.DependencyContainer;
using NewCode;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;

namespace NewCode {
    public partial class ModelKernel : IIntModelBase
    {
        /// <summary>
        /// Delete the specified parameter instance from this model kernel.
        /// </summary>
        /// <param name="paramInstance">
        /// The parameter instance to be deleted.
        /// </param>
        /// <param name="simulation">
        /// Simulation to which this model belongs
        /// </param>
        public void DeleteParameter(IInternalParameterInstance paramInstance, Simulation simulation)
        {
            // Removes the instance from this kernel and from the simulation's lookup by ObjectId,
            // then lowers both ParameterCount and TotalParameterCount by one so the counters stay
            // in step with Parameters.
            Parameters.Remove(paramInstance);
            simulation.PrimaryKeyParameterDictionary.Remove(paramInstance.ObjectId);
            ParameterCount--;
            TotalParameterCount--;
        }

        /// <summary>
        /// Instantiates externals from type.
        /// </summary>
        /// <param name="sim">The sim.</param>
        private void InstantiateExternalsFromType(Simulation sim)
            {
            // With no library type there is nothing to copy, but ExternalInstances is still set to
            // an empty list so that AddExternal and DeleteExternal can rely on it existing.
            if (SourceModelType == null)
            {
                ExternalInstances = new List<IExternal>();
            }
            else
            {
                // The capacity is sized for every library external, although only those whose
                // condition evaluates true are added.
                ExternalInstances = new List<IExternal>(((LmModelBase)SourceModelType).ExternalDllInterfaceDictionary.Count);
                foreach (ExternalDllInterface ed in ((LmModelBase)SourceModelType).ExternalDllInterfaceDictionary)
                {
                    // An external whose condition is false for this simulation is skipped entirely
                    // rather than created and disabled.
                    if(EvaluationCondition(ed.ConditionName, sim))
                    {
                        AddExternal(sim, ed);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an external to the external list.
        /// </summary>
        internal void AddExternal(Simulation sim, ILmExternalDllInterface lm)
        {
            // ExternalInstances must already exist; InstantiateExternalsFromType creates it.
            ExternalInstance ei = new ExternalInstance(sim);
            ei.SetType(lm, this, sim);
            ExternalInstances.Add(ei);
        }
        /// <summary>
        /// Adds an Submodel to the Submodel list.
        /// </summary>
        public void AddSubmodel(Simulation s, IModelType smType, GraphicalProperties graphicalProperties = null)
            {
            if (Models == null)
            {
                Models = new List<Submodel>();
            }

            // The submodel is added to Models before SubmodelSvc.SetType runs, so it is already in
            // the list while its type is applied.
            Submodel sm = new Submodel(s, this);
            Models.Add(sm);
            SubmodelSvc.SetType(sm, smType, this, s, graphicalProperties);
            // SubmodelCount must stay equal to the number of entries in Models, because
            // DeleteSubmodel walks Models using SubmodelCount as its bound.
            SubmodelCount++;
            s.Revision++;
        }

        /// <summary>
        /// Deletes Submodel to the Submodel list.
        /// </summary>
        public Submodel DeleteSubmodel(Simulation sim, ILmModelBase submodelType, bool retainedVariableParameterValue = false)
        { 
            // The loop is bounded by SubmodelCount, not Models.Count, so the two must agree. Only
            // the first submodel whose Type matches is removed and returned; null is returned when
            // none matches.
            for (int i = 0; i < SubmodelCount; i++)
            {
                Submodel subModel = Models[i];
                if (subModel.Type == submodelType)
                {
                    // Values are kept only when asked for, when the submodel has an element, and
                    // when more than one library template shares this submodel's original last
                    // name, so that a replacement submodel can take them over.
                    if (retainedVariableParameterValue && subModel.Arr.Element != null && ((LmModelBase)SourceModelType).ModelTemplateDictionary.Where(e => e.OriginalSubmodelLastName == subModel.Name).Count() > 1)
                    {
                        Dictionary<string, (object, bool)> replaceableModelvalue = new Dictionary<string, (object, bool)>();
                        ModelKernel mk = subModel.Arr.Element[0];
                        // Only variables that no longer track their default are recorded. Each
                        // entry pairs the value with whether the user set it.
                        for (int j = 0;  j < mk.VariableCount; j++)
                        {
                            if(mk.Variables.A[j].IsTrackingDefault == false)
                            {
                                replaceableModelvalue[mk.Variables.A[j].Name] = (mk.Variables.A[j].Value, mk.Variables.A[j].IsSetByUser);
                            }
                        }
                        // Every parameter is recorded. A parameter with the same name as a
                        // variable overwrites the variable's entry.
                        for (int j = 0; j < mk.ParameterCount; j++)
                        {
                            replaceableModelvalue[mk.Parameters[j].Name] = (mk.Parameters[j].InstanceValue, mk.Parameters[j].IsSetByUser);
                        }
                        if (ReplaceableModelValue == null) ReplaceableModelValue = new Dictionary<string, Dictionary<string, (object, bool)>>();

                        // Entries are keyed by submodel name, so deleting a second submodel with
                        // the same name replaces the values saved earlier.
                        ReplaceableModelValue[subModel.Name] = replaceableModelvalue;
                    }

                    // An extension submodel has its remove handlers invoked before it leaves the
                    // list, while its first element can still be passed to them.
                    if (subModel.ExtensionModel)
                    {
                        //clean up AddModel - clean up any variables that were created
                        ModelHelpers.InvokeEventHandlersOnRemoveSubModel(FindTopModel(), new IModelInstance[] { subModel.Arr.Element[0] });
                    }
                    // The count is lowered and the entry removed before PreDelete runs, so
                    // PreDelete sees the submodel already detached from Models.
                    SubmodelCount--;
                    Models.RemoveAt(i);
                    subModel.PreDelete(sim);

                    //Reference model to remove it when type is not used
                    ((ISimulationReferenceSupport)subModel.SourceModelType)?.RemoveReferencedBy(sim.ObjectId, subModel.ObjectId);
                    // Flowsheet equations are checked again only for extension submodels.
                    if (subModel.ExtensionModel)
                    {
                        sim.CheckFlowsheetEquations(true);
                    }
                    // This raises this kernel's Revision and, as the other add and delete methods
                    // here do, sim.Revision.
                    Revision++;
                    sim.Revision++;
                    return subModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes External from externalInstances list.        /// </summary>
        public void DeleteExternal(Simulation sim, ILmExternalDllInterface externalType)
        {
            // Matches are collected first and removed afterwards, because removing from
            // ExternalInstances inside the indexed loop would skip the next entry. More than one
            // external may share the same interface type, and all of them are removed.
            List<IExternal> deletedExternal = null;
            for (int i = 0; i < ExternalInstances.Count; i++)
            {
                IExternal external = ExternalInstances[i];
                if (external.ExternalDllInterfaceInfo == externalType)
                {
                    if (deletedExternal == null)
                    {
                        deletedExternal = new List<IExternal>();
                    }
                    deletedExternal.Add(external);
                }
            }
            if (deletedExternal != null)
            {
                foreach (IExternal ex in deletedExternal)
                {
                    ex.PreDelete();
                    ExternalInstances.Remove(ex);
                    sim.PrimaryKeyExternalDictionary.Remove(ex.ObjectId);
                }
                // The revision is raised once per call, and only when at least one external was
                // removed.
                sim.Revision++;
            }

        }

        /// <summary>
        /// Attempt to find the named child.
        /// </summary>
        /// <param name="childName">
        /// Possible child's name.
        /// </param>
        /// <param name="child">
        /// If found, the child, otherwise null.
        /// </param>
        /// <returns>
        /// False if the child could not be found.
        /// </returns>
        public bool TryGetChildByName(string childName, out ISimObject child)
        {
            // The search goes in a fixed order: parameters, variables, submodels, ports,
            // connectors, graphical objects, then equations. Each step accepts only a single
            // match, so an ambiguous name falls through to the next kind.
            List<AbstractParameterXHandle> pf = FindParameters(childName, null, null, null);
            if (pf.Count == 1)
            {
                child = pf[0].Param;
                return true;
            }
            List<VariableXHandle> vf = FindVariables(childName, null, null, null);
            if (vf.Count == 1)
            {
                // Variables are not ISimObjects themselves, so a wrapper is built from the owning
                // model and the variable's index.
                child = new VariableWrapper(vf[0].model, vf[0].varIndex);
                return true;
            }
            List<ModelXHandle> sf = FindSubmodels(childName, null);
            if (sf.Count == 1)
            {
                child = sf[0].Submodel;
                return true;
            }
            List<PortXHandle> pof = FindPorts(childName, null, null, null);
            if (pof.Count == 1)
            {
                child = pof[0].Port;
                return true;
            }
            List<ConnectorXHandle> cf = FindConnectors(childName, null);
            if (cf.Count == 1)
            {
                child = cf[0].Connector;
                return true;
            }

            object o = GetGraphicalObject(childName);

            if (o != null)
            {
                // Any graphical object found by name must also be an ISimObject, or this cast
                // throws.
                child = (ISimObject)o;
                return true;
            }
            // Only equation names are compared ignoring case. When Equations is null, child
            // becomes null and the lookup fails.
            child = Equations?.Find(a=>a.Name.Equals(childName, StringComparison.OrdinalIgnoreCase));
            if (child != null)
            {
                return true;
            }
            child = null;
            return false;
        }

        /// <summary>
        /// Delete's the specified Port instance from this model kernel.
        /// </summary>
        /// <param name="portType">
        /// Name of the port.
        /// </param>
        public Port DeletePort(Simulation sim, IPortType portType)
        {
            // Only the first port of the given type is removed. PortCount bounds the loop and must
            // match Ports.Count.
            for (int i = 0; i < PortCount; i++)
            {
                Port port = Ports[i];
                if (port.Type == portType)
                {
                    Ports.RemoveAt(i);
                    PortCount--;
                    port.PreDelete(sim);
                    sim.Revision++;
                    // Reference conditions are updated after the port has left Ports, so they
                    // reflect the list without it.
                    port.UpdateReferenceConditions(Conditions, sim, this);
                    return port;
                }
            }
            return null;
        }

        /// <summary>
        /// Tracks the connector attached to the port of the specified type.
        /// </summary>
        /// <param name="sim">The simulation instance.</param>
        /// <param name="portType">Type of the port.</param>
        public void TrackPortConnector(Simulation sim, IPortType portType)
        {
            Port port = Ports.FirstOrDefault(p => p.Type == portType);
            if (port != null && port.Arr.Element != null)
            {
                long connectorId;
                // A ConnectorId of -1 means the port's first element has no connector, so there is
                // nothing to track.
                if ((connectorId = port.Arr.Element[0].ConnectorId) != -1)
                {
                    // The result of the lookup is not checked, so a connector that is not found is
                    // passed on as null.
                    sim.PrimaryKeyDictionary.TryGetValueFromHandle(connectorId, out ISimObject connector);
                    TrackConnectorForPort(sim, port, connector);
                }
            }
        }

        /// <summary>
        /// Deletes an Equation from Equations list.
        /// </summary>
        /// <param name="sim">The simulation instance.</param>
        /// <param name="equationType">Type of the equation.</param>
        public void DeleteEquation(Simulation sim, ILmEquation equationType)
            {
            // Only the first equation built from the given template is removed, and the loop stops
            // there.
            for (int i = 0; i < Equations.Count; i++)
            {
                IEquation eq = Equations[i];
                if (eq.GetTemplate() == equationType)
                {
                    Equations.RemoveAt(i);
                    eq.PreDelete();
                    sim.PrimaryKeyEquationDictionary.Remove(eq.ObjectId);
                    sim.Revision++;
                    break;
                }
            }
        }

        /// <summary>
        /// Adds a port to the port list.
        /// </summary>
        public void AddPort(Simulation sim, IPortType t)
        {
            if (Ports == null)
            {
                Ports = new List<Port>();
            }
            Port port = new Port(sim, this);
            // The port is added to Ports before its type is applied. Reference conditions are
            // updated only after SetType, when the port's type is known.
            Ports.Add(port);

            PortSvc.SetType(port, t, this, sim);
            port.UpdateReferenceConditions(Conditions, sim, this);
            PortCount++;
            sim.Revision++;
        }

        /// <summary>
        /// Instantiates submodel from type.
        /// </summary>
        /// <param name="sim">The sim.</param>
        public void InstantiateSubmodelFromType(Simulation sim)
        {
            ModelKernel me = this;
            // The counters are zeroed before rebuilding. When SourceModelType is set, submodels
            // are appended to any existing Models list rather than to a fresh one.
            TotalSubmodelCount = 0;
            SubmodelCount = 0;
            if (SourceModelType == null)
            {
                Models = new List<Submodel>();
            }
            else
            {
                for (int i = 0; i < ((LmModelBase)SourceModelType).ModelTemplateDictionary.Count; i++)
                {
                    IModelType submodelType = (IModelType)((LmModelBase)SourceModelType).ModelTemplateDictionary[i];

                    // Templates whose condition is false are not instantiated and do not count
                    // toward SubmodelCount.
                    if (EvaluationCondition(submodelType.ConditionName, sim))
                    {
                        if (Models == null)
                        {
                            Models = new List<Submodel>();
                        }

                        Submodel sm = new Submodel(sim, this);
                        Models.Add(sm);
                        SubmodelSvc.SetType(Models[Models.Count - 1], submodelType, me, sim, null);
                        SubmodelCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Instantiates from Model type.
        /// </summary>
        /// <param name="sim">The sim.</param>
        /// <param name="modelType">Type of the model.</param>
        /// <returns>The model.</returns>
        public IModelBase InstantiateExtendedSubModel(ISimulationInternal sim, IModelType modelType, string instanceName = null)
            {
            // Without both a model type and a library type for this kernel, nothing is created and
            // null is returned.
            if (modelType == null || SourceModelType == null)
            {
                return null;
            }

            if (Models == null)
            {
                Models = new List<Submodel>();
            }

            Simulation s = (Simulation)sim;
            Submodel sm = new Submodel(s, this);

            // Each call takes a new object count, which makes the extension type key unique. For
            // example, a count of 7 gives the key "EM_7".
            long count = sim.GetNextObjectCount();
            sm.Type = new ExtensionModelType(
                String.Join("_", "EM", count),
                ((NameKey)modelType.PrimaryKey).FullName,
                count,
                modelType);

            // The generated key is the type's identity, while the visible name comes from
            // GetNextExtendedSubmodelName and may use instanceName.
            sm.Type.Name = GetNextExtendedSubmodelName(modelType, instanceName);

            SubmodelSvc.SetType(sm, this, s, modelType, null, null);
            // ExtensionModel is set here; DeleteSubmodel relies on it to run remove handlers and
            // re-check flowsheet equations.
            sm.ExtensionModel = true;

            Models.Add(sm);

            // Globals are synced and add handlers invoked only once the submodel is in Models and
            // counted. The handlers receive its first element, so SetType must have created one.
            SubmodelCount++;

            //re-sync globals for this extended model
            sim.GlobalsContainer.SyncGlobalsStates(sm);

            //invoke add submodel event handlers
            ModelHelpers.InvokeEventHandlersOnAddSubModel(FindTopModel(), new IModelInstance[] { sm.Arr.Element[0] });

            return sm;
        }

        /// <summary>
        /// Instantiates ports from library model type.
        /// </summary>
        /// <param name="sim">The sim.</param>
        public void InstantiatePortFromType(Simulation sim)
        {
            // Ports is always replaced here, unlike Models in InstantiateSubmodelFromType, and
            // both port counters restart at zero.
            TotalPortCount = 0;
            PortCount = 0;
            if (SourceModelType == null)
            {
                Ports = new List<Port>();
            }
            else
            {
                Ports = new List<Port>(((LmModelBase)SourceModelType).PortTemplateDictionary.Count);

                for (int i = 0; i < ((LmModelBase)SourceModelType).PortTemplateDictionary.Count; i++)
                {
                    IPortType portType = (IPortType)((LmModelBase)SourceModelType).PortTemplateDictionary[i];

                    // Ports whose condition is false are left out and not counted.
                    if (EvaluationCondition(portType.ConditionName, sim))
                    {
                        Port p = new Port(sim, this);
                        Ports.Add(p);
                        PortSvc.SetType(p, portType, this, sim);
                        PortCount++;
                        p.UpdateReferenceConditions(Conditions, sim, this);
                    }
                }
            }
        }

        /// <summary>
        /// Instantiates connections from library model type.
        /// </summary>
        /// <param name="sim">The sim.</param>
        private void InstantiateConnectionsFromType(Simulation sim)
        {
            if (SourceModelType == null)
            {
                return;
            }

            // Parameter connections are made before all other connections, so that the other
            // connections see parameter values that are already connected.
            InstantiateParameterConnectionsFromType(sim);
            InstantiateAllConnectionsThatAreNotParameterConnectionFromType(sim);
        }

        /// <summary>
        /// Instantiates connections from library model type.
        /// </summary>
        /// <param name="sim">The sim.</param>
        private void InstantiateAllConnectionsThatAreNotParameterConnectionFromType(Simulation sim)
        {
            foreach (IConnection ct in SourceModelType.ConnectionDictionary)
            {
                if (!ct.ConnectionError && !ct.IsParameterConnection)
                {
                    // A connection counts toward ConnectionCount only when ProcessConnection
                    // returns a positive status; a skipped, ignored or failed connection returns
                    // zero or less.
                    if (ProcessConnection(ct, sim) > 0)
                    {
                        ConnectionCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Instantiates the parameter connections from library model type.
        /// </summary>
        /// <param name="sim">The sim.</param>
        public void InstantiateParameterConnectionsFromType(Simulation sim)
        {
            foreach (IConnection ct in SourceModelType.ConnectionDictionary)
            {
                if (!ct.ConnectionError && ct.IsParameterConnection)
                {
                    if (ProcessConnection(ct, sim) > 0)
                    {
                        ConnectionCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the type of the model.
        /// </summary>
        /// <param name="sim">Simulation reference</param>
        public void SetType(Simulation sim, bool selectIcon = true)
        {
            // Connection processing is switched off while parameters, conditions, ports, variables
            // and submodels are built, so ProcessConnection returns 0 for any connection triggered
            // before every endpoint exists. It is switched back on just before connections are
            // instantiated.
            IgnorePortConnectionProcessing = true;
            // Condition processing is suppressed only while parameters, conditions and ports are
            // created, and is re-enabled before variables are instantiated.
            IgnoreConditionProcessing = true;
            InstantiateParametersFromType(sim);
            InstantiateConditionFromType(sim);
            InstantiatePortFromType(sim);
            IgnoreConditionProcessing = false;
            InstantiateVariablesFromType(sim);
            InstantiateSubmodelFromType(sim);
            IgnorePortConnectionProcessing = false;
            InstantiateConnectionsFromType(sim);
            InstantiateEquationsFromType(sim);
            InstantiateExternalsFromType(sim);
            // Owner must be a ModelKernel, or this cast throws. An icon is selected only for
            // models contained in a flowsheet, and only when the caller asks for one.
            if (((ModelKernel)Owner).container is IFlowsheet && selectIcon)
            {
                NewCode.GraphicalContainer.SelectIcon(this, sim);
            }
        }

        /// <summary>
        /// Removes the connection.
        /// </summary>
        /// <param name="c">The connection.</param>
        /// <param name="sim">The simulation.</param>
        /// <param name="parameterObjectId">if not -1, indicates a parameter connection in the 
        /// case of a parameter change or deletion of a parameter</param>
        /// <param name="index">The index of the parameter connected. -1 indicates a scalar
        /// parameter.</param>
        /// <param name="parameterOldValue"> The old value of a parameter connection</param>
        /// <returns>Instance variables added for each parameter connection.</returns>
        public int RemoveConnection(
            IConnection c,
            Simulation sim,
            long parameterObjectId = -1,
            int index = -1,
            int parameterOldValue = -1,
            bool isLibraryChangePropagation = false,
            ISimObject typePropagationRootObject = null)
        {
            // A connection marked with an error is ignored unless a library change is being
            // propagated, in which case it is still removed.
            if (c.ConnectionError && !isLibraryChangePropagation)
            {
                return 0;
            }
            else if (c.IsParameterConnection)
            {
                // During library propagation, a parameter connection is removed by matching
                // submodel or port type and then falls through to the variable, port and model
                // checks below. Outside propagation it returns straight away.
                if (isLibraryChangePropagation == true && typePropagationRootObject != null)
                {
                    if (typePropagationRootObject is IModelType || typePropagationRootObject is IPortType)
                    {
                        ILmModelBase lmModelBaseType = (ILmModelBase)typePropagationRootObject;
                        RemoveExistingConnectionByMatchingSubmodelOrPortType(c, sim, lmModelBaseType);
                    }
                }
                else
                {
                    return RemoveParameterConnection(c, sim, parameterObjectId, parameterOldValue);
                }
            }
            if (c.IsVariableConnection)
            {
                if (isLibraryChangePropagation == true && typePropagationRootObject != null)
                {
                    if (typePropagationRootObject is IModelType || typePropagationRootObject is IPortType)
                    {
                        ILmModelBase lmModelBaseType = (ILmModelBase)typePropagationRootObject;
                        RemoveExistingConnectionByMatchingSubmodelOrPortType(c, sim, lmModelBaseType);
                    }
                }
                else
                {
                    return RemoveVariableConnection(c, sim, parameterObjectId, parameterOldValue);
                }
            }
            // Port and model connections are removed the same way whether or not a library change
            // is being propagated.
            if (c.IsPortConnection)
            {
                return RemoveInternalPortConnection(c, sim);
            }
            else if (c.IsModelConnection)
            {
                return RemoveModelConnection(c, sim);
            }
            return 0;
        }

        /// <summary>
        /// Processes the specified connection.  This routine only makes connections within the
        /// context of the current model.  It can be expaqnded to process connections to submodels
        /// with the following changes, each differentiated by the sourceModelContext being non-
        /// null.
        ///  1.  The finding of variables to connect, which should use FindChild if the
        ///      respective sourceModelContext's are not null.
        ///  2.  The relativePortName, which currently must be resolved to a Port instance.
        ///      If the corresponding sourceModelContext is not null, it must instead either
        ///      be resolved to a PortRef, which is to be used to connect variable instances
        ///      in the nested model and the owning model, either directly (for input ports) or
        ///      indirectly through wire variables (for output ports), or else to both a PortRef
        ///      and a RootRef which together constitute an ExternalPortRef, which is used to
        ///      connect variable instances to external-to-flowsheet hooks.  The resolution of the
        ///      port within a submodel can be done by searching instantiations for the
        ///      Port with a matching relative port name.
        /// </summary>
        /// <param name="connectionType"></param>
        /// <param name="sim"></param>
        /// <param name="portElementModelKernel"></param>
        /// <param name="paramIndex"></param>
        /// <param name="fromPort"></param>
        /// <param name="paramIndexName"></param>
        /// <returns>
        /// status code (-1 to 2 = -error, 1 = normal, 2 = normal and ignore variable, 3 = wire
        /// </returns>
        public int ProcessConnection(IConnection connectionType, Simulation sim, ModelKernel portElementModelKernel = null, int paramIndex = -1, bool fromPort = true, string paramIndexName = null)
        {
            // Returns 0 while SetType is still building the model's parts, and also when the
            // connection's condition is false for this simulation.
            if (IgnorePortConnectionProcessing)
            {
                return 0;
            }

            if (EvaluationCondition(connectionType.ConditionName, sim) == false)
            {
                return 0;
            }

            if (connectionType.IsParameterConnection)
            {
                return ProcessParameterConnection(connectionType, sim);

            }
            else if (connectionType.IsVariableConnection)
            {
                return ProcessVariableConnection(connectionType, sim);
            }
            else if (connectionType.IsPortConnection)
            {
                return ProcessPortConnection(connectionType, sim, null, null, portElementModelKernel, paramIndex, fromPort, paramIndexName);
            }
            else if (connectionType.IsModelConnection)
            {
                return ProcessModelConnection(connectionType, sim);
            }
            return 0;
        }

        private void CreatePortConnector(IConnection c, Simulation sim, string usingModelTypeName, Connector portConnector,
            ModelKernel pFrom, ModelKernel pTo, string cName)
        {
            // When no connector is given, one with the same name is reused only if it already
            // joins the same two port models. Otherwise a new connector is created with that name.
            if (portConnector == null)
            {
                Connector portWireVar = null;
                if (Connectors != null)
                    portWireVar = Connectors.FirstOrDefault(conn => (conn.Name == cName));

                if (portWireVar == null || portWireVar.FromPortModel != pFrom || portWireVar.ToPortModel != pTo)
                {
                    // A plain Connector is made when no using model type name is given; otherwise
                    // a ConnectorModel is made.
                    if (string.IsNullOrWhiteSpace(usingModelTypeName))
                    {
                        portWireVar = new Connector(sim, c, this) { FromPortModel = pFrom, ToPortModel = pTo, Name = cName };
                    }
                    else
                    {
                        portWireVar = new ConnectorModel(sim, c, this) { FromPortModel = pFrom, ToPortModel = pTo, Name = cName };
                    }
                    AddConnector(sim, portWireVar);
                    //make the connection
                    portConnector = portWireVar;
                    // Connection counts are raised on both ends only for an Out to In link. A link
                    // with only one end is counted on that single end, and an output-only link is
                    // counted only when the connector belongs to the flowsheet model.
                    if ((pFrom != null && pTo != null) && (pFrom.Direction == DirectionType.Out) && (pTo.Direction == DirectionType.In))
                    {
                        IncrementPortConnectionCount(sim, portConnector, pFrom, pTo, true, true);
                    }
                    else if (pFrom == null && pTo != null && pTo.Direction == DirectionType.In)
                    {
                        //when you add a variable_input to a flowsheet, after deleting all the instances then there is no frompm
                        IncrementPortConnectionCount(sim, portConnector, pFrom, pTo, false, true);
                    }
                    else if (pFrom != null && pTo == null && pFrom.Direction == DirectionType.Out && portConnector.Owner == sim.Flowsheet.Model)
                    {
                        //when you add a variable_output to a flowsheet, after deleting all the instances then there is no toPM
                        IncrementPortConnectionCount(sim, portConnector, pFrom, pTo, true, false);
                    }
                }
                else
                {
                    portConnector = portWireVar;
                }
            }
            else
            {
                // These flags mark ends that the connector lacked and that this call now supplies.
                // neitherWasNull is true only when both ends are being supplied at once.
                bool fromWasNull = portConnector.FromPortModel == null && pFrom != null;
                bool toWasNull = portConnector.ToPortModel == null && pTo != null;
                bool neitherWasNull = fromWasNull && toWasNull;

                if (portConnector.FromPortModel == null)
                {
                    if (portConnector.ToPortModel != null && pFrom != null || pFrom != null && !neitherWasNull)
                    {
                        IncrementPortConnectionCount(sim, portConnector, pFrom, pTo, fromWasNull, toWasNull);
                    }
                    else if (pTo != null)
                    {
                        pTo.ConnectorId = portConnector.ObjectId;
                    }
                }
                else
                {
                    // When the from end is being moved, the old end's connector id is cleared: the
                    // wall id for an In port, or the normal id for any other port. The count then
                    // moves from the old port to the new one, but is never lowered below zero.
                    ModelKernel previousFrom = (ModelKernel)portConnector.FromPortModel;
                    if (previousFrom.Direction == DirectionType.In)
                    {
                        previousFrom.WallPortConnectorId = -1;
                        ((Port)previousFrom.container).ClearWallPortConnection();
                    }
                    else if (previousFrom != pFrom)
                    {
                        previousFrom.ConnectorId = -1;
                    }

                    if (previousFrom != pFrom && ((Port)previousFrom.container).ConnectionCount != 0)
                    {
                        ((Port)previousFrom.container).ConnectionCount--;
                        ((Port)pFrom.container).IncrementConnectionCount(sim, pFrom.Name);
                    }
                }
                portConnector.FromPortModel = pFrom;

                if (portConnector.ToPortModel == null)
                {
                    if ((portConnector.FromPortModel != null && pTo != null || pTo != null && !neitherWasNull) && pTo.Direction != DirectionType.Out)
                    {
                        IncrementPortConnectionCount(sim, portConnector, pFrom, pTo, fromWasNull, toWasNull);
                    }
                    else if (pFrom != null)
                    {
                        pFrom.ConnectorId = portConnector.ObjectId;
                    }
                }
                else
                {
                    // This path expects pTo to be non-null. The branch is chosen by the previous
                    // end's direction, matching the wall id it clears.
                    ModelKernel previousTo = (ModelKernel)portConnector.ToPortModel;
                    if (previousTo.Direction == DirectionType.Out)
                    {
                        previousTo.WallPortConnectorId = -1;
                        ((Port)previousTo.container).ClearWallPortConnection();
                    }
                    else if (previousTo != pTo)
                    {
                        previousTo.ConnectorId = -1;
                    }

                    // The count moves from the old to end to the new one only when both the old to
                    // port and the from port are counted as connected.
                    if (previousTo != pTo && ((Port)previousTo.container).ConnectionCount != 0 && ((ModelKernel)portConnector.FromPortModel).container.ConnectionCount != 0)
                    {
                        ((Port)previousTo.container).DecrementConnectionCount(sim, previousTo.Name);
                        IncrementPortConnectionCount(sim, portConnector, pFrom, pTo, false, true);
                    }
                }
                portConnector.ToPortModel = pTo;

            }
            if (pFrom != null && pTo != null)
            {
                // An In to Out wall link stores the connector as the wall connector on both ends
                // and returns early, so this connector's Revision is not raised in that case.
                if (pFrom.Direction == DirectionType.In && pTo.Direction == DirectionType.Out)
                {
                    pTo.WallPortConnectorId = portConnector.ObjectId;
                    pFrom.WallPortConnectorId = portConnector.ObjectId;
                    return;
                }
                else if (pFrom.Direction == DirectionType.In && pTo.Direction == DirectionType.In)
                {
                    ((Port)pFrom.container).AddWallPortConnection(pTo.ObjectId);
                    if (((Port)pFrom.container).IsExternalStreamConnected(pFrom.Name) && ((Port)pTo.container).ConnectionCount == 0)
                    {
                        ((Port)pTo.container).IncrementConnectionCount(sim, pTo.Name);
                    }
                    pFrom.WallPortConnectorId = portConnector.ObjectId;
                    pTo.ConnectorId = portConnector.ObjectId;
                }
                else if (pFrom.Direction == DirectionType.Out && pTo.Direction == DirectionType.Out)
                {
                    ((Port)pTo.container).AddWallPortConnection(pFrom.ObjectId);
                    if (((Port)pTo.container).IsExternalStreamConnected(pTo.Name) && ((Port)pFrom.container).ConnectionCount == 0)
                    {
                        ((Port)pFrom.container).IncrementConnectionCount(sim, pFrom.Name);
                    }
                    pTo.WallPortConnectorId = portConnector.ObjectId;
                    pFrom.ConnectorId = portConnector.ObjectId;
                }
            }
            portConnector.Revision++;
        }


        /// <summary>
        /// The update flags assume that the matching port is not null. The connector id is recorded
        /// whenever an end exists: an In from port or an Out to port holds it as the wall
        /// connector, and any other end holds it as the normal connector.
        /// </summary>
        private static void IncrementPortConnectionCount(Simulation sim, Connector portConnector,
            ModelKernel pFrom, ModelKernel pTo,
            bool fromPortUpdate, bool toPortUpdate)
        {
            if (fromPortUpdate)
            {
                ((Port)pFrom.container).IncrementConnectionCount(sim, pFrom.Name);
            }
            if (toPortUpdate)
            {
                ((Port)pTo.container).IncrementConnectionCount(sim, pTo.Name);
            }
            if (pFrom != null)
            {
                if (pFrom.Direction == DirectionType.In)
                {
                    pFrom.WallPortConnectorId = portConnector.ObjectId;
                }
                else
                {
                    pFrom.ConnectorId = portConnector.ObjectId;
                }
            }
            if (pTo != null)
            {
                if (pTo.Direction == DirectionType.Out)
                {
                    pTo.WallPortConnectorId = portConnector.ObjectId;
                }
                else
                {
                    pTo.ConnectorId = portConnector.ObjectId;
                }
            }
        }

        /// <summary>
        /// Returns a new unique variable wire name.
        /// </summary>
        /// <returns>A string containing the new name.</returns>
        public string NextConnectorName(ILmModelBase portType = null)
        {
            if (portType != null)
            {
                // NameStartingNumber is one-based and is turned into an offset. For example, 5
                // becomes 4, and a missing value becomes 0.
                int startNum = (portType.NameStartingNumber ?? 1) - 1;
                // The port type's own prefix is used when it has one; otherwise names start with
                // "S".
                if (!string.IsNullOrEmpty(portType?.NamePrefix))
                {
                    return GetUniqueName(portType, null, startNum);
                }

                return GetUniqueName(null, "S", startNum);
            }

            return GetUniqueName(null, "S");
        }
    }
}
