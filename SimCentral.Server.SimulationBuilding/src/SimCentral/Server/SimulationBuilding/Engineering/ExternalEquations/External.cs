using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SimSci.SimCentral.Interfaces;
using SolutionEngine.SolutionEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations
{
    /// <summary>
    /// This is a class for managing external equations
    /// </summary>
    public class External : SimObject, IExternal
    {
        private readonly NonLeafErrorState errorState;
        private Dictionary<string, List<string>> componentVarMap;
        private IExternalDllInterface externalDllInterfaceInfo;
        private ExternalEquationSetContainer externalEquationSetContainer;
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="External"/> class
        /// </summary>
        /// <param name="owner">Super class for current object such as UDO</param>
        /// <param name="name">Simulation object name</param>
        /// <param name="externalDllInterfaceInfo">DLL interface object</param>
        public External(IModelBase owner, string name, IExternalDllInterface externalDllInterfaceInfo)
            : base(owner, name, ItemTypes.External)
        {
            errorState = new NonLeafErrorState(this);
            AssertUtilities.IsNotNull(owner);
            externalDllInterfaceInfo.ThrowIfNullArgument(nameof(externalDllInterfaceInfo));
            this.externalDllInterfaceInfo = externalDllInterfaceInfo;

            // The interface is validated at construction, but equations are built only later when
            // NotifyExternal is called.
            externalDllInterfaceInfo.Validate(); 
        }

        private void CreateExternalEquationSet()
        {
            try
            {
                // Errors on the old equations are cleared before the container is dropped, so they
                // stay off the error state after the new set replaces them.
                if (externalEquationSetContainer != null)
                {
                    externalEquationSetContainer.ExternalEquations.ClearAllErrors();
                    externalEquationSetContainer.Dispose();
                    externalEquationSetContainer = null;
                }

                CreateExternalEquationSetFromDll();
            }
            catch (Exception exception)
            {
                LogUtilities.LogWarning(exception);
                var configName = ExternalDllInterfaceInfo.ConfigSimObject != null
                    ? ExternalDllLifetimeManager.GetConfigObjectName(ExternalDllInterfaceInfo.ConfigSimObject)
                    : string.Empty;
                // For a plug-in load failure, the raw message is reported instead of the wrapped
                // exception message.
                var msg = exception is ZaldeLinDllLoadException zaldeLinExc
                                ? zaldeLinExc.RawMessage
                                : exception.Message;
                ExternalDllLifetimeManager.RaiseExternalSetTypeError(ExternalDllInterfaceInfo, configName, 
                    Severity.Error, msg);
                
                // Normally the failure is only logged and reported as an external set type error,
                // and the object is left without a container. With the diagnostics flag on, the
                // original exception is rethrown to the caller.
                if (((IDiagnosticsFlags)AppSettingsManager.AppSettings).IsDiagnosticsFlagsOn("DiagPropagateIntemediateErrors"))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Internal constructor to create external equations when testing
        /// </summary>
        /// <param name="owner">Model base</param>
        /// <param name="name">Name of external</param>
        private External(ModelBase owner, string name)
            : base(owner, name, ItemTypes.External)
        {
            errorState = new NonLeafErrorState(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="External"/> class
        /// </summary>
        /// <param name="owner">Model base</param>
        /// <param name="externalDllInterfaceInfo">External DLL Configuration</param>
        /// <param name="mockedExternalEquationSetContainer">External equation</param>
        /// <returns>Test external object</returns>
        public static External CreateExternalForTesting(ModelBase owner, ExternalDllInterface externalDllInterfaceInfo, ExternalEquationSetContainer mockedExternalEquationSetContainer)
        {
            // The name is taken from the interface argument before its null check, so a null
            // argument fails here.
            var external = new External(owner, externalDllInterfaceInfo.Name);

            AssertUtilities.IsNotNull(externalDllInterfaceInfo);
            // The test object gets its own interface copy with the error flag cleared and the
            // change handler attached. It uses the given container instead of building one from a
            // DLL.
            external.externalDllInterfaceInfo = new ExternalDllInterface(external, externalDllInterfaceInfo.Name, externalDllInterfaceInfo);
            external.ExternalDllInterfaceInfo.SetError(false);
            external.ExternalDllInterfaceInfo.SetTooltip(string.Empty);
            external.ExternalDllInterfaceInfo.AttachEvent(external.DllInfoChanged);

            external.externalEquationSetContainer = mockedExternalEquationSetContainer;
            return external;
        }

        internal void DllInfoChanged(object sender, EventArgs e)
        {
            // A DLL that reports an error leaves no equation set, so ExternalEquations then
            // returns an empty collection.
            if (ExternalDllInterfaceInfo.Error)
            {
                // Clear External's external equation set when new DLL has error.
                externalEquationSetContainer?.Dispose();
                externalEquationSetContainer = null;
                // If DLL has error, external equation set is not created.
                return;
            }

            // Only proceed if this is a cloned external object. The original external object in library will not have owner.
            if (Owner == null || Owner.TopObject is Library)
            {
                return;
            }

            CreateExternalEquationSet();
        }

        private void CreateExternalEquationSetFromDll()
        {
            var ownerModel = Owner as ModelBase;
            // Without a ModelBase owner there are no variables to match against, so no container
            // is created and parameters are not copied.
            if (ownerModel == null)
            {
                return;
            }           
            
            var externalClass = ExternalDllLifetimeManager.GetExternalClass(externalDllInterfaceInfo);
            // A configuration object is not passed here; only the first element of the returned
            // pair is used.
            var externalEqnSet = ExternalDllLifetimeManager.CreateExternalEquationSetFromDll(externalDllInterfaceInfo, externalClass, null).Item1;
            if (externalEqnSet.VariableCount > 0)
            {
                // The external set's own current values are read first and passed to the variable
                // matcher along with the names.
                double[] variableInitialValues = new double[externalEqnSet.VariableCount];
                externalEqnSet.GetAllVariableValues(variableInitialValues);

                var solverVariablesByExternalVariableName = MapExternalVariablesByName(externalEqnSet.VariableNames,
                                                                                       variableInitialValues,
                                                                                       ownerModel.VariableDictionary,
                                                                                       componentVarMap = new Dictionary<string, List<string>>());

                if (externalEquationSetContainer != null)
                {
                    externalEquationSetContainer.ExternalEquations.ClearAllErrors();
                }
                SetErrorStateChangedCallback(ownerModel, externalEqnSet, solverVariablesByExternalVariableName);
            } 
            else
            {
                // A set with no variables gets a container with no variable map, so that its
                // parameters can still be exchanged.
                externalEquationSetContainer = new ExternalEquationSetContainer(
                                    SimCentral.Server.SimulationBuilding.Engineering.SimObjectExtension.FlattenName(ownerModel), this.Name,
                                    externalEqnSet, null  );
            }
            
            // Values are pushed to the external set first and read back afterwards. This order
            // lets the read-back see the values the set holds after it has been given the model's
            // inputs.
            CopyParameterValuesToExternal();
            CopyParameterValuesFromExternal();
        }

        /// <summary>
        /// This builds the container for a set that has variables and routes each equation's
        /// error-state changes into the error state of a new ExternalEquationData for this object.
        /// </summary>
        private void SetErrorStateChangedCallback(ModelBase ownerModel, IExternalEquationSet externalEqnSet, Dictionary<string, ISolnVariable> variableMap)
        {
            externalEquationSetContainer = new ExternalEquationSetContainer(SimObjectExtension.FlattenName(ownerModel), Name, externalEqnSet, variableMap);

            // Assuming only 1 external equation per external equation set.
            foreach (var equation in externalEquationSetContainer.ExternalEquations)
            {
                var externalSolnEquation = equation as ExternalEquation;
                if (externalSolnEquation != null)
                {
                    var externalEquationData = new ExternalEquationData(this);
                    externalSolnEquation.ErrorStateChangedCallback = ((LeafErrorState)externalEquationData.ErrorState).SetError;
                }
            }
        }

        /// <summary>
        /// Calls to this method are compiled only in DEBUG builds. It lists the external variables
        /// that the container reports as unmapped.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void NotifyUserOfUnmappedVariables(ModelBase ownerModel, IExternalEquationSet externalEqnSet)
        {
            var unmappedVariables = externalEquationSetContainer.UnmappedVariables().ToList();
            if (unmappedVariables.Count > 0)
            {
                var sim = ownerModel.TopObject as Simulation;
                if (sim != null)
                {
                    string fullPathModelName = sim.Name + "." + ownerModel.FlattenName();
                    LogUtilities.WriteLine(StringUtilities.FormatWith("Warning: These vars are in ExternalEquationSet '{0}' but not in model '{1}':", externalEqnSet.ToString(), fullPathModelName));
                    LogUtilities.WriteLine("        " + string.Join(", ", unmappedVariables));
                }
            }
        }

        /// <summary>
        /// Gets the external equations owned by the hosting model
        /// </summary>
        public ISolnEquations ExternalEquations
        {
            get
            {
                // Callers always get a collection, and it is empty while no set has been built.
                if (ExternalEquationSetContainer == null)
                {
                    return new SolnEquations();
                }
                return ExternalEquationSetContainer.ExternalEquations;
            }
        }
        
        public ISolnEquations ExistingExternalEquations
        {
            get { return ExternalEquations; }
        }

        /// <summary>
        /// Gets the DLL interface object
        /// </summary>
        public IExternalDllInterface ExternalDllInterfaceInfo
        {
            get { return externalDllInterfaceInfo; }
        }

        /// <summary>
        /// Gets the external equation set container.
        /// </summary>
        public IExternalEquationSetContainer ExternalEquationSetContainer
        {
            get { return externalEquationSetContainer; }
        }

        /// <summary>
        /// Gets the external parameter names
        /// </summary>
        public IReadOnlyList<string> ExternalParameterNames
        {
            // This is null while no container exists. The index lookup and equation set properties
            // below it have no such guard.
            get { return externalEquationSetContainer?.ExternalParameterNames; }
        }

        /// <summary>
        /// Gets the external parameter names to index lookup
        /// </summary>
        public Dictionary<string, int> ExternalParameterNameToIndex
        {
            get { return externalEquationSetContainer.ExternalParameterNameToIndex; }
        }

        /// <summary>
        /// Gets the external equation set
        /// </summary>
        public IExternalEquationSet ExternalEquationSet
        {
            get { return externalEquationSetContainer.ExternalEquationSet; }
        }

        /// <summary>
        /// If the object is going to be deleted call its PreDelete method
        /// first so that it can perform any cleanup relative to its children
        /// before this object goes away.
        /// </summary>
        public override void PreDelete()
        {
            base.PreDelete();
            // Disposal runs after the base cleanup. It releases the equation container and stops
            // listening for DLL changes.
            Dispose(false);
        }

        /// <summary>
        /// Implements the accept visitor pattern.
        /// </summary>
        /// <param name="visitor">The visitor function.</param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);

            this.VisitExternal(visitor as ISimObjectVisitor);
        }

        /// <summary>
        /// Implements the accept visitor pattern.
        /// </summary>
        /// <param name="visitor">The visitor function. Visit children as well.</param>
        public void VisitExternal(ISimObjectVisitor visitor)
        {
            visitor.VisitExternal(this);
        }

        /// <summary>
        /// Sets parameter value.
        /// </summary>
        /// <param name="parameterNumber">Parameter index</param>
        /// <param name="value">Parameter value</param>
        /// <returns>Returns the status of the parameter set</returns>
        public Severity SetParameterValue(int parameterNumber, object value)
        {
            // The index follows the order of ExternalParameterNames.
            return externalEquationSetContainer.ExternalEquationSet.SetParameterValue(parameterNumber, value);
        }

        /// <summary>
        /// Parameter index i is the position of the name in ExternalParameterNames. A parameter the
        /// owner defines under the external name is used first; otherwise the name is looked up
        /// through ParameterDictionary. Names found under neither keep the set's own value, but the
        /// index still advances, so positions stay aligned.
        /// </summary>
        private void CopyParameterValuesToExternal()
        {
            // This relies on the owner being a ModelBase. The only callers shown reach this point
            // after that check.
            var externalOwner = (ModelBase) Owner;
            IExternalEquationSet externalEqnSet = externalEquationSetContainer.ExternalEquationSet;
            
            IReadOnlyList<string> parameterNames = externalEquationSetContainer.ExternalParameterNames;
            if (parameterNames != null)
            {
                int index = 0;
                foreach (string name in parameterNames)
                {
                    IParameterInstance parameter;
                    if (externalOwner.TryGetParameter(name, out parameter))
                    {
                        externalEqnSet.SetParameterValue(index, parameter.InstanceValue);
                    } 
                    else
                    {
                        string mappedParamName; 
                        if (ExternalDllInterfaceInfo.ParameterDictionary.TryGetValue(name, out mappedParamName))
                        {
                            if (externalOwner.TryGetParameter(mappedParamName, out parameter))
                            {
                                externalEqnSet.SetParameterValue(index, parameter.InstanceValue);
                            }
                        }
                    }
                    ++index;
                }
            }
        }

        /// <summary>
        /// This walks the same name resolution and index order as CopyParameterValuesToExternal.
        /// </summary>
        private void CopyParameterValuesFromExternal()
        {
            var externalOwner = (ModelBase)Owner;
            IExternalEquationSet externalEqnSet = externalEquationSetContainer.ExternalEquationSet;
            IReadOnlyList<string> parameterNames = externalEquationSetContainer.ExternalParameterNames;
            if (parameterNames != null)
            {
                int index = 0;
                foreach (string name in parameterNames)
                {
                    IParameterInstance parameter;
                    if (externalOwner.TryGetParameter(name, out parameter))
                    {
                        UpdateParameterValue(externalEqnSet, index, parameter);
                    }
                    else
                    {
                        string mappedParamName; 
                        if (ExternalDllInterfaceInfo.ParameterDictionary.TryGetValue(name, out mappedParamName))
                        {
                            if (externalOwner.TryGetParameter(mappedParamName, out parameter))
                            {
                                UpdateParameterValue(externalEqnSet, index, parameter);
                            }
                        }
                    }                    
                    index++;
                }
            }
        }
        
        private static void UpdateParameterValue(SimSci.SimCentral.Interfaces.IExternalEquationSet externalEqnSet, int index, IParameterInstance parameter)
        {
        }

        /// <summary>
        /// Repeated calls do nothing after the first. The change handler is detached so that later
        /// DLL changes no longer rebuild a deleted object.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (ExternalDllInterfaceInfo != null)
            {
                ExternalDllInterfaceInfo.DetachEvent(this.DllInfoChanged);
            }  

            if (externalEquationSetContainer != null)
            {
                externalEquationSetContainer.Dispose();
                externalEquationSetContainer = null;
            }
            disposed = true;
        }

        /// <summary>
        /// Matches external variable names with solution variables in a model
        /// </summary>
        /// <param name="externalVariableNames">Variable names in DLL including array indexers</param>
        /// <param name="variableInitialValues">Initial values of the external variables</param>
        /// <param name="variablesFromHostModel">Variables of the host model</param>
        /// <param name="componentVarMap">Map of component indexers to the names of the matched solution variables</param>
        /// <returns>Map of external variable names to solution variables</returns>
        public static Dictionary<string, ISolnVariable> MapExternalVariablesByName(IEnumerable<string> externalVariableNames, double[] variableInitialValues,
            IEnumerable<IVariableInstance> variablesFromHostModel, Dictionary<string, List<string>> componentVarMap)
        {
            AssertUtilities.IsNotNull(variablesFromHostModel);
            var externalVarNameSolVarMap = new Dictionary<string, ISolnVariable>();
            foreach (var name in externalVariableNames)
            {
                var solVar = GetMatchSolnVariable(variablesFromHostModel, name, componentVarMap);
                externalVarNameSolVarMap[name] = solVar;
            }
            return externalVarNameSolVarMap;
        }

        /// <summary>
        /// This method will find an existing solution variable for the given name or return Null SolnVariable if none response is found.
        /// </summary>
        /// <param name="variablesFromHostModel">The instances of variables from the model.</param>
        /// <param name="externalVarName">The external variable name.</param>
        /// <param name="componentVarMap">The array data, withing a variable that the external utilizes.</param>
        /// <returns>The solution variable associated with the name.</returns>
        private static ISolnVariable GetMatchSolnVariable(IEnumerable<IVariableInstance> variablesFromHostModel, string externalVarName, Dictionary<string, List<string>> componentVarMap)
        {
            // An external variable name may carry an array indexer, as in "Flow[Water]";
            // everything from the first '[' on is treated as the component part and the rest as
            // the base name, so "Flow[Water]" gives base "Flow" and component "[Water]".
            int index = externalVarName.IndexOf('[');
            string componentName = string.Empty;
            if (index > -1)
            {
                componentName = externalVarName.Substring(index);
                externalVarName = externalVarName.Substring(0, index);
            }

            foreach (var variableInstanceBase in variablesFromHostModel)
            {
                // Base names match the host model's variables without regard to case, and the
                // first match in enumeration order wins.
                if (externalVarName.Equals(variableInstanceBase.Name, StringComparison.OrdinalIgnoreCase))
                {
                    if (index > -1)
                    {
                        // For an indexed name, the solver variable is looked up among the
                        // variable's data entries by suffix, and a new solution variable named
                        // "<flattened name>[component]" is built. Its starting value is 0 when no
                        // data entry ends with the component text.
                        var solverVariable = SearchDataList(componentName, variableInstanceBase);
                        var item = new SolnVariable(variableInstanceBase.FlattenName() + componentName, solverVariable != null ? solverVariable.Value : 0d);
                        // Each component indexer collects the names of every solution variable
                        // built for it. A fluid component rename later uses this map to find the
                        // entries it has to rename.
                        if (!componentVarMap.TryGetValue(componentName, out List<string> solVariableNames))
                        {
                            solVariableNames = new List<string>();
                            componentVarMap[componentName] = solVariableNames;
                        }
                        solVariableNames.Add(item.Name);
                        return item;
                    }
                    // A name without an indexer takes the flattened name and current value of the
                    // host variable's own solver variable.
                    return new SolnVariable(variableInstanceBase.FlattenName(), variableInstanceBase.SolverVariable.Value);
                }
            }

            if (LogUtilities.IsDebugEnabled)
            {
                LogUtilities.WriteLine(@"Unusual: GetMatchSolnVariable returns NullSolnVariable. ExternalVarName = " + externalVarName);
            }
            // When nothing matches, the shared null variable is returned rather than null. The map
            // built from these results therefore has an entry for every external name.
            return SolnVariable.NullSolnVariable; // THIS IS UNUSUAL
        }

        private static ISolnVariable SearchDataList(string componentName, IVariableInstance variableInstance)
        {
            // The suffix test is case-insensitive, and the first data entry in list order whose
            // name ends with the component text is used. An entry whose name only ends with the
            // same text can also match.
            return variableInstance.VariableDataList.Where(variableData => variableData.Name.EndsWith(componentName, StringComparison.OrdinalIgnoreCase))
                                                    .Select(variableData => variableData.SolverVariable)
                                                    .FirstOrDefault();
        }

        /// <summary>
        /// Method to check and recreate external equations
        /// </summary>
        public void NotifyExternal()
        {
            var configSimObject = ExternalDllInterfaceInfo.ConfigSimObject;
            
            //This method should only be called when it's the owners who are seeing a notification change from
            //  their dlls.  Thus, ignore null and do measures for config param errors.
            if (ExternalDllInterfaceInfo.IsConfigParameterSpecified && configSimObject == null)
            {
                return;
            }

            // A rename of a child of the configuring fluid only renames the existing component
            // entries from "[old]" to "[new]" and returns. It does not rebuild the set, so the
            // component map from the last build stays in use.
            if (configSimObject is FluidType fluidObject && fluidObject.IsChildRename && externalEquationSetContainer != null)
            {
                externalEquationSetContainer.HandleFluidComponentRename(@"[" + fluidObject.OldChildName + "]", @"[" + fluidObject.NewChildName + "]", componentVarMap);
                return;
            }

            // The change handler is attached before the rebuild, so later changes to the DLL
            // information also trigger a rebuild.
            ExternalDllInterfaceInfo.AttachEvent(DllInfoChanged);
            CreateExternalEquationSet();
        }

        /// <summary>
        /// Refreshes the external equations
        /// </summary>
        public void NotifyExternalWithCreateExternalEquationSet()
        {
            this.NotifyExternal();
        }
        #region INotifiableObject

        /// <summary>
        /// Object name for debugging
        /// </summary>
        public string DebugName
        {
            get { return Name; }
        }

        #endregion
        #region IErrorReport Impl

        /// <summary>
        /// Gets the object's error state.
        /// </summary>
        public IErrorState ErrorState
        {
            get { return errorState; }
        }

        /// <summary>
        /// Gets the collection of child error reports.
        /// </summary>
        public IErrorReport ErrorStateOwner
        {
            get
            {
                return Owner as IErrorReport;
            }
        }

        /// <summary>
        /// Receives a notice that one of our children has an input error state change. 
        /// </summary>
        /// <param name="hasError">Child has a direct input error.</param>
        public void ChildInputErrorChanged(bool hasError)
        {
            errorState.ChildInputErrorChanged(hasError);
        }

        /// <summary>
        /// Receives a notice that one of our children has an parser error state change. 
        /// </summary>
        /// <param name="hasError">Child has a solution parser error at its top level.</param>
        public void ChildParserErrorChanged(bool hasError)
        {
            errorState.ChildParserErrorChanged(hasError);
        }

        /// <summary>
        /// Receives a notice that one of our children has an input out-of-range error state change. 
        /// </summary>
        /// <param name="hasError">Child has a direct input out-of-range error.</param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            errorState.ChildInputOutOfRangeErrorChanged(hasError);
        }

        /// <summary>
        /// Receives a notice that one of our children has a correlation out-of-range error state change. 
        /// </summary>
        /// <param name="hasError">Child has a direct corr out-of-range error.</param>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            errorState.ChildCorrOutOfRangeErrorChanged(hasError);
        }

        /// <summary>
        /// Receives a notice that one of our children has a specification error state change. 
        /// </summary>
        /// <param name="hasError">Child has a direct specification error.</param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
            errorState.ChildSpecificationErrorChanged(hasError);
        }

        /// <summary>
        /// Receives a notice that one of our children has an stale error state change. 
        /// </summary>
        /// <param name="hasError">Child has a direct stale error.</param>
        public void ChildStaleErrorChanged(bool hasError)
        {
            errorState.ChildStaleErrorChanged(hasError);
        }

        /// <summary>
        /// Receives a notice that one of our children has a solver error state change. 
        /// </summary>
        /// <param name="hasError">Child has a solver error at its top level.</param>
        public void ChildSolverErrorChanged(bool hasError)
        {
            errorState.ChildSolverErrorChanged(hasError);
        }

        #endregion IErrorReport Impl

        /// <summary>
        /// A copy runs the same external equation set (DLL interface) under the new owner.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new External((IModelBase)parent, newName, this.externalDllInterfaceInfo);
        }

        /// <summary>
        /// Makes the external equation set from its DLL when it has not been made yet (before a flatten).
        /// </summary>
        public void EnsureExternalEquationsAreCreated()
        {
            if (externalEquationSetContainer == null)
            {
                CreateExternalEquationSet();
            }
        }
    }
}
