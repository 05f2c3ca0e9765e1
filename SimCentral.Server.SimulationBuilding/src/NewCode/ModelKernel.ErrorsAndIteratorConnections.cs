using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using SimCentral.Server.Shared;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Connections;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using static SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport;
using Ixvoto.Utilities.DependencyContainer;
using NewCode.Parameters;


namespace NewCode
{
    public partial class ModelKernel : IIntModelBase, IErrorReport, IErrorState
    {
        #region MODELKERNEL PARAMETER

        /// <summary>
        /// Counts children in input error, and HasInputError is true for any count above zero.
        /// </summary>
        public int NumberOfInputErrors => childrenWithInputError;
        public bool HasInputError => childrenWithInputError > 0;
        /// <summary>
        /// Returns true if a child has a parser error.
        /// </summary>
        public bool HasParserError => childrenWithParserError > 0;
        /// <summary>
        /// Returns true if a child has an Input Out Of Range error.
        /// </summary>
        public bool HasInputOutOfRangeError => childrenWithInputOutOfRangeError > 0;
        /// <summary>
        /// Returns true if a child has a Correlation Out Of Range error.
        /// </summary>
        public bool HasCorrOutOfRangeError => childrenWithCorrelationWarnings > 0;
        /// <summary>
        /// Returns true if a child has a specification error.
        /// </summary>
        public bool HasSpecificationError => childrenWithSpecificationError > 0;
        /// <summary>
        /// Returns true if a child has a stale error.
        /// </summary>
        public bool HasStaleError => childrenWithStaleError > 0;
        /// <summary>
        /// Returns true if a child has a solver error.
        /// </summary>
        public bool HasSolverError => childrenWithSolverError > 0;

        /// <summary>
        /// This method is used to print out a summary of the error state of the IErrorReport.
        /// </summary>
        /// <returns>A string that summarizes the error state.</returns>
        public string ErrorStateSummary()
        {
            var sbPooled = PooledStringBuilder.GetInstance();
            var sb = sbPooled.Builder;

            // The correlation out-of-range flag is not listed here or in the summary with counts.
            if (HasSolverError)
                sb.Append("HasSolverError\u00A0 ");
            if (HasInputError)
                sb.Append("HasInputError  ");
            if (HasParserError)
                sb.Append("HasParserError\u00A0 ");
            if (HasInputOutOfRangeError)
                sb.Append("HasInputOutOfRangeError  ");
            if (HasSpecificationError)
                sb.Append("HasSpecificationError\u00A0 ");
            if (HasStaleError)
                sb.Append("HasStaleError\u00A0 ");

            // The separators include trailing spaces, and some are no-break spaces, so TrimEnd
            // takes off the last one. No flags gives an empty string.
            return sbPooled.ToStringAndFree().TrimEnd();
        }

        /// <summary>
        /// This method is used to print out the error state of the IErrorReport along with the children in error if the parent has a child in an error state.
        /// </summary>
        /// <returns>A string that summarizes the error state.</returns>
        public string ErrorStateSummaryWithNumberOfChildrenInError()
        {
            var sbPooled = PooledStringBuilder.GetInstance();
            var sb = sbPooled.Builder;

            // Each entry shows the counter field's name with its count, for example
            // "childrenWithSolverError: 2". TrimEnd then drops the final padding.
            if (HasSolverError)
                sb.Append($"{nameof(childrenWithSolverError)}: {childrenWithSolverError}   ");
            if (HasInputError)
                sb.Append($"{nameof(childrenWithInputError)}: {childrenWithInputError}   ");
            if (HasParserError)
                sb.Append($"{nameof(childrenWithParserError)}: {childrenWithParserError}   ");
            if (HasInputOutOfRangeError)
                sb.Append($"{nameof(childrenWithInputOutOfRangeError)}: {childrenWithInputOutOfRangeError}   ");
            if (HasSpecificationError)
                sb.Append($"{nameof(childrenWithSpecificationError)}: {childrenWithSpecificationError}   ");
            if (HasStaleError)
                sb.Append($"{nameof(childrenWithStaleError)}: {childrenWithStaleError}   ");

            return sbPooled.ToStringAndFree().TrimEnd();
        }

        /// <summary>
        /// Returns true if the argument describes the same model error state as this instance.
        /// </summary>
        /// <param name="otherErrorState">The other IErrorState.</param>
        /// <returns>True if the IErrorStates are equal, false otherwise.</returns>
        bool IErrorState.Equals(IErrorState otherErrorState)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a value that can be serialized and is suitable for saving if not equal to <see cref="IErrorState.NoError"/>
        /// </summary>
        public IErrorState CreatePersistedErrorState()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The (current) debug name of this item. This is useful in cases when the item is not a simulation object (such as a port block in OIM), but rather an edit window element, a graphicalTreeObject item, or a property returned from a GetProperties() method, for example.
        /// </summary>
        public string DebugName { get => throw new NotImplementedException(); }
        /// <summary>
        /// This instance acts as its own error state.
        /// </summary>
        public IErrorState ErrorState { get => this; }
        
