using NextGenServices.Contract.ISimSessionService.Messages;
using Newtonsoft.Json.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Ixvoto.Utilities;

namespace NewCode
{
    using CanvasGraphicalObjectDictionary = Dictionary<string, ICanvasGraphicalObject>;

    [DebuggerDisplay("{Name} ModelKernel --> Container {container.Name}")]
    public partial class ModelKernel : IIntModelBase
    {
        public RArray<Variable> Variables; // the actual variables
        public List<IInternalParameterInstance> Parameters;
        public List<IEquation> Equations;
        public List<Submodel> Models;         // submodels
        public List<Connector> Connectors;    // connectors
        public List<Port> Ports;       // ports
        public List<IConditionInstance> Conditions;
        public List<IExternal> ExternalInstances;
        public IOutOfRangeBadgeSvc OutOfRangeBadgeSvc { get; }
        public IInputRequiredBadgeSvc InputRequiredBadgeSvc { get; }

        // ConnectorId is filled in when parsing the simulation to remove individual model name space check.
        public long ConnectorId { get; set; } = -1;
        public long WallPortConnectorId { get; set; } = -1;

        bool hasFluidMixedInitialize;
        string cacheFluidMixedTooltip;

        public ModelKernel(ISimulation sim, IModelBase containerModel, short idx, IInputRequiredBadgeSvc inputRequiredBadgeSvc = null, IOutOfRangeBadgeSvc outOfRangeBadgeSvc = null)
        {
            // The instance counter is only kept when FlagCountInstances is set.
            if (Common.FlagCountInstances)
                Common.GModelCount++;

            // set the object id
            ObjectId = sim.GetNextObjectCount();

            // add the model to the top level dictionary
            sim.PrimaryKeyDictionary.AddWithoutCheckingTopObject(this);

            // save a cross-reference link
            container = containerModel;

            // record this submodel's index within the array of its parent model
            Index = idx;

            // allocate spaces for the object arrays
            Models = new List<Submodel>();
            Ports = new List<Port>();
            Revision = 0;
            // A null badge service argument gets a default service built around this kernel.
            OutOfRangeBadgeSvc = outOfRangeBadgeSvc ?? new OutOfRangeBadgeSvc(this);
            InputRequiredBadgeSvc = inputRequiredBadgeSvc ?? new InputRequiredBadgeSvc(this);
        }

        private Ixvoto.Utilities.DependencyContainer.IDataExtension OptionalTransientData
        {
            get
            {
                // The data extension store is created lazily on first access, so kernels that
                // never use extensions do not allocate one.
                if (optionalTransientData == null)
                {
                    optionalTransientData = new Ixvoto.Utilities.DependencyContainer.DataExtension();
                }
                return optionalTransientData;
            }
        }

        public bool IgnorePortConnectionProcessing { get; set; } = false;
        public bool IgnoreConditionProcessing { get; set; }

        public short Index { get; set; }
        public int ConnectionCount
        {
            get
            {
                // A kernel that sits under a port reports the port's connection count. Only other
                // kernels use their own stored count.
                if (container is Port)
                {
                    return container.ConnectionCount;
                }
                return connectionCount;
            }
            private set
            {
                connectionCount = value;
            }
        }

        public int ConnectorCount { get; private set; }
        public int ParameterCount { get; private set; }

        public int PortCount { get; private set; }

        public int SubmodelCount { get; private set; }

        public Dictionary<(string id, string portName), double> ReplaceableVariableValue
        {
            get
            {
                return OptionalTransientData.GetExtension<Dictionary<(string id, string portName), double>>();
            }
            // The setter stores the dictionary that is passed in.
            set
            {
                OptionalTransientData.AddExtension(value);
            }
        }

        public Dictionary<string, Dictionary<string, (object GraphicalValue, bool IsReference)>> ReplaceableModelValue
        {
            get
            {
                return OptionalTransientData.GetExtension<Dictionary<string, Dictionary<string, (object GraphicalValue, bool IsReference)>>>();
            }
            // Like ReplaceableVariableValue, this setter stores the dictionary that is passed
            // in.
            set
            {
                OptionalTransientData.AddExtension(value);
            }
        }

        #region Data Extension Methods
        public void AddExtension<T>(T dataExtension) where T : class
        {
            OptionalTransientData.AddExtension(dataExtension);
        }

