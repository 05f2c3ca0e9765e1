/*
 * Holds one case study of a simulation: its list of variable/parameter entries, the samples a run
 * produces, and a JSON table and Plot2D data built from those samples. Edits to the entries go
 * through ProcessChildrenChange, which sets the variable status and message that HasError and
 * ErrorMessage read. Run refuses to start while HasError is true or another case study of the same
 * manager is running. Otherwise it clears old samples, gets a generator from the manager's
 * SamplingFactory and hands the run to CaseStudyRunEngine. As each sample finishes,
 * UpdateCaseSample reads its values back and rebuilds the table and plot. After construction, run
 * state changes only through UpdateState, which increments Revision.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using NewCode;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using SolutionEngine;
using SolutionEngine.Factory;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ISimulation = SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation;
using JetBrains.Annotations;
using StringResources = SimCentral.Server.SimulationBuilding.Resources.StringResources;

namespace SimCentral.Server.SimulationBuilding.Engineering.CaseStudy
{
    [DataContract]
    public partial class CaseStudy : SimObject, IInternalCaseStudy
    {
        /// <summary>
        /// Case Study Prefix.
        /// </summary>
        public const string NamePrefix = "CaseStudy";

        /// <summary>
        /// Created in each constructor with this instance; ExecuteCaseStudyRun calls its
        /// RunCaseStudy after sample generation succeeds.
        /// </summary>
        private readonly CaseStudyRunEngine runEngine;
        /// <summary>
        /// Aggregates error flags reported by child objects through the Child*ErrorChanged methods;
        /// ErrorMessage reads its HasStaleError flag.
        /// </summary>
        private readonly NonLeafErrorState errorState;
        /// <summary>
        /// Backing list for VariableParameters, filled through AddCreatedVariableParameter, or
        /// copied from a source case study by the cloning constructor.
        /// </summary>
        private readonly List<ICaseStudyVariableParameterData> variableParameters = new List<ICaseStudyVariableParameterData>();
        /// <summary>
        /// Backing list for CaseStudySamples. ReinitializeCaseStudyData empties it at the start of
        /// each run, and UpdateCaseSample uses a sample's position in it to compute the progress
        /// percentage.
        /// </summary>
        private readonly List<ICaseStudySampleData> caseStudySamples = new List<ICaseStudySampleData>();
        /// <summary>
        /// Serializer shared by GenerateJsonString and GeneratePlotData to produce
        /// CaseSamplesJsonString and CaseStudyPlotDataJsonString.
        /// </summary>
        private readonly JsonUtil jsonUtil = new JsonUtil(null);
        /// <summary>
        /// Lock object held by RequestStop while it cancels the current token source and installs a
        /// new one, so the cancel and the swap happen as one step.
        /// </summary>
        private readonly object cancellationTokenOperation = new object();

        /// <summary>
        /// Convenience constructor that creates an instance of item type ItemTypes.CaseStudy.
        /// </summary>
        public CaseStudy([NotNull] ICaseStudyManager owner, [NotNull] string name)
            : this(owner, name, ItemTypes.CaseStudy)
        {
        }

        /// <summary>
        /// Holds the run state together with its error message; RunState and, for RuleError,
        /// ErrorMessage read from it.
        /// </summary>
        private CaseStudyInternalState internalState;

        /// <summary>
        /// Message for the current variable status; ErrorMessage returns it while the status is
        /// CaseStudyError or CaseStudyWarning.
        /// </summary>
        private string variableParamsErrorMessage;

        /// <summary>
        /// Current status from the checks in ProcessChildrenChange. HasError treats CaseStudyError
        /// as blocking, and CaseStudyWarning as blocking unless CanCaseStudyRunWithWarnings is set.
        /// </summary>
        private VariableStatusType variableParamsError;

        /// <summary>
        /// Default scale mode. The X axis always uses it, and the Y axis uses it when
        /// AxisScalingMode is empty.
        /// </summary>
        private const string ScalingMode = "Linear";

        /// <summary>
        /// Ten series colors, picked by GetColorPaletteIndex in a cycle, so the eleventh series
        /// reuses the first color.
        /// </summary>
        private readonly string[] colorPaletteList = new string[]
            {
                "#BE1441",
                "#1A76D9",
                "#DC7300",
                "#D28CD2",
                "#008A00",
                "#9B8778",
                "#B90091",
                "#D2AA00",
                "#32B4CD",
                "#7DB42D"
            };

        /// <summary>
        /// Constructor.
        /// </summary>
        public CaseStudy(ICaseStudyManager owner, string newName, ItemTypes itemType)
            : base(owner, newName, itemType)
        {
            // Registers with the owner as the first step, before the error state, run state and
            // run engine below are assigned.
            owner.CaseStudies.Add(this);
            errorState = new NonLeafErrorState(this);
            // A new case study starts as NeverRun with an empty run message.
            internalState = new CaseStudyInternalState(CaseStudyRunState.NeverRun, string.Empty);
            CancellationTokenSource = new CancellationTokenSource();
            runEngine = new CaseStudyRunEngine(this);
            // With no entries yet, the status starts as an error with the empty-manager message;
            // HasError is therefore true until ProcessChildrenChange finds valid entries.
            variableParamsError = VariableStatusType.CaseStudyError;
            variableParamsErrorMessage = StringResources.CaseStudyManagerEmptyMessage;
        }

        /// <summary>
        /// Clone the Case Study object.
        /// </summary>
        public CaseStudy([NotNull] ICaseStudyManager owner, [NotNull] string name, CaseStudy source)
            : base(owner, name, ItemTypes.CaseStudy)
        {
            // Registers with the owner before the copied fields below are assigned.
            owner.CaseStudies.Add(this);
            errorState = new NonLeafErrorState(this);
            // Copies each variable/parameter entry of the source with this instance as the parent.
            // Samples are not copied, so the clone has no results until it runs.
            InitCaseStudyVariablesParameters(source);
            // Takes the source's run state and message as they are.
            internalState = source.internalState;
            Snapshot = source.Snapshot;
            // The clone gets its own token source, so stopping the source does not cancel a run of
            // the clone.
            CancellationTokenSource = new CancellationTokenSource();
            runEngine = new CaseStudyRunEngine(this);
            // Status and message are taken from the source rather than recomputed.
            // CanCaseStudyRunWithWarnings is not copied and stays false.
            variableParamsError = source.VariableParamsError;
            variableParamsErrorMessage = source.VariableParamsErrorMessage;
            ChartTitle = source.ChartTitle;
            AxisScalingMode = source.AxisScalingMode;
        }

        /// <summary>
        /// Gets data regarding snapshot used.
        /// </summary>
        public string Snapshot { get; set; }

        /// <summary>
        /// Gets the current state of the case study.
        /// </summary>
        public CaseStudyRunState RunState => internalState.RunState;

        /// <summary>
        /// Gets a collection of parameters.
        /// </summary>
        public IReadOnlyList<ICaseStudyVariableParameterData> VariableParameters => variableParameters;

        /// <summary>
        /// Gets a collection of case samples.
        /// </summary>
        public IReadOnlyList<ICaseStudySampleData> CaseStudySamples => caseStudySamples;

        /// <summary>
        /// Gets the cancellation tokenSource.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; private set; }

        /// <summary>
        /// Gets a name for debugging purposes. Any SimObject classes that implement IReference should return a value from Name.
        /// </summary>
        public string DebugName => Name;

        /// <summary>
        /// Gets the CaseSamples JsonString.
        /// </summary>
        public string CaseSamplesJsonString { get; private set; }

        /// <summary>
        /// Gets or sets the case study result that could be used for Plot2D.
        /// </summary>
        public IReadOnlyList<PlotData> CaseStudyPlotChartData { get; set; }

        /// <summary>
        /// Gets the case study result json string that could be used for Plot2D.
        /// </summary>
        public string CaseStudyPlotDataJsonString { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the case study configuration has changed.
        /// </summary>
        /// <remarks>This flag could be helpful in UI to show the badge with configuration only</remarks>
        public bool IsConfigurationChanged { get; private set; }

        /// <summary>
        /// Gets the percentage of case samples that have been run.
        /// </summary>
        /// <remarks>This flag could be helpful in UI to show the badge with progress percentage</remarks>
        public double CaseSamplesRunPercentage { get; private set; }

        /// <summary>
        /// Gets or sets case study result plot Chart Title.
        /// </summary>
        public string ChartTitle { get; set; }

        /// <summary>
        /// Gets or sets axis scaling mode.
        /// </summary>
        public string AxisScalingMode { get; set; }

        /// <summary>
        /// Gets errors specific to this case study.
        /// </summary>
        public IErrorState ErrorState => errorState;

        /// <summary>
        /// Gets the error state of the case study container owner.
        /// </summary>
        public IErrorReport ErrorStateOwner => Owner as IErrorReport;

        /// <summary>
        /// Gets or sets a value indicating whether case study has variable error.
        /// </summary>
        public VariableStatusType VariableParamsError
        {
            get
            {
                // Direct writes to the backing field elsewhere in this class skip the Revision
                // increment that the setter below does.
                return variableParamsError;
            }

            set
            {
                variableParamsError = value;
                // Incrementing Revision marks the object as changed for anything that compares
                // revisions.
                ++Revision;
            }
        }

        /// <summary>
        /// Gets error message.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // Checked in priority order: a RuleError run message first, then the status
                // message, then a stale-error warning from children, otherwise empty.
                if (RunState == CaseStudyRunState.RuleError)
                {
                    return internalState.RunErrorMessage;
                }

                // For example, after a run that failed to solve while the status is also a
                // warning, the RuleError branch above wins and the failure message is shown.
                if (VariableParamsError is VariableStatusType.CaseStudyError or VariableStatusType.CaseStudyWarning)
                {
                    return VariableParamsErrorMessage;
                }

                if (errorState.HasStaleError)
                {
                    return StringResources.CaseStudyWarningMessage;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the error message based on case study variable params.
        /// </summary>
        public string VariableParamsErrorMessage
        {
            get
            {
                return variableParamsErrorMessage;
            }

            set
            {
                variableParamsErrorMessage = value;
                // Each write increments Revision, even when the same text is written again.
                ++Revision;
            }
        }

        /// <summary>
        /// Gets a value indicating whether has error.
        /// </summary>
        public bool HasError
        {
            get
            {
                // True for CaseStudyError, or for CaseStudyWarning unless ProcessChildrenChange's
                // last check allowed running with warnings. A Normal status is never an error.
                return VariableParamsError == VariableStatusType.CaseStudyError || (variableParamsError == VariableStatusType.CaseStudyWarning && !CanCaseStudyRunWithWarnings); 
            }
        }

        /// <summary>
        /// Gets a value indicating whether case study can run with warnings.
        /// </summary>
        public bool CanCaseStudyRunWithWarnings { get; private set; }

        /// <inheritdoc/>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The parent must be an ICaseStudyManager. The cloning constructor registers the copy
            // with it, and the description is copied after construction.
            return new CaseStudy((ICaseStudyManager)parent, newName, this)
            {
                Description = this.Description,
            };
        }

        /// <summary>
        /// Add a variable parameter data model.
        /// </summary>
        /// <param name="variableName">Variable name.</param>
        /// <returns>A new variable parameter data model.</returns>
        public ICaseStudyVariableParameterData AddVariableParameterData(string variableName)
        {
            // Gets a name from GetUniqueName, then SetSequenceInCollection receives the current
            // VariableParameters to set the new entry's place in the order.
            var newParameterData = new CaseStudyVariableParameterData(this, CaseStudyVariableParameterData.GetUniqueName(this), variableName);
            newParameterData.SetSequenceInCollection(VariableParameters);
            return newParameterData;
        }

        /// <summary>
        /// Remove a variable parameter data model from this case.
        /// </summary>
        /// <param name="variable">Variable parameter data to be removed.</param>
        public void RemoveVariableParameterData(ICaseStudyVariableParameterData variable)
        {
            // After removal the entry's error flags are cleared, its LeafErrorState cast being
            // required, and ProcessChildrenChange re-evaluates the status, so removing the last
            // entry restores the empty-manager error.
            variableParameters.Remove(variable);
            ((LeafErrorState)variable.ErrorState).Clear();
            ProcessChildrenChange();
            IsConfigurationChanged = true;
        }

        /// <summary>
        /// Add an already created variable parameter data model.
        /// </summary>
        /// <param name="newlyCreatedData">Variable parameter data to be added.</param>
        public void AddCreatedVariableParameter(ICaseStudyVariableParameterData newlyCreatedData)
        {
            // A null argument throws before the list changes. This method adds only and runs no
            // status re-evaluation.
            newlyCreatedData.ThrowIfNullArgument(nameof(newlyCreatedData));
            variableParameters.Add(newlyCreatedData);
        }

        /// <summary>
        /// Gets an ICaseStudyVariableParameterData model based on a reference name.
        /// </summary>
        /// <param name="name">Reference simobject cached name.</param>
        /// <returns>An instance of ICaseStudyVariableParameterData.</returns>
        public ICaseStudyVariableParameterData FindCaseStudyDataFromName(string name)
        {
            // Matches on CachedReferenceName ignoring case and returns the first match in list
            // order, or null when no entry matches.
            foreach (ICaseStudyVariableParameterData caseStudyVarParam in variableParameters)
            {
                if (caseStudyVarParam.CachedReferenceName.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return caseStudyVarParam;
                }
            }

            return null;
        }

        /// <summary>
        /// Add an case study sample data to this case study.
        /// </summary>
        /// <returns>A new case study sample data model.</returns>
        public ICaseStudySampleData AddCaseStudySampleData()
        {
            // Returns a new sample with a name from GetUniqueName; this method itself does not
            // touch caseStudySamples.
            return new CaseStudySampleData(this, CaseStudySampleData.GetUniqueName(this));
        }

        /// <summary>
        /// Add an case study sample data to this case study.
        /// </summary>
        /// <param name="SampleData">The CaseStudySampleData to add.</param>
        public void AddCreatedSampleCase(ICaseStudySampleData SampleData)
        {
            // Appends without a null or duplicate check; order of addition decides the sample's
            // progress position in UpdateCaseSample.
            caseStudySamples.Add(SampleData);
        }

        /// <summary>
        /// Reset run state to never run.
        /// </summary>
        public void ResetToNeverRun()
        {
            // Goes through UpdateState so Revision is incremented too.
            UpdateState(new CaseStudyInternalState(CaseStudyRunState.NeverRun, string.Empty));
        }

        /// <summary>
        /// Updates VarParam Obj when model is renamed.
        /// </summary>
        /// <param name="oldName">Old Model Name.</param>
        /// <param name="newName">Update Model Name.</param>
        public void UpdateOnModelRename(string oldName, string newName)
        {
            // Each entry is renamed from the old model name to the new one and its own Revision
            // incremented. IsConfigurationChanged is set only when at least one entry exists.
            foreach (ICaseStudyVariableParameterData variableParam in VariableParameters)
            {
                variableParam.Rename(oldName, newName, false);
                ++variableParam.Revision;
                IsConfigurationChanged = true;
            }

            // Incremented once whether or not there were entries.
            ++Revision;
        }

        /// <summary>
        /// Update case study, when sim name changes.
        /// </summary>
        public void UpdateOnSimRename()
        {
            // Only increments Revision, so observers re-read values that depend on the simulation
            // name.
            ++Revision;
        }

        /// <summary>
        /// Sets the case study state to be stopping.
        /// </summary>
        public void RequestStop()
        {
            // The state becomes Stopping before the token is cancelled; the running method sets
            // the final state once it returns.
            UpdateState(new CaseStudyInternalState(CaseStudyRunState.Stopping, string.Empty));
            lock (cancellationTokenOperation)
            {
                // Cancels the token a running generator or engine already holds, then replaces the
                // source. A later Run reads the new, uncancelled token.
                CancellationTokenSource.Cancel();
                CancellationTokenSource = new CancellationTokenSource();
            }
        }

        /// <inheritdoc/>
        public async Task<bool> Run()
        {
            // Cleared before any check, so even a refused run resets the changed-configuration
            // badge.
            IsConfigurationChanged = false;
            // A second call during a run returns at once without starting anything.
            if (RunState == CaseStudyRunState.Running)
            {
                return true;
            }

            // Both a blocking status and another running case study of the same manager end here,
            // as ParameterError with the current ErrorMessage, which may be empty when only the
            // running check fails.
            if (HasError || ((ICaseStudyManager)Owner).IsAnyCaseStudyRunning())
            {
                UpdateState(new CaseStudyInternalState(CaseStudyRunState.ParameterError, this.ErrorMessage));
                // Returns true even though nothing ran; callers learn the outcome from RunState.
                return true;
            }

            // Old samples, table text and progress are cleared before the generator is requested,
            // so a run that fails below leaves no stale results.
            ReinitializeCaseStudyData();
            ICaseSampleGenerator sampleGenerator = GetSampleGenerator();
            // A missing SamplingFactory also lands here, because GetSampleGenerator returns null
            // through the null-conditional call.
            if (sampleGenerator == null)
            {
                LogUtilities.WriteLine($"No case generator available, failed to run the case study.");
                SetFailedToRunState(StringResources.CaseStudyFailedToRunMessage);
                return true;
            }

            // Returns false only when generation or the engine reports failure; every other path
            // above returns true.
            return await ExecuteCaseStudyRun(sampleGenerator).ConfigureAwait(false);
        }

        private async Task<bool> ExecuteCaseStudyRun(ICaseSampleGenerator sampleGenerator)
        {
            UpdateState(new CaseStudyInternalState(CaseStudyRunState.Running, string.Empty));
            // Sample generation and the run engine both use the token read once here. RequestStop
            // cancels that token and then installs a fresh source, so a later run is not born
            // cancelled.
            var cancellationToken = CancellationTokenSource.Token;
            if (!await sampleGenerator.GenerateCases(cancellationToken).ConfigureAwait(false))
            {
                // Generation failure, including an early stop through the token if the generator
                // reports it as false, is recorded as ParameterError with no message.
                UpdateState(new CaseStudyInternalState(CaseStudyRunState.ParameterError, string.Empty));
                return false;
            }

            // Runs only after samples were generated, with the same token.
            if (!await runEngine.RunCaseStudy(cancellationToken).ConfigureAwait(false))
            {
                UpdateState(new CaseStudyInternalState(CaseStudyRunState.ParameterError, string.Empty));
                return false;
            }

            // Both tests read IsConverged as set by UpdateCaseSample. An empty sample list makes
            // TrueForAll true, so zero samples count as all converged.
            var allCasesConverged = caseStudySamples.TrueForAll(a => a.IsConverged);
            // Example: with 5 samples of which 2 converged, allCasesConverged is false and
            // anyCaseConverged is true, giving RanSomeConverged.
            var anyCaseConverged = caseStudySamples.Exists(a => a.IsConverged);
            if (allCasesConverged)
            {
                UpdateState(new CaseStudyInternalState(CaseStudyRunState.RunAllConverged, string.Empty));
            }
            else if (anyCaseConverged)
            {
                UpdateState(new CaseStudyInternalState(CaseStudyRunState.RanSomeConverged, string.Empty));
            }
            else
            {
                // No sample converged, so the run ends as RuleError with the all-cases-failed
                // message.
                SetFailedToRunState(StringResources.CaseStudyAllCasesFailedToSolveMessage);
            }

            return true;
        }

        /// <summary>
        /// Used when a run cannot start or all cases fail to solve.
        /// </summary>
        private void SetFailedToRunState(string errorMessage)
        {
            // Resets the status to Normal so ErrorMessage and HasError are driven by the RuleError
            // state set next instead of a variable warning.
            variableParamsError = VariableStatusType.Normal;
            VariableParamsErrorMessage = string.Empty;
            // ErrorMessage returns this message while RunState is RuleError.
            UpdateState(new CaseStudyInternalState(CaseStudyRunState.RuleError, errorMessage));
        }

        /// <summary>
        /// Updates the case sample duration and converge state.
        /// </summary>
        /// <param name="sampleCase">CaseStudySampleData to update.</param>
        /// <param name="duration">Time taken for sample case to react convergence.</param>
        /// <param name="isConverged">Sample case converge state.</param>
        public void UpdateCaseSample(ICaseStudySampleData sampleCase, int duration, bool isConverged)
        {
            // A null sample throws before anything is changed.
            sampleCase.ThrowIfNullArgument(nameof(sampleCase));
            Dictionary<IReference, double?> caseSampleValues = new Dictionary<IReference, double?>();
            sampleCase.DurationInMs = duration;
            sampleCase.IsConverged = isConverged;
            // Entries are visited by SequenceId. Each is resolved to its current simulation object
            // and read as a variable or a parameter; an entry of any other type gets no value.
            foreach (var varParam in this.VariableParameters.OrderBy(a => a.SequenceId))
            {
                var simObj = varParam.GetReferenceObject();
                if (simObj is IVariableInstance variable)
                {
                    var value = GetVariableValue(varParam.CachedReferenceName, variable);
                    // The dictionary is keyed by the entry itself, so header, plot and grouping
                    // code look values up by entry reference.
                    caseSampleValues[varParam] = value;
                }
                else if (simObj is IParameterInstance param)
                {
                    var value = GetParameterValue(varParam.CachedReferenceName, param);
                    caseSampleValues[varParam] = value;
                }
            }

            // The values are handed to the sample before both views are rebuilt, so the table and
            // plot include this sample.
            sampleCase.AddVarParamKeyValues(caseSampleValues);
            GenerateJsonString();
            GeneratePlotData();
            // The math is in integers and is truncated: for the 3rd of 7 samples, (3 * 100) / 7 =
            // 42. A sample not in the list has index -1 and gives 0.
            CaseSamplesRunPercentage = (((caseStudySamples.IndexOf(sampleCase) + 1) * 100) / caseStudySamples.Count);
            ++Revision;
        }

        /// <summary>
        /// Sets case study configuration is changed flag.
        /// </summary>
        public void UpdateConfigurationChangedState()
        {
            // Marks the case study as edited since its last run; Run clears the flag.
            IsConfigurationChanged = true;
        }

        /// <summary>
        /// Reset case study configuration is changed flag.
        /// </summary>
        public void ResetConfigurationChangedState()
        {
            IsConfigurationChanged = false;
        }

        private double? GetVariableValue(string simObjectName, IVariableInstance variableInstance)
        {
            // GetElementName fills this by ref; the value is not used afterwards here.
            string prefix = string.Empty;
            var variableDisplayUnits = string.IsNullOrEmpty(variableInstance.DisplayUnits) ? string.Empty : variableInstance.DisplayUnits;
            // Parses an array element name out of the entry's reference name; an empty result
            // means the whole variable is read.
            var displayElement = SimObjectNameParser.GetElementName(simObjectName, ref prefix);

            // Make sure the units of this variable match the actual unit of the variable.
            double? varValue = string.IsNullOrEmpty(displayElement) ? variableInstance.Value :
                variableInstance.GetArrayElement(displayElement)?.Value;
            // Only a present value with display units is converted; a null value, such as a
            // missing array element, is returned as null.
            if (!string.IsNullOrEmpty(variableDisplayUnits) && varValue.HasValue)
            {
                // The top object is cast to ISimulation for the current slate name and slates that
                // the unit conversion needs.
                var simulation = (ISimulation)this.TopObject;
                // Passes the display units and the internal unit together with the variable type
                // and slate context to UomConverter.Convert.
                varValue = UomConverter.Convert(variableDisplayUnits, variableInstance.InternalUnit, varValue.Value, variableInstance.VarType, false, simulation.CurrentSlateName, simulation.Slates);
            }

            return varValue;
        }

        private double? GetParameterValue(string simObjectName, IParameterInstance parameterInstance)
        {
            string prefix = string.Empty;
            var paramDisplayUnits = string.IsNullOrEmpty(parameterInstance.DisplayUnits) ? string.Empty : parameterInstance.DisplayUnits;
            var displayElement = SimObjectNameParser.GetElementName(simObjectName, ref prefix);
            object value;
            // An array element is read through TryGetArrayElementValue; otherwise the whole
            // instance value is used.
            if (!string.IsNullOrEmpty(displayElement))
            {
                parameterInstance.TryGetArrayElementValue(displayElement, out value);
            }
            else
            {
                value = parameterInstance.InstanceValue;
            }

            // Make sure the units of this variable match the actual unit of the variable.
            if (!string.IsNullOrEmpty(paramDisplayUnits) && value != null)
            {
                var simulation = (ISimulation)this.TopObject;
                value = UomConverter.Convert(paramDisplayUnits, parameterInstance.DisplayUnits, (double)value, parameterInstance.ParameterType, false, simulation.CurrentSlateName, simulation.Slates);
            }

            // The result, converted or not, is turned into a double with the invariant culture;
            // null stays null.
            return value == null ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Generate json string.
        /// </summary>
        public void GenerateJsonString()
        {
            // Cleared first so the property is empty if building the table throws.
            CaseSamplesJsonString = string.Empty;
            // Only samples that already hold values become rows, so samples still waiting to run
            // are left out of the table.
            var activeCases = caseStudySamples.Where(c => c.VariableParamsKeyValues.Any());

            Row AddColumnHeaders(Row row, IList<string> headers)
            {
                // The UI was prepopulated to always have a fixed number of headers, which is currently defined as 3.
                // If this fixed number is changed here, also modify the UI code accordingly
                int nextIndex = row.Cells.Count;
                row.Cells.Add(new Cell { ColumnIndex = nextIndex++, Value = "Case", IsReadOnly = true });
                row.Cells.Add(new Cell { ColumnIndex = nextIndex++, Value = "Solved", IsReadOnly = true });
                row.Cells.Add(new Cell { ColumnIndex = nextIndex++, Value = "Duration (ms)", IsReadOnly = true });
                // After the three fixed cells nextIndex is 3, so headers[nextIndex - 3] takes
                // headers[0] for column 3, headers[1] for column 4, and so on.
                row.Cells.AddRange(headers.Select(header => new Cell { Value = headers[nextIndex - 3], ColumnIndex = nextIndex++, IsReadOnly = true }));
                return row;
            }

            TableAggregateData PopulateTableData(
                TableAggregateData tableAggregateData, List<ICaseStudySampleData> samples)
            {
                foreach (var sampleCase in samples)
                {
                    // Rows are numbered after the header row, so the first sample is row 1.
                    // Capacity is set to the header row's cell count.
                    var row = new Row
                    {
                        RowIndex = tableAggregateData.Rows.Count,
                        Cells = new List<Cell>(tableAggregateData.Rows[0].Cells.Count)
                    };
                    int index = 0;
                    row.Cells.Add(new Cell { ColumnIndex = index++, Value = sampleCase.Name, IsReadOnly = true });
                    // Converged shows as "Yes", otherwise "No"; duration is written in
                    // milliseconds with the invariant culture.
                    row.Cells.Add(new Cell { ColumnIndex = index++, Value = Convert.ToString(sampleCase.IsConverged ? "Yes" : "No", CultureInfo.InvariantCulture), IsReadOnly = true });
                    row.Cells.Add(new Cell { ColumnIndex = index++, Value = Convert.ToString(sampleCase.DurationInMs, CultureInfo.InvariantCulture), IsReadOnly = true });
                    // Value cells follow the enumeration order of this sample's dictionary; a null
                    // value is written as an empty string.
                    foreach (var caseSampleValue in sampleCase.VariableParamsKeyValues)
                    {
                        row.Cells.Add(new Cell { ColumnIndex = index++, Value = Convert.ToString(caseSampleValue.Value, CultureInfo.InvariantCulture), IsReadOnly = true });
                    }

                    tableAggregateData.Rows.Add(row);
                }

                return tableAggregateData;
            }

            // Headers are taken from the first sample's keys; see GetHeaders.
            List<string> headers = GetHeaders();
            // The header row is built first, then one row per active sample, and the whole table
            // is serialized to JSON.
            CaseSamplesJsonString = jsonUtil.GetJsonString(
                PopulateTableData(
                    new TableAggregateData { Rows = { AddColumnHeaders(new Row { RowIndex = 0 }, headers) } },
                    activeCases.ToList()));
        }

        /// <summary>
        /// Child has changed that requires the variable parameter error state to be evaluated again.
        /// </summary>
        public void ProcessChildrenChange()
        {
            // The status is reset to Normal, with empty message and no run-with-warnings
            // permission, then checks run in order and the first match sets the result.
            variableParamsError = VariableStatusType.Normal;
            VariableParamsErrorMessage = string.Empty;
            CanCaseStudyRunWithWarnings = false;
            var simulation = (ISimulation)this.TopObject;
            // No entries at all is a blocking error.
            if (VariableParameters.Count == 0)
            {
                VariableParamsErrorMessage = StringResources.CaseStudyManagerEmptyMessage;
                variableParamsError = VariableStatusType.CaseStudyError;
                return;
            }

            // Any entry reporting its own error makes the whole case study an error.
            if (VariableParameters.Any(x => x.VariableStatus == VariableStatusType.CaseStudyError))
            {
                VariableParamsErrorMessage = StringResources.CaseStudyVariableParametersDataError;
                variableParamsError = VariableStatusType.CaseStudyError;
                return;
            }

            // If every entry is manipulated there is nothing to observe; this is a warning that
            // still blocks a run.
            if (VariableParameters.All(m => m.IsManipulated == true))
            {
                VariableParamsErrorMessage = StringResources.CaseStudyMissingObservableVariablesError;
                variableParamsError = VariableStatusType.CaseStudyWarning;
                CanCaseStudyRunWithWarnings = false;
                return;
            }

            // Example: 4 entries with 3 manipulated fail here, and so do 4 with none; 1 or 2
            // manipulated pass on to the next check.
            var manipulatedCount = VariableParameters.Count(m => m.IsManipulated == true);
            if (manipulatedCount > 2 || manipulatedCount == 0)
            {
                VariableParamsErrorMessage = StringResources.CaseStudyManipulatedVariablesErrorMessage;
                variableParamsError = VariableStatusType.CaseStudyWarning;
                CanCaseStudyRunWithWarnings = false;
                return;
            }

            // A manipulated entry whose solution variable is not specified in the current
            // simulation mode blocks the run.
            if (VariableParameters.Any(m => m.IsManipulated && m.SolnVariable != null && !m.SolnVariable.IsSpecifiedInMode(simulation.CurrentSimulationMode)))
            {
                VariableParamsErrorMessage = StringResources.CaseStudyWarningMessage;
                variableParamsError = VariableStatusType.CaseStudyWarning;
                CanCaseStudyRunWithWarnings = false;
                return;
            }

            // Only this last check allows a run with warnings; if no check matches, the status
            // stays Normal.
            if (VariableParameters.Any(x => x.VariableStatus == VariableStatusType.CaseStudyWarning))
            {
                VariableParamsErrorMessage = StringResources.CaseStudyWarningMessage;
                variableParamsError = VariableStatusType.CaseStudyWarning;
                CanCaseStudyRunWithWarnings = true;
                return;
            }
        }

        public void ChildParserErrorChanged(bool hasError)
        {
            // Child error changes are forwarded to the shared NonLeafErrorState; the other
            // Child*ErrorChanged methods below do the same for their error kinds.
            errorState.ChildParserErrorChanged(hasError);
        }

        public void ChildStaleErrorChanged(bool hasError)
        {
            errorState.ChildStaleErrorChanged(hasError);
        }

        private object GetMappedSimObject(PrimaryKey primaryKey)
        {
            var arrayPrimaryKey = primaryKey.ExtractArrayPrimaryKey();
            this.TopObject.PrimaryKeyDictionary.TryGetValueFromSubmodelName(arrayPrimaryKey, out var outputObject);
            return outputObject;
        }

        private List<string> GetHeaders()
        {
            List<string> headers = new();
            // Only the first sample of the whole list is used, so its keys set the column names
            // for every row.
            var sampleCase = this.caseStudySamples.FirstOrDefault();
            if (sampleCase != null)
            {
                foreach (var refObj in sampleCase.VariableParamsKeyValues.Keys)
                {
                    var obj = refObj.GetReferenceObject();
                    // The variable type comes from ParameterType for a parameter and from VarType
                    // for a variable wrapper; anything else passes an empty type name.
                    var variableTypeObject = SystemVariableTypes.GetVariableTypeObject(obj is AbstractParameter parameter
                        ? parameter.ParameterType :
                      obj is VariableWrapper wrapper
                        ? wrapper.VarType :
                      string.Empty);
                    var uom = (obj as IValueContainerInstance)?.DisplayUnits;
                    // The type object gives the display name of the entry's display units; a
                    // missing type or unit leaves it empty.
                    var returnUom = variableTypeObject?.GetUomDisplayName(uom);

                    if (string.IsNullOrEmpty(returnUom))
                    {
                        headers.Add(refObj.CachedReferenceName);
                    }
                    else
                    {
                        // Example: reference name T with unit name C gives "T(C)"; without a unit
                        // name the header is just the reference name.
                        headers.Add(string.Format(CultureInfo.InvariantCulture, "{0}({1})", refObj.CachedReferenceName, returnUom));
                    }
                }
            }

            return headers;
        }

        private void InitCaseStudyVariablesParameters(CaseStudy source)
        {
            foreach (var varParam in source.VariableParameters)
            {
                // Each entry keeps its name but becomes a child of this case study.
                var copiedItem = varParam.CopyItem(this, varParam.Name);
                variableParameters.Add((ICaseStudyVariableParameterData)copiedItem);
            }
        }

        private ICaseSampleGenerator GetSampleGenerator()
        {
            // Returns null when the owner has no SamplingFactory; Run then sets the failed-to-run
            // state.
            return ((ICaseStudyManager)Owner).SamplingFactory?.CreateInstance(this);
        }

        private void ReinitializeCaseStudyData()
        {
            // Also resets the progress shown by CaseSamplesRunPercentage to 0.
            caseStudySamples.Clear();
            CaseSamplesJsonString = string.Empty;
            CaseSamplesRunPercentage = 0;
        }

        /// <summary>
        /// Update the internal state and increment the revision.
        /// </summary>
        /// <param name="newInternalState">new internal state.</param>
        protected internal void UpdateState(CaseStudyInternalState newInternalState)
        {
            // Replaces the run state and message together.
            internalState = newInternalState;
            ++Revision;
        }

        /// <summary>
        /// Generate a plot series for Plot2D.
        /// </summary>
        private void GenerateSinglePointSeries(IList<ICaseStudySampleData> samples, List<PlotSeries> series, string seriesName, IReference xAxisVariable, IReference yAxisVariable, string xAxisUOM, string yAxisUOM)
        {
            // The series holds only samples that have both axis values; see CollectPoints.
            var points = CollectPoints(xAxisVariable, yAxisVariable, samples);

            series.Add(new PlotSeries()
            {
                SeriesName = seriesName,
                Points = points,
                XAxisName = GetAxisName(xAxisVariable, xAxisUOM),
                YAxisName = GetAxisName(yAxisVariable, yAxisUOM)
            });
        }

        private static string GetAxisName(IReference variable, string variableUOM)
        {
            // Example: reference name P with unit bar gives "P (bar)"; without units the name is
            // used alone.
            var axisName = variable.CachedReferenceName;

            if (!string.IsNullOrEmpty(variableUOM))
            {
                axisName = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", axisName, variableUOM);
            }

            return axisName;
        }

        private List<PlotPoint> CollectPoints(IReference xAxisVariable, IReference yAxisVariable, IList<ICaseStudySampleData> samples)
        {
            var plotPoints = new List<PlotPoint>(samples.Count);

            foreach (ICaseStudySampleData casStudySample in samples)
            {
                // A sample gives a point only when both entries are present and both values are
                // non-null; points keep the order of the samples.
                if (casStudySample.VariableParamsKeyValues.TryGetValue(xAxisVariable, out double? xValue) && casStudySample.VariableParamsKeyValues.TryGetValue(yAxisVariable, out double? yValue) && xValue.HasValue && yValue.HasValue)
                {
                    plotPoints.Add(new PlotPoint()
                    {
                        X = xValue.Value,
                        Y = yValue.Value
                    });
                }
            }

            return plotPoints;
        }

        private PlotData GeneratePlotConfiguration(List<PlotSeries> series, List<SinglePointDefinition> singlePointsCollection)
        {
            // The X axis always uses linear scaling, while the Y axis uses AxisScalingMode when
            // set, and the title falls back to the case study name.
            var yScalingMode = string.IsNullOrEmpty(this.AxisScalingMode) ? ScalingMode : this.AxisScalingMode;
            var graphResult = new PlotData
            {
                Configuration = new PlotConfiguration()
                {
                    ChartTitle = string.IsNullOrEmpty(this.ChartTitle) ? this.Name : this.ChartTitle,
                    XAxisScaleMode = ScalingMode,
                    YAxisScaleMode = yScalingMode
                },
                Series = series,
                SinglePointsCollection = singlePointsCollection
            };

            return graphResult;
        }

        public void GeneratePlotData()
        {
            List<PlotData> resultCollection = new List<PlotData>();
            List<PlotSeries> series = new();
            List<SinglePointDefinition> singlePointsCollection = new();
            // The X axis is the first plottable entry marked Bottom. Y axes are all plottable
            // entries marked Left or with no axis type, compared without case.
            var xAxisVariable = VariableParameters.Where(a => "Bottom".Equals(a.AxisType, StringComparison.OrdinalIgnoreCase) && a.CanBePlotted).FirstOrDefault();
            var yAxisVariables = VariableParameters.Where(a => ("Left".Equals(a.AxisType, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(a.AxisType)) && a.CanBePlotted).ToList();
            // With no X axis or no Y axis both plot outputs become empty, so the UI shows no
            // chart.
            if (xAxisVariable == null || yAxisVariables.Count == 0)
            {
                CaseStudyPlotChartData = resultCollection;
                CaseStudyPlotDataJsonString = string.Empty;
                return;
            }

            // The first plottable entry marked Parametric, if any, splits the samples into one
            // group per distinct value.
            var parametricVariable = VariableParameters.Where(a => "Parametric".Equals(a.AxisType, StringComparison.OrdinalIgnoreCase) && a.CanBePlotted).FirstOrDefault();
            Dictionary<IReference, Dictionary<double?, List<ICaseStudySampleData>>> groupedVariables = new Dictionary<IReference, Dictionary<double?, List<ICaseStudySampleData>>>();
            Dictionary<double?, List<ICaseStudySampleData>> impactedSamples = new Dictionary<double?, List<ICaseStudySampleData>>();
            if (parametricVariable != null)
            {
                var parametricVariableName = parametricVariable.CachedReferenceName;
                this.GetVariablesBasedOnParametricValues(groupedVariables, impactedSamples, parametricVariable);
                int iterationIndex = 0;
                // Each group yields one series per Y axis; iterationIndex runs across all groups,
                // so colors keep advancing between groups.
                foreach (var item in impactedSamples)
                {
                    this.GenerateSinglePointSeriesForParametricVariable(series, singlePointsCollection, xAxisVariable, yAxisVariables, ref iterationIndex, item, parametricVariable);
                }
            }
            else
            {
                // Without a parametric entry, each Y axis gets one series over all samples, named
                // by its reference name, with its units resolved by GetUOM.
                foreach (var (yAxisVariable, sereisName, xAxis, yAxis, xAxisVariableUOM, yAxisVariableUOM) in
                    yAxisVariables.Select(y => (y: y, x: xAxisVariable))
                    .Select(a => (y: a.y, x: a.x, xUOM: GetUOM(xAxisVariable)))
                    .Select(a => (y: a.y, x: a.x, xUOM: a.xUOM, yUOM: GetUOM(a.y)))
                    .Select(a => (y: a.y, sereisName: a.y.CachedReferenceName, x: a.x, yAxis: a.y, xAxisVariableUOM: a.xUOM, yAxisVariableUOM: a.yUOM)))
                {
                    GenerateSinglePointSeries(CaseStudySamples.ToList(), series, sereisName, xAxis, yAxis, xAxisVariableUOM, yAxisVariableUOM);
                    // Color follows the Y axis's position in the list: the first gets palette
                    // entry 0, and the eleventh reuses it.
                    int palleteCount = GetColorPaletteIndex(yAxisVariables.IndexOf(yAxisVariable));
                    singlePointsCollection.Add(this.CreateSinglePointDefinition(sereisName, palleteCount, "Circle"));
                }
            }

            // All series go into one PlotData, which is stored and serialized.
            var result = GeneratePlotConfiguration(series, singlePointsCollection);
            resultCollection.Add(result);
            CaseStudyPlotChartData = resultCollection;
            CaseStudyPlotDataJsonString = jsonUtil.GetJsonString(CaseStudyPlotChartData);
        }

        private void GenerateSinglePointSeriesForParametricVariable(List<PlotSeries> series, List<SinglePointDefinition> singlePointsCollection, ICaseStudyVariableParameterData xAxisVariable, List<ICaseStudyVariableParameterData> yAxisVariables, ref int iterationIndex, KeyValuePair<double?, List<ICaseStudySampleData>> item, IReference parametricVariableName = null)
        {
            // The series name joins the Y name, the parametric name and the group value, for
            // example "Flow @ P = 2".
            foreach (var (xAxisVariableName, yAxisVariableName, seriesName, xAxisVariableUOM, yAxisVariableUOM, yAxisVariable) in yAxisVariables.Select(y => (y: y, xName: xAxisVariable.CachedReferenceName))
                .Select(a => (y: a.y, xName: a.xName, yName: a.y.CachedReferenceName))
                .Select(a => (y: a.y, xName: a.xName, yName: a.yName, xUOM: GetUOM(xAxisVariable)))
                .Select(a => (y: a.y, xName: a.xName, yName: a.yName, xUOM: a.xUOM, yUOM: GetUOM(a.y)))
                .Select(a => (y: a.y, xName: a.xName, yName: a.yName, xUOM: a.xUOM, yUOM: a.yUOM, seriesName: a.yName + " @ " + parametricVariableName.CachedReferenceName + " = " + item.Key.ToString()))
                .Select(a => (xAxisVariableName: a.xName, yAxisVariableName: a.yName, seriesName: a.seriesName, xAxisVariableUOM: a.xUOM, yAxisVariableUOM: a.yUOM, y: a.y)))
            {
                GenerateSinglePointSeries(item.Value, series, seriesName, xAxisVariable, yAxisVariable, xAxisVariableUOM, yAxisVariableUOM);
                // Example: with Y axes A and B and parametric values 1 and 2, the series get
                // palette entries 0, 1, 2 and 3 in that order.
                int palletCount = GetColorPaletteIndex(iterationIndex);
                singlePointsCollection.Add(CreateSinglePointDefinition(seriesName, palletCount, "Circle"));
                ++iterationIndex;
            }
        }

        private SinglePointDefinition CreateSinglePointDefinition (string seriesName, int colorPaletteIndex, string markerType)
        {
            return new SinglePointDefinition()
            {
                Color = colorPaletteList[colorPaletteIndex],
                Marker = markerType,
                Name = seriesName
            };
        }

        private int GetColorPaletteIndex(int iterationIndex)
        {
            // For a non-negative index this equals index modulo 10: index 9 gives (10 % 10) = 0
            // and returns 9, and index 10 gives 1 and returns 0.
            var result = (iterationIndex + 1) % colorPaletteList.Length;
            if (result <= 0)
            {
                return colorPaletteList.Length - 1;
            }

            return result - 1;
        }

        private void GetVariablesBasedOnParametricValues(Dictionary<IReference, Dictionary<double?, List<ICaseStudySampleData>>> groupedCol, Dictionary<double?, List<ICaseStudySampleData>> impactedSamples, IReference parametricVariableName)
        {
            foreach (var item in caseStudySamples)
            {
                // Each distinct value of the parametric variable is grouped once. The ContainsKey
                // check stops the FindAll scan from running again for a value already seen. A
                // null value is skipped, because it cannot be used as a dictionary key.
                if (item.VariableParamsKeyValues.TryGetValue(parametricVariableName, out var value) && value.HasValue && !impactedSamples.ContainsKey(value))
                {
                    // Grouping compares values exactly, so 1.0 and 1.0000001 form separate groups.
                    // A group keeps the order of samples in caseStudySamples.
                    impactedSamples[value] = caseStudySamples.FindAll(delegate (ICaseStudySampleData t)
                    {
                        var hasTrue = t.VariableParamsKeyValues.TryGetValue(parametricVariableName, out var actualValue);
                        return hasTrue && actualValue == value;
                    });
                }
            }

            // The groups are stored under the parametric entry; the caller iterates
            // impactedSamples directly.
            groupedCol[parametricVariableName] = impactedSamples;
        }

        private string GetUOM(IReference reference)
        {
            // Entries that do not resolve to a value container have no units and give an empty
            // string, as does a container without display units.
            var variable = reference.GetReferenceObject() as IValueContainerInstance;
            if (variable == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(variable.DisplayUnits))
            {
                return variable.DisplayUnits;
            }

            return string.Empty;
        }

        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            errorState.ChildInputOutOfRangeErrorChanged(hasError);
        }

        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            errorState.ChildCorrOutOfRangeErrorChanged(hasError);
        }

        public void ChildSpecificationErrorChanged(bool hasError)
        {
            errorState.ChildSpecificationErrorChanged(hasError);
        }

        public void ChildInputErrorChanged(bool hasError)
        {
            errorState.ChildInputErrorChanged(hasError);
        }

        public void ChildSolverErrorChanged(bool hasError)
        {
            errorState.ChildSolverErrorChanged(hasError);
        }
    }
}