        public IErrorReport ErrorStateOwner { get => throw new NotImplementedException(); }
        #endregion

        #region PARAMETER PART 1

        /// <summary>
        /// Visits all the models and submodels to get the custom warning and error messages.
        /// <list type="number">
        /// <item>If this was called for a model visits itself and submodels for rolling up the custom messages</item>
        /// <item>If this was called for a Submodel obtains the custom messages for it and the models inside and submodels</item>
        /// </list>
        /// </summary>
        /// <param name="custErrorStringBuilder">string builder that has the rolled up errors</param>
        /// <param name="custWarningStringBuilder">string builder that has the rolled up warnings</param>
        public void GetRollupOfCustomMessages(ref PooledStringBuilder custErrorStringBuilder, ref PooledStringBuilder custWarningStringBuilder)
        {
            //first add itself
            if (string.IsNullOrEmpty(CustomErrorMessage) == false)
                custErrorStringBuilder.Builder.AppendLine(CustomErrorMessage);

            if (string.IsNullOrEmpty(CustomWarningMessage) == false)
                custWarningStringBuilder.Builder.AppendLine(CustomWarningMessage);

            // The rollup recurses into every model from GetAllModels, adding this model's messages
            // before any child's.
            foreach (IModelBase model in GetAllModels())
            {
                model.GetRollupOfCustomMessages(ref custErrorStringBuilder, ref custWarningStringBuilder);
            }
        }
        public string GetModelNotSolvedToolTip(string errorLevel, ISimulationInternal simulation)
        {
            // The container being an IFlowsheet decides whether the search below is limited to
            // this model's own equations.
            return FetchModelNotSolvedErrorMessage((ISimulation)simulation, container is IFlowsheet);
        }

        public string FetchModelNotSolvedErrorMessage(ISimulation simulation, bool isForMainFlowsheet)
        {
            // Returns null when no system solver exists yet.
            if (simulation.SolnSimulation.SystemSolver != null)
            {
                return FetchModelNotSolvedErrorMessage(simulation.SolnSimulation.SystemSolver.AllModels, simulation, isForMainFlowsheet);
            }
            return null;
        }
        #endregion

        #region ERROR HANDLING

        #region IErrorReport
        /// <summary>
        /// Updates flags indicating whether or not child of this instance has an input error.
        /// </summary>
        /// <param name="hasError">True if the child has an error.</param>
        public void ChildInputErrorChanged(bool hasError)
        {
            // Updates this instance's counter and notifies the owner, then repeats the change on
            // the target model owner. That way a derived model that overrides parameters sees the
            // same child error.
            ErrorHelper.ChildInputErrorChanged(hasError, ref childrenWithInputError, Owner as IErrorReport);
            this.FindTargetModelOwner()?.ChildInputErrorChanged(hasError);
        }

        /// <summary>
        /// Updates flags indicating whether or not child of this instance has a parser error.
        /// </summary>
        /// <param name="hasError">True if the child has an error.</param>
        public void ChildParserErrorChanged(bool hasError)
        {
            ErrorHelper.ChildParserErrorChanged(hasError, ref childrenWithParserError, Owner as IErrorReport);
            this.FindTargetModelOwner()?.ChildParserErrorChanged(hasError);
        }

        /// <summary>
        /// Updates flags indicating whether or not child of this instance has an input Out Of Range error.
        /// </summary>
        /// <param name="hasError">True if the child has an error.</param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            ErrorHelper.ChildInputOutOfRangeErrorChanged(hasError, ref childrenWithInputOutOfRangeError, Owner as IErrorReport);
            this.FindTargetModelOwner()?.ChildInputOutOfRangeErrorChanged(hasError);
       }