        public T GetExtension<T>() where T : class
        {
            // The container's extension takes priority; this kernel's own transient data is used
            // only when the container returns null for type T. Reading container here means a null
            // container throws.
            T outputValue = container.GetExtension<T>();

            // If Container does not have data extensions for the given type, check for data extensions in OptionalTransientData 
            if (outputValue == null)
            {
                outputValue = OptionalTransientData.GetExtension<T>();
            }
            return outputValue;
        }
        #endregion

        public IList<IParameterInstance> ParametersRecursive
        {
            // This method is to be used only during initialisation.
            // MODEL PORTS ARE ENUMERATED BUT PORT PARAMETERS ARE NOT PROCESSED.
            // REFERENCE MODELS ARE NOT PROCESSED.
            get
            {
                // create the property list
                return GetParamsRecursively().ToList();
            }
        }
        /// <summary>
        /// The order is fixed: own parameters first, then every element of every submodel, then
        /// every port element. Elements are taken by index up to ArraySize. Parameters may be null,
        /// but Models and Ports must not be.
        /// </summary>
        private IEnumerable<IParameterInstance> GetParamsRecursively()
        {
            // do this model's own parameter list
            if (Parameters != null)
            {
                foreach (IInternalParameterInstance asd in Parameters)
                {
                    // add it to the list
                    yield return asd;
                }
            }

            // process the properties from each submodel instance
            foreach (Submodel submodel in Models)
            {
                // get the submodel array size
                int submodelCount = submodel.ArraySize();
                for (int ix = 0; ix < submodelCount; ix++)
                {
                    // call each submodel to build a list; add that list to this object's list
                    IList<IParameterInstance> all = submodel.Arr.Element[ix].ParametersRecursive;

                    // add the submodel components (icon, node)
                    foreach (var entry in all)
                    {
                        yield return entry;
                    }
                }
            }

            // process the properties from each port instance
            foreach (Port port in Ports)
            {
                int portArrCnt = port.ArraySize();
                for (int ix = 0; ix < portArrCnt; ix++)
                {
                    // call each port instance to build a list; add that list to this object's list
                    IList<IParameterInstance> all = port.Arr.Element[ix].ParametersRecursive;

                    // add the submodel components (icon, node)
                    foreach (var entry in all)
                    {
                        yield return entry;
                    }
                }
            }
        }

        public IList<IVariableInstance> VariablesRecursive
        {
            // This method is to be used only during initialisation.
            // MODEL PORTS ARE ENUMERATED AND PORT VARIABLES ARE PROCESSED.
            // REFERENCE MODELS ARE NOT PROCESSED.
            get
            {
                // create an empty list and add this model's variables to it
                List<IVariableInstance> all = new List<IVariableInstance>();
                // VariablesRecursive collects eagerly into a new list each time it is read, in the
                // same order as GetVarsRecursively: own variables, then submodels, then ports.
                all.AddRange(GetVariables());

                // Add collections of variables from Submodels model variables to list.
                AddSubmodelModelVariablesToCollection(ref all);

                // add all port variables
                foreach (Port port in Ports)
                {
                    int portArrCnt = port.ArraySize();
                    for (int iArr = 0; iArr < portArrCnt; iArr++)
                    {
                        all.AddRange(port.Arr.Element[iArr].VariablesRecursive);
                    }
                }

                // return the master list of this model
                return all;
            }
        }

        private void AddSubmodelModelVariablesToCollection(ref List<IVariableInstance> variables)
        {
            foreach (Submodel ssm in Models)
            {
                int subArrCnt = ssm.ArraySize();
                for (int i = 0; i < subArrCnt; ++i)
                {
                    variables.AddRange(ssm.Arr.Element[i].VariablesRecursive);
                }
            }
        }

