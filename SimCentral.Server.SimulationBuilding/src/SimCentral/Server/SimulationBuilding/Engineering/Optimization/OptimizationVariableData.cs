namespace SimCentral.Server.SimulationBuilding.Engineering.Optimization
{
    using Ixvoto.Utilities;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Solver.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Errors;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Resources;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using GraphicalReferenceHelper = SimCentral.Server.SimulationBuilding.Engineering.Graphical.ReferenceHelper;

    /// <summary>
    /// Class to keep track of the optimization variables
    /// </summary>
    [DebuggerDisplay("{Name} OptimizationVariableData")]
    internal class OptimizationVariableData : SimObject, IOptimizationVariableData
    {
        #region Constants
        /// <summary>
        /// The prefix used for unique names.
        /// </summary>
        public const string NamePrefix = "OptimizationVariableData";

        /// <summary>
        /// The relative tolerance used for bound violations.
        /// </summary>
        private const double RelativeTolerance = 0.0001;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the OptimizationVariableData class.
        /// </summary>
        /// <param name="optimizationSet">The Optimization Set.</param>
        /// <param name="name">The name.</param>
        /// <param name="variableName">Name of the variable parameter.</param>
        public OptimizationVariableData(IInternalOptimizationSet optimizationSet, string name, string variableName)
            : base(optimizationSet, name, ItemTypes.Reference)
        {
            // Created before any validation runs, because the constructor later calls
            // CacheReferencedObjectId, which validates and may read reference state.
            this.referenceOwner = new ReferenceOwner(this, 0, 0);

            // Add the OptManVariable to the Optimization Set implementation
            optimizationSet.AddNewlyCreatedVariable(this);

            // The error state must exist before CacheReferencedObjectId, since validation writes
            // to it through SetWarningErrorMessage and UpdateBoundError.
            this.errorState = new LeafErrorState(this);
            this.VariableStatus = VariableStatusType.Info;
            this.VariableBoundStatus = VariableStatusType.Ok;
            this.VariableBoundErrorMessage = string.Empty;
            // This starts as the invalid message and is only replaced once validation finds a
            // usable variable.
            this.ErrorMessage = StringResources.OptimizationVariableDataInvalidError;
            var sim = (ISimulationInternal)this.TopObject;
            // This caches the reference and runs a full validation, which resets VariableStatus to
            // Ok and then downgrades it if a check fails. The isActive field is still false at
            // this point, so the duplicate and specification checks in VariableCheck are skipped.
            this.CacheReferencedObjectId(sim, variableName);
            // The variable is activated only when the reference resolved cleanly and the variable
            // is specified in the current mode. Setting IsActive re-runs validation, this time
            // including the active-only checks.
            if (this.VariableStatus == VariableStatusType.Ok && this.SolnVariable.IsSpecifiedInMode(sim.CurrentSimulationMode))
            {
                this.IsActive = true;
            }
        }

        /// <summary>
        /// This is the copy constructor. It assigns the backing state directly, without
        /// re-resolving the reference.
        /// </summary>
        internal OptimizationVariableData(ISimObject owner, string name, OptimizationVariableData source)
            : base(owner, name, source, ItemTypes.Reference)
        {
            this.referenceOwner = new ReferenceOwner(this, 0, 0);
            this.errorState = new LeafErrorState(this);
            this.CachedReferenceName = source.CachedReferenceName;
            this.ReferencedObjectId = source.ReferencedObjectId;
            this.SolnVariable = source.SolnVariable;
            this.VariableStatus = source.VariableStatus;
            this.VariableBoundStatus = source.VariableBoundStatus;
            this.VariableBoundErrorMessage = source.VariableBoundErrorMessage;
            this.ErrorMessage = source.ErrorMessage;
            // Assigning IsActive, LowerBound and UpperBound through their setters triggers
            // ValidateAndSetVariableDataError on the copy each time. Validation casts
            // Owner.Owner.Owner to a simulation, so the new owner must already sit in that
            // hierarchy.
            this.IsActive = source.IsActive;
            this.LowerBound = source.LowerBound;
            this.UpperBound = source.UpperBound;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates a clone of the current object.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="newName">The new name.</param>
        /// <returns>
        /// OptimizationVariableData
        /// </returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The copy constructor does not copy Description, so it is set here.
            var copy = new OptimizationVariableData(parent, newName, this);
            copy.Description = this.Description;
            return copy;
        }

        /// <summary>
        /// VariableCheck
        /// </summary>
        /// <param name="varInstance">varInstance</param>
        /// <param name="solnVariable">solnVariable</param>
        /// <param name="varData">varData</param>
        /// <param name="sim">sim</param>
        private void VariableCheck(IVariableInstance varInstance, ISolnVariableSlim solnVariable, IVariableData varData, Simulations.ISimulation sim)
        {
            // A missing solved variable is reported before the other checks, because they
            // dereference it.
            if (solnVariable == null)
            {
                SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.OptimizationVariableDataInvalidError, SolutionEngineErrorState.HasOptimizationVarWarning);
                return;
            }

            // For an array variable, varData is the matching element. When none matched, the
            // specification check below cannot run.
            if (!varInstance.IsScalar && varData == null)
            {
                SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.OptimizationVariableDataArrayError, SolutionEngineErrorState.HasOptimizationVarWarning);
                return;
            }

            // A variable must be specified in the current mode to be optimized. For arrays, both
            // the instance and the chosen element must be specified.
            if (!varInstance.IsSpecifiedInMode(sim.CurrentSimulationMode) || (!varInstance.IsScalar && !varData.IsSpecifiedInMode(sim.CurrentSimulationMode)))
            {
                SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.OptimizationSetIndependentVariableError, SolutionEngineErrorState.HasOptimizationVarWarning);
                return;
            }

            // A global variable is reported only at Info level, and the duplicate check is skipped
            // for it.
            if (varInstance.IsGlobal)
            {
                SetWarningErrorMessage(this, VariableStatusType.Info, StringResources.OptimizationSetIndependentGlobalVariableError, SolutionEngineErrorState.HasOptimizationVarInfo);
                return;
            }

            // This is reached only when every earlier check passed, so the duplicate check only
            // sees otherwise valid variables.
            this.CheckForDuplicateIndependentVariables(solnVariable);
        }

        /// <summary>
        /// Checks for duplicate independent variables.
        /// </summary>
        /// <param name="solnVariable">The soln variable.</param>
        private void CheckForDuplicateIndependentVariables(ISolnVariableSlim solnVariable)
        {
            // Get all the optmization variable datas which has same name and are active
            var optimizationVariableDatas = GetDuplicateOptimizationVariableDatas((IOptimizationSet)this.Owner, this.CachedReferenceName);

            // Set all the optimization variables with the same name as warning
            foreach (OptimizationVariableData varData in optimizationVariableDatas)
            {
                //// Set error message on duplicate optimization variable.
                SetWarningErrorMessage(varData, VariableStatusType.Warning, StringResources.OptimizationSetDuplicateIndependentVariableError, SolutionEngineErrorState.HasOptimizationVarWarning);
                // The revision is bumped so the other items changed here are seen as modified, not
                // only this one.
                varData.Revision++;
            }
        }

        /// <summary>
        /// Get all the optmization variable datas which has same name and are active
        /// </summary>
        /// <param name="optimizationSet">optimization Set</param>
        /// <param name="cachedReferenceName">cached Reference Name</param>
        /// <returns>IEnumerable of optimization Variable Data</returns>
        private static IEnumerable<IOptimizationVariableData> GetDuplicateOptimizationVariableDatas(IOptimizationSet optimizationSet, string cachedReferenceName)
        {
            // Get all the optmization variable datas which has same name and are active
            // optimizationSet.OptimizationVariables dont have OptimizationVariableData if the optimization set is not Active
            return optimizationSet.OptimizationVariables.Where(x => x.CachedReferenceName != null && x.CachedReferenceName == cachedReferenceName && x.IsActive).Skip(1);
        }

        /// <summary>
        /// Validates the and sets variable data error.
        /// </summary>
        public void ValidateAndSetVariableDataError()
        {
            // Validation starts from a clean Ok state. Each failing branch below then overwrites
            // it with a single status and message.
            ErrorMessage = string.Empty;
            errorState.SetError(SolutionEngineErrorState.Ok);
            VariableStatus = VariableStatusType.Ok;
            // This assumes the owner chain is set, with the simulation three levels up from this
            // item.
            var sim = (Simulations.ISimulation)Owner.Owner.Owner;
            var variableObject = GraphicalReferenceHelper.GetReferenceObject(this);
            if (variableObject == null)
            {
                // null condition may occur after load and before the first revision.
                variableObject = GraphicalReferenceHelper.CacheReferenceObjectId(sim, CachedReferenceName, this, false);
            }

            if (variableObject is IVariableInstance variableInstance)
            {
                var status = variableInstance.SolvedStatus;
                UpdateForVariableChange(variableInstance, sim);
                if (SolnVariable != null)
                {
                    // A resolved SolnVariable takes precedence: it supplies the solved status of
                    // the exact scalar or array element. The cast depends on IsScalar matching the
                    // wrapper type.
                    status = variableInstance.IsScalar
                                 ? ((NewCode.VariableWrapper)this.SolnVariable).SolvedStatus
                                 : ((NewCode.VariableDataWrapper)this.SolnVariable).SolvedStatus;
                }

                // Bounds are only evaluated for variables that are not orphaned.
                if (status != SolvedStatusReason.Orphan)
                {
                    ProcessVariableBounds(sim);
                }
                else
                {
                    SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.OptimizationOrphanVariableWarning, SolutionEngineErrorState.HasOptimizationVarWarning);
                }
            }
            else
            {
                // When the reference no longer resolves to a variable instance, the stale id is
                // dropped so it is not reused.
                ClearCachedReferenceObjectId();
                SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.OptimizationVariableDataInvalidWarning, SolutionEngineErrorState.HasOptimizationVarWarning);
            }

            ((IOptimizationSet)this.Owner).ProcessOptimizationVariableChange();
            // The set is notified first, then this item's revision is bumped, on every validation
            // path.
            this.Revision++;
        }

        /// <summary>
        /// Sets the warning error message.
        /// </summary>
        /// <param name="variableData">The variable data.</param>
        /// <param name="varStatus">The var status.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="errorState">State of the error.</param>
        private static void SetWarningErrorMessage(OptimizationVariableData variableData, VariableStatusType varStatus, string errorMessage, SolutionEngineErrorState errorState)
        {
            variableData.VariableStatus = varStatus;
            variableData.ErrorMessage = errorMessage;
            variableData.errorState.SetError(errorState);
        }

        /// <summary>
        /// Update for variable instance change.
        /// </summary>
        /// <param name="variableInstance">The variable instance.</param>
        /// <param name="sim">The simulator.</param>
        private void UpdateForVariableChange(IVariableInstance variableInstance, Simulations.ISimulation sim)
        {
            IVariableData varData = null;

            if (variableInstance.IsScalar)
            {
                this.SolnVariable = (ISolnVariableSlim)variableInstance;
            }
            else
            {
                // For arrays, the element name is the text after the last '.' of the reference
                // name. For example, "Pump1.Flows.In" gives "In". With no '.', the whole name is
                // used.
                var varParamName = this.CachedReferenceName.Substring(this.CachedReferenceName.LastIndexOf('.') + 1);
                var cnt = variableInstance.ArraySize;

                // The element is matched by name, ignoring case, and the first match wins. If
                // nothing matches, SolnVariable is left null.
                this.SolnVariable = null;
                for (var i = 0; i < cnt; i++)
                {
                    var iVarData = variableInstance.GetArrayElement(i);
                    if (iVarData.Name.Equals(varParamName, StringComparison.OrdinalIgnoreCase))
                    {
                        this.SolnVariable = (ISolnVariableSlim)iVarData;
                        varData = iVarData;
                        break;
                    }
                }

                SolnVariableNull();
            }

            // The field is read here, not the property. Reading the property would not recurse,
            // but setting it would re-run validation.
            if (isActive)
            {
                VariableCheck(variableInstance, this.SolnVariable, varData, sim);
            }
        }

        /// <summary>
        /// Solns the variable null.
        /// </summary>
        private void SolnVariableNull()
        {
            if (this.SolnVariable == null)
            {
                SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.OptimizationVariableDataInvalidWarning, SolutionEngineErrorState.HasOptimizationVarWarning);
            }
        }

        /// <summary>
        /// VariableStatus
        /// </summary>
        public VariableStatusType VariableStatus { get; set; }

        /// <summary>
        /// VariableBoundStatus
        /// </summary>
        public VariableStatusType VariableBoundStatus { get; set; }

        /// <summary>
        /// ErrorMessage
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// VariableBoundErrorMessage
        /// </summary>
        public string VariableBoundErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the variable is active.
        /// </summary>
        public bool IsActive { get => this.isActive; set { this.isActive = value; ValidateAndSetVariableDataError(); } }

        /// <summary>
        /// Gets or sets the SolnVariable.
        /// </summary>
        public ISolnVariableSlim SolnVariable { get; set; }

        /// <summary>
        /// Gets or sets the lower bound of the variable.
        /// </summary>
        public double? LowerBound { get => this.lowerBound; set { this.lowerBound = value; ValidateAndSetVariableDataError(); } }

        /// <summary>
        /// Gets or sets the upper bound of the variable.
        /// </summary>
        public double? UpperBound { get => this.upperBound; set { this.upperBound = value; ValidateAndSetVariableDataError(); } }
        #endregion

        #region Private fields

        private readonly LeafErrorState errorState;
        private readonly ReferenceOwner referenceOwner;
        private bool isActive;
        private double? lowerBound;
        private double? upperBound;
        #endregion

        #region Private methods

        /// <summary>
        /// Determines whether the specified doubles are within a tolerance of 1E-12.
        /// </summary>
        /// <param name="val1">The first value.</param>
        /// <param name="val2">The second value.</param>
        private static bool AreSame(double val1, double val2)
        {
            var tolerance = 1e-12;
            return Math.Abs(val1 - val2) <= tolerance;
        }

        /// <summary>
        /// Determines whether the specified nullable doubles are within a tolerance of 1E-12.
        /// </summary>
        /// <param name="val1">The first value.</param>
        /// <param name="val2">The second value.</param>
        private static bool AreSame(double? val1, double? val2)
        {
            var tolerance = 1e-12;
            // Two nulls are not treated as the same, so two unset bounds fall through to the
            // per-side handling.
            return val1.HasValue && val2.HasValue && Math.Abs(val1.Value - val2.Value) <= tolerance;
        }
        #endregion

        #region Variable Bound Methods
        /// <summary>
        /// Gets the lower bound value for the relative error.
        /// </summary>
        /// <returns>The variable lower bound value.</returns>
        public double GetVariableLowerBoundValue()
        {
            var lower = this.LowerBound;
            var upper = this.UpperBound;

            // If upper and lower bound are same then use the variable range or +-1E50, so that
            // the error does not become too large
            if (AreSame(lower, upper))
            {
                // Equal set bounds are replaced by the variable's own range, so a zero-width
                // interval does not inflate the relative error. If that range is also degenerate,
                // ±1E50 is used.
                return !AreSame(this.SolnVariable.MaxValue, this.SolnVariable.MinValue)
                    ? this.SolnVariable.MinValue
                    : -1E50;
            }

            // An unset bound falls back to the variable's minimum, or -1E50 when the range is
            // degenerate.
            if (lower.HasValue)
            {
                return lower.Value;
            }

            return !AreSame(this.SolnVariable.MaxValue, this.SolnVariable.MinValue)
                ? this.SolnVariable.MinValue
                : -1E50;
        }

        /// <summary>
        /// Gets the upper bound value for the relative error.
        /// </summary>
        /// <returns>The variable upper bound value.</returns>
        public double GetVariableUpperBoundValue()
        {
            var lower = this.LowerBound;
            var upper = this.UpperBound;

            // If upper and lower bound are same then use the variable range or +-1E50, so that
            // the error does not become too large
            if (AreSame(lower, upper))
            {
                // This mirrors the lower-bound rule: equal bounds fall back to the variable range,
                // or +1E50 when the range is degenerate.
                return !AreSame(this.SolnVariable.MaxValue, this.SolnVariable.MinValue)
                    ? this.SolnVariable.MaxValue
                    : 1E50;
            }

            if (upper.HasValue)
            {
                return upper.Value;
            }
            
            return !AreSame(this.SolnVariable.MaxValue, this.SolnVariable.MinValue)
                ? this.SolnVariable.MaxValue
                : 1E50;
        }

        /// <summary>
        /// Processes the variable bounds.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        public void ProcessVariableBounds(Simulations.ISimulation simulation)
        {
            // There is nothing to check without a solved variable, and the bound status is left
            // untouched.
            if (this.SolnVariable == null)
            {
                return;
            }

            // Any previous bound warning is cleared before the bounds are re-evaluated.
            this.VariableBoundStatus = VariableStatusType.Ok;
            this.VariableBoundErrorMessage = string.Empty;

            var minBound = this.GetVariableLowerBoundValue();
            var maxBound = this.GetVariableUpperBoundValue();

            // Inverted effective bounds, for example a lower of 5 and an upper of 2, are reported
            // as a warning and the relative errors are not computed.
            if (minBound > maxBound)
            {
                this.UpdateBoundError(
                    VariableStatusType.Warning,
                    StringResources.OptimizationVariableLowerBoundWarning,
                    SolutionEngineErrorState.HasOptimizationVarWarning);

                return;
            }

            this.CalculateBoundError(out var lowerBoundRelativeError, out var upperBoundRelativeError);

            // If var value falls out of bound and opt var is also active then no error for the var bounds.
            if ((lowerBoundRelativeError > RelativeTolerance || upperBoundRelativeError > RelativeTolerance) &&
                this.SolnVariable.IsSpecifiedInMode(simulation.CurrentSimulationMode) && !isActive)
            {
                this.UpdateBoundError(
                    VariableStatusType.Warning,
                    StringResources.OptimizationNonIndependentVarOutOfBounds,
                    SolutionEngineErrorState.HasOptimizationVarWarning);
            }
        }

        /// <summary>
        /// Updates the bound error summery
        /// </summary>
        /// <param name="variableBoundStatus">The variable bound status</param>
        /// <param name="ErrorMessage">The error message</param>
        /// <param name="errorState">The error state</param>
        private void UpdateBoundError(VariableStatusType variableBoundStatus, string ErrorMessage, SolutionEngineErrorState errorState)
        {
            this.VariableBoundStatus = variableBoundStatus;
            this.VariableBoundErrorMessage = ErrorMessage;
            this.errorState.SetError(errorState);
        }

        /// <summary>
        /// Calculates the individual bound errors
        /// </summary>
        /// <param name="lowerBoundRelativeError">The lower bound error</param>
        /// <param name="upperBoundRelativeError">The upper bound error</param>
        private void CalculateBoundError(out double lowerBoundRelativeError, out double upperBoundRelativeError)
        {
            // Each error is positive only when the value lies outside that side. Dividing by 1 +
            // |value| keeps the error relative for large values and absolute near zero. For
            // example, with a value of 9 and a lower bound of 10, the error is (10-9)/10 = 0.1,
            // which exceeds the 0.0001 tolerance.
            lowerBoundRelativeError = (this.GetVariableLowerBoundValue() - this.SolnVariable.Value) / (1 + Math.Abs(this.SolnVariable.Value));
            upperBoundRelativeError = (this.SolnVariable.Value - this.GetVariableUpperBoundValue()) / (1 + Math.Abs(this.SolnVariable.Value));
        }

        /// <summary>
        /// Checks if there is an error in the variable bound calculation
        /// </summary>
        /// <returns>True if bound calculation error calculated else false</returns>
        public bool CheckVariableBoundViolation()
        {
            // if soln variable is null
            if (this.SolnVariable == null)
            {
                return false;
            }

            // This uses the same tolerance as ProcessVariableBounds but ignores mode and IsActive,
            // so it can return true where no warning was raised. It does not check for inverted
            // bounds.
            this.CalculateBoundError(out var lowerBoundRelativeError, out var upperBoundRelativeError);

            // If var value falls out of bound then the var bounds are violated
            if (lowerBoundRelativeError > RelativeTolerance || upperBoundRelativeError > RelativeTolerance)
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public string DebugName => this.Name;

        /// <summary>
        /// Set Error throw SimObject
        /// </summary>
        /// <param name="errorsState">errors State</param>
        public void SetError(SolutionEngineErrorState errorsState)
        {
            errorState.SetError(errorsState);
        }

        /// <summary>
        /// Gets the error state
        /// </summary>
        public IErrorState ErrorState => errorState;

        /// <summary>
        /// Gets the error reporting interface from the owner.
        /// </summary>
        /// <value>The error state owner.</value>
        public IErrorReport ErrorStateOwner => this.Owner as IErrorReport;

        /// <summary>
        /// Handles the Input error state change of the child.
        /// </summary>
        /// <param name="hasError">if set to <c>true</c> this instance has an error.</param>
        public void ChildInputErrorChanged(bool hasError)
        {
            // Do nothing as Leaf objects do not have any children
        }

        /// <summary>
        /// Handles the Parser error state change of the child.
        /// </summary>
        /// <param name="hasError">if set to <c>true</c> this instance has an error.</param>
        public void ChildParserErrorChanged(bool hasError)
        {
            // Parser errors are forwarded to the owner. This requires the owner to implement
            // IErrorReport, otherwise ErrorStateOwner is null.
            this.ErrorStateOwner.ChildParserErrorChanged(hasError);
        }

        /// <summary>
        /// Handles the Input Range error state change of the child.
        /// </summary>
        /// <param name="hasError">if set to <c>true</c> this instance has an error.</param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            // Do nothing as Leaf objects do not have any children
        }

        /// <summary>
        /// Handles the Corrigible Input Range error state change of the child.
        /// </summary>
        /// <param name="hasError">if set to <c>true</c> this instance has an error.</param>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            // Do nothing as Leaf objects do not have any children
        }

        /// <summary>
        /// Handles the Specification error state change of the child.
        /// </summary>
        /// <param name="hasError">if set to <c>true</c> this instance has an error.</param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
            // Do nothing as Leaf objects do not have any children
        }

        /// <summary>
        /// Handles the Stale error state change of the child.
        /// </summary>
        /// <param name="hasError">if set to <c>true</c> this instance has an error.</param>
        public void ChildStaleErrorChanged(bool hasError)
        {
            // Do nothing as Leaf objects do not have any children
        }

        /// <summary>
        /// Handles the Solver error state change of the child.
        /// </summary>
        /// <param name="hasError">if set to <c>true</c> this instance has an error.</param>
        public void ChildSolverErrorChanged(bool hasError)
        {
            // Do nothing as Leaf objects do not have any children
        }
        #endregion

        #region IReference Members
        /// <summary>
        /// Gets the last revision of the IReference.
        /// </summary>
        /// <value>The last revision of the IReference.</value>
        public int LastReferenceObjectRevision => this.referenceOwner.LastReferenceObjectRevision;

        /// <summary>
        /// Compares and updates the revision of the IReference.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        public void CompareAndUpdateRevision(ISimObject simObject) => this.referenceOwner.CompareAndUpdateRevision(simObject);

        /// <summary>
        /// Gets or sets the cached name of the reference.
        /// </summary>
        /// <value>The cached name of the reference.</value>
        public string CachedReferenceName { get; set; }

        /// <summary>
        /// Cache the referenced object Id.
        /// </summary>
        /// <param name="sim">The simulation.</param>
        /// <param name="varParamName">Name of the variable parameter.</param>
        public void CacheReferencedObjectId(ISimulationInternal sim, string varParamName)
        {
            // The last argument is true here, while the retry during validation passes false.
            GraphicalReferenceHelper.CacheReferenceObjectId(sim, varParamName, this, true);
            ValidateAndSetVariableDataError();
        }

        /// <summary>
        /// Gets or sets the cached referenced object Id.
        /// </summary>
        /// <value>The cached referenced object Id.</value>
        public long ReferencedObjectId { get; set; }

        /// <summary>
        /// Clears the cached reference object id in the IReference.
        /// </summary>
        public void ClearCachedReferenceObjectId() => this.ReferencedObjectId = 0;

        /// <summary>
        /// Rename the referenced object.
        /// </summary>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        /// <param name="isConnector">Is the referenced object a connector.</param>
        public void Rename(string oldName, string newName, bool isConnector)
        {
            // The cached name is replaced only when the helper reports that the rename affects it.
            if (GraphicalReferenceHelper.GetNewNameAfterRename(this.CachedReferenceName, oldName, newName, isConnector, out string newCachedRefset))
            {
                this.CachedReferenceName = newCachedRefset;
            }
        }
        #endregion

        #region ISimObject Members
        /// <summary>
        /// Gets the unique name for an OptimizationVariable.
        /// </summary>
        /// <param name="optimizationSet">The optimization set.</param>
        /// <returns>A unique OptimizationVariable name in the specified model.</returns>
        public static string GetUniqueName(OptimizationSet optimizationSet)
        {
            // Taking a snapshot of the existing keys lets the loop below test candidates without
            // rescanning the set.
            var primaryKeyList = optimizationSet.OptimizationVariables.Select(item => item.PrimaryKey).ToList();
            int idx = 0;
            string newname = null;
            // This probes "OptimizationVariableData 1", then "2", and so on, returning the first
            // name whose key is unused. It always terminates, because the key list is finite.
            do
            {
                idx++;
                string name = StringUtilities.FormatWith("{0} {1}", NamePrefix, idx);
                var primaryKey = new PrimaryKey(optimizationSet.PrimaryKey, name);
                if (!primaryKeyList.Contains(primaryKey))
                {
                    newname = name;
                }
            }
            while (newname == null);

            return newname;
        }
        #endregion
    }
}
