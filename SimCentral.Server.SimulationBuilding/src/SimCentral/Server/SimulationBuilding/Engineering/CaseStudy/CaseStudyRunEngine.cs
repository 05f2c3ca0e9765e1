using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Server.SimulationBuilding.Engineering.CaseStudy
{
    /// <summary>
    /// Case Study Run Engine Class
    /// </summary>
    public class CaseStudyRunEngine : ICaseStudyRunEngine
    {
        private readonly ISimulation simulation;

        #region Constructor 

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseStudyRunEngine" /> class.
        /// </summary>
        /// <param name="caseStudy">The case study.</param>
        public CaseStudyRunEngine(ICaseStudy caseStudy)
        {
            caseStudy.ThrowIfNullArgument(nameof(caseStudy), string.Empty);
            CaseStudy = caseStudy;
            simulation = (ISimulation)caseStudy.TopObject;
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the case study.
        /// </summary>
        /// <value>
        /// The case study.
        /// </value>  
        public ICaseStudy CaseStudy { get; set; }

        #endregion

        #region Public method

        /// <summary>
        /// Runs the case study.
        /// </summary>
        /// <param name="stopCancellationToken">The stop cancellation token.</param>
        /// <returns>true if the case study run is successful otherwise false.</returns>  
        public async Task<bool> RunCaseStudy(CancellationToken stopCancellationToken)
        {
            // The loop runs on a thread-pool thread so the caller is not blocked for the length of
            // the whole run.
            return await Task.Run(() => RunCasesInternal(stopCancellationToken)).ConfigureAwait(false);        
        }

        /// <summary>
        /// Trigger analyze and solve.
        /// </summary>
        /// <returns>analyze and solve status</returns> 
        public AnalyzeAndSolveStatus? TriggerAnalyzeAndSolve()
        {
            // Integration is stopped and the model is flagged for flattening and analysis before
            // solving, so values just written are picked up by a full re-analysis instead of only
            // a re-solve.
            simulation.StopIntegrating();
            simulation.SolnSimulation.NeedsFlattening = true;
            simulation.SolnSimulation.NeedsAnalyzing = true;
            return simulation.AnalyzeAndSolveSimulation(null);
        }

        #endregion

        #region Private method

        /// <summary>
        /// Runs the cases internally.
        /// </summary>
        /// <param name="stopCancellationToken">The stop cancellation token.</param>
        /// <returns>true if the case study run is successful otherwise false</returns> 
        private bool RunCasesInternal(CancellationToken stopCancellationToken)
        {
            // The snapshot is resolved once, before any case runs, so every non-converged case
            // reverts to the same saved state rather than to the state left by the previous case.
            var snapshot = CaseStudy.Snapshot == null ? null : simulation.FindSnapshot(CaseStudy.Snapshot);
            foreach(var case_study in CaseStudy.CaseStudySamples)
            {           
                // Cancellation is only checked between cases; a case already applying values or
                // solving runs to the end, and the method then returns false without touching the
                // remaining cases.
                if (stopCancellationToken.IsCancellationRequested) return false; // CS run stop functionality
                // The timing covers applying the inputs and solving, but not the result update or
                // the revert below.
                var stopWatch = Stopwatch.StartNew();
                foreach (var pairs in case_study.ManipulatedKeyValues)
                {
                    var varParamReference = pairs.Key;               
                    var elementInstance = ReferenceHelper.GetReferenceObject(varParamReference);
                    var reference = varParamReference.CachedReferenceName;
                    var simObjectReference = reference;
                    var elementName = SimObjectNameParser.GetElementName(reference, ref simObjectReference);
                    // An input whose reference resolves to neither a variable nor a parameter is
                    // skipped without error.
                    var variableInstance = elementInstance as IVariableInstance;
                    if (variableInstance != null)
                    {
                        variableInstance.UpdateValue(pairs.Value.Value, true, simulation.CurrentSimulationMode, elementName, false);
                    }
                    else
                    {
                        var parameterInstance = elementInstance as IParameterInstance;
                        if (parameterInstance != null)
                        {
                            // The parameter is marked as user-changed only for the duration of its
                            // own update and is cleared straight after, so the marker never
                            // carries over to the next input or the solve.
                            simulation.ParameterThatIsBeingChangedByUser = parameterInstance;
                            parameterInstance.UpdateInstanceValue(pairs.Value, false, true, elementName, simulation, (IModelInstance)parameterInstance.Owner);
                            simulation.ParameterThatIsBeingChangedByUser = null;
                        }
                    }
                }

                // analyze and solve
                TriggerAnalyzeAndSolve();
                // Convergence is read from the simulation's solved flag, not from the status
                // returned by TriggerAnalyzeAndSolve.
                var isConverged = simulation.IsSolved ? AnalyzeAndSolveStatus.Solved : AnalyzeAndSolveStatus.Failed;
                stopWatch.Stop();
                LogUtilities.LogDebug("Time taken to run one case = {0} sec", stopWatch.Elapsed.TotalSeconds);
                // Elapsed time is truncated to whole milliseconds, so 1.9 ms is stored as 1.
                CaseStudy.UpdateCaseSample(case_study, (int)stopWatch.Elapsed.TotalMilliseconds, isConverged == AnalyzeAndSolveStatus.Solved);

                // Revert to original if no converge
                if (isConverged != AnalyzeAndSolveStatus.Solved && snapshot != null)
                    snapshot.RevertSnapshot(false, false, true);
            }

            // True means every case was attempted, not that every case converged.
            return true;
        }

        #endregion Private method
    }

    /// <summary>
    /// CaseStudySampleData data class
    /// </summary>
    public class CaseStudySampleData : ICaseStudySampleData
    {
        /// <summary>
        /// The prefix of generated sample case names.
        /// </summary>
        public const string NamePrefix = "Case";

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseStudySampleData" /> class.
        /// </summary>
        /// <param name="caseStudy">The case study which created the sample case.</param>
        /// <param name="name">The name.</param>
        public CaseStudySampleData(IInternalCaseStudy caseStudy, string name)
        {
            caseStudy.ThrowIfNullArgument(nameof(caseStudy), string.Empty);
            name.ThrowIfNullArgument(nameof(name), string.Empty);

            // Both dictionaries are created here as Dictionary instances; the Add methods below
            // rely on this when they cast the read-only views back.
            ManipulatedKeyValues = new Dictionary<IReference, double?>();
            VariableParamsKeyValues = new Dictionary<IReference, double?>();
            Name = SimObject.SanitizeString(name);
            Owner = caseStudy;
            // Registering with the owner happens last, once name and dictionaries are set, so the
            // owner never receives a half-built sample.
            caseStudy.AddCreatedSampleCase(this);
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the name of the sample case.
        /// </summary>
        /// <value>
        /// The name of the sample case.
        /// </value>
        public string Name { get; private set; }


        /// <summary>
        /// Gets or sets the elapsed milliseconds.
        /// </summary>
        /// <value>
        /// The elapsed milliseconds.
        /// </value>
        public int DurationInMs { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this sample is converged.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is converged]; otherwise, <c>false</c>.
        /// </value>
        public bool IsConverged { get; set; }

        /// <summary>
        /// Gets the description of the Var/Param and its value pair.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public IReadOnlyDictionary<IReference, double?> ManipulatedKeyValues { get; }

        /// <summary>
        /// Gets the description of the Potential or analyzed Var/Param and its value pair.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public IReadOnlyDictionary<IReference, double?> VariableParamsKeyValues { get; }

        /// <summary>
        /// The sample cases owner.
        /// </summary>
        public ISimObject Owner { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the manipulated variable parameter values associated with this sample.
        /// </summary>
        /// <param name="keyValues">The manipulated values pair.</param>
        public void AddManipulatedVarParamValues(IReadOnlyDictionary<IReference, double?> keyValues)
        {
            // Adding a key that is already present is left to the Add extension to handle.
            keyValues.ThrowIfNullArgument(nameof(keyValues), string.Empty);
            ((Dictionary<IReference, double?>)ManipulatedKeyValues).Add(keyValues);
        }

        /// <summary>
        /// Adds the observed vars params values associated with this sample.
        /// </summary>
        /// <param name="keyValues">The Var/Param values pair.</param>
        public void AddVarParamKeyValues(IReadOnlyDictionary<IReference, double?> keyValues)
        {
            keyValues.ThrowIfNullArgument(nameof(keyValues), string.Empty);
            ((Dictionary<IReference, double?>)VariableParamsKeyValues).Add(keyValues);
        }

        /// <summary>
        /// Get the name for a new sample case.
        /// </summary>
        /// <param name="caseStudy">The case study.</param>
        /// <returns>
        /// Unique sample case name
        /// </returns>
        public static string GetUniqueName(ICaseStudy caseStudy)
        {
            // Names are taken once up front; the list does not change while the loop searches.
            var names = caseStudy.CaseStudySamples.Select(item => item.Name)                
                .ToList();
            var count = 0;
            string name = null;
            do
            {
                // Numbering starts at 1 and takes the lowest free number. For example, with "Case
                // 1" and "Case 3" present the result is "Case 2". The loop always ends, because
                // the names list is finite.
                count = count + 1;
                var searchName = "{0} {1}".FormatWith(NamePrefix, count);
                // The comparison is exact and case-sensitive.
                if (!names.Contains(searchName))
                    name = searchName;
            }
            while (name == null);
            return name;
        }
        #endregion
    }
}