        /// <summary>
        /// GetVarsRecursively is lazy. VariableCount is read once before own variables are yielded,
        /// so variables added during enumeration are not picked up.
        /// </summary>
        internal IEnumerable<Variable> GetVarsRecursively()
        {
            // This method is to be used only during initialisation.
            // MODEL PORTS ARE ENUMERATED AND PORT VARIABLES ARE PROCESSED.
            // REFERENCE MODELS ARE NOT PROCESSED.

            // add this model's variables to the list
            int count = VariableCount;
            for ( int ix =0; ix < count; ix++ )
                yield return Variables[ix];

            // call each submodel object to return a list of its variables
            foreach (Submodel submodel in Models)
            {
                // count is reused for each array size, which is safe because the local loop for
                // own variables has already finished.
                count = submodel.ArraySize();
                for (int ix = 0; ix < count; ix++)
                {
                    // call each submodel to build a list; add that list to this object's list
                    IEnumerable<Variable> all = submodel.Arr.Element[ix].GetVarsRecursively();

                    // add the submodel components (icon, node)
                    foreach (var entry in all)
                    {
                        yield return entry;
                    }
                }
            }

            // do the same for each port instance
            foreach (Port port in Ports)
            {
                count = port.ArraySize();
                for (int ix = 0; ix < count; ix++)
                {
                    // call each port instance to build a list; add that list to this object's list
                    IEnumerable<Variable> all = port.Arr.Element[ix].GetVarsRecursively();

                    // add the submodel components (icon, node)
                    foreach (var entry in all)
                    {
                        yield return entry;
                    }
                }
            }
        }

        // model instances get specification count that will not be processed.  Over and Under Constrained are for Equation Group keep track purpose.
        public int NumberOfOverSpecifications { get; set; }

        // model specifications must be zero when we execute.
        public int NumberOfUnderSpecifications { get; set; }

        public int DegreesOfFreedom { get; set; }

        public void UpdateMode(SimulationMode mode, IList<IVariableInstance> variables)
        {
            throw new NotImplementedException();
        }

        #region IModelBase interfaces

        IEnumerable<IParameterInstance> IModelBase.GetParameters()
        {
            return GetParameters();
        }

        /// <summary>
        ///  Return a list of All Port Instances (recursively)
        /// </summary>
        public IList<IModelBase> AllPortInstancesRecursive
        {
            get
            {
                // create an empty list and add this model's variables to it
                List<IModelBase> all = new List<IModelBase>();

                // add all port variables
                all.AddRange(Ports);

                foreach (Submodel sub in Models) 
                {
                    int submodelCount = sub.ArraySize();
                    for (int i = 0; i < submodelCount; i++)
                    {
                        // call each submodel to build a list; add that list to this object's list
                        all.AddRange(sub.Arr.Element[i].AllPortInstancesRecursive);
                    }
                }

                foreach (Port port in Ports)
                {
                    int portArrCnt = port.ArraySize();
                    for (int iArr = 0; iArr < portArrCnt; iArr++)
                    {
                        all.AddRange(port.Arr.Element[iArr].AllPortInstancesRecursive);
                    }
                }
                return all;
            }
        }

        public IEnumerable<ModelKernel> ModelsRecursive
        {

            get
            {
                //Check and Add self to the collection on first reference otherwise fail as this starts off from root SIM model
                yield return this;

                // process the nodes from each submodel instance
                foreach (Submodel submodel in Models)
                {
                    int submodelCount = submodel.ArraySize();
                    for (int ix = 0; ix < submodelCount; ix++)
                    {
                        // call each submodel to build a list; add that list to this object's list
                        var all = submodel.Arr.Element[ix].ModelsRecursive;
                        foreach (var entry in all)
                        {
                            yield return entry;
                        }
                    }

                }
            }
        }

        public IEnumerable<ModelKernel> ModelsAndPortsRecursive
        {
            get
            {
                // add self
                yield return this;

                // process the submodels from each submodel instance
                foreach (Submodel submodel in Models)
                {
                    // Reference submodels are skipped here and in the equation and external walks,
                    // but not in ModelsRecursive or in the parameter and variable walks.
                    if (submodel.IsModelReference())  // should not show this to ModelsAndPortsRecursive
                        continue;
                    int submodelCount = submodel.ArraySize();
                    for (int ix = 0; ix < submodelCount; ix++)
                    {
                        // Add Submodel/M2M models
                        // call each submodel; add that list to this object's list
                        var models = submodel.Arr.Element[ix].ModelsAndPortsRecursive;

                        // add the submodel & m2m models
                        foreach (var entry in models)
                        {
                            yield return entry;
                        }
                    }
                }

                foreach (Port port in Ports)
                {
                    int portArrCnt = port.ArraySize();
                    for (int ix = 0; ix < portArrCnt; ix++)
                    {
                        // Port elements are yielded as they are, without recursing into their own
                        // submodels.
                        yield return port.Arr.Element[ix]; // setup model for port
                    }
                }
            }
        }

