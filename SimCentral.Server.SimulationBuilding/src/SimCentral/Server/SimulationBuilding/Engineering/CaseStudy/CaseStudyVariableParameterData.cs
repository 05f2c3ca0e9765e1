namespace SimCentral.Server.SimulationBuilding.Engineering.CaseStudy
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Errors;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Resources;
    using SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// Case study variable entry
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{Name} CaseStudyVariableParameterData")]
    public class CaseStudyVariableParameterData : SimObject, ICaseStudyVariableParameterData
    {
        /// <summary>
        /// The name prefix
        /// </summary>
        public const string NamePrefix = @"CaseStudyVariableParameterData";

        /// <summary>
        /// Value used for Case study Minimum, Maximum and steps calculation
        /// </summary>
        private const double Epsilon = 1e-6;

        /// <summary>
        /// The reference owner
        /// </summary>
        private readonly ReferenceOwner referenceOwner;

        /// <summary>
        /// Holds the value for IsManipulated
        /// </summary>
        private bool isActive;

        /// <summary>
        /// Holds the value for Maximum
        /// </summary>
        private double? maximum;

        /// <summary>
        /// Holds the value for Steps
        /// </summary>
        private int? steps;

        /// <summary>
        /// Holds the value for Minimum
        /// </summary>
        private double? minimum;

        /// <summary>
        /// The error state
        /// </summary>
        private readonly LeafErrorState errorState;

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseStudyVariableParameterData" /> class.
        /// </summary>
        /// <param name="caseStudy">The case study.</param>
        /// <param name="name">The name.</param>
        /// <param name="variableName">Name of the variable.</param>
        public CaseStudyVariableParameterData(IInternalCaseStudy caseStudy, string name, string variableName)
            : base(caseStudy, name, ItemTypes.CaseStudyVariableParameterData)
        {
            // A null name throws, while an empty name gets past this check and only skips the
            // manipulation setup further down.
            variableName.ThrowIfNullArgument(nameof(variableName));

            // The reference owner and error state must exist before the calls below, because
            // validation writes to the error state.
            this.referenceOwner = new ReferenceOwner(this, 0, 0);
            this.errorState = new LeafErrorState(this);

            // The entry is registered with the case study before validation, so the duplicate
            // check can see it among the case study's variable parameters.
            caseStudy.AddCreatedVariableParameter(this);

            // The invalid message is the starting state, and the validation run by
            // CacheReferencedObjectId below replaces it.
            this.ErrorMessage = StringResources.CaseStudyVariableParameterDataInvalidError;
            var simulation = (ISimulation)this.TopObject;
            this.CacheReferencedObjectId(simulation, variableName);

            // If the reference did not resolve to an Ok status, the entry stays not manipulated.
            if (string.IsNullOrEmpty(variableName) || this.VariableStatus != VariableStatusType.Ok)
            {
                return;
            }

            var simObject = this.GetMappedSimObject();

            /* Check For IsManipulated */
            if (this.SolnVariable != null &&
                this.SolnVariable.IsSpecifiedInMode(simulation.CurrentSimulationMode))
            {
                // Setting IsManipulated runs validation again, this time as an independent entry,
                // which also runs the duplicate check.
                this.IsManipulated = true;
            }

            // A parameter is always manipulated, whether or not a solution variable was found.
            if (simObject is IParameterInstance)
            {
                this.IsManipulated = true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseStudyVariableParameterData"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        /// <param name="source">The source.</param>
        internal CaseStudyVariableParameterData(ISimObject owner, string name, CaseStudyVariableParameterData source)
            : base(owner, name, ItemTypes.CaseStudyVariableParameterData)
        {
            // The copy gets its own reference owner and error state, and only the values are taken
            // from the source.
            this.referenceOwner = new ReferenceOwner(this, 0, 0);
            this.errorState = new LeafErrorState(this);
            this.CachedReferenceName = source.CachedReferenceName;
            this.ReferencedObjectId = source.ReferencedObjectId;
            this.VariableStatus = source.VariableStatus;
            this.ErrorMessage = source.ErrorMessage;
            // Every property setter below runs validation, so the error fields copied above can be
            // overwritten by the result computed for the new owner.
            this.IsManipulated = source.IsManipulated;
            this.Minimum = source.Minimum;
            this.Maximum = source.Maximum;
            this.Steps = source.Steps;
            // Stride is copied last, because the Minimum, Maximum and Steps setters each recompute
            // it while it may still be only partly set.
            this.Stride = source.Stride;
        }

        /// <summary>
        /// Return a copy of this item
        /// </summary>
        /// <param name="parent">The new parent</param>
        /// <param name="newName">The new name of the new item</param>
        /// <returns>
        /// The new copy of the item
        /// </returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new CaseStudyVariableParameterData(parent, newName, this);
        }

        /// <summary>
        /// Gets a unique name within container for the case study variable parameter
        /// </summary>
        /// <param name="caseStudy">The case study</param>
        /// <returns>A unique name, generated from name perfix and a unique counter</returns>
        public static string GetUniqueName(ICaseStudy caseStudy)
        {
            // Names are compared as primary keys scoped to the case study, so the same name under
            // a different case study does not clash.
            var items = caseStudy.VariableParameters.Select(item => item.PrimaryKey).ToList();

            var index = 0;
            string availableName = null;
            // The loop takes the lowest free counter starting at 1, so the names of deleted
            // entries are reused. It ends because the list is finite.
            do
            {
                index++;
                var candidateName = @"{0} {1}".FormatWith(NamePrefix, index);
                var key = new PrimaryKey(caseStudy.PrimaryKey, candidateName);
                if (!items.Contains(key))
                {
                    availableName = candidateName;
                }
            }
            while (availableName == null);

            return availableName;
        }

        /// <summary>
        /// Validate and set data error
        /// </summary>
        public void ValidateAndSetDataError()
        {
            var simObject = this.GetMappedSimObject();
            this.ValidateAndSetDataError(simObject);
        }

        /// <summary>
        /// Gets or sets SolnVariable
        /// </summary>
        public ISolnVariableSlim SolnVariable { get; set; }

        /// <summary>
        /// Gets or sets IsManipulated.  Used to enable/disable this entry.
        /// </summary>
        public bool IsManipulated
        {
            get
            {
                return this.isActive;
            }

            set
            {
                // The flag is stored before validating, because validation reads IsManipulated to
                // decide between the independent-variable checks and the inactive-variable note.
                this.isActive = value;

                var simObject = this.GetMappedSimObject();

                this.ValidateAndSetDataError(simObject);
            }
        }

        /// <summary>
        /// Gets the Variable Primary key
        /// </summary>
        public string VariablePrimaryKey
        {
            get
            {
                return this.CachedReferenceName;
            }
        }

        /// <summary>
        /// Gets or sets Variable Status.
        /// </summary>
        public VariableStatusType VariableStatus { get; set; }

        /// <summary>
        /// Gets or sets Error Message.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets minimum.
        /// </summary>
        public double? Minimum
        {
            get
            {
                return this.minimum;
            }

            set
            {
                this.minimum = value;
                // Stride is recomputed before validation, because the stride check reads the new
                // value.
                this.CalculateAndSetStride();

                this.ValidateAndSetDataError();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance [can be potted].
        /// </summary>
        public bool CanBePlotted { get; set; }

        /// <summary>
        /// Gets or sets the type of the axis.
        /// </summary>
        public string AxisType { get; set; }

        /// <summary>
        /// Gets stride.
        /// </summary>
        public double? Stride { get; private set; }

        /// <summary>
        /// Gets or sets steps.  Read only when IsManipulated is false
        /// </summary>
        public int? Steps
        {
            get
            {
                return this.steps;
            }

            set
            {
                this.steps = value;
                this.CalculateAndSetStride();

                this.ValidateAndSetDataError();
            }
        }

        /// <summary>
        /// Gets or sets maximum.
        /// </summary>
        public double? Maximum
        {
            get
            {
                return this.maximum;
            }

            set
            {
                this.maximum = value;
                this.CalculateAndSetStride();

                this.ValidateAndSetDataError();
            }
        }

        /// <summary>
        /// Calculates the stride and steps.
        /// </summary>
        private void CalculateAndSetStride()
        {
            // Stride stays null until Minimum, Maximum and Steps are all set. The generator then
            // adds null, so every later sample is null.
            if (this.Minimum == null || this.Maximum == null || this.steps == null)
            {
                this.Stride = null;
                return;
            }

            // Equal bounds or zero or negative steps would otherwise divide by zero or give a
            // reversed step, so the stride becomes the whole span (0 when the bounds are equal).
            if (this.Maximum == this.Minimum || this.Steps <= 0)
            {
                this.Stride = this.Maximum - this.Minimum;
                return;
            }

            // Steps counts intervals, not points. For example, Minimum 0, Maximum 10 and Steps 4
            // give a stride of 2.5, and the generator yields 5 values.
            this.Stride = (this.Maximum - this.Minimum) / this.Steps;
        }

        /// <summary>
        /// Sets a warning when the stride is not a whole number.
        /// </summary>
        private void ProcessStrideValue()
        {
            if (this.Stride == null)
            {
                return;
            }

            // A fractional stride produces non-integer samples. The caller runs this check only
            // for Integer parameters.
            if (this.Stride % 1 != 0)
            {
                SetWarningErrorMessage(
                    this,
                    VariableStatusType.Warning,
                    StringResources.CaseStudyParameterInvalidStrideValueWarning,
                    SolutionEngineErrorState.ChildInputError);
            }
        }

        /// <summary>
        /// Validates the and set data error.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        private void ValidateAndSetDataError(ISimObject simObject)
        {
            // Validation starts from a clean state each time, and each later check can overwrite
            // it, so only the last warning set is kept.
            this.ErrorMessage = string.Empty;
            this.errorState.SetError(SolutionEngineErrorState.ChildNoError);
            this.VariableStatus = VariableStatusType.Ok;

            var variableInstance = simObject as IVariableInstance;

            if (variableInstance != null)
            {
                // An orphan variable skips the bounds and steps checks entirely.
                if (variableInstance.SolvedStatus == SolvedStatusReason.Orphan)
                {
                    // ReSharper disable once RedundantTypeArgumentsOfMethod - For readability
                    SetWarningErrorMessage(
                        this,
                        VariableStatusType.Warning,
                        StringResources.CaseStudyOrphanVariableParameterWarning,
                        SolutionEngineErrorState.ChildInputError);
                }
                else
                {
                    this.UpdateForVariableChange(variableInstance);
                    this.ProcessBounds();

                    this.ProcessStepsValue();
                }
            }
            else
            {
                var parameterInstance = simObject as IParameterInstance;
                if (parameterInstance != null)
                {
                    // A non-numeric parameter is still given the bounds and steps checks, which
                    // may replace this type warning.
                    if (parameterInstance.LmParameterDataType != LmParameterDataType.Double
                        && parameterInstance.LmParameterDataType != LmParameterDataType.Integer)
                    {
                        // ReSharper disable once RedundantTypeArgumentsOfMethod - For readability
                        SetWarningErrorMessage(
                            this,
                            VariableStatusType.Warning,
                            StringResources.CaseStudyParameterTypeInvalidWarning,
                            SolutionEngineErrorState.ChildInputError);
                    }

                    this.ProcessBounds();

                    this.ProcessStepsValue();

                    if (parameterInstance.LmParameterDataType == LmParameterDataType.Integer)
                    {
                        this.ProcessStrideValue();
                    }
                }
                else
                {
                    // ReSharper disable once RedundantTypeArgumentsOfMethod - For readability
                    SetWarningErrorMessage(
                        this,
                        VariableStatusType.Warning,
                        StringResources.CaseStudyVariableParameterDataInvalidWarning,
                        SolutionEngineErrorState.ChildInputError);
                }
            }

            ((ICaseStudy)this.Owner).ProcessChildrenChange();

            // The revision bump signals the change to observers of this entry.
            this.Revision++;
        }

        /// <summary>
        /// Gets the mapped sim object.
        /// </summary>
        /// <returns>mapped sim object</returns>
        private ISimObject GetMappedSimObject()
        {
            var simObject = this.GetReferenceObject();

            // When the cached id no longer resolves, the lookup is repeated by cached name without
            // refreshing the cache (false flag).
            if (simObject == null)
            {
                simObject = ReferenceHelper.CacheReferenceObjectId((ISimulation)this.TopObject, this.CachedReferenceName, this, false);
            }

            return simObject;
        }

        /// <summary>
        /// Updates for variable change.
        /// </summary>
        /// <param name="variableInstance">variable Instance</param>
        private void UpdateForVariableChange(IVariableInstance variableInstance)
        {
            IVariableData varData = null;
            // This keeps the last dotted segment, for example "VARIABLE[2]" from "Model.Sim
            // Object.VARIABLE[2]". An array element is chosen by matching this text, ignoring
            // case.
            var varName = this.CachedReferenceName.Substring(this.CachedReferenceName.LastIndexOf('.') + 1);

            // A name without brackets on an array variable binds to the whole array instance.
            if (variableInstance.IsScalar || !varName.Contains('['))
            {
                this.SolnVariable = variableInstance;
            }
            else
            {
                // If no element matches, SolnVariable is left null.
                this.SolnVariable = null;
                var arraySize = variableInstance.ArraySize;
                for (var arrayIndex = 0; arrayIndex < arraySize; arrayIndex++)
                {
                    var variableData = variableInstance.GetArrayElement(arrayIndex);
                    if (variableData.Name.Equals(varName, StringComparison.OrdinalIgnoreCase))
                    {
                        this.SolnVariable = variableData;
                        varData = variableData;
                        break;
                    }
                }
            }

            var simulation = (ISimulation)this.TopObject;

            if (this.IsManipulated)
            {
                // Only manipulated entries must refer to a specified, non-global variable that is
                // not already used by another entry.
                this.VariableCheck(variableInstance, this.SolnVariable, varData, simulation);
            }
            else
            {
                // An inactive entry whose variable is specified only gets an informational
                // message, and its status stays Ok.
                if (variableInstance.IsSpecifiedInMode(simulation.CurrentSimulationMode))
                {
                    SetWarningErrorMessage(
                        this,
                        VariableStatusType.Ok,
                        StringResources.CaseStudyIndependentInActiveVariable,
                        SolutionEngineErrorState.ChildNoError);
                }
            }

            // This runs last, so a failed element lookup overrides any earlier message with the
            // invalid warning.
            this.SolnVariableNull();
        }

        /// <summary>
        /// Variables the check.
        /// </summary>
        /// <param name="varInstance">Instance of the var.</param>
        /// <param name="solnVariable">source Variable.</param>
        /// <param name="varData">Name of the var.</param>
        /// <param name="sim">The sim.</param>
        private void VariableCheck(IVariableInstance varInstance, ISolnVariableSlim solnVariable, IVariableData varData, ISimulation sim)
        {
            if (solnVariable == null)
            {
                SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.CaseStudyVariableParameterDataInvalidError, SolutionEngineErrorState.ChildInputError);
            }
            else if (!varInstance.IsScalar && varData == null)
            {
                SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.CaseStudyVariableParameterDataArrayError, SolutionEngineErrorState.ChildInputError);
            }
            else if (!varInstance.IsSpecifiedInMode(sim.CurrentSimulationMode)
                     || (!varInstance.IsScalar && !varData.IsSpecifiedInMode(sim.CurrentSimulationMode)))
            {
                SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.CaseStudyIndependentVariableError, SolutionEngineErrorState.ChildInputError);
            }
            else
            {
                if (varInstance.IsGlobal)
                {
                    // A global variable can be armed but not synced, so it is reported as
                    // read-only and not as an input error.
                    SetWarningErrorMessage(
                        this,
                        VariableStatusType.ArmedNotSyncable,
                        StringResources.CaseStudyIndependentGlobalVariableError,
                        SolutionEngineErrorState.ChildReadOnlyError);
                }
                else
                {
                    this.CheckForDuplicateIndependentVariables(solnVariable);
                }
            }
        }

        /// <summary>
        /// Checks the duplicate independent variables.
        /// </summary>
        /// <param name="solnVariable">source variable.</param>
        private void CheckForDuplicateIndependentVariables(ISolnVariableSlim solnVariable)
        {
            // Duplicates are flagged on the other entries, not on this one.
            var duplicates = GetDuplicateCaseStudyVariableDatas((ICaseStudy)this.Owner, this.CachedReferenceName);

            foreach (CaseStudyVariableParameterData csVariableParameter in duplicates)
            {
                SetWarningErrorMessage(
                    csVariableParameter,
                    VariableStatusType.Warning,
                    StringResources.CaseStudyDuplicateIndependentVariableError,
                    SolutionEngineErrorState.ChildInputError);
                // The revision is bumped here because these entries do not run their own
                // validation.
                csVariableParameter.Revision++;
            }
        }

        /// <summary>
        /// Gets the duplicate case study variable datas.
        /// </summary>
        /// <param name="caseStudy">The case study.</param>
        /// <param name="cachedReferenceName">Name of the cached reference.</param>
        /// <returns>The Dublicate case study variable datas.</returns>
        private static System.Collections.Generic.IEnumerable<ICaseStudyVariableParameterData> GetDuplicateCaseStudyVariableDatas(ICaseStudy caseStudy, string cachedReferenceName)
        {
            return
                caseStudy.VariableParameters.Where(
                    x =>
                        x.CachedReferenceName != null
                        && x.CachedReferenceName.Equals(cachedReferenceName, StringComparison.Ordinal) && x.IsManipulated).Skip(1);
        }

        /// <summary>
        /// Solns the variable null.
        /// </summary>
        private void SolnVariableNull()
        {
            if (this.SolnVariable == null)
            {
                SetWarningErrorMessage(this, VariableStatusType.Warning, StringResources.CaseStudyVariableParameterDataInvalidWarning, SolutionEngineErrorState.ChildInputError);
            }
        }

        /// <summary>
        /// Set Warning Error Message.
        /// </summary>
        /// <param name="data">Case Study Variable Parameter Data.</param>
        /// <param name="varStatus">Variable Status Type.</param>
        /// <param name="errorMessage">Error Message.</param>
        /// <param name="errorState">Solution  Engine Error State.</param>
        private static void SetWarningErrorMessage(
            CaseStudyVariableParameterData data,
            VariableStatusType varStatus,
            string errorMessage,
            SolutionEngineErrorState errorState)
        {
            data.VariableStatus = varStatus;
            data.ErrorMessage = errorMessage;
            data.errorState.SetError(errorState);
        }

        /// <summary>
        /// Process the bounds to make sure they are valid.
        /// </summary>
        private void ProcessBounds()
        {
            // ReSharper disable once RedundantTypeArgumentsOfMethod - For readability
            var minimumValue = this.minimum == null ? Epsilon : (double)this.minimum;

            // ReSharper disable once RedundantTypeArgumentsOfMethod - For readability
            var maximumValue = this.maximum == null ? Epsilon : (double)this.maximum;
            // Equal bounds are allowed and produce a single repeated value.
            if (minimumValue > maximumValue)
            {
                // ReSharper disable once RedundantTypeArgumentsOfMethod - For readability
                SetWarningErrorMessage(
                    this,
                    VariableStatusType.Warning,
                    StringResources.CaseStudyVariableParameterLowerBoundWarning,
                    SolutionEngineErrorState.ChildInputError);
            }
        }

        /// <summary>
        /// Processes the steps value to make sure they are valid.
        /// </summary>
        private void ProcessStepsValue()
        {
            // A null Steps value is not flagged here, but it leaves Stride null.
            if (this.Steps != null && this.Steps < 1)
            {
                // ReSharper disable once RedundantTypeArgumentsOfMethod - For readability
                SetWarningErrorMessage(
                    this,
                    VariableStatusType.Warning,
                    StringResources.CaseStudyVariableParameterStepsWarning,
                    SolutionEngineErrorState.ChildInputError);
            }
        }

        #region Implementation of IReference

        /// <summary>
        /// Gets owners LastReferenceObjectRevision.
        /// </summary>
        public int LastReferenceObjectRevision
        {
            get
            {
                return this.referenceOwner.LastReferenceObjectRevision;
            }
        }

        /// <summary>
        /// Compares the and update revision.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        public void CompareAndUpdateRevision(ISimObject simObject)
        {
            this.referenceOwner.CompareAndUpdateRevision(simObject);
        }

        #endregion

        #region Implementation of IErrorReport

        /// <summary>
        /// The name of the debug
        /// </summary>
        public string DebugName => this.Name;

        /// <summary>
        /// Gets the error state object
        /// </summary>
        public IErrorState ErrorState => this.errorState;

        /// <summary>
        /// Gets the error report owner object
        /// </summary>
        public IErrorReport ErrorStateOwner => this.Owner as IErrorReport;

        #endregion

        #region Implementation of IReference

        // The full name of the variable, e.g. "Model.Sim Object.VARIABLE" (because people can change and re-order the major and minor names this won't match any other key)
        /// <summary>
        /// Gets or sets the cached name of the reference
        /// </summary>
        public string CachedReferenceName { get; set; }

        // cached id
        /// <summary>
        /// Gets or sets the referenced object identifier
        /// </summary>
        public long ReferencedObjectId { get; set; }

        /// <summary>
        /// Caches the referenced object identifier.
        /// </summary>
        /// <param name="sim">The sim.</param>
        /// <param name="varParamName">Name of the var param.</param>
        public void CacheReferencedObjectId(ISimulationInternal sim, string varParamName)
        {
            var simObject = ReferenceHelper.CacheReferenceObjectId(sim, varParamName, this, true);
            this.ValidateAndSetDataError(simObject);
        }

        /// <summary>
        /// Clears the cached reference object identifier.
        /// </summary>
        public void ClearCachedReferenceObjectId()
        {
            this.ReferencedObjectId = 0;
        }

        /// <summary>
        /// This method should be called by children when an input error state has changed
        /// </summary>
        /// <param name="hasError">If a child has the error or not</param>
        public void ChildInputErrorChanged(bool hasError)
        {
            // This entry has no children, so only the stale notification is meaningful. All other
            // child callbacks throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method should be called by children when a parser error state has changed
        /// </summary>
        /// <param name="hasError">If a child has the error or not</param>
        public void ChildParserErrorChanged(bool hasError)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method should be called by children when the input out of range error state has changed
        /// </summary>
        /// <param name="hasError">If a child has the error or not</param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method should be called by children when they a specification error state has changed
        /// </summary>
        /// <param name="hasError">If a child has the error or not</param>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method should be called by children when they a specification error state has changed
        /// </summary>
        /// <param name="hasError">If a child has the error or not</param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// If overridden this method will be hooked up so that when an item's StaleError state is changed the method is called
        /// </summary>
        /// <param name="hasError">If the item StaleError state is true or false</param>
        public void ChildStaleErrorChanged(bool hasError)
        {
            // The stale state is forwarded to the owner. If the owner is not an IErrorReport, this
            // call throws a NullReferenceException.
            this.ErrorStateOwner.ChildStaleErrorChanged(hasError);
        }

        /// <summary>
        /// This method should be called by children when an solver error state has changed
        /// </summary>
        /// <param name="hasError">If a child has the error or not</param>
        public void ChildSolverErrorChanged(bool hasError)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// When a object is renamed cached name needs to be updated as well
        /// </summary>
        /// <param name="oldName">Old name</param>
        /// <param name="newName">New name</param>
        /// <param name="isConnector">If item being renamed is a connector</param>
        public void Rename(string oldName, string newName, bool isConnector)
        {
            string newCachedReference;
            // The cached name changes only when the helper reports that the rename affects it. The
            // cached id is left unchanged.
            if (ReferenceHelper.GetNewNameAfterRename(this.CachedReferenceName, oldName, newName, isConnector, out newCachedReference))
            {
                this.CachedReferenceName = newCachedReference;
            }
        }

        #endregion
    }
}
