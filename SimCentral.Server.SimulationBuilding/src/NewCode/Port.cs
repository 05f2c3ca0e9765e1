/*
 * Represents one port instance on a model, holding its array elements as ModelKernel objects in
 * Arr and binding them to a library port type (Type) and a source model type. Connections are
 * counted in connectionCount. For non-single ports the count is kept distinct per connected port
 * name in connectedPortNames, and every change is forwarded to the ports listed in
 * wallPortConnections and refreshes conditions that reference the port type. Condition expressions
 * compare integers against ConnectionCount. Renames, deletions and type rebinding
 * (UpdateMissingTypes, UpdateDeleteModelType) update the elements, connectors, dimension
 * declarations and revisions together, so these methods rely on one another's bookkeeping.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using System.Xml.Linq;
using System.IO.Compression;
using SolutionEngine;
using SolutionEngine.Factory;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;
#endregion

namespace NewCode
{
    /// <summary>
    /// The Test* members below let a condition expression use the port as an operand by comparing
    /// its ConnectionCount. Only integer operands are accepted; string, double and bool operands
    /// raise the NumberOfConnectionsMustBeAnInteger message.
    /// </summary>
    [DebuggerDisplay("{Name} PortInstance --> Type {ModelType}")]
    public class Port : IIntModelBase, IModelBase, IModelInstance, ISimObject, IDataExtension, IGraphicalContainer, ISimObjectInConditionExpressions, IPortInstance
    {
        /// <summary>
        /// Holds the port's elements: Element has one ModelKernel per element, IndexInfo.E3 holds
        /// the element index names, and IndexType tells whether the port is an array. Element can
        /// be null, and UpdateMissingTypes sets it to null while rebinding the type.
        /// </summary>
        public ArraySupport<ModelKernel> Arr;

        /// <summary>
        /// The library port type. IsMultiple, Direction, ReferencedByList, the condition owner and
        /// the fallback primary keys are all read through it, so most members need it to be set.
        /// </summary>
        public IPortType Type;

        /// <summary>
        /// Maps a variable name to the ObjectIds of equations that reference it. It stays null
        /// until the first AddReferencedByEquation call creates it.
        /// </summary>
        public Dictionary<string, HashSet<long>> ReferencedByEquation { get; private set; }

        /// <summary>
        /// Holds only the local part of the revision; the public Revision property adds the source
        /// model type's revision on top of it.
        /// </summary>
        private int revision;
        private IGraphicalContainer graphicalContainer;
        /// <summary>
        /// Created once in the constructor; AddExtension and GetExtension forward to it.
        /// </summary>
        private readonly IDataExtension modelDataExtension;

        /// <summary>
        /// When set, MissingModelTypes reports the type as unlicensed and
        /// GetModelTypeDeletedTooltip names this licence.
        /// </summary>
        public string RequiredLicenseName;

        /// <summary>
        /// Raw connection counter. For non-single ports it counts distinct connected port names.
        /// For single ports it can rise above one, but ConnectionCount caps what callers see at
        /// one.
        /// </summary>
        private short connectionCount;
        /// <summary>
        /// The library model type currently bound; SetModelTypeSource moves the referenced-by
        /// registration whenever this changes.
        /// </summary>
        private ILmModelBase sourceType;
        /// <summary>
        /// Message raised when a condition compares the connection count with a non-integer
        /// operand.
        /// </summary>
        private const string NumberOfConnectionsMustBeAnInteger = "NumberOfConnections must be an integer.";
        /// <summary>
        /// ObjectIds of model kernels (elements of other ports) linked to this port through wall
        /// ports. Connection-count changes and element renames are forwarded to them.
        /// </summary>
        private HashSet<long> wallPortConnections;
        /// <summary>
        /// Case-insensitive set of connected port names; it is null for single ports and is created
        /// by InitializeConnectedPortNames.
        /// </summary>
        private HashSet<string> connectedPortNames;
        /// <summary>
        /// Cached type key set by SetModelTypeSource. When null, ModelTypePrimaryKey falls back to
        /// the keys on Type.
        /// </summary>
        private NameKey modelTypePrimaryKey;

		#region Constructors

		/// <summary>
		/// Port Constructor
		/// </summary>
		public Port(SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation sim, ModelKernel owner)
        {
            Type = null;
            // The global instance tally is incremented only when Common.FlagCountInstances is on.
            if (Common.FlagCountInstances)
                Common.GPortCount++;
            modelDataExtension = new DataExtension();
            // objectId is readonly, so this is the only place it can be assigned; it comes from
            // the simulation's running object counter.
            objectId = sim.GetNextObjectCount();
            sim.PrimaryKeyDictionary.AddWithoutCheckingTopObject(this);
            // Owner has only a getter, so the owning model kernel is fixed for the lifetime of the
            // port.
            Owner = owner;
            connectionCount = 0; // no connector have been connected to it yet
        }

        #endregion

        public string ModelInstanceReport(string header = "Nothing", bool showModelTooltip = false, bool showVariableValues = true,
                                          ISimulationInternal simulation = null)
        {
            throw new NotImplementedException();
        }

        public string ModelInstanceReportWithOptions(ISimulationInternal simulation, IModelInstanceReportStructureOptions options, string header = "Nothing")
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Records that an equation references the named variable, creating the map on first use.
        /// The inner set ignores a repeated equation id, so adding the same pair twice has no
        /// effect.
        /// </summary>
        public void AddReferencedByEquation(string varName, long equationObjectId)
        {
            if (ReferencedByEquation == null)
            {
                ReferencedByEquation = new Dictionary<string, HashSet<long>>();
            }
            if (ReferencedByEquation.TryGetValue(varName, out var r))
            {
                r.Add(equationObjectId);
            }
            else
            {
                ReferencedByEquation.Add(varName, new HashSet<long> { equationObjectId });
            }
        }

        /// <summary>
        /// An unknown variable name is ignored. Removing the last id leaves an empty set stored
        /// under that name rather than removing the entry.
        /// </summary>
        public void RemoveReferencedByEquation(string varName, long equationObjectId)
        {
            if (ReferencedByEquation.TryGetValue(varName, out var r))
            {
                r.Remove(equationObjectId);
            }
        }

        /// <summary>
        /// A port counts as an array for every index type except None and Undefined.
        /// </summary>
        public bool IsArray()
        {
            var indexType = Arr.IndexType;
            return indexType != ArrayIndexType.None && indexType != ArrayIndexType.Undefined;
        }

        // This is to return a number of the size of the Array
        public int ArraySize()
        {
            return ArraySupportSvc<ModelKernel>.Size(ref Arr);
        }

        /// <summary>
        /// Moves the referenced-by registration from the old source type to the new one, keyed by
        /// simulation id and port id. Unless isCloneType is set, the cached type key is refreshed
        /// in this order: the new source's PrimaryKey, then Type.ModelTypePrimaryKey, then
        /// Type.PrimaryKey. A null type only unregisters the old source.
        /// </summary>
        public void SetModelTypeSource(Simulation sim, ILmModelBase type, bool isCloneType = false)
        {
            sourceType?.RemoveReferencedBy(sim.ObjectId, ObjectId);
            sourceType = type;
            type?.AddReferencedBy(sim.ObjectId, ObjectId);

            // Clone types keep the existing key, so a placeholder type bound by
            // UpdateDeleteModelType does not change the type name the port reports.
            if (!isCloneType)
            {
                modelTypePrimaryKey = sourceType != null ? sourceType.PrimaryKey : Type.ModelTypePrimaryKey ?? Type.PrimaryKey;
            }
        }

        /// <summary>
        /// Returns the string to use for PortConnector.FromPortName or PortConnector.ToPortName
        /// </summary>
        public static string GetConnectorPortName(SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation, ref IPortConnector portConnector, string emptyValue)
        {
            ISimObject portModel;
            // emptyValue also selects the side: "<FromPath>" means the From end, and any other
            // value means the To end. ClearAllChildren passes the same strings to Disconnect.
            var connector = (Connector)portConnector;
            if (emptyValue == "<FromPath>")
            {
                // A port model that is missing, or whose handle is no longer in the simulation
                // dictionary, is a stale reference. It is cleared on the connector and the
                // placeholder text is returned in place of a name.
                if (connector.FromPortModel == null
                    || !simulation.PrimaryKeyDictionary.ContainsHandle(connector.FromPortModel.ObjectId))
                {
                    connector.FromPortModel = null;
                    return emptyValue;
                }
                portModel = connector.FromPortModel;
            }
            else
            {
                if (connector.ToPortModel == null
                    || !simulation.PrimaryKeyDictionary.ContainsHandle(connector.ToPortModel.ObjectId))
                {
                    connector.ToPortModel = null;
                    return emptyValue;
                }
                portModel = connector.ToPortModel;
            }

            // Walks up the owner chain from the port model until it reaches the connector's owner,
            // pushing each name. The stack then yields the names from outermost to innermost.
            var nameElements = new Stack<string>();
            do
            {
                nameElements.Push(portModel.Name);
                portModel = portModel.Owner;
            } while (portModel != portConnector.Owner);

            // Pops the names and joins them with dots. For example, a port element P owned by
            // submodel S, which the connector owner contains, gives the stack [P, S], which is
            // read back as "S.P".
            var builder = PooledStringBuilder.GetInstance();
            StringBuilder text = builder.Builder;

            while (true)
            {
                var name = nameElements.Pop();
                text.Append(name);

                if (nameElements.Count == 0)
                {
                    break;
                }
                text.Append('.');
            }

            // Returns the builder to its pool as well as producing the string, so the builder must
            // not be used after this call.
            return builder.ToStringAndFree();
        }

        public string GetElementName(short index)
        {
            return PortSvc.GetElementName(this, index);
        }

        public string GetElementComponentName(int index)
        {
            // Reads the component name of the given element straight from the array support,
            // passing false for its last flag.
            return ArraySupportSvc<ModelKernel>.GetElementComponentNameOfArrSupp(in Arr, index, false);
        }

        #region IModelBase
        /// <summary>
        /// The number of Parameters of the ModelInstance 
        /// </summary>
        public int ParameterCount
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The number of Variables of the ModelInstance
        /// </summary>
        public int VariableCount
        {
            get { throw new NotImplementedException(); }
        }

        public void UpdateChildrenModelTypeMissing()
        {
            throw new NotImplementedException();
        }

        public string CanvasBackgroundColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public IEnumerable<ICanvasGraphicalObject> GraphicalObjects => throw new NotImplementedException();

        /// <summary>
        /// Every port reports the Port implementation type, whatever its library type is.
        /// </summary>
        public ModelImplementationType Implementation => ModelImplementationType.Port;

        /// <summary>
        /// Uses the full name of the resolved type key, so it follows the same fallback chain as
        /// ModelTypePrimaryKey.
        /// </summary>
        public string ModelType => ModelTypePrimaryKey.FullName;

        public bool ModelTypeDeleted { get; set; }

        public bool ExtensionModel { get; set; }

        public bool IsHiddenModel
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Falls back from the cached key to Type.ModelTypePrimaryKey and then to Type.PrimaryKey,
        /// so a port with no cached key still reports its library type.
        /// </summary>
        public NameKey ModelTypePrimaryKey => modelTypePrimaryKey ?? Type.ModelTypePrimaryKey ?? Type.PrimaryKey;

        public string Name
        {
            // The name is derived by PortSvc from the port itself rather than stored, so the port
            // cannot be renamed through this property.
            get { return PortSvc.GetBaseName(this); }
            set => throw new NotImplementedException();
        }

        public string GetName()
        {
            return Name;
        }

        public bool IsTopObjectLibraryNameSpace => throw new NotImplementedException();

        public string ConditionName
        {
            // Taken from the port type; it is null when no type is set.
            get => Type?.ConditionName;
            set => throw new NotImplementedException();
        }

        #endregion

        #region ISimObject

        public long GetNextObjectCount()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Property which uniquely identifies a ModelInstance with a Simulation
        /// Set and get functions are required to be defined in all the subclasses
        /// </summary>
        public int SequenceId { get; set; }

        public ISimObject Owner { get;  }

        public long OwnerObjectKey => throw new NotImplementedException();

        public int Revision
        {
            // The getter adds the source model type's revision to the local value, and the setter
            // subtracts it again, so a value written reads back unchanged. For example, with a
            // source revision of 5, setting 12 stores 7 and reading returns 12, and Revision++
            // raises the visible value by exactly one.
            get
            {
                var r = revision;
                var type = SourceModelType;
                if (type != null)
                {
                    r += type.Revision;
                }
                return r;
            }
            set => revision = value - (SourceModelType?.Revision ?? 0);
        }

        readonly long objectId;

        public long ObjectId => objectId;

        public long ObjectKey => throw new NotImplementedException();

        public PrimaryKey PrimaryKey => throw new NotImplementedException();

        public ISimObject TopObject => throw new NotImplementedException();

        /// <summary>
        /// Gets the original submodel last name of an item being checked in
        /// </summary>
        public string OriginalSubmodelLastName { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        /// <summary>
        /// Gets the original name of an item being checked in
        /// </summary>
        public string OriginalFullName => throw new NotImplementedException();
        /// <summary>
        /// The original submodel name if this item is a submodel.
        /// Blank otherwise.
        /// </summary>
        public string OriginalSubmodelFullName => throw new NotImplementedException();
        /// <summary>
        /// Gets the type of this object.
        /// </summary>
        public SimObject.ItemTypes ItemType => SimObject.ItemTypes.Port;

        /// <summary>
        /// Returns the KeyNamespace for this item.
        /// This specifies which namespace this item belongs to, e.g. Function or Model
        /// </summary>
        public NamespaceKey.KeyNamespace KeyNamespace => throw new NotImplementedException();

        /// <summary>
        /// Returns true if this object is a library namespace.
        /// </summary>
        public bool IsLibraryNameSpace => false;
        
        /// <summary>
        /// A port has no dictionary of its own: reads return null and writes are discarded.
        /// </summary>
        public KeyDictionary PrimaryKeyDictionary { get => null; set { } }

        /// <summary>
        /// Determines if an object allows duplicates.
        /// True indicates that duplicates are allowed.
        /// </summary>
        public bool AllowDuplicates => throw new NotImplementedException();

        /// <summary>
        /// Returns true if this object has a template error.
        /// This is true if a library object cannot be found from the value of the PrimaryKey  
        /// </summary>
        public bool HasTemplateError => throw new NotImplementedException();

        public NameKey SourceNameKey
        {
            // Reads through sourceType, so a source model type must be bound before this,
            // SourceObjectId or SourceRevision is read.
            get => sourceType.PrimaryKey;
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the Description from the Type of the Port
        /// </summary>
        public string Description
        {
            get => Type?.Description;
            set => throw new NotImplementedException();
        }

        public long SourceObjectId
        {
            get => sourceType.ObjectId;
            set => throw new NotImplementedException();
        }

        public int SourceRevision
        {
            get => sourceType.Revision;
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the ItemType as a string value.
        /// This is used for sorting based on item type.
        /// </summary>
        public string ItemTypeString
        {
            get => "Model";
        }

        /// <summary>
        /// Indicates if this is item can be replaced.
        /// </summary>
        public bool IsReplaceable => throw new NotImplementedException();

        public bool SystemGenerated { get; }

        #endregion

        #region IDataExtension

        public IReadOnlyDictionary<Type, object> DataExtensions => throw new NotImplementedException();

        public IReadOnlyDictionary<string, object> NamedDataExtensions => throw new NotImplementedException();

        /// <summary>
        /// Extensions are kept in the DataExtension created in the constructor, one per type as
        /// that object manages them.
        /// </summary>
        public void AddExtension<T>(T dataExtension) where T : class
        {
            modelDataExtension.AddExtension(dataExtension);
        }

        public T GetExtension<T>() where T : class
        {
            return modelDataExtension.GetExtension<T>();
        }

        #endregion
        #region IGraphicalContainer
        public IGraphicalContainer GraphicalContainer
        {
            get => graphicalContainer;
            set => graphicalContainer = value;
        }

        /// <summary>
        /// Returns null while no graphical container is attached.
        /// </summary>
        public Dictionary<string, ICanvasGraphicalObject> GraphicalObjectsDictionary => graphicalContainer?.GraphicalObjectsDictionary;

        public ICanvasGraphicalObject FirstCanvasGraphicalObject()
        {
            throw new NotImplementedException();
        }

        public ICanvasGraphicalObject GetGraphicalObject(string name)
        {
            // Needs GraphicalContainer to be set first; the lookup is delegated to the container.
            return graphicalContainer.GetGraphicalObject(name);
        }

        #endregion

        /// <summary>
        /// The source type bound by SetModelTypeSource; Revision, HasFluidInTemplate and
        /// GetGroupsFromModelType read it.
        /// </summary>
        public ILmModelBase SourceModelType => sourceType;

        /// <summary>
        /// The IModelBase views of the recursive parameter and port lists return null, while the
        /// public members of the same names are separate.
        /// </summary>
        IList<IParameterInstance> IModelBase.ParametersRecursive => null;

        public IList<Parameter> ParametersRecursive => throw new NotImplementedException();

        public IList<IVariableInstance> VariablesRecursive => throw new NotImplementedException();

        IList<IModelBase> IModelBase.AllPortInstancesRecursive => null;

        public IList<ModelBase> AllPortInstancesRecursive => throw new NotImplementedException();

        public int NumberOfOverSpecifications { get; set; }

        public int NumberOfUnderSpecifications { get; set; }

        public int DegreesOfFreedom { get; set; }

        /// <summary>
        /// The port icon has a fixed size of 50 by 68 units, independent of its type.
        /// </summary>
        public double IconWidth => 50d;

        public double IconHeight => 68d;

        public bool HasCurveInTemplate => throw new NotImplementedException();

        /// <summary>
        /// Number of connections of this port. A single port reports at most one connection.
        /// </summary>
        public int ConnectionCount
        {
            get
            {
                // Non-single ports report the raw distinct count. A single port reports 1 for any
                // positive count, so a single port with three connections still reads as 1.
                if (!PortSvc.IsSinglePort(this))
                {
                    return connectionCount;
                }
                return connectionCount > 0 ? 1 : 0;
            }
            // The value is cast to short before clamping, so negative input becomes 0. A value
            // above the short range wraps first; for example, 40000 becomes -25536 and then clamps
            // to 0.
            set => connectionCount = Math.Max((short)value, (short)0);
        }

        /// <summary>
        /// Must run before connections are counted on a non-single port, because
        /// IncrementConnectionCount, DecrementConnectionCount and IsExternalStreamConnected read
        /// connectedPortNames directly. The ignore-case comparer makes "In1" and "in1" the same
        /// connection.
        /// </summary>
        public void InitializeConnectedPortNames()
        {
            connectedPortNames = PortSvc.IsSinglePort(this) ? null : new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        public bool IsExternalStreamConnected(string portName)
        {
            // Non-single ports answer per name from the set; single ports answer for any name by
            // whether any connection exists.
            if (!PortSvc.IsSinglePort(this))
            {
                return connectedPortNames.Contains(portName);
            }
            return connectionCount > 0;
        }

        /// <summary>
        /// Decrements without forwarding to wall ports; DecrementConnectionCount adds that
        /// forwarding. The name is removed for non-single ports even when the count is already 0.
        /// </summary>
        public void DecrementConnectionCountWithoutUpdateWallPort(Simulation sim, string portName)
        {
            if (!PortSvc.IsSinglePort(this))
            {
                connectedPortNames.Remove(portName);
            }

            // At a count of 0 the method returns before refreshing conditions or bumping Revision,
            // so an extra disconnect changes nothing else.
            if (connectionCount == 0)
            {
                return;
            }
            connectionCount--;

            var ownerModelKernel = (ModelKernel)Owner;
            // Each condition that references the port type is located by its position in the
            // owning library type's ConditionDictionary and re-evaluated on the owner. The owner's
            // Conditions list must therefore be ordered like that dictionary.
            foreach (var pair in Type.ReferencedByList)
            {
                if (pair.Value == ReferenceByType.Condition)
                {
                    Type.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(pair.Key, out var conditionType);
                    ownerModelKernel.Conditions?[((ILmModelBase)Type.Owner)
                        .ConditionDictionary.IndexOf((IAbstractCondition)conditionType)].UpdateValueAndReference(ownerModelKernel, sim, false);
                }
            }
            // The revision is bumped last, after the count and conditions have changed.
            Revision++;
        }

        /// <summary>
        /// Updates this port first and then forwards the decrement to every wall-port connection.
        /// </summary>
        public void DecrementConnectionCount(Simulation sim, string portName)
        {
            DecrementConnectionCountWithoutUpdateWallPort(sim, portName);
            UpdateWallPortConnectionCount(sim, false);
        }

        public void IncrementConnectionCount(Simulation sim, string portName)
        {
            // For non-single ports a repeated name is ignored, so the same connected port is
            // counted once. The condition refresh, wall-port forwarding and revision bump below
            // still run for a repeated name.
            if (!PortSvc.IsSinglePort(this))
            {
                if (!connectedPortNames.Contains(portName))
                {
                    connectedPortNames.Add(portName);
                    connectionCount++;
                }
            }
            else
            {
                connectionCount++;
            }

            var ownerModelKernel = (ModelKernel)Owner;
            foreach (var pair in Type.ReferencedByList)
            {
                if (pair.Value == ReferenceByType.Condition)
                {
                    Type.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(pair.Key, out var conditionType);
                    ownerModelKernel.Conditions?[((ILmModelBase)Type.Owner)
                        .ConditionDictionary.IndexOf((IAbstractCondition)conditionType)].UpdateValueAndReference(ownerModelKernel, sim, false);
                }
            }
            // The increment is forwarded to the wall-port connections before this port's revision
            // is bumped.
            UpdateWallPortConnectionCount(sim, true);
            Revision++;
        }

        /// <summary>
        /// Forwards a connection-count change to the port containing each wall-connected kernel.
        /// Ids no longer in the simulation are skipped, and so is any kernel whose container is
        /// this port.
        /// </summary>
        private void UpdateWallPortConnectionCount(Simulation sim, bool increment)
        {
            if (wallPortConnections == null || wallPortConnections.Count == 0)
            {
                return;
            }

            // Tracks which ports were already updated during this call, so a non-multiple port is
            // changed once even when several of its elements appear in the set.
            var updatedPorts = new HashSet<long>();
            foreach (var id in wallPortConnections)
            {
                if (!sim.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(id, out var connected))
                {
                    continue;
                }

                // The connected kernel is an element of another port, and its container is that
                // port.
                var connectedPort = (Port)((ModelKernel)connected).container;
                if (connectedPort.ObjectId == ObjectId)
                {
                    continue;
                }

                // Multiple ports are updated for every connected element, each under that
                // element's name. Non-multiple ports are updated only the first time they appear.
                if (connectedPort.IsMultiple || !updatedPorts.Contains(connectedPort.ObjectId))
                {
                    updatedPorts.Add(connectedPort.ObjectId);
                    if (increment)
                    {
                        // This call runs the same propagation on the connected port, over that
                        // port's own wall-port connections.
                        connectedPort.IncrementConnectionCount(sim, connected.Name);
                    }
                    else
                    {
                        connectedPort.DecrementConnectionCount(sim, connected.Name);
                    }
                }
            }
        }

        public IEnumerable<string> MissingModelTypes
        {
            get
            {
                // A licence problem takes precedence: it yields "Unlicensed", the licence name and
                // the type name separated by tabs. Otherwise a deleted type yields its bare name,
                // and in all other cases nothing is yielded.
                if (RequiredLicenseName != null && ModelType != null)
                {
                    yield return "Unlicensed\t" + RequiredLicenseName + "\t" + ModelType;
                }
                else if (ModelTypeDeleted && ModelType != null)
                {
                    yield return ModelType;
                }
            }
        }

        public IList<NameKey> MissingFluidTypes { get; }

        /// <summary>
        /// True only when a source type is bound and that type declares a fluid parameter.
        /// </summary>
        public bool HasFluidInTemplate => SourceModelType != null && SourceModelType.HasFluidParameter;

        public IReadOnlySimObjectDictionary<IVariableInstance> VariableDictionary => throw new NotImplementedException();

        public IReadOnlySimObjectDictionary<IParameterInstance> ParameterDictionary => throw new NotImplementedException();

        /// <summary>
        /// A port contains no submodels, conditions, variables, equations or ports of its own, so
        /// these enumerations are always empty.
        /// </summary>
        public IEnumerable<IModelBase> GetModels()
        {
            return Array.Empty<IModelBase>();
        }

        public IEnumerable<IModelBase> GetAllModels()
        {
            return GetModels();
        }

        public void AssembleSubmodels(XNamespace ns, XElement element)
        {
            throw new NotImplementedException();
        }

        public void AssemblePorts(XNamespace ns, XElement element)
        {
            throw new NotImplementedException();
        }

        public void AssembleConnectionModelVariables(XNamespace ns, XElement pElement)
        {
            throw new NotImplementedException();
        }

        public void AssembleVariables(XNamespace ns, XElement pElement)
        {
            throw new NotImplementedException();
        }

        public void AssembleConnectors(XNamespace ns, XElement element)
        {
            throw new NotImplementedException();
        }

        public void AssembleTrends(XNamespace ns, XElement element)
        {
            throw new NotImplementedException();
        }

        public void AssembleProfile(XNamespace ns, XElement element)
        {
            throw new NotImplementedException();
        }

        public bool HaveSimObjects()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IConditionInstance> GetConditions()
        {
            return Array.Empty<IConditionInstance>();
        }

        public IEnumerable<IVariableInstance> GetVariables()
        {
            return Array.Empty<IVariableInstance>();
        }

        public IVariableInstance GetFirstVariable(string name)
        {
            // A port has no variables, so asking for the first one throws, while the OrDefault
            // variant below returns null.
            throw new InvalidOperationException();
        }

        public IVariableInstance GetFirstOrDefaultVariable(string name)
        {
            return null;
        }

        public IEnumerable<IEquation> GetEquations()
        {
            return Array.Empty<IEquation>();
        }

        public IEnumerable<IModelBase> GetPorts()
        {
            return Array.Empty<IModelBase>();
        }

        public IEnumerable<IModelBase> GetConnectors()
        {
            throw new NotImplementedException();
        }

        public FluidType FindFluidType(string fluidTypeName)
        {
            throw new NotImplementedException();
        }

        /// <summary>The fluid type by name, as the model's interface hands it out.</summary>
        IFluidType IModelBase.FindFluidType(string fluidTypeName) => FindFluidType(fluidTypeName);

        public ILmReadOnlySimObjectDictionary<IGroup> GetGroupsFromModelType()
        {
            // Returns null when no source type is bound.
            return sourceType?.GroupsDictionary;
        }

        public void LoadIcon()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the name of this port prefixed with the names of the enclosing submodels.
        /// </summary>
        public string GetSubmodelFullName()
        {
            // A port owned directly by the simulation gets an empty name. Otherwise owner names
            // are prefixed while the owning kernel's container is a Submodel. For example, port P
            // whose owner S sits in submodel container chain S, T gives "T.S.P" once the walk
            // reaches a non-submodel container.
            ISimObject owner = Owner;
            if (owner is SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation)
            {
                return string.Empty;
            }

            string fullName = Name;
            IModelBase container = ((ModelKernel)owner).container;
            while (container is Submodel)
            {
                fullName = owner.Name + "." + fullName;
                owner = owner.Owner;
                container = ((ModelKernel)owner).container;
            }
            return fullName;
        }

        public Dictionary<string, double> GetGraphicalDoubles()
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> GetGraphicalStrings()
        {
            throw new NotImplementedException();
        }

        public void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties)
        {
            // Position and size handling is shared with submodels through Submodel's static
            // method.
            Submodel.SetGraphicalPositionSize(doubleProperties, this);
        }

        public void SetGraphicalStyleColorLabel(Dictionary<string, string> stringProperties)
        {
            throw new NotImplementedException();
        }

        public bool IsChildInSelfOrImmediateSubModels(string flattenName)
        {
            throw new NotImplementedException();
        }

        public void LoadGraphicData()
        {
            throw new NotImplementedException();
        }

        public bool IsNameInUse(string name)
        {
            throw new NotImplementedException();
        }

        public string UniqueName(string root)
        {
            throw new NotImplementedException();
        }

        public bool RemoveGraphicalObject(string name)
        {
            throw new NotImplementedException();
        }

        public ICanvasGraphicalObject AddGraphicalObject(IGraphicalContainer owner, string name)
        {
            throw new NotImplementedException();
        }

        public void AddDirtyChild(WorkInProgress work)
        {
            throw new NotImplementedException();
        }

        public void Accept(ISimObjectBaseVisitor visitor)
        {
            throw new NotImplementedException();
        }

        public bool TryGetChildBySubmodelName(string childName, out ISimObject child)
        {
            throw new NotImplementedException();
        }

        public long[] FindOwners()
        {
            throw new NotImplementedException();
        }

        public void ProcessRename(ISimObject originator)
        {
            throw new NotImplementedException();
        }

        public bool TryGetChildrenByName(string childName, out List<ISimObject> children)
        {
            throw new NotImplementedException();
        }

        public bool TryGetChildByName(string childName, out ISimObject child)
        {
            // Looks only in the first array element, so the port must have at least one element.
            return Arr.Element[0].TryGetChildByName(childName, out child);
        }

        public ISimObject GetChildByName(string childName)
        {
            throw new NotImplementedException();
        }

        public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            throw new NotImplementedException();
        }

        public bool StopIntegrating()
        {
            throw new NotImplementedException();
        }

        public ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotImplementedException();
        }

        public void ClearReference()
        {
            throw new NotImplementedException();
        }

        public void PreDelete()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The port is removed from the primary key dictionary before its elements, connectors,
        /// variables and parameters are removed.
        /// </summary>
        public void PreDelete(Simulation sim)
        {
            sim.PrimaryKeyDictionary.RemoveItem(this);
            ClearAllChildren(sim);
        }

        /// <summary>
        /// Removes the array elements of this port from the simulation together with their connectors,
        /// variables and parameters.
        /// </summary>
        public void ClearAllChildren(Simulation sim)
        {
            // Nothing is removed while the port has no elements.
            if (Arr.Element == null)
            {
                return;
            }

            foreach (var element in Arr.Element)
            {
                // Each element has its spec and solve errors cleared before it leaves the primary
                // key dictionary.
                element.ClearSpecAndSolveErrors();
                sim.PrimaryKeyDictionary.RemoveItem(element);

                if (sim.PrimaryKeyDictionary.TryGetValueFromHandle(element.ConnectorId, out var connection))
                {
                    var connector = (Connector)connection;
                    // A connector whose connection type is not owned by the flowsheet's type is
                    // deleted outright. Otherwise only the end that points at this element is
                    // disconnected, leaving the connector on the flowsheet.
                    if (connector.ConnectionType.Owner != sim.Flowsheet.Type)
                    {
                        ((ModelKernel)connection.Owner).DeleteConnector(sim, connector);
                    }
                    else if (connector.FromPortModel == element)
                    {
                        connector.Disconnect(sim, "FromPort", "<FromPath>");
                    }
                    else if (connector.ToPortModel == element)
                    {
                        connector.Disconnect(sim, "ToPort", "<ToPath>");
                    }
                }

                // Only multiple ports have a wall-port connector per element, and that connector
                // is always deleted.
                if (element.IsMultiple && sim.PrimaryKeyDictionary.TryGetValueFromHandle(element.WallPortConnectorId, out connection))
                {
                    ((ModelKernel)connection.Owner).DeleteConnector(sim, (Connector)connection);
                }

                // Each variable is taken by reference from the backing array, then unhooked from
                // connections, globals and totalized recording before it leaves the variable
                // dictionary.
                for (int i = 0; i < element.Variables.Count; i++)
                {
                    ref Variable variable = ref element.Variables.A[i];
                    ModelKernel.UpdateConnectionsOnRemovalOfVariable(sim, ref variable, element);
                    sim.GlobalsContainer.RemoveGlobalVariable(variable.ObjectId);
                    SystemVariableRecorder.RemoveTotalizedVariable(sim, this, variable.LmVariableType);
                    sim.PrimaryKeyVariableDictionary.Remove(variable.ObjectId);
                }

                // Each parameter is pre-deleted before it is removed from the parameter dictionary
                // and the globals.
                foreach (var parameter in element.Parameters)
                {
                    ((ISimObject)parameter).PreDelete();
                    sim.PrimaryKeyParameterDictionary.Remove(((ISimObject)parameter).ObjectId);
                    sim.GlobalsContainer.RemoveGlobalParameter((IParameterInstance)parameter);
                }
            }
        }

        public bool SourceRevisionOutOfDate(ISimObject simObject)
        {
            throw new NotImplementedException();
        }

        public bool RemoveReference(string referenceName)
        {
            throw new NotImplementedException();
        }

        public void AddDirtySimObject(ISimObject item, WorkInProgress work)
        {
            throw new NotImplementedException();
        }

        public void CheckVersionNumbers(int version)
        {
            throw new NotImplementedException();
        }

        public ISimObject GetChildByHandle(long handle)
        {
            throw new NotImplementedException();
        }

        public bool IsAncestorOf(ISimObject value)
        {
            throw new NotImplementedException();
        }

        public bool HasItemTypeMismatch(string inputItemType)
        {
            throw new NotImplementedException();
        }

        public bool IsContainer()
        {
            // A port always reports itself as a container.
            return true;
        }

        public string GetDefaultIcon()
        {
            // Returns fixed XAML Viewbox markup, which serves as the port's default icon.
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n\t            <Canvas Width=\"100\" Height=\"100\">\r\n\t\t            <Path StrokeThickness=\"5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\" M 50,2.5 L 97.5,50 L 50,97.5 L 2.5,50 Z\">\r\n\t\t\t            <Path.Fill>\r\n\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"100.000,-166.276\" EndPoint=\"100.000,-33.697\">\r\n\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-53.750,-53.750\" />\r\n\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n\t\t\t\t            </LinearGradientBrush>\r\n\t\t\t            </Path.Fill>\r\n\t\t            </Path>\r\n\t\t            <TextBlock  Width=\"60\" Height=\"60\" Canvas.Left=\"33\" Canvas.Top=\"18\" FontFamily=\"Arial\" FontSize=\"60\" FontStyle=\"normal\" FontWeight=\"SemiBold\" Foreground=\"#FF000000\" TextWrapping=\"Wrap\">P</TextBlock>\r\n\t            </Canvas>\r\n            </Viewbox>";
        }

        /// <summary>
        /// Read from the port type on each access, so it changes if Type is replaced.
        /// </summary>
        public bool IsMultiple => Type.IsMultiple;

        public bool IsPortElement => false;

        /// <summary>
        /// Should be a constant value for a ContainerPort instance
        /// </summary>
        public string ConnectorName
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public void UpdateMode(SimulationMode mode, IList<IVariableInstance> variables)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only an Input type direction maps to Input; every other library direction is reported as
        /// Output.
        /// </summary>
        public DirectionType Direction => Type.Direction == LmModelDirectionType.Input ? DirectionType.Input : DirectionType.Output;

        public IPortInstance Container => throw new NotImplementedException();

        public bool HasDynamicConnectionError => throw new NotImplementedException();

        /// <summary>
        /// Returns the number of missing fluid types of this port not yet in missingFluids and adds them to it.
        /// </summary>
        public int GetFluidCount(HashSet<string> missingFluids)
        {
            // Counts the missing fluids not yet in missingFluids, then adds all of them to it. For
            // example, with own types {A, B} and missingFluids {B}, the method returns 1 and
            // missingFluids becomes {A, B}, so a later port with {A} adds 0.
            if (missingFluidTypes == null)
            {
                return 0;
            }

            var count = missingFluidTypes.Except(missingFluids).Count();
            missingFluids.UnionWith(missingFluidTypes);
            return count;
        }

        public int MissingFluidTypesCount => missingFluidTypes?.Count ?? 0;

        public string MissingCurveTypeTooltip => string.Empty;

        public bool ModelTypeMissing
        {
            get => ModelTypeDeleted;
            set => throw new NotImplementedException();
        }

        public bool HasFluidMixed => throw new NotImplementedException();

        /// <summary>
        /// True only when at least one missing fluid type is recorded.
        /// </summary>
        public bool HasFluidTypeMissing => missingFluidTypes != null && missingFluidTypes.Count > 0;

        public string ErrorDueToConnectedParameters => throw new NotImplementedException();

        public bool HasCurveTypeMissing => false;

        public bool HasInternalPortConnectorWarning => throw new NotImplementedException();

        public IEnumerable<IExternal> Externals => throw new NotImplementedException();

        public void Compile(WorkInProgress work, ICompileOptions compileOptions)
        {
            throw new NotImplementedException();
        }

        public IErrorState ErrorState => throw new NotImplementedException();

        public IEnumerable<IModelBase> AllSubmodels { get; }

        public Orientation Orientation { get; set; }

        /// <summary>
        /// Define the line color attribute for a port instance with stream ContainerType.Port line around it
        /// </summary>
        public string PortLineColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        /// <summary>
        /// Define the line style attribute for a port instance with stream ContainerType.Port line around it
        /// </summary>
        public string PortLineStyle { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        /// <summary>
        /// Define the line thickness attribute for a port instance with stream ContainerType.Port line around it
        /// </summary>
        public string PortLineThickness { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        /// <summary>
        /// The IModelBase view reuses the typed, always empty parameter list.
        /// </summary>
        IEnumerable<IParameterInstance> IModelBase.GetParameters()
        {
            return GetParameters();
        }

        public IEnumerable<IInternalParameterInstance> GetParameters()
        {
            return Array.Empty<IInternalParameterInstance>();
        }

        public IPortConnector FindConnectorByName(string connectorName)
        {
            throw new NotImplementedException();
        }

        public bool HaveSimObject(string name)
        {
            throw new NotImplementedException();
        }

        public ICanvasGraphicalObject AddGraphicalObject(string name)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// optionalOwner is ignored, so the result equals Name.
        /// </summary>
        public string GetName(ISimObject optionalOwner)
        {
            return PortSvc.GetBaseName(this);
        }

        public bool TestEqual(string expression, string obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestEqual(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        /// <summary>
        /// Compares against the capped ConnectionCount. For example, a single port with three
        /// connections satisfies TestEqual(expr, 1) but not TestEqual(expr, 3).
        /// </summary>
        public bool TestEqual(string expression, int obj)
        {
            return ConnectionCount == obj;
        }

        public bool TestEqual(string expression, bool obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            return ConnectionCount > obj;
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            return ConnectionCount >= obj;
        }

        public bool TestLessThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThan(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestLessThan(string expression, int obj)
        {
            return ConnectionCount < obj;
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            return ConnectionCount <= obj;
        }

        public bool TestNotEqual(string expression, string obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestNotEqual(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestNotEqual(string expression, int obj)
        {
            return ConnectionCount != obj;
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }

        public int GetIntValue()
        {
            // A port cannot stand in for an integer parameter, so this always throws
            // ArgumentException.
            throw new ArgumentException("Port can't be use as integer parameter");
        }

        public Dictionary<string, double> GetGraphicalDoubles(string graphicObjectName)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> GetGraphicalStrings(string graphicObjectName)
        {
            throw new NotImplementedException();
        }

        public IModelInstance AddModelInstance(string name, LmModelBase source)
        {
            throw new NotImplementedException();
        }

        public string GetCurrentIconNameFromConditions()
        {
            throw new NotImplementedException();
        }

        public string GetDynamicConnectionErrorForTooltip()
        {
            throw new NotImplementedException();
        }

        private string GetLibraryPath()
        {
            // Drops the last dot-separated segment of the type name. For example, "A.B.C" becomes
            // "A.B", and a name without a dot becomes an empty string.
            var splits = ModelType.Split('.');
            return string.Join(".", splits.Take(splits.Length - 1));
        }

        public string GetModelTypeDeletedTooltip()
        {
            // This must be identical to the method of the same name in Submodel
            var path = GetLibraryPath();
            string message = "Disconnected";

            // Fewer than two namespace segments leaves the default "Disconnected" message.
            var namespaces = path.Split(NamespaceKey.NamespaceDelimiter).ToArray();
            if (namespaces.Length >= 2)
            {
                var rootnamespace = namespaces[0];
                var libname = namespaces[1];

                // A root of "Lib" selects the repository message, which names the licence to
                // acquire when RequiredLicenseName is set.
                if (rootnamespace == "Lib")
                {
                    message = string.IsNullOrEmpty(RequiredLicenseName)
                        ? string.Format(CultureInfo.InvariantCulture, "Model type {0} not found in the Repository Library {1}.", ModelTypePrimaryKey.LastName, libname)
                        : string.Format(CultureInfo.InvariantCulture, "Model type {0} inaccessible in unlicensed Library {1}.  Acquire the following license: {2}", ModelTypePrimaryKey.LastName, libname, RequiredLicenseName);

                }
                else
                {
                    // For other roots, only the first dot-separated part of the library segment is
                    // named as the simulation library.
                    message = string.Format(CultureInfo.InvariantCulture, "Model type {0} not found in the {1} Simulation Library.", ModelTypePrimaryKey.LastName, libname.Split('.').ElementAt(0));
                }
            }
            return message;
        }

        public string GetFluidTypeMissingTooltip()
        {
            // This must be identical to the method of the same name in Submodel

            if (missingFluidTypes == null)
            {
                return string.Empty;
            }

            // Only one missing fluid is described. A HashSet has no defined order, so which fluid
            // is named can vary when several are missing.
            var fluidTypeName = missingFluidTypes.FirstOrDefault();
            if (fluidTypeName == null)
            {
                return string.Empty;
            }

            // The dot count chooses the name layout: exactly one dot gives library and last name
            // as the first two segments after the root; any other count skips one segment and uses
            // the second and third.
            var numDots = fluidTypeName.Count(c => c == '.');

            // The root is the text before the first namespace delimiter, and the remainder is
            // split on dots.
            var rootNamespace = fluidTypeName.Substring(0, fluidTypeName.IndexOf(NamespaceKey.NamespaceDelimiter));
            var namespaces = fluidTypeName.Substring(rootNamespace.Length + 1).Split('.');

            string message;
            string libraryName;
            string fluidTypeLastName;

            if (numDots == 1)
            {
                // Model is from Repository Assembly
                libraryName = namespaces[0];
                fluidTypeLastName = namespaces[1];

                message = "Fluid type {0} not found in the Repository Library {1}.";
            }
            else
            {
                // Model is from Special Assembly
                libraryName = namespaces[1];
                fluidTypeLastName = namespaces[2];

                message = "Fluid type {0} not found in the {1} Simulation Library.";
            }

            return string.Format(CultureInfo.InvariantCulture, message, fluidTypeLastName, libraryName);
        }

        public void GetRollupOfCustomMessages(
            ref PooledStringBuilder custErrorStringBuilder, ref PooledStringBuilder custWarningStringBuilder)
        {
        }

        public string GetModelNotSolvedToolTip(string errorLevel, ISimulationInternal simulation)
        {
            throw new NotImplementedException();
        }

        public void RenameDefaultInTypeParameters(string oldSimName, string newSimName)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Trend> GetTrends()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Profile> GetProfiles()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The missing-fluid set is created on first use; adding a name already present has no
        /// effect.
        /// </summary>
        public void AddMissingFluidType(string fluidTypeName)
        {
            if (missingFluidTypes == null)
            {
                missingFluidTypes = new HashSet<string>();
            }
            missingFluidTypes.Add(fluidTypeName);
        }

        public void RemoveMissingFluidType(string fluidTypeName)
        {
            // Does nothing when no missing fluids were ever recorded.
            missingFluidTypes?.Remove(fluidTypeName);
        }

        /// <summary>
        /// Rebinds a port whose model type was deleted once a type with the same key exists again,
        /// then refreshes missing fluid and curve types on the elements. The ref flag is returned,
        /// so a true value from an earlier port stays true.
        /// </summary>
        internal bool UpdateMissingTypes(Simulation simulation, ModelKernel parentModel, MissingTypesDataHelper missingTypesData,
                                         ref bool updatedMissingTypes)
        {
            if (ModelTypeDeleted)
            {
                // find model from type with same full name and process
                var modelType = simulation.FindModelType(modelTypePrimaryKey?.ToString());
                // Rebinding happens only when the simulation can find a type under the cached key;
                // otherwise the port stays marked deleted.
                if (modelType != null)
                {
                    var flowsheet = (Flowsheet)simulation.MainFlowsheet;

                    var connectorsProcessed = new List<(string portName, string unitName, IPortConnector connector,
                        Dictionary<string, double> parameterValues, Dictionary<string, string> enumValues)>();
                    // Connector data and the variable and parameter units of the first element are
                    // captured before anything is disconnected, so they can be restored after the
                    // elements are rebuilt.
                    if (Arr.Element != null)
                    {
                        Submodel.GetConnectorDataForPortConnectors(simulation, this, connectorsProcessed, missingTypesData);
                        // The following is to keep the Uoms and param values even if the model with the parameter is absent.
                        missingTypesData.RecordVarParamUomData(simulation, Arr.Element[0]);
                    }

                    // The port is disconnected from the flowsheet before its elements are deleted.
                    flowsheet.DisconnectPortConnectorAndUpdateConnectorPosition(parentModel, this, false);

                    // The captured connector data is cached against this port, with no submodel,
                    // for later reconnection.
                    missingTypesData.AddConnectorData(new ConnectorDataCacheItem
                        {Submodel = null, Port = this, ConnectorInfo = connectorsProcessed});

                    if (Arr.Element != null)
                    {
                        foreach (var item in Arr.Element)
                        {
                            item.PreDelete(simulation);
                            Flowsheet.HandleModelDelete(item);
                        }
                    }
                    // Resetting the array to Undefined with no elements makes the index setup
                    // below start from scratch.
                    Arr.Element = null;
                    Arr.IndexInfo = default;
                    Arr.IndexType = ArrayIndexType.Undefined;

                    // Missing fluids of the old binding are discarded; they are recomputed for the
                    // new elements further down.
                    missingFluidTypes = null;

                    // Binds the found type as the new source and refreshes the cached key before
                    // the deleted flag is cleared.
                    SetModelTypeSource(simulation, modelType);
                    ModelTypeDeleted = false;

                    // Must Update the ArrayIndexInfo
                    if (Type.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Indexed)
                    {
                        var indexNameValue = string.Empty; //Note: On loading the Model.Connections.Initial overrides the indexnamevalue
                        PortSvc.SetupArrayInfo(this, indexNameValue, parentModel, simulation);
                    }
                    else
                    {
                        Arr.IndexType = ArrayIndexType.Port;
                    }

                    // The following is to keep the Uoms and param values even if the model with the parameter is absent.
                    if (Arr.Element != null)
                    {
                        missingTypesData.UpdateParameterValues(simulation, Arr.Element[0]);
                    }

                    updatedMissingTypes = true;

                    // The simulation revision is bumped once per rebound port.
                    simulation.Revision++;
                }
            }

            // Runs whether or not a rebinding happened, so the missing fluid and curve types of
            // existing elements are always refreshed.
            if (Arr.Element != null)
            {
                ModelKernel.UpdateMissingFluidCurveType(simulation, Arr.Element, missingFluidTypes, null, ref updatedMissingTypes);
            }

            return updatedMissingTypes;
        }

        public void RestoreUserOverrideValues(Simulation simulation, ModelKernel[] oldArrayElm)
        {
            if (oldArrayElm == null || Arr.Element == null)
            {
                return;
            }

            // Elements are paired by index up to the shorter array. For example, three old
            // elements and two new ones restore overrides into elements 0 and 1 only.
            var minLength = Math.Min(oldArrayElm.Length, Arr.Element.Length);
            for (int i = 0; i < minLength; i++)
            {
                var oldelm = oldArrayElm[i];
                AbstractParameter.RestoreUserOverrideParameters(simulation, this, Arr.Element[i], oldelm);
                Variable.RestoreUserOverrideVariables(simulation, Arr.Element[i], oldelm);
            }
        }

        public void UpdateDeleteModelType(SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation sim)
        {
            // The placeholder type takes the last name of the port type's model key and is built
            // from the current source type, so it must be created before the source is replaced.
            string name = Type.ModelTypePrimaryKey.LastName;
            var type = new ModelType(SourceModelType.Owner, name, (LmModelBase) SourceModelType, false);

            // Binding as a clone type keeps the cached type key, so the port still reports the
            // deleted type's name.
            SetModelTypeSource((Simulation) sim, type, true);
            // Undoes the referenced-by entry that SetModelTypeSource just added, so the
            // placeholder does not list this port.
            SourceModelType.RemoveReferencedBy(sim.ObjectId, objectId);
            ModelTypeDeleted = true;
        }

        /// <summary>
        /// Ports carry no custom messages, and reading any of these four members throws.
        /// </summary>
        public bool HasCustomErrorMessage => throw new InvalidOperationException("Ports do not support custom messages");
        public string CustomErrorMessage => throw new InvalidOperationException("Ports do not support custom messages");
        public bool HasCustomWarningMessage => throw new InvalidOperationException("Ports do not support custom messages");
        public string CustomWarningMessage => throw new InvalidOperationException("Ports do not support custom messages");

        public void AddChild(ISimObject simObject)
        {
            throw new NotImplementedException();
        }

        public void RemoveChild(ISimObject child)
        {
            throw new NotImplementedException();
        }

        public bool IgnoreFirstSave { get; set; }

        public IEquation AddEquation(string name, string formula)
        {
            throw new NotImplementedException();
        }

        public IVariableInstance AddVariable(string name, string varType)
        {
            throw new NotImplementedException();
        }

        public void UpdateSuppressedPropagationModelType(NameKey newSuppressedPropagationModelType)
        {
            throw new NotImplementedException();
        }

        public void CompileExternals()
        {
            throw new NotImplementedException();
        }

        public void UpdateInstanceWhenFluidComponentsChange()
        {
            throw new NotImplementedException();
        }

        public void ClearSuppressedPropagationFluidType()
        {
            throw new NotImplementedException();
        }

        public void UpdateSuppressedPropagationFluidType(NameKey newSuppressedPropagationFluidType)
        {
            throw new NotImplementedException();
        }

        public void ClearSuppressedPropagationCurveType()
        {
            throw new NotImplementedException();
        }

        public bool UpdateSuppressedPropagationCurveType(NameKey newSuppressedPropagationCurveType)
        {
            throw new NotImplementedException();
        }

        public void ClearSuppressedPropagationModelType()
        {
            throw new NotImplementedException();
        }

        public IList<VariableReference> VariableReferences { get; }
        public void AddVariableReferences(WorkInProgress work)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<ModelBase> ImmediateSubmodels { get; }

        public IReadOnlySimObjectDictionary<ModelBase> ModelInstanceDictionary { get; }

        public IReadOnlySimObjectDictionary<PortConnector> ModelConnectorDictionary { get; }

        /// <summary>
        /// Returns the raw element array, which is null when the port has no elements.
        /// </summary>
        public IEnumerable<IModelBase> AllArrayElements => Arr.Element;
        
        /// <summary>
        /// Names of fluid types this port's elements could not resolve; it is null until the first
        /// AddMissingFluidType and is reset to null on rebinding.
        /// </summary>
        private HashSet<string> missingFluidTypes;

        /// <summary>
        /// Pairs of a connection's parent kernel and connection type whose changes can alter this
        /// port's condition values; the set ignores duplicates.
        /// </summary>
        private HashSet<(ModelKernel modelKernel, IConnection connectionType)> connectionSources;

        public HashSet<(ModelKernel modelKernel, IConnection connectionType)> ConnectionSources => connectionSources;

        /// <summary>
        /// Is used to track connection changes (count and connected port name) where the change affects the condition values
        /// of this port, so that the conditions can be applied.
        /// </summary>
        public void AddConnectionReferenceToUpdate(ModelKernel connectionParentModelKernel, IConnection connectionType)
        {
            // The set is created on first use, and adding the same pair twice keeps one entry.
            if (connectionSources == null)
            {
                connectionSources = new HashSet<(ModelKernel modelKernel, IConnection connectionType)>();
            }
            connectionSources.Add((connectionParentModelKernel, connectionType));
        }

        /// <summary>
        /// Keep track of the location of wall ports that connect to this port instance (Only dynamic ports can be connected to a
        /// wall port).
        /// </summary>
        /// <param name="portId"></param>
        public void AddWallPortConnection(long portId)
        {
            // Created on first use; repeated ids are ignored.
            if (wallPortConnections == null)
            {
                wallPortConnections = new HashSet<long>();
            }
            wallPortConnections.Add(portId);
        }

        public void ClearWallPortConnection()
        {
            // Setting the set to null makes wall-port forwarding return immediately until a new
            // connection is added.
            wallPortConnections = null;
        }

        /// <summary>
        /// When an index variable is declared or removed, is also update the dimension declaration with the correct index variable
        /// </summary>
        public void UpdateReferenceForDimension(Simulation s, ModelKernel m)
        {
            // Copies the current index names once, and every referencing parameter, variable and
            // submodel receives this same list.
            var stringList = Arr.IndexInfo.E3.ToList();
            foreach (var pair in Type.ReferencedByList)
            {
                switch (pair.Value)
                {
                case ReferenceByType.Parameter:
                    // A parameter is updated only when its library type is found. The matching
                    // instance is looked up with First, so the model is expected to hold one.
                    if (m.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(pair.Key,
                        out var parameterType))
                    {
                        AbstractParameter p1 =
                            (AbstractParameter)m.Parameters.First(param => ((IParameterInstance)param).LmParameterType == parameterType);
                        p1.UpdateDimension(s, m, stringList);
                        // When undo/redo has a hinted snapshot, the change is recorded under
                        // "model.item", for example "Pump1.Flow".
                        if (s.SimulationUndoRedo != null && s.SimulationUndoRedo.HintedSnapshot != null)
                        {
                            var snapshotName = m.Name + "." + p1.Name;
                            s.SimulationUndoRedo.HintedSnapshot.RecordChange(snapshotName);
                        }
                    }
                    break;
                case ReferenceByType.Variable:
                    m.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(pair.Key,
                        out var variableType);
                    for (int i = 0; i < m.Variables.Count; i++)
                    {
                        // Only the first variable whose declaration matches the referencing type
                        // is updated.
                        if (((object) variableType).Equals(m.Variables.A[i].Declaration))
                        {
                            m.Variables.A[i].UpdateDimension(s, m, stringList);
                            if (s.SimulationUndoRedo != null && s.SimulationUndoRedo.HintedSnapshot != null)
                            {
                                var snapshotName = m.Name + "." + m.Variables.A[i].Name;
                                s.SimulationUndoRedo.HintedSnapshot.RecordChange(snapshotName);
                            }
                            break;
                        }
                    }
                    break;
                case ReferenceByType.Submodel:
                    m.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(pair.Key,
                        out var submodelType);
                    // A missing submodel instance is skipped.
                    var model = m.Models.FirstOrDefault(sub => (object)sub.Type == submodelType);
                    model?.UpdateDimension(s, m, stringList);
                    break;
                }
            }
        }

        /// <summary>
        /// Updates the array element name so that the Dimension declaration (Correct Behavior)
        /// will be updated to respect the new name
        /// </summary>
        public void UpdateReferenceForStreamName(Simulation sim, short index, string cName)
        {
            // The element is renamed first, keeping connectedPortNames in step, and then the
            // dimension declarations that use the old name are updated.
            SetElementName(index, cName);

            ModelKernel owner = (ModelKernel)Owner;
            foreach (var pair in Type.ReferencedByList)
            {
                switch (pair.Value)
                {
                case ReferenceByType.Parameter:
                    owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(pair.Key,
                        out var parameterType);
                    ((AbstractParameter) owner.Parameters.First(param => ((IParameterInstance) param).LmParameterType == parameterType))
                        .UpdateDimensionStreamName(index, cName);
                    break;
                case ReferenceByType.Variable:
                    owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(pair.Key,
                        out var variableType);
                    for (int i = 0; i < owner.Variables.Count; i++)
                    {
                        if (((object) variableType).Equals(owner.Variables.A[i].Declaration))
                        {
                            owner.Variables.A[i].UpdateDimensionStreamName(index, cName);
                            break;
                        }
                    }
                    break;
                case ReferenceByType.Submodel:
                    owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(pair.Key,
                        out var submodelType);
                    // A referencing submodel also gets its revision bumped, because its dimension
                    // names changed.
                    var model = owner.Models.FirstOrDefault(m => (object)m.Type == submodelType);
                    if (model != null)
                    {
                        model.UpdateDimensionStreamName(index, cName);
                        model.Revision++;
                    }
                    break;
                }
            }

            // The port's revision is bumped once after all referencing items have been updated.
            Revision++;

            // Update connected portIds for wall ports
            if (wallPortConnections != null)
            {
                foreach (var id in wallPortConnections)
                {
                    // Only wall-port connectors whose names contain '[' carry an element name, so
                    // only those are renamed.
                    if (sim.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(id, out var connected)
                        && sim.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(((ModelKernel) connected).ConnectorId,
                            out var connection)
                        && StringUtilities.Contains(connection.Name, '[')
                    )
                    {
                        // When the connector touches the renamed element, the element at the other
                        // end is renamed to the same name on its own port.
                        if (((Connector) connection).FromPortModel == Arr.Element[(int) index] ||
                            ((Connector) connection).ToPortModel == Arr.Element[(int) index])
                        {
                            ((Port) ((ModelKernel) connected).container).UpdateReferenceForStreamName(sim, ((ModelKernel) connected).Index, cName);
                            // The connector name is rebuilt as the connection type name with the
                            // new name in brackets. For example, type "Stream" and name "Feed"
                            // give "Stream[Feed]".
                            connection.Name = ((Connector) connection).ConnectionType.Name + "[" + cName + "]";
                            connection.Revision++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames the index entry of an array element and keeps the set of connected port names in step.
        /// </summary>
        private void SetElementName(short index, string cName)
        {
            var indexNames = Arr.IndexInfo.E3;
            // An index beyond the stored names is ignored, leaving everything unchanged.
            if (indexNames == null || indexNames.Count <= index)
            {
                return;
            }

            bool renamed = false;
            if (!PortSvc.IsSinglePort(this))
            {
                // For non-single ports a connected element keeps its entry in the set. The old
                // name is removed, the index entry is renamed, and the element's name is read
                // again so the set receives whatever name the element now reports.
                var oldName = Arr.Element[index].Name;
                if (connectedPortNames.Contains(oldName))
                {
                    connectedPortNames.Remove(oldName);
                    Arr.IndexInfo.E3[index] = cName;
                    connectedPortNames.Add(Arr.Element[index].Name);
                    renamed = true;
                }
            }

            // Unconnected elements and single ports only have the index entry renamed.
            if (!renamed)
            {
                Arr.IndexInfo.E3[index] = cName;
            }
        }

        /// <summary>
        /// Removes the wall-port links that touch the element being removed. The element's wall
        /// connector id is reset to -1 whenever the port has a wall-connection set, even if no link
        /// matched.
        /// </summary>
        public void RemoveRelatedPorts(Simulation sim, ModelKernel portElementRemove)
        {
            if (wallPortConnections != null)
            {
                foreach (var t in wallPortConnections)
                {
                    if (sim.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(t, out var connected)
                        && sim.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(((ModelKernel) connected).ConnectorId,
                            out var connection)
                    )
                    {
                        if (((Connector) connection).FromPortModel == portElementRemove ||
                            ((Connector) connection).ToPortModel == portElementRemove)
                        {
                            PortSvc.RemovePortElementInner(sim, connection, portElementRemove);
                        }
                    }
                }
                portElementRemove.WallPortConnectorId = -1;
            }
        }

        public void UpdateReferenceConditions(List<IConditionInstance> Conditions, Simulation sim, ModelKernel ownerModelKernel)
        {
            // Refreshes each condition that references the port type. It uses the caller's
            // condition list, which must be ordered like the owning type's ConditionDictionary,
            // since each condition is found by its index there.
            foreach (var pair in Type.ReferencedByList)
            {
                if (pair.Value == ReferenceByType.Condition)
                {
                    Type.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(pair.Key, out var conditionType);
                    Conditions?[((ILmModelBase)Type.Owner)
                        .ConditionDictionary.IndexOf((IAbstractCondition)conditionType)].UpdateValueAndReference(ownerModelKernel, sim, false);
                }
            }
        }

        public IEnumerable<IModelBase> GetAllSubmodels()
        {
            // A port has no submodels.
            return Array.Empty<IModelBase>();
        }

        public IModelBase FindModelKernel(string flattenName)
        {
            throw new NotSupportedException();
        }

        public IModelBase InstantiateExtendedSubModel(ISimulationInternal simulation, IModelType modelType, string instanceName = null)
        {
            throw new NotSupportedException();
        }

        public void ChangeTheCanvasGraphicalObjectBasedOnModelType(Port port, ILmModelBase lmType, GraphicalProperties gp, IReadOnlyDictionary<string, string> strings)
        {
            // Acts on the port passed in rather than on this instance, replacing its graphical
            // container with one built from the library type, which must be a library
            // GraphicalContainer.
            port.GraphicalContainer =
                new GraphicalContainer(port, (SimCentral.Server.LibraryManagement.Engineering.Graphical.GraphicalContainer) lmType, gp);

            // The string properties are applied to the "ParentCanvas" object of the new container,
            // and that object's revision is bumped once afterwards.
            var go = port.graphicalContainer.GetGraphicalObject("ParentCanvas");
            foreach (var strKvp in strings)
            {
                go.SetSValue(strKvp.Key, strKvp.Value);
            }
            go.Revision++;
        }

        /// <summary>
        /// The interface overload casts the source to LmModelBase before forwarding.
        /// </summary>
        IModelInstance IModelInstance.AddModelInstance(string name, ILmModelBase source) => this.AddModelInstance(name, (LmModelBase)source);
    }
}