        public IEnumerable<IEquation> EquationsRecursive
        {
            // This method is to be used only during initialisation.
            // MODEL PORTS ARE NOT ENUMERATED AND PORT VARIABLES ARE NOT PROCESSED.
            // REFERENCE MODELS ARE NOT PROCESSED.
            get
            {
                // add this model's equations to the list
                if (Equations != null)
                {
                    foreach (IEquation eqn in Equations)
                    {
                        yield return eqn;
                    }
                }

                // call each submodel object to return a list of its equations
                foreach (Submodel submodel in Models)
                {
                    // get the import option of this submodel, if it's "reference", skip this iteration. 
                    if (submodel.IsModelReference())
                        continue;

                    // get the submodel array size
                    int submodelCount = submodel.ArraySize();
                    for (int ix = 0; ix < submodelCount; ix++)
                    {
                        // call each submodel to build a list; add that list to this object's list
                        IEnumerable<IEquation> eqns = submodel.Arr.Element[ix].EquationsRecursive;

                        // add the submodel equations
                        foreach (var entry in eqns)
                        {
                            yield return entry;
                        }
                    }
                }
            }
        }

        public IEnumerable<IExternal> ExternalsRecursive
        {
            // This method is to be used only during initialisation.
            // MODEL PORTS ARE NOT ENUMERATED AND PORT VARIABLES ARE NOT PROCESSED.
            // REFERENCE MODELS ARE NOT PROCESSED.
            get
            {
                // add this model's externals to the list
                if (ExternalInstances != null)
                {
                    foreach (IExternal external in ExternalInstances)
                    {
                        yield return external;
                    }
                }

                // call each submodel object to return a list of its externals
                foreach (Submodel submodel in Models)
                {
                    // get the import option of this submodel, if it's "reference", skip this iteration. 
                    if (submodel.IsModelReference())
                        continue;

                    // get the submodel array size
                    int submodelCount = submodel.ArraySize();
                    for (int ix = 0; ix < submodelCount; ix++)
                    {
                        // call each submodel to build a list; add that list to this object's list
                        IEnumerable<IExternal> externals = submodel.Arr.Element[ix].ExternalsRecursive;

                        // add the submodel externals
                        foreach (var entry in externals)
                        {
                            yield return entry;
                        }
                    }
                }
            }
        }

        /// <summary>Returns the number of variables in the Variables array.</summary>
        public int VariableCount { get { return Variables.Count; }  }
      
        /// <summary>Returns the Element Name (e.g. E10[5]) for the requested Index</summary>
        public string GetElementName(short index)
        {
            return container.GetElementName(index);
        }

        #endregion

        #region IModelInstance Members

        /// <summary>Containing model.</summary>
        public readonly IModelBase container;

        public ILmModelBase SourceModelType
        {
            get {return container.SourceModelType; }
        }

        /// <summary>Get/Set Extension Model.</summary>
        public bool ExtensionModel 
        {
            get { return container.ExtensionModel;  }
            // Extension state belongs to the container Submodel, so setting it on the kernel
            // always throws.
            set { throw new NotSupportedException("Set corresponding property on the container Submodel");  }
        }

        /// <summary>Gets the icon width of the model.</summary>
        public double IconWidth 
        {
            get { return container.IconWidth ; }
        }

        /// <summary>Gets the icon height of the model.</summary>
        public double IconHeight 
        {
            get { return container.IconHeight; }
        }

        /// <summary>Determines whether the template contains a curve.</summary>
        public bool HasCurveInTemplate
        {
            get { return container.HasCurveInTemplate; }
        }