        /// <summary>
        /// Updates flags indicating whether or not child of this instance has a correlation Out Of Range error.
        /// </summary>
        /// <param name="hasError">True if the child has an error.</param>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            ErrorHelper.ChildCorrOutOfRangeErrorChanged(hasError, ref childrenWithCorrelationWarnings, Owner as IErrorReport);
            this.FindTargetModelOwner()?.ChildCorrOutOfRangeErrorChanged(hasError);
        }

        /// <summary>
        /// Updates flags indicating whether or not child of this instance has a specification error.
        /// </summary>
        /// <param name="hasError">True if the child has an error.</param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
            ErrorHelper.ChildSpecificationErrorChanged(hasError, ref childrenWithSpecificationError, Owner as IErrorReport);
            this.FindTargetModelOwner()?.ChildSpecificationErrorChanged(hasError); 
        }

        /// <summary>
        /// Updates flags indicating whether or not child of this instance has a stale error.
        /// </summary>
        /// <param name="hasError">True if the child has an error.</param>
        public void ChildStaleErrorChanged(bool hasError)
        {
            ErrorHelper.ChildStaleErrorChanged(hasError, ref childrenWithStaleError, Owner as IErrorReport);
            this.FindTargetModelOwner()?.ChildStaleErrorChanged(hasError);
        }

        /// <summary>
        /// Updates flags indicating whether or not child of this instance has a solver error.
        /// </summary>
        /// <param name="hasError">True if the child has an error.</param>
        public void ChildSolverErrorChanged(bool hasError)
        {
            ErrorHelper.ChildSolverErrorChanged(hasError, ref childrenWithSolverError, Owner as IErrorReport);
            this.FindTargetModelOwner()?.ChildSolverErrorChanged(hasError);
        }
        #endregion

        /// <summary>
        /// Returns a string that explains the error.
        /// </summary>
        /// <param name="solvableBlocks">The solver's model blocks.</param>
        /// <param name="simulation">Simulaiton containing this model.</param>
        /// <param name="isForMainFlowsheet">True if the container of this model is the main flowsheet.</param>
        /// <returns>A string that explains the error.</returns>
        private string FetchModelNotSolvedErrorMessage(IModelBlockCollection solvableBlocks, ISimulation simulation, bool isForMainFlowsheet)
        {
            //The failed blocks/failed equation blocks are identified, then either the
            //associated model owner or the first external equation in an associated
            //block will have its error message displayed.

            var failedBlocks = solvableBlocks.FailedToSolveModels;
            // With no failed blocks, a diagnostic message is returned in place of a solver
            // message, so the caller still gets text for the badge.
            if (failedBlocks.Count == 0)
            {
                var msg = StringUtilities.FormatWith("ERROR: Could not find solver error messages for {0} because no failed-to-solve blocks were found. Closing and reopening the simulation is required to clear the error badge.", Name);
                LogUtilities.WriteDebug(msg);
                return msg;
            }

            //first see if any models are failing to evaluate
            var msgString = GetFirstEquationErrorMessage(solvableBlocks, failedBlocks, simulation, isForMainFlowsheet);
            if (msgString != null) { return msgString; }

            //else check for any failing external equations
            msgString = GetFirstExternalEquationErrorMessage(solvableBlocks, failedBlocks);
            if (msgString != null) { return msgString; }

            // Null when neither model equations nor registered external equations fall in a failed
            // block.
            return null;
        }

        private string GetFirstEquationErrorMessage(IModelBlockCollection solvableBlocks, IReadOnlyList<int> failedBlocks,
            ISimulation simulation, bool isForMainFlowsheet)
        {
            // Only this model's own equations are used for the main flowsheet. Inside a submodel
            // the nested equations are included as well.
            var equations = (isForMainFlowsheet) ? Equations : EquationsRecursive;

            if (equations != null)
            {
                foreach (var equation in equations)
                {
                    // A scalar equation maps to a single solution equation index. A vector
                    // equation is checked element by element through its solution equation
                    // elements.
                    if (equation.IsScalar)
                    {
                        var (isPartOfFailedBlock, msg) = IsPartOfFailedBlock(equation.GetBaseSolnEquation().Index,
                            solvableBlocks, failedBlocks);
                        if (isPartOfFailedBlock)
                            return msg;
                    }
                    else if (equation.SolutionEquationElements != null)
                    {
                        foreach (var ele in equation.SolutionEquationElements)
                        {
                            var (isPartOfFailedBlock, msg) = IsPartOfFailedBlock(ele.Index, solvableBlocks, failedBlocks);
                            if (isPartOfFailedBlock)
                                return msg;
                        }
                    }
                }
            }
            return null;
        }

        private (bool, string) IsPartOfFailedBlock(int solnEquationIndex, IModelBlockCollection solvableBlocks,
            IReadOnlyList<int> failedBlocks)
        {
            // A return of -1 means the equation is in no block. Otherwise the block counts only if
            // its index is in the failed list.
            var failedBlockIndex = solvableBlocks.GetBlockEquationAppearsIn(solnEquationIndex);
            if (failedBlockIndex != -1 && failedBlocks.Contains(failedBlockIndex))
            {
                var result = solvableBlocks[failedBlockIndex].SolverMessageAndVariableTable;
                // A failed block with an empty solver message still counts as the match. A
                // placeholder message is logged and returned instead of searching further.
                if (!result.IsNullOrEmpty())
                    return (true, result);

                var msg = StringUtilities.FormatWith("Error: No error message for Block[{0}]", failedBlockIndex);
                LogUtilities.WriteLine(msg);
                return (true, msg);
            }
            return (false, null);
        }

        private string GetFirstExternalEquationErrorMessage(IModelBlockCollection solvableBlocks, IReadOnlyList<int> failedBlocks)
        {
            foreach (var external in ExternalsRecursive)
            {

                var solnEquations = external.ExistingExternalEquations;
                if (solnEquations != null)
                {
                    foreach (var solnEquation in solnEquations)
                    {
                        //iterate over all registered external equations and see if any are in error'ing blocks
                        var failedBlockIndex = solvableBlocks.GetBlockEquationAppearsIn(solnEquation.Index);
                        if (failedBlockIndex != -1 && failedBlocks.Contains(failedBlockIndex))
                        {
                            var result = solvableBlocks[failedBlockIndex].SolverMessageAndVariableTable;
                            if (!result.IsNullOrEmpty())
                            {
                                return result;
                            }
                            var msg = StringUtilities.FormatWith("Error: No error message for Block[{0}]", failedBlockIndex);
                            LogUtilities.WriteLine(msg);
                            return msg;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This method is used to return the Model that will be treated as the target of the parameter attachment.
        /// This resolves derived models that might override a parameter.
        /// </summary>
        /// <returns>The ModelKernel that is the target owner of the model.</returns>
        internal ModelKernel FindTargetModelOwner()
        {
            // Only a model in a Submodel can have a target owner. The first target connection
            // whose handle resolves to an object owned by a ModelKernel wins.
            if (container is Submodel submodel)
            {
                if (ModelReferenceHelper.GetModelReference(submodel).TargetModelConnections?.Count > 0)
                {
                    var sim = GetSimulation();
                    foreach (var objectId in ModelReferenceHelper.GetModelReference(submodel).TargetModelConnections)
                    {
                        // A handle of 0 is skipped, as are handles not found in the simulation's
                        // primary key dictionary.
                        if (objectId != 0 && sim.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out var target))
                        {
                            if (target.Owner is ModelKernel mk1)
                            { return mk1; }
                        }
                    }

                }
            }
            return null;
        }

        public static void UpdateMissingFluidCurveType(Simulation simulation, ModelKernel[] mkElements, HashSet<string> missingFluidTypes, HashSet<string> missingCurveTypes, ref bool updatedMissingTypes)
        {
            bool searchFluidTypes = true;
            bool searchCurveTypes = true;

            if (missingFluidTypes == null || missingFluidTypes.Count == 0)
            {
                searchFluidTypes = false;
            }

            if (missingCurveTypes == null || missingCurveTypes.Count == 0)
            {
                searchCurveTypes = false;
            }

            // Returns early, without touching the revision or the flag, when both sets are null or
            // empty.
            if (!searchFluidTypes && !searchCurveTypes)
                return;

            var updatedMissingFluidTypes = new HashSet<string>();
            var updatedMissingCurveTypes = new HashSet<string>();

            void UpdateMissingFluidType(Simulation m, HashSet<string> o, HashSet<string> updatedMissingFluidTypes, ModelKernel mk, IInternalParameterInstance parameter)
            {
                var p = (FluidTypeParameter)parameter;
                var fluidNameValue = p.GetValue(0);

                var fluidKeyName = string.Empty;
                IFluidType fluidType = null;

                if (fluidNameValue != null)
                {
                    // A name with exactly one '.' is looked up in the library of the parameter
                    // type's owner under the Lib prefix. Any other name is looked up in the
                    // simulation under the Sim prefix.
                    if (fluidNameValue.Count((v) => v == '.') == 1)
                    {
                        fluidKeyName = NamespaceKey.NamespacePrefix.Lib + fluidNameValue;
                        fluidType = ((ILmModelBase)p.LmParameterType.Owner).FindTypeInLibrary<IFluidType>(fluidNameValue);
                    }
                    else
                    {
                        fluidKeyName = NamespaceKey.NamespacePrefix.Sim + fluidNameValue;
                        fluidType = m.FindTypeInLibrary<IFluidType>(fluidNameValue);
                    }
                }

                // The parameter is re-resolved only when its key is in the missing set and a type
                // was found. A null value gives an empty key, which then depends on that set's
                // contents.
                if (o.Contains(fluidKeyName) && fluidType != null)
                {
                    p.SetFluidType(fluidType, m, mk);
                    updatedMissingFluidTypes.Add(fluidKeyName);
                    p.UpdateReference(mk, m);
                }
            }

            void UpdateMissingCurveType(Simulation m, HashSet<string> o, HashSet<string> updatedMissingCurveTypes, ModelKernel mk, IInternalParameterInstance parameter)
            {
                var p = (CurveTypeParameter)parameter;
                var curveNameValue = p.GetValue(0);
                var curveKeyName = string.Empty;
                ICurveType curveType;

                // As in the fluid case, a parameter with no curve name is not re-resolved.
                if (curveNameValue == null)
                    return;

                if (curveNameValue.Count((v) => v == '.') == 1)
                {
                    curveKeyName = NamespaceKey.NamespacePrefix.Lib + curveNameValue;
                    curveType = ((ILmModelBase)p.LmParameterType.Owner).FindTypeInLibrary<ICurveType>(curveNameValue);
                }
                else
                {
                    curveKeyName = NamespaceKey.NamespacePrefix.Sim + curveNameValue;
                    curveType = m.FindTypeInLibrary<ICurveType>(curveNameValue);
                }

                if (o.Contains(curveKeyName) && curveType != null)
                {
                    p.SetCurveType((Simulation)m, mk, curveType);
                    updatedMissingCurveTypes.Add(curveKeyName);
                    p.UpdateReference(mk, m);
                }
            }

            // Every parameter of every given kernel is checked. Only fluid and curve type
            // parameters are handled, and the others are ignored.
            for (int mki = 0; mki < mkElements.Length; ++mki)
            {
                var mk = mkElements[mki];

                foreach (var parameter in mk.Parameters)
                {
                    switch (parameter.LmParameterDataType)
                    {
                        case LmParameterDataType.FluidType:
                            if (searchFluidTypes)
                            {
                                UpdateMissingFluidType(simulation, missingFluidTypes, updatedMissingFluidTypes, mk, parameter);
                            }
                            break;
                        case LmParameterDataType.CurveType:
                            if (searchCurveTypes)
                            {
                                UpdateMissingCurveType(simulation, missingCurveTypes, updatedMissingCurveTypes, mk, parameter);
                            }
                            break;
                    }
                }
            }

            // Keys resolved in this pass are removed from the caller's sets. The updated flag is
            // set whenever a search ran, even if nothing resolved.
            if (searchFluidTypes)
            {
                missingFluidTypes.ExceptWith(updatedMissingFluidTypes);
                updatedMissingTypes = true;
            }

            if (searchCurveTypes)
            {
                missingCurveTypes.ExceptWith(updatedMissingCurveTypes);
                updatedMissingTypes = true;
            }

            // The revision is bumped once per call that searched, whether or not anything changed.
            ++simulation.Revision;
        }
        #endregion

        #region IModelKernel PART 1

        #region Model
        /// <summary>
        /// Gets the models that have missing model types. <see cref="ModelTypeMissing"/> for how to figure this out.
        /// </summary>
        /// <returns>The sequence of unique model type names that are missing (does not return models so indirect parents are rolled up).</returns>
        public IEnumerable<string> MissingModelTypes => container.MissingModelTypes;

        /// <summary>
        /// List of fluid types that missing. There should always be AT LEAST one fluid type here if <seealso cref="HasFluidTypeMissing"/>
        /// is returning true (you can do a count, but it may not capture, can only be used to determine if any exist or not)
        /// </summary>
        public IList<NameKey> MissingFluidTypes { get; } = new List<NameKey>();

        /// <summary>
        /// Returns the count of fluid types found missing in the container.
        /// </summary>
        public int MissingFluidTypesCount => container.MissingFluidTypesCount;

        public string MissingCurveTypeTooltip
        {
            get { return container.MissingCurveTypeTooltip; }
        }

        /// <summary>
        /// Gets or sets whether a ModelType is found missing.
        /// </summary>
        public bool ModelTypeMissing
        {
            get { return container.ModelTypeMissing; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets whether this submodel instance, its instantiated parameters, or its derived parameters, had encountered a missing FluidType
        /// </summary>
        public bool HasFluidTypeMissing
        {
            get { return container.HasFluidTypeMissing; }
        }

        /// <summary>
        /// Gets whether this submodel instance, its instantiated parameters, or its derived parameters, had encountered a missing CurveType
        /// </summary>
        public bool HasCurveTypeMissing
        {
            get { return container.HasCurveTypeMissing; }
        }

        public void UpdateChildrenModelTypeMissing()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Call this method to add a fluid type that stores what FluidTypes are missing from the library. Note that if you have a fluid parameter value
        /// that is an implicit reference that is passed to a submodel as an argument, this is the method to add the fluid.
        /// </summary>
        /// <param name="fluidTypeName">The name inside the simulation engineering.fluiddatabase.library. Note currently is limited to namespace when using types in the simulation. Must call the method again to register this fluid type inside the library.</param>
        public void AddMissingFluidType(string fluidTypeName)
        {
            container.AddMissingFluidType(fluidTypeName);
        }

        /// <summary>
        /// Removes a missing fluid type if it exists. When called it is implied that a Fluid Type exists in the library.
        /// </summary>
        /// <param name="fluidTypeName">The name of the fluid type in engineering.fluiddatabase.library. It must match exactly when querying.</param>
        public void RemoveMissingFluidType(string fluidTypeName)
        {
            container.RemoveMissingFluidType(fluidTypeName);
        }

        /// <summary>
        /// Adds a missing curve type to the ignore list.
        /// </summary>
        /// <param name="curveTypeName">Name of curve type that is missing.</param>
        public void AddMissingCurveType(string curveTypeName)
        {
            // Curve types are recorded only when the container is a Submodel. Otherwise the call
            // does nothing.
            if (container is Submodel submodel)
            {
                submodel.AddMissingCurveType(curveTypeName);
            }
        }

        /// <summary>
        /// Removes a curve type from the list of missing curve types. This occurs when an existing instance is changed to a different
        /// curve type that exists in the library.
        /// </summary>
        /// <param name="curveTypeName">Name of curve type to remove.</param>
        public void RemoveMissingCurveType(string curveTypeName)
        {
            if (container is Submodel submodel)
            {
                submodel.RemoveMissingCurveType(curveTypeName);
            }
        }

        /// <summary>
        /// Gets a tooltip string to be associated with a Submodel when a missing fluid type is discovered.
        /// </summary>
        /// <returns>String to be set as tooltip.</returns>
        public string GetFluidTypeMissingTooltip()
        {
            string toolTip = container.GetFluidTypeMissingTooltip();

            // If the container doesn't have the missing fluid types, then look at model members.
            if (string.IsNullOrEmpty(toolTip))
            {
                // Falls back to member models, then ports, returning the first non-empty tooltip
                // found. If none has one, an empty string is returned.
                foreach (var c in Models)
                {
                    toolTip = c.GetFluidTypeMissingTooltip();
                    if (!string.IsNullOrEmpty(toolTip))
                    {
                        return toolTip;
                    }
                }

                foreach (var c in Ports)
                {
                    toolTip = c.GetFluidTypeMissingTooltip();
                    if (!string.IsNullOrEmpty(toolTip))
                    {
                        return toolTip;
                    }
                }

                return string.Empty;
            }
            else
            {
                return toolTip;
            }
        }
        #endregion
        #endregion

        #region CONNECTIONS
        /// <summary>
        /// Process a connection.
        /// </summary>
        /// <param name="connectionType">The connection to process.</param>
        /// <param name="sim">The simulation containing the connection.</param>
        /// <exception cref="SimulationException">Invalid connection.</exception>
        /// <returns>The number of mappings made. Used to help catch earlier user defined syntax errors</returns>
        public int ProcessVariableConnection(IConnection connectionType, ISimulation sim)
        {
            if (connectionType.ConnectionError)
            {
                return 0;
            }

            var toPath = connectionType.ConnectionTo.RelativePath;
            var toPathSplitPos = connectionType.ConnectionToSplitPos;

            var fromPath = connectionType.ConnectionFrom.RelativePath;
            var fromPathSplitPos = connectionType.ConnectionFromSplitPos;

            #region ITERATOR TOKEN EXPRESSION

            // Runs before path resolution because an iterator expression rewrites toPath and
            // fromPath and their split positions in place.
            UpdateFromToPathIfAnExpressionIsUsed(connectionType, sim, ref toPath, ref toPathSplitPos, ref fromPath, ref fromPathSplitPos, true);

            #endregion ITERATOR TOKEN EXPRESSION

            // Counts the mappings made by InternalProcessVariableConnection. It is the return
            // value and stays 0 when nothing is connected.
            int mapCounter = 0;

            //resolve path 
            var upperInputs = FindVariables(toPath, toPathSplitPos, this, connectionType);

            // Ancestor connections resolve their from path by looking upward through ancestors.
            // All other connections resolve it from this model.
            var lowerOutputs = connectionType is LmConnectionToAncestor lmConnectionToAncestor
                ? FindVariablesFromAncestors(fromPath, fromPathSplitPos, this, connectionType)
                : FindVariables(fromPath, fromPathSplitPos, this, connectionType);

            // If either end resolves to no variables, nothing is mapped and 0 is returned, the
            // same as for a connection already flagged in error.
            if (upperInputs.Count == 0 || lowerOutputs.Count == 0)
            {
                return 0;
            }

            //Step 5: Connect...
            var oVarHandle = lowerOutputs[0];
            var iVarHandle = upperInputs[0];

            // Only the first handle on each side is compared. A VarType mismatch on a normal
            // connection is only logged, and mapping still goes ahead below.
            if (oVarHandle.model.Variables.A[oVarHandle.varIndex].VarType != iVarHandle.model.Variables.A[iVarHandle.varIndex].VarType)
            {
                // For an ancestor connection a VarType mismatch makes it return 0 with nothing
                // logged.
                if (connectionType is LmConnectionToAncestor)
                {
                    // This is from the top model down, so no "from" error
                    return 0;
                }
                LogUtilities.LogWarning("Incompatible variable connection Name = {0}: from = {1} , from.VarType = {2}, to = {3}, to.VarType = {4}",
                    connectionType.Name,
                    oVarHandle.model.GetSubmodelFullName() + "." + oVarHandle.model.Variables.A[oVarHandle.varIndex].Name,
                    oVarHandle.model.Variables.A[oVarHandle.varIndex].VarType,
                    iVarHandle.model.GetSubmodelFullName() + "." + iVarHandle.model.Variables.A[iVarHandle.varIndex].Name,
                    iVarHandle.model.Variables.A[iVarHandle.varIndex].VarType);
            }

            // For an ancestor connection, the target variable's library type must allow connection
            // to the top level, or nothing is mapped.
            if (connectionType is LmConnectionToAncestor &&
                    !((ILmCommonForVariableParameter)iVarHandle.model.Variables.A[iVarHandle.varIndex].LmVariableType).ConnectToTopLevel)
            {
                // Not allowed to be connected to top level
                return 0;
            }

            bool isOVarMultiple = oVarHandle.model.container is Port p1 && p1.IsMultiple;
            bool isIVarMultiple = iVarHandle.model.container is Port toP && toP.IsMultiple;
            bool isSwitched = false;
            // When only the input side is a multiple port, the two lists are swapped. The multiple
            // side then always sits in lowerOutputs, and isSwitched tells the inner call that the
            // direction is reversed.
            if (isIVarMultiple && !isOVarMultiple)
            {
                // Switch this to the other direction...
                var swap = upperInputs;
                upperInputs = lowerOutputs;
                lowerOutputs = swap;

                isOVarMultiple = isIVarMultiple;
                isSwitched = true;
            }

            //Visio collects a single part next to another of the same part in 2 pin components like a pipe or an arm (not retractable arrow).
            // This causes a 1 to many connection. The 1 port is already connected to another port.
            // These need to be handled like a multiple variable when only one is connected to multiple inputs (or outputs)

            for (int i = 0; i < lowerOutputs.Count; ++i)
            {
                var output = lowerOutputs[i];

                //Update output values.
                ref var oVar = ref output.model.Variables.A[output.varIndex];//important so it doesn't create a copy.
                int oVarLatestUpdatedSize = oVar.LatestUpdatedSize(sim, output.model);

                //in some cases where there are 2 input variables for 1 out of a multiple port, we need to attach the specific input variable to what is in the multiple port
                if (isOVarMultiple && i < upperInputs.Count)
                {
                    InternalProcessVariableConnection(sim, ref oVar, output, upperInputs[i], oVarLatestUpdatedSize, ref mapCounter, isSwitched);
                }
                else
                {
                    foreach (var input in upperInputs)
                    {
                        InternalProcessVariableConnection(sim, ref oVar, output, input, oVarLatestUpdatedSize, ref mapCounter, isSwitched);
                    }
                }
            }

            return mapCounter;
        }


        /// <summary>
        /// Rewrites the from and to paths of a connection when an iterator token expression is used in them.
        /// </summary>
        /// <param name="connectionType"></param>
        /// <param name="sim"></param>
        /// <param name="toPath"></param>
        /// <param name="toPathSplitPos"></param>
        /// <param name="fromPath"></param>
        /// <param name="fromPathSplitPos"></param>
        /// <param name="proceedRemoveConnection"></param>
        private void UpdateFromToPathIfAnExpressionIsUsed(IConnection connectionType, ISimulation sim, ref string toPath, ref List<int> toPathSplitPos, ref string fromPath, ref List<int> fromPathSplitPos, bool proceedRemoveConnection, long parameterObjectId = -1, int parameterOldValue = -1)
        {

            var hasExpressionForFrom = connectionType.State.ConnectionFromIteratorTokenExpression != null;
            var hasExpressionForTo = connectionType.State.ConnectionToIteratorTokenExpression != null;

            var oldValue = 0;
            var foundIntegerParameterToBeChanged = false;

            if (hasExpressionForFrom || hasExpressionForTo)
            {
                #region ITERATOR TOKEN EXPRESSION

                #region GETTING PARAMETER LIST AS A DICTIONARY

                var parameterList = new SimCentral.Server.LibraryManagement.Engineering.Parser.ParameterDictionary();
                foreach (var parameter in Parameters)
                {
                    if (parameter is IntegerParameter integerParameter)
                    {
                        if (proceedRemoveConnection)
                        {
                            parameterList.Add(parameter.Name, integerParameter);
                        }
                        else
                        {
                            #region use OldIntegerParameterValue

                            // When re-evaluating for removal, the changed integer parameter is
                            // briefly set back to its previous value. The expression then resolves
                            // to the old index, the one the existing connection was made with.
                            if (integerParameter.ObjectId == parameterObjectId)
                            {
                                oldValue = (int)integerParameter.InstanceValue;
                                integerParameter.RawUpdateInstanceValue(parameterOldValue);
                                foundIntegerParameterToBeChanged = true;
                            }
                            parameterList.Add(parameter.Name, integerParameter);

                            #endregion use OldIntegerParameterValue
                        }
                    }
                }

                #endregion GETTING PARAMETER LIST AS A DICTIONARY

                if (hasExpressionForFrom)
                {
                    // Evaluates the iterator token expression against the integer parameters
                    // gathered above. Only IntegerParameter instances are in the dictionary, so
                    // the expression can only refer to those.
                    var numOfFromVariables = connectionType.State.ConnectionFromIteratorTokenLambdaExpression.Item2(parameterList, 0);

                    // Removal happens only when this is called from ProcessVariableConnection with
                    // proceedRemoveConnection true. On that path the parameter values were not
                    // swapped to old values.
                    if (proceedRemoveConnection)
                    {
                        RemoveConnectionIfIntParamValueIsChanged(connectionType, sim, connectionType.State.FromArgumentList);
                    }

                    // Each '.' in the from path gets the evaluated iterator index inserted before
                    // it, so "a.b" with value 2 becomes "a[2].b". The split positions are
                    // recomputed because the path length changed.
                    fromPath = fromPath.Replace(".", "[" + numOfFromVariables.ToString() + "].");
                    fromPathSplitPos = SimCentral.Server.LibraryManagement.Engineering.Connections.ConnectionState.SplitPos(fromPath, '.');
                }

                if (hasExpressionForTo)
                {
                    var numOfToVariables = connectionType.State.ConnectionToIteratorTokenLambdaExpression.Item2(parameterList, 0);

                    if (proceedRemoveConnection)
                    {
                        RemoveConnectionIfIntParamValueIsChanged(connectionType, sim, connectionType.State.ToArgumentList);
                    }

                    // Same rewrite for the to path. For example "port.x" with value 3 becomes
                    // "port[3].x", and the split positions are rebuilt from the new string.
                    toPath = toPath.Replace(".", "[" + numOfToVariables.ToString() + "].");
                    toPathSplitPos = SimCentral.Server.LibraryManagement.Engineering.Connections.ConnectionState.SplitPos(toPath, '.');
                }

                #region RESTORE CHANGED PARAMETER VALUE

                // Puts back the current value saved in oldValue. Without this step the parameter
                // would keep the old value after the path rewrite.
                if (foundIntegerParameterToBeChanged)
                {
                    ((IntegerParameter)Parameters.First(a => a.ObjectId == parameterObjectId)).RawUpdateInstanceValue(oldValue);
                }
                #endregion

                #endregion ITERATOR TOKEN EXPRESSION
            }
        }

        /// <summary>
        /// This method checks the argument list of the Expression is a Integer Parameter and if it is
        /// then remove connection and reprocess connection again if the value of integer parameter is changed.
        /// </summary>
        /// <param name="connectionType"></param>
        /// <param name="sim"></param>
        /// <param name="argumentList">The list of parameter names.</param>
        private void RemoveConnectionIfIntParamValueIsChanged(IConnection connectionType, ISimulation sim, IReadOnlyList<(string ParameterName, short Order)> argumentList)
        {
            var s = (Simulation)sim;
            var intParamValuesDictionary = s.IntegerParameterPreviousValues;
            //if the previous values when empty, there's no change to iterator token expression value, 
            //so just leave it alone.
            if (intParamValuesDictionary.Count > 0 && argumentList != null)
            {
                foreach (var (_, Order) in argumentList)
                {
                    // Order is used as an index into this model's Parameters. It must be in range
                    // for that list, or the indexer will throw.
                    var index = Order;
                    var objId = Parameters[index].ObjectId;
                    if (intParamValuesDictionary.TryGetValue(objId, out int oldIntValue))
                    {
                        // Removes through the first argument whose object id has a recorded
                        // previous value, then stops. Any other changed arguments are not looked
                        // at in this call.
                        RemoveConnection(connectionType, s, objId, -1, oldIntValue);
                        return;
                    }
                }
            }
        }

        //=====================================================================
        #endregion CONNECTIONS

    }
}