        int IModelBase.ConnectionCount
        {
            get
            {
                return container.ConnectionCount;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public bool HasFluidInTemplate
        {
            get { return container.HasFluidInTemplate; }
        }


        /// <summary>Gets the variable dictionary.</summary>
        /// <remarks>
        /// This property is understood to be used exclusively for conditions processing.
        /// </remarks>
        [Obsolete("Perf: IReadOnlySimObjectDictionary should not be used anymore")]
        public IReadOnlySimObjectDictionary<IVariableInstance> VariableDictionary { get;      }

        /// <summary>Gets the parameter dictionary.</summary>
        /// <remarks>
        /// This property is understood to be used exclusively for conditions processing.
        /// </remarks>
        [Obsolete("Perf: IReadOnlySimObjectDictionary should not be used anymore")]
        public IReadOnlySimObjectDictionary<IParameterInstance> ParameterDictionary { get; }

        /// <summary>Gets the Canvas graphical objects dictionary.</summary>
        /// <remarks>
        /// This property is understood to be used exclusively for conditions processing.
        /// </remarks>
        public CanvasGraphicalObjectDictionary GraphicalObjectsDictionary => container.GraphicalObjectsDictionary;

        /// <summary>Gets the number of Variables in the model.</summary>
        /// <remarks>
        /// This property is understood to be used exclusively for conditions processing.
        /// </remarks>
        int IModelBase.VariableCount { get { throw new NotImplementedException(); } }

    

        /// <summary>Gets or sets the graphical background color (NOT USED).</summary>
        public string CanvasBackgroundColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

        /// <summary>Gets an enumerable list of graphical objects in this model.</summary>
        public IEnumerable<ICanvasGraphicalObject> GraphicalObjects { get { return container.GraphicalObjects; } }

        /// <summary>Gets the Canvas graphical implementation type of the model.</summary>
        public ModelImplementationType Implementation { get { return container.Implementation; } }

        /// <summary>Gets the full name of the model type.</summary>
        public string ModelType => SourceModelType?.PrimaryKey.FullName;

        /// <summary>Gets or sets whether the model type has been deleted.</summary>
        public bool ModelTypeDeleted
        {
            get => container.ModelTypeDeleted;
            // Writes pass through to the container, so the flag is shared with every element of
            // the same container.
            set => container.ModelTypeDeleted = value;
        }
        /// <summary>Gets the parent model in the Canvas hierarchy.</summary>
        public IGraphicalContainer GraphicalContainer
        {
            get { return ((IModelInstance)container).GraphicalContainer; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>Determines whether this model is hidden on the canvas.</summary>
        public bool IsHiddenModel
        {
            get
            {
                return ((IModelInstance)container).IsHiddenModel;
            }
            set
            {
                ((IModelInstance)container).IsHiddenModel = value;
            }
        }

        /// <summary>Gets the Canvas model name primary key of the model.</summary>
        public NameKey ModelTypePrimaryKey => ((IModelInstance)container).ModelTypePrimaryKey;

        /// <summary>Name, of the model in the canvas</summary>
        public string Name
        {
            // The name is resolved by the container from this kernel's Index, for example E10[5]
            // for index 5, so changing Index renames the kernel.
            get { return container.GetElementName(Index); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>Gets the fullname, also known as the unique ID, of the model.</summary>
        /// <remarks>
        /// This property is bizarrely declared here, overriding an inherited property.  In this case, the simobject typically 
        /// gets its own name, not the modelkernel's dictionary key.  This, however, (and also perhaps equationgroup and connector)
        /// do not have an owner and thus will not succeed in loading their graphical representation.  This property solves that
        /// problem.  Name also returns the indexed name evaluated by the parent.
        ///
        /// This is used generally via ISimObject interface.
        /// </remarks>
        public string GetName()
        {
            // GetName returns the indexed Name evaluated by the container and not a dictionary
            // key.
            return Name; // WARNING: CANONICAL IMPLEMENTATION FOR PERF - DON'T CHANGE
        }

        /// <summary>Should IGraphicalContainer.TopObject return a library Namespace (the conventional behavior)?</summary>
        public bool IsTopObjectLibraryNameSpace { get { throw new NotImplementedException();  } }
        public string ConditionName { get { return container.ConditionName;  } set { throw new NotImplementedException();  } }

        public long GetNextObjectCount()
        {
            throw new NotImplementedException();
        }

        public int SequenceId { get; set; }
        #endregion

        // ISimObject Interfaces.
        public ISimObject Owner { get { return container.Owner;  } }
        public long OwnerObjectKey { get { throw new NotImplementedException();  } }
        /// <summary>
        /// Revision is stored on the container, so the Revision = 0 in the constructor resets the
        /// container's counter.
        /// </summary>
        public int Revision { get { return container.Revision; } set { container.Revision = value; } }
        public long ObjectId { get; }

        public long ObjectKey { get { throw new NotImplementedException();  } }
        public PrimaryKey PrimaryKey => SimObjectKernel.PrimaryKey(this);
        public ISimObject TopObject => SimObjectKernel.TopObject(this);
        public string OriginalSubmodelLastName { get { return container.Name; } set { throw new NotImplementedException();  } }

        public string OriginalFullName
        {
            get
            {
                Stack<string> stack = new Stack<string>();
                // Starting from this (rather than this.Name) pushes the name this object reports
                // through ISimObject first, then each Owner's name up to the root. Popping
                // reverses the order, so the result reads root first, for example
                // "Sim.Unit1.E10[5]".
                ISimObject withName = this;  // Start off with this not Name - Scheme - Change that is requied because equations produces name mismatch
                do
                {
                    stack.Push(withName.Name);
                    withName = withName.Owner;
                } while (withName != null);

                var pooledStringBuilder = PooledStringBuilder.GetInstance();
                StringBuilder fullNameBuilder = pooledStringBuilder.Builder;
                // The stack holds at least one name because the do-while always pushes this
                // object's name, so the first Pop cannot fail and the break fires after the last
                // name. No trailing dot is written.
                while (true)
                {
                    string name = stack.Pop();
                    fullNameBuilder.Append(name);

                    if (stack.Count == 0) break;
                    fullNameBuilder.Append('.');
                }

                // ToStringAndFree returns the builder to its pool, so the builder must not be
                // touched after this line.
                return pooledStringBuilder.ToStringAndFree();
            }
        }

        public string OriginalSubmodelFullName
        {
            get
            {
                return this.Name; // WARNING: CANONICAL IMPLEMENTATION FOR PERF - DON'T CHANGE (SAME AS GetName())
            }
        }

        public SimObject.ItemTypes ItemType { get { return container.ItemType;  } }
        public NamespaceKey.KeyNamespace KeyNamespace => SimObjectKernel.KeyNamespace(this);
        public bool IsLibraryNameSpace { get { return false; } }
        public KeyDictionary PrimaryKeyDictionary => SimObjectKernel.PrimaryKeyDictionary(this);
        public bool AllowDuplicates { get { throw new NotImplementedException();  } }
        public bool HasTemplateError { get { throw new NotImplementedException();  } }
        public NameKey SourceNameKey { get { throw new NotImplementedException();  } set { throw new NotImplementedException();  } }
        public string Description { get { return container.Description; } set { throw new NotImplementedException();  } }
        public long SourceObjectId { get { throw new NotImplementedException();  } set { throw new NotImplementedException();  } }
        public int SourceRevision { get { throw new NotImplementedException();  } set { throw new NotImplementedException();  } }
        public string ItemTypeString { get { return container.ItemTypeString;  } }
        public bool IsReplaceable { get { throw new NotImplementedException(); } }
        public bool SystemGenerated { get; }
        public IReadOnlyDictionary<Type, object> DataExtensions { get { throw new NotImplementedException(); } }
        public IReadOnlyDictionary<string, object> NamedDataExtensions { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Only a kernel whose container is a Port can be multiple; every other kernel reports
        /// false and a zero Direction.
        /// </summary>
        public bool IsMultiple => (container as Port)?.IsMultiple ?? false;

        public bool IsPortElement
        {
            get { return IsMultiple; }
        }
        public string ConnectorName
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public DirectionType Direction => (container as Port)?.Direction ?? 0;

        public IPortInstance Container { get { throw new NotImplementedException(); } }

        public bool HasDynamicConnectionError { get { throw new NotImplementedException();  } }

        /// <summary>
        /// Clearing walks up through Owner while the owner is a ModelKernel, so a change deep in
        /// the tree makes every cached ancestor rescan on the next GetFluidMixedTooltip call.
        /// </summary>
        public void ClearFluidMixedFlag()
        {
            hasFluidMixedInitialize = false;

            var temp = Owner as ModelKernel;
            temp?.ClearFluidMixedFlag();
        }

        public string GetFluidMixedTooltip(ISimulation sim)
        {
            // The tooltip is computed once and cached until ClearFluidMixedFlag resets the flag.
            // The flag is set before the scan, so a nested call during the scan returns whatever
            // is in the cache at that moment instead of recursing again.
            if (hasFluidMixedInitialize)
            {
                return cacheFluidMixedTooltip;
            }

            hasFluidMixedInitialize = true;

            // The loop uses Parameters, so a positive ParameterCount is expected to mean
            // Parameters is not null. The first non-empty result from a parameter wins and the
            // scan stops there.
            if (ParameterCount > 0)
            {
                foreach (var item in Parameters)
                {
                    cacheFluidMixedTooltip = ((AbstractParameter)item).CheckForIncompatibleConnection(sim, this, null);
                    if (!String.IsNullOrEmpty(cacheFluidMixedTooltip))
                    {
                        return cacheFluidMixedTooltip;
                    }
                }
            }

            foreach (var item in Models)
            {
                if (item.Arr.Element != null)
                {
                    foreach (var items in item.Arr.Element)
                    {
                        // Submodel elements are null-checked but port elements below are not, so a
                        // null entry in a port array would throw.
                        if (items != null)
                        {
                            cacheFluidMixedTooltip = items.GetFluidMixedTooltip(sim);
                            if (!String.IsNullOrEmpty(cacheFluidMixedTooltip))
                            {
                                return cacheFluidMixedTooltip;
                            }
                        }
                    }
                }
            }

            foreach (var item in Ports)
            {
                if (item.Arr.Element != null)
                {
                    foreach (var items in item.Arr.Element)
                    {
                        cacheFluidMixedTooltip = items.GetFluidMixedTooltip(sim);
                        if (!String.IsNullOrEmpty(cacheFluidMixedTooltip))
                        {
                            return cacheFluidMixedTooltip;
                        }
                    }
                }
            }

            // When nothing is found the cache keeps the last value tested, which is null or empty,
            // so HasFluidMixed reports false. The empty string is returned here and not cached.
            return string.Empty;
        }

        /// <summary>
        /// HasFluidMixed only reflects the cache, so it stays false until GetFluidMixedTooltip has
        /// run since the last clear.
        /// </summary>
        public bool HasFluidMixed
        {
            get
            {
                return !String.IsNullOrEmpty(cacheFluidMixedTooltip);
            }
        }

        public string ErrorDueToConnectedParameters
        {
            get { throw new NotImplementedException();  }
        }

        public bool HasInternalPortConnectorWarning { get { throw new NotImplementedException();  } }

        public IEnumerable<IExternal> Externals
        {
            get { return this.ExternalInstances; }
        }
        public void Compile(WorkInProgress work, ICompileOptions compileOptions)
        {
            throw new NotImplementedException();
        }

        #region TemporaryCode: For EquationGroup Compile to work
        /// <summary>Returns the set of submodels contained in this submodel.</summary>
        public IEnumerable<IModelBase> AllSubmodels { get; }

        /// <summary>Port Orientation.</summary>
        public Orientation Orientation
        {
            get { return ((IPortInstance)container).Orientation; }
            set { ((IPortInstance)container).Orientation = value; }
        }
        #endregion

        /// <summary>Returns the list of submodels/ports contained in this submodel.</summary>
        public IEnumerable<IModelBase> GetModels(bool isHiddenModel)
        {
            // Null element arrays and null elements are skipped. Only elements whose IsHiddenModel
            // equals the argument are returned.
            return Models
                .Where(m => m.Arr.Element != null)
                .SelectMany(m => m.Arr.Element.Where(m2 => m2 != null && m2.IsHiddenModel == isHiddenModel));
        }

        public bool IsArray()
        {
            throw new NotImplementedException();
        }
        public int ArraySize()
        {
            throw new NotImplementedException();
        }
        /// <summary>Returns the list of submodels/ports contained in this submodel.</summary>
        public IEnumerable<IModelBase> GetModels()
        {
            return GetModels(false);
        }

        /// <summary>Returns the list of all type submodels/ports contained in this submodel (to pass TComp).</summary>
        public IEnumerable<IModelBase> GetAllModels()
        {
            // This returns every non-null element whatever its hidden state.
            return Models
                .Where(m => m.Arr.Element != null)
                .SelectMany(m => m.Arr.Element)
                .Where(m => m != null);
        }

        /// <summary>
        /// Part of AssembleSimulationXml, includes all the simobjects within this simobject
        /// </summary>
        /// <param name="ns">Xml namespace</param>
        /// <param name="pElement">Parent element</param>
        public void AssembleConnectionModelVariables(XNamespace ns, XElement pElement)
        {
            // No Variables element is written when the model has no variables.
            if (VariableCount > 0)
            {
                XElement vaElement = new XElement(ns + "Variables");

                for (int ix = 0; ix < VariableCount; ++ix)
                {
                    // The ref binds to the array slot itself, so the assemble calls below work on
                    // the stored struct rather than a copy.
                    ref Variable variable = ref Variables.A[ix];
                    // Only variables whose unit of measure was set by the user are written. If
                    // none qualify, an empty Variables element is still added to the parent.
                    if (variable.IsUomSetByUser)
                    {
                        XElement vElement = new XElement(ns + variable.ItemTypeString);

                        VariableImportExportMethods.AssembleVariableNameProperty(ns, ref variable, vElement);
                        VariableImportExportMethods.AssembleVariableUomProperty(ns, ref variable, vElement);

                        vaElement.Add(vElement);
                    }
                }

                pElement.Add(vaElement);
            }
        }

        /// <summary>
        /// Part of AssembleSimulationXml, includes all the simobjects within this simobject
        /// </summary>
        /// <param name="ns"></param>
        /// <param name="pElement"></param>
        public void AssembleVariables(XNamespace ns, XElement pElement)
        {
            const int index = 0;
            #region Assemble Variable Message

            // create a variable array node and attach it to the parent node
            if (VariableCount > 0)
            {
                XElement vaElement = new XElement(ns + "Variables");

                // fills in this model's variables
                for (int iVar = 0; iVar < VariableCount; iVar++)
                {
                    // create a variable node and attach it to the parent variable entry
                    XElement vElement = VariableImportExportMethods.AssembleSimulationXmlMsg(ref Variables.A[iVar], ns, (ISimulationInternal)Owner, index);
                    if (vElement != null) vaElement.Add(vElement);
                }
                AddXmlElements(pElement, vaElement);
            }
            #endregion
        }

        #region Private Members

        /// <summary>Connection Count for this Kernel Model.</summary>
        private int connectionCount;

        /// <summary>Total Variable Count for this Kernel Model.</summary>
        public int TotalVariableCount;
        
        /// <summary>Total Parameter Count for this Kernel Model.</summary>
        public int TotalParameterCount;

        /// <summary>Total Submodel Count for this Kernel Model.</summary>
        public int TotalSubmodelCount;
        
        /// <summary>Total Port Count for this Kernel Model.</summary>
        public int TotalPortCount;

        /// <summary>Total Connection Count for this Kernel Model.</summary>
        public int TotalConnectionCount;
        
        // optional transient data extensions
        private Ixvoto.Utilities.DependencyContainer.IDataExtension optionalTransientData;

        // keep track of the number of submodels, ports, and parameters with Solver errors
        private int childrenWithSolverError = 0;

        // keep track of the number of submodels, ports, and parameters with Specification errors
        private int childrenWithSpecificationError = 0;

        // keep track of the number of submodels, ports, and parameters with Stale errors
        private int childrenWithStaleError = 0;

        // keep track of the number of submodels, ports, and parameters with Parser errors
        private int childrenWithParserError = 0;

        // keep track of the number of submodels, ports, and parameters with Correlation warnings
        private int childrenWithCorrelationWarnings = 0;

        // keep track of the number of submodels, ports, and parameters with Input Out Of Range errors
        private int childrenWithInputOutOfRangeError = 0;

        // keep track of the number of submodels, ports, and parameters with Input errors
        private int childrenWithInputError = 0;

        private const string ConnectionCountReportFormat = "     {0,-30} {1,-25} {2}";
        private const string ErrorReportHeaderFormat = "  {0,-30} {1}";
        private const string ExternalEquationSetTypeReportFormat = "    {0,-80} {1}"; // {"    ExternalEquationSetType", "ReferenceCount"}
        private const string ExternalEquationSetTypeReferenceCountReportFormat = "  {0,-15} {1}"; // {"    KeyNamespace", "numConnectors"}
        private const string EqnFmt = "     {0,-11} {1,-20} {2,-15} {3}";
        private const string ExternalEqnFmt = "     {0,-32} {1,-15} {2}";
        #endregion Private Members
        public void DeleteConnector(Simulation simulation, Connector connector)
        {
            // remove the graphical representation
            ModelKernel a = (ModelKernel)connector.FromPortModel;
            ModelKernel b = (ModelKernel)connector.ToPortModel;
            // remove the graphical representation
            a?.DisconnectPortGraphic(simulation, a.Direction != default(DirectionType), b, connector);
            b?.DisconnectPortGraphic(simulation, b.Direction != DirectionType.Input, a, connector);

            // clean up any references to in progress items
            connector.PreDelete(simulation);

            // remove the connector from the list
            if (Connectors.Remove(connector)) ConnectorCount--;

            // update the simulation revision
            simulation.Revision++;
        }
    }
}
