/*
 * Wraps one external equation set so the host solver can treat it as a closed-form block,
 * translating between host-model variable names and the set's own local variable indexes. The
 * constructor builds the name and index maps and one ExternalEquation per equation name. After
 * that, CanSolve settles which local variables count as known or fixed, and Solve passes that same
 * set to the external solver. SetValues copies host values into a reused buffer before each
 * evaluation, and the derivative and error-reporting methods push the external severity and
 * message onto the equations. Solve is serialized across every instance by one static lock.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// The debugger shows the owner model name, which is stored as Id.
    /// </summary>
    [DebuggerDisplay("Id={Id}")]
    public sealed class ExternalEquationSetContainer : IExternalEquationSetContainer, IClosedFormSolvableEquationSet, IDisposable
    {
        /// <summary>
        /// One ExternalEquation per external equation name, in the order the external set lists
        /// them; the position of each is its local equation index.
        /// </summary>
        private readonly SolnEquations externalEquations;
        private bool disposed;
        /// <summary>
        /// Static, so one Solve call on any container blocks Solve on every other container until
        /// it finishes.
        /// </summary>
        private static readonly object LockSolve = new object();

        private readonly IEnumerable<string> containerEquationNames;
        private readonly IEnumerable<string> containerVariableNames;
        private readonly IEnumerable<string> containerParameterNames;

        /// <summary>
        /// Local indexes accepted by the first successful CanSolve and later passed to Solve; stays
        /// fixed until ResetKnownAndFixedVarIndexes sets it back to null.
        /// </summary>
        private int[] knownAndFixedVarIndexes;

        private readonly double[] variableValuesToExternalModel; // passed to SetValues, pre-allocated to reduce GC

        /// <summary>
        /// Keyed by equation index; each entry keeps its derivative array so later calls for that
        /// equation write into the same array.
        /// </summary>
        private readonly Dictionary<int, EquationStatus> derivativeValuesCache; // cache of dX/dD's (wrt to dependant vars)
        private readonly Dictionary<string, int> externalVariableNameToIndex = new Dictionary<string, int>();

        public bool TestFlag;

        public static ExternalEquationSetContainer CreateTestExternalEquationSetContainer(string ownerModelName, string name, SimSci.SimCentral.Interfaces.IExternalEquationSet externalEquationSet)
        {
            // An empty variable map still takes the mapped branch of the constructor, so
            // equations, buffers and the derivative cache are all created, just with no variable
            // mappings.
            return new ExternalEquationSetContainer(ownerModelName, name, externalEquationSet, new Dictionary<string, ISolnVariable>());
        }

        public ExternalEquationSetContainer(
            string ownerModelName,
            string name,
            SimSci.SimCentral.Interfaces.IExternalEquationSet externalEquationSet,
            Dictionary<string, ISolnVariable> variableMap)
        {
            // The owner model name becomes Id, so it must be non-empty; the display name may be
            // null.
            AssertUtilities.IsNotNullOrEmpty(ownerModelName);
            AssertUtilities.IsNotNull(externalEquationSet);
            Id = ownerModelName;
            Name = name;
            ExternalEquationSet = externalEquationSet;
            containerEquationNames = ExternalEquationSet.EquationNames;
            containerVariableNames = ExternalEquationSet.VariableNames; // All the empty variable names

            if (containerVariableNames != null && variableMap != null)
            {
                // Starts at -1 and is incremented before use, so the first equation gets local
                // index 0.
                var locIdx = -1;

                // Populate from the external block
                externalEquations = new SolnEquations(ExternalEquationNames.Count);
                foreach (var equationName in containerEquationNames)
                {
                    locIdx++;
                    var equation = new ExternalEquation(this, equationName, locIdx);
                    externalEquations.Add(equation);
                }

                // It is IMPORTANT that equations are added BEFORE variables,
                // because if an equation is not assigned to a variable then we want that variable
                // to be "null" and  to ",just" work with closed form only.
                VariableMap = variableMap;

                // Inverse of the variable map: host-model variable name to external variable name.
                // If two entries share a host name, the later one wins.
                var variableMapName = new Dictionary<string, string>();

                foreach (var keyValuePair in variableMap)
                {
                    // Gives each external name the next index in the map's enumeration order; for
                    // keys A, B, C this yields A=0, B=1, C=2.
                    externalVariableNameToIndex[keyValuePair.Key] = externalVariableNameToIndex.Count;

                    // And name mapping
                    variableMapName[keyValuePair.Value.Name] = keyValuePair.Key;
                }

                VariableMapName = variableMapName;
                ExternalVariableNameToIndex = externalVariableNameToIndex;

                // The buffer is sized by the external set's own variable count, not by the number
                // of mapped variables.
                VariableCount = ExternalEquationSet.VariableCount;
                variableValuesToExternalModel = new double[VariableCount];

                // In the else branch below, this cache and the value buffer are left null.
                derivativeValuesCache = new Dictionary<int, EquationStatus>();
            }
            else
            {
                // We have zero variables, and no equations
                externalEquations = new SolnEquations();
            }

            containerParameterNames = ExternalEquationSet.ParameterNames; // All the empty parameter names
            if (containerParameterNames != null)
            {
                {
                    // Maps each parameter name to its position. Dictionary.Add throws on a
                    // repeated name. When ParameterNames is null, the map stays null.
                    ExternalParameterNameToIndex = new Dictionary<string, int>();
                    int i = 0;
                    foreach (var parameterName in containerParameterNames)
                    {
                        ExternalParameterNameToIndex.Add(parameterName, i++);
                    }
                }
            }
        }

        public string Name { get; set; }

        public Dictionary<string, ISolnVariable> VariableMap { get; }

        public string SolverErrorMessage { get; private set; }

        public Dictionary<string, string> VariableMapName { get; set; }

        public Dictionary<string, int> ExternalVariableNameToIndex { get; }

        public Dictionary<int, (long, int)> ExternalIndexVariableObjectIdMap
        {
            // The object-id based mapping is not supported here; both accessors throw and point to
            // the name-based maps.
            get => throw new NotSupportedException("Use VariableMapName, ExternalVariableNameToIndex");
            set => throw new NotSupportedException("Use VariableMapName, ExternalVariableNameToIndex");
        }

        #region ExternalEquationSetContainer Constructor Helpers

        /// <summary>
        /// Returns the local indexes of the mapped variables that are fixed or known.
        /// </summary>
        private int[] GetKnownAndFixedVariables(
            IReadOnlyList<int> knownVariables,
            IReadOnlyDictionary<string, int> variableNameToGlobalIndexMap,
            IReadOnlyList<VariableStatus> allVariableStatus)
        {
            // A set, so a local index reached through more than one host name is reported once;
            // the order of the returned array is not defined.
            var knownAndFixedVarIndexesHashSet = new HashSet<int>();
            foreach (var nameMapping in VariableMapName)
            {
                var hostModelVariableName = nameMapping.Key;
                var externalModelVariableName = nameMapping.Value;

                //Get global index of variable corresponding to the external equation
                var globalVariableIndex = variableNameToGlobalIndexMap.GetValueWithLogging(hostModelVariableName);

                //Check to see if it is fixed or known variable
                var isFixed = allVariableStatus[globalVariableIndex] == VariableStatus.Fixed;
                // A linear search of the known list for each mapped variable.
                var isKnown = knownVariables.Contains(globalVariableIndex);
                if (isFixed || isKnown)
                {
                    // Get local index for this external equation set
                    var localVarIndex = externalVariableNameToIndex.GetValueWithLogging(externalModelVariableName);
                    knownAndFixedVarIndexesHashSet.Add(localVarIndex);
                }
            }
            return knownAndFixedVarIndexesHashSet.ToArray();
        }

        private int[] GetFixedVariables(
            IReadOnlyDictionary<string, int> variableNameToGlobalIndexMap,
            IReadOnlyList<VariableStatus> allVariableStatus)
        {
            // Same walk as GetKnownAndFixedVariables, but only the Fixed status counts and the
            // known list is ignored.
            var fixedVarIndexesHashSet = new HashSet<int>();
            foreach (var nameMapping in VariableMapName)
            {
                try
                {
                    var hostModelVariableName = nameMapping.Key;
                    var externalModelVariableName = nameMapping.Value;

                    //Get global index of variable corresponding to the external equation
                    var globalVariableIndex = variableNameToGlobalIndexMap.GetValueWithLogging(hostModelVariableName);

                    //Check to see if it is fixed or known variable
                    var isFixed = allVariableStatus[globalVariableIndex] == VariableStatus.Fixed;
                    if (isFixed)
                    {
                        // Get local index for this external equation set
                        var localVarIndex = externalVariableNameToIndex.GetValueWithLogging(externalModelVariableName);
                        fixedVarIndexesHashSet.Add(localVarIndex);
                    }
                }
                catch (KeyNotFoundException)
                {
                }
            }
            return fixedVarIndexesHashSet.ToArray();
        }
        #endregion ExternalEquationSetContainer Constructor Helpers


        /// <summary>
        /// The object-id overloads of this interface are not supported; callers must use the
        /// name-based variants further down.
        /// </summary>
        public (long, int) GetVariableObjectId(int index) => throw new NotSupportedException();


        public bool CanSolve(IReadOnlyList<int> knownVariables, IReadOnlyDictionary<long, int> variableObjectIdToGlobalIndexMap, IReadOnlyList<VariableStatus> allVariableStatus)
        {
            throw new NotSupportedException("use other variant");
        }

        public void SetFixedVariables(IReadOnlyDictionary<long, int> variableIdToGlobalIndexMap, IReadOnlyList<VariableStatus> allVariableStatus)
        {
            throw new NotSupportedException("Use other variant");
        }

        public int[] ExternalVariableIndex { get; set; }

        public List<int> OrderedClosedFormVariables { get; set; }

        public Dictionary<string, int> ExternalParameterNameToIndex { get; }

        public SimSci.SimCentral.Interfaces.IExternalEquationSet ExternalEquationSet { get; private set; }

        /// <summary>
        /// Null until CanSolve succeeds, and again after a reset.
        /// </summary>
        public IReadOnlyList<int> GetKnownAndFixedVarIndexes() => knownAndFixedVarIndexes;

        /// <summary>
        /// Returns the runtime class name of the wrapped set, not the interface name.
        /// </summary>
        public string GetExternalEquationSetType() => ExternalEquationSet.GetType().Name;

        /// <summary>
        /// Number of Variables.
        /// Variables in the ExternalEquationSet might span a number globals.
        /// This container can be considered a closed form equation set when not all the variables in the
        /// external equation set vary - or are used.
        /// </summary>
        public int VariableCount { get; }

        #region IVECSolvableEquation

        public string Id { get; }

        /// <summary>
        /// Names of external equations
        /// </summary>
        public IReadOnlyList<string> ExternalEquationNames { get => (containerEquationNames as string[]) ?? containerEquationNames.ToArray(); }

        /// <summary>
        /// Names of external variables
        /// </summary>
        public string[] ExternalVariableNames { get => (containerVariableNames as string[]) ?? containerVariableNames.ToArray(); }

        /// <summary>
        /// Names of external parameters
        /// </summary>
        /// <remarks>
        /// Container parameters are often be null.
        /// </remarks>
        public IReadOnlyList<string> ExternalParameterNames { get => containerParameterNames == null ? null : (containerParameterNames as string[]) ?? containerParameterNames.ToArray(); }

        #endregion IVECSolvableEquation


        public ISolnEquations ExternalEquations => externalEquations;

        public bool AlreadyInitialized { get; set; }

        /// <summary>
        /// Set by Solve().
        /// Indicates the state of our equation solution routine
        /// </summary>
        public ClosedFormSolvedStatus AlreadySolved { get; set; }

        public ISolnEquation GetEquationWithName(string eqnName)
        {
            // First throws InvalidOperationException when no equation has that name.
            return externalEquations.First(e => e.Name == eqnName);
        }

        public IEnumerable<string> UnmappedVariables()
        {
            // Lists the external names whose host variable is the NullSolnVariable placeholder.
            return VariableMap.Where(kvp => kvp.Value == SolnVariable.NullSolnVariable).Select(sv => sv.Key);
        }

        public void GetVariableLimits(int index, out double? min, out double? max)
        {
            // The index is passed straight through, so it is in the external set's own variable
            // order.
            ExternalEquationSet.GetVariableLimits(index, out min, out max);
        }


        public bool CanSolve(IReadOnlyList<int> knownVariables, IReadOnlyDictionary<string, int> variableNameToGlobalIndexMap, IReadOnlyList<VariableStatus> allVariableStatus)
        {
            // Host status is turned into local indexes before asking the external set whether it
            // can solve with them.
            var knownAndFixed = GetKnownAndFixedVariables(knownVariables, variableNameToGlobalIndexMap, allVariableStatus);
            var canSolve = ExternalEquationSet.CanSolve(knownAndFixed);

            if (canSolve)
            {
                // Once a set has been accepted, a different set (compared ignoring order) is
                // refused and logged, and the stored set stays as it was. The same set accepted
                // again, in any order, just replaces the stored array.
                if (knownAndFixedVarIndexes != null && !CollectionUtilities.HasSameItemsAnyOrder(knownAndFixedVarIndexes, knownAndFixed))
                {
                    LogUtilities.WriteLine($"{Id} UNUSUAL: {nameof(CanSolve)}({string.Join(", ", knownVariables)}) wants to change this.{nameof(knownAndFixedVarIndexes)}:");
                    // Each local index is labeled with the host-model name found through the
                    // external variable name at that position.
                    LogUtilities.WriteLine($"     From: <{string.Join(", ", knownAndFixedVarIndexes)}> ({string.Join(", ", knownAndFixedVarIndexes.Select(i => VariableMap.GetValueWithLogging(ExternalVariableNames[i]).Name))})");
                    LogUtilities.WriteLine($"     To  : <{string.Join(", ", knownAndFixed)}> ({string.Join(", ", knownAndFixed.Select(i => VariableMap.GetValueWithLogging(ExternalVariableNames[i]).Name))})");
                    return false;
                }
                this.knownAndFixedVarIndexes = knownAndFixed;

            }
            return canSolve;
        }

        public void SetFixedVariables(IReadOnlyDictionary<string, int> variableNameToGlobalIndexMap, IReadOnlyList<VariableStatus> allVariableStatus)
        {
            // Missing name mappings are skipped inside GetFixedVariables, so this never fails on
            // an unmapped name.
            int[] fixedIndexes = GetFixedVariables(variableNameToGlobalIndexMap, allVariableStatus);

            // Added experimental feature to always set fixed indexes.
            if (ServiceProvider.Instance.GetService<IExperimentalFeatures>().IsExperimentalFeatureOn("IF97SetFixedVariables") ||
                fixedIndexes.Length > 0)
            {
                ExternalEquationSet.SetKnownVariables(fixedIndexes);
            }
        }

        public bool Solve()
        {
            // Target equation set in external equation set are solved individually.
            // This lock mechanism allows them to wait if one of them is being solved and doesn't break soltion engine.
            // But this will prevent a parallel solver to move past this step until it is complete.
            bool solved;
            lock (LockSolve)
            {
                //if already solved, return
                if (AlreadySolved == ClosedFormSolvedStatus.not_solved) { return false; }
                if (AlreadySolved == ClosedFormSolvedStatus.solved) { return true; }

                try
                {
                    // Uses the indexes stored by CanSolve, so CanSolve should succeed before
                    // Solve.
                    var severity = ExternalEquationSet.Solve(knownAndFixedVarIndexes);
                    // A warning still counts as solved; only Error fails.
                    solved = severity != SimSci.SimCentral.Interfaces.Severity.Error;
                }
                catch (System.Exception e)
                {
                    // An exception returns false without changing AlreadySolved, so a later Solve
                    // call tries again.
                    SolverErrorMessage = $"Error: Exception while trying to solve External Equations. Message: {e.Message}";
                    return false;
                }

                if (solved)
                {
                    SolverErrorMessage = string.Empty;
                    AlreadySolved = ClosedFormSolvedStatus.solved;
                }
                else
                {
                    // Takes the external set's message, if it reports an error or warning, before
                    // the failure is cached.
                    UpdateErrorInformation();
                    AlreadySolved = ClosedFormSolvedStatus.not_solved;
                }
            }
            return solved;
        }

        /// <summary>
        /// Refreshes the message and then marks every equation with the same error or warning
        /// status and text.
        /// </summary>
        private void GetErrorInfoToEquations(SimSci.SimCentral.Interfaces.Severity severity)
        {
            UpdateErrorInformation();
            if (severity == SimSci.SimCentral.Interfaces.Severity.Error)
                ExternalEquations.SetSolvedStatus(ErrorType.Error, SolverErrorMessage);
            else
                ExternalEquations.SetSolvedStatus(ErrorType.Warning, SolverErrorMessage);
        }

        public int GetGlobalVariableIndexFromName(string hostModelVarName)
        {
            // Finds the first external variable whose mapped host variable has the given name, and
            // returns that name's position in ExternalVariableNames.
            var varName = containerVariableNames.FirstOrDefault(v => VariableMap.GetValueWithLogging(v).Name == hostModelVarName);
            return ExternalVariableNames.GetIndexOf(varName);
        }

        public SimSci.SimCentral.Interfaces.Severity GetEquationDerivatives(int equationIdx, int derivativeLength, out double[] derivatives)
        {
            // The length is used only when the first array for this equation is created; later
            // calls reuse that array, so a first call with 5 and a later call with 7 both get the
            // 5-element array.
            if (!derivativeValuesCache.TryGetValue(equationIdx, out var equationStatuses))
            {
                equationStatuses = new EquationStatus { Derivatives = new double[derivativeLength] };
            }

            // The external set writes into the cached array in place, and the returned severity is
            // stored with it.
            equationStatuses.Severity = ExternalEquationSet.GetEquationDerivatives(equationIdx, equationStatuses.Derivatives);

            // Save so we don't allocate memory
            derivativeValuesCache[equationIdx] = equationStatuses;

            // The caller receives the cached array itself, which the next call for this equation
            // overwrites.
            derivatives = equationStatuses.Derivatives;
            return equationStatuses.Severity;
        }

        /// <summary>
        /// Gathers host values into the external set's order: buffer slot i takes
        /// allVariables[variableIndexes[i]], so indexes [4, 0] put allVariables[4] in slot 0 and
        /// allVariables[0] in slot 1. Slots past the list length keep the values they had before.
        /// </summary>
        public bool SetValues(double[] allVariables, IReadOnlyList<int> variableIndexes)
        {
            var n = variableIndexes.Count;
            for (var i = 0; i < n; i++)
            {
                variableValuesToExternalModel[i] = allVariables[variableIndexes[i]];
            }

            SimSci.SimCentral.Interfaces.Severity severity = ExternalEquationSet.SetAllVariableValues(variableValuesToExternalModel);

            if (severity == SimSci.SimCentral.Interfaces.Severity.Success)
            {
                return true;
            }

            // The severity used below comes from the external set's error report, which replaces
            // the one returned by SetAllVariableValues.
            GetErrorInformation(out severity);
            switch (severity)
            {
                case SimSci.SimCentral.Interfaces.Severity.Warning:
                    {
                        // A warning is written onto the equations but still counts as success.
                        GetErrorInfoToEquations(severity);
                        return true;
                    }

                case SimSci.SimCentral.Interfaces.Severity.Error:
                    {
                        GetErrorInfoToEquations(severity);
                    }

                    break;
            }

            // An error, or any severity other than warning, gives false.
            return false;
        }

        public string GetVariableFlattenName(string variableName)
        {
            // Turns an external variable name into the name of the host variable it maps to.
            return VariableMap.GetValueWithLogging(variableName).Name;
        }

        public string[] VariableNames => ExternalVariableNames;

        /// <summary>
        /// Fills the caller's array, so it must hold at least VariableCount values.
        /// </summary>
        public void GetVariableValues(double[] outValues) => ExternalEquationSet.GetAllVariableValues(outValues);

        public void UpdateEquationWarning(SimSci.SimCentral.Interfaces.Severity severity, int eqnIdx)
        {
            // Errors leave the equation's warning state and the stored message unchanged.
            if (severity == SimSci.SimCentral.Interfaces.Severity.Error)
            {
                return;
            }

            // Any severity other than Success or Error counts as a warning.
            var solvedStatus = (int)severity != (int)SimSci.SimCentral.Interfaces.Severity.Success ? ErrorType.Warning : ErrorType.Success;
            var hasWarning = false;
            if (solvedStatus == ErrorType.Warning)
            {
                UpdateErrorInformation();
                hasWarning = true;
            }
            else
            {
                // Success clears the shared message, so the equation is given an empty text.
                SolverErrorMessage = string.Empty;
            }

            // Only the equation at this index is updated; the others keep their current warning
            // state.
            externalEquations[eqnIdx].SetWarning(hasWarning, SolverErrorMessage);
        }

        public void UpdateErrorInformation()
        {
            GetErrorInformation(out var severity);
        }

        private void GetErrorInformation(out SimSci.SimCentral.Interfaces.Severity severity)
        {
            severity = ExternalEquationSet.GetErrorInformation(out var errorMessage);
            // The stored message changes only for Error or Warning; on any other severity the
            // previous message is kept.
            if (severity == SimSci.SimCentral.Interfaces.Severity.Error || severity == SimSci.SimCentral.Interfaces.Severity.Warning)
            {
                SolverErrorMessage = errorMessage;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running once the external set has already been released.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (disposed)
            {
                return;
            }

            ReleaseUnmanagedResources();
            disposed = true;
        }

        private void ReleaseUnmanagedResources()
        {
            // Clearing the reference after disposal keeps a second call from disposing the
            // external set again.
            if (ExternalEquationSet != null)
            {
                this.ExternalEquationSet.Dispose();
                this.ExternalEquationSet = null;
            }
        }

        ~ExternalEquationSetContainer()
        {
            // The finalizer takes the same release path as Dispose.
            Dispose(false);
        }

        #region IClosedFormSolvableEquationSet


        /// <summary>
        /// Cached per-equation derivative buffer together with the severity from its last
        /// evaluation.
        /// </summary>
        private class EquationStatus
        {
            public double[] Derivatives;
            public SimSci.SimCentral.Interfaces.Severity Severity;
        }

        public void ResetKnownAndFixedVarIndexes()
        {
            // Lets the next successful CanSolve accept a different set of known and fixed indexes.
            knownAndFixedVarIndexes = null;
        }

        /// <summary>
        /// Should only be set by ExternalEquationContainer itself, or subclasses.  Allows privateness, while allowing specific subclassing.
        /// </summary>
        public Func<BlockId, IClosedFormSolvableEquationSet, ExternalVarInfo> GetKnownVariablesForInitialize { get; set; }

        /// <summary>
        /// There is a variant in the base class that asserts and requires initialize, for required for overridden types.
        /// This variant uses the delegate function, allowing a flexible way for subclasses to override the particulars of initialization.
        /// </summary>
        /// <param name="blockId"></param>
        /// <returns>knownVariables provided in return for GetKnownVariablesForInitialize.</returns>
        public bool TryInitialize(BlockId blockId, out ExternalVarInfo externalVarInfoResult, bool forceInitialize = false)
        {
            // Without forcing, only the first call does any work; later calls return false with a
            // default result.
            if (AlreadyInitialized && !forceInitialize)
            {
                externalVarInfoResult = default;
                return false;
            }

            var severity = SimSci.SimCentral.Interfaces.Severity.Success;
            Stopwatch sw = null;
            try
            {
                // Started inside try so that the finally block, which stops it, runs only after it
                // exists.
                sw = Stopwatch.StartNew();

                // The non-short-circuit | means NeedsInitialization is called even when
                // initialization is forced.
                if (ExternalEquationSet.NeedsInitialization() | forceInitialize)
                {
                    // The delegate must be set before this point; it decides which local variables
                    // count as known for initialization.
                    externalVarInfoResult = GetKnownVariablesForInitialize(blockId, this);

                    // The copy is what the external set receives, so the result's own index list
                    // is left unchanged.
                    var knownAndFixed = externalVarInfoResult.KnownAndFixedVarsLocalIndex.ToArray(); // get copy array
                    Stopwatches.Cnts[(int)Stopwatches.CounterId.InitializeCalls]++;
                    severity = ExternalEquationSet.Initialize(knownAndFixed);
                    // A failed initialization is logged with the external message, variable count,
                    // known count and whether it was forced.
                    if (severity == SimSci.SimCentral.Interfaces.Severity.Error)
                    {
                        var result = severity.ToString();
                        UpdateErrorInformation();
                        result += " (" + SolverErrorMessage + ") ";
                        var knownVariableCount = knownAndFixed.Length;
                        var forced = forceInitialize ? "Forced" : "NotForced";

                        LogUtilities.WriteLine($"{blockId} Initialize( {Id} ) with {VariableCount} vars ({knownVariableCount} known).  {forced}.  Returns = {result}");
                    }
                    // True unless Initialize returned Error; the finally block still marks the
                    // container as initialized.
                    return severity != SimSci.SimCentral.Interfaces.Severity.Error;
                }
            }
            catch (Exception e)
            {
                // After an exception, the container is still marked initialized, so a later
                // unforced call will not retry.
                severity = SimSci.SimCentral.Interfaces.Severity.Error;
                LogUtilities.WriteLine($"Initialize failed for block {Id}.  Message is: {e.Message}");
            }
            finally
            {
                sw.Stop();
                AlreadyInitialized = true;
            }

            // Reached when nothing needed initialization or an exception was caught; both return
            // false with a result built from null.
            externalVarInfoResult = new ExternalVarInfo(null); // Strictly for compiler analysis
            return false;
        }

        [Conditional("DEBUG")]
        [ExcludeFromCodeCoverage]
        private void ThermoNeedsInitializationReport(BlockId blockId)
        {
        }


        public string InitializationReport(IList<int> knownAndFixed, double thresholdToShow)
        {
            // A threshold of zero, or within 1e-16 of it, turns the report off.
            if (Math.Abs(thresholdToShow) < 1e-16)
            {
                return string.Empty;
            }

            // A positive threshold makes the limit 0, so any change prints the report; a negative
            // one sets the limit to its absolute value, so -0.5 with a total change of 0.3 and no
            // NaN gives an empty string.
            var thresholdValue = thresholdToShow > 0 ? 0.0 : Math.Abs(thresholdToShow);

            var totalChange = 0.0;
            var varsAlt = new double[VariableCount];
            GetVariableValues(varsAlt);

            var isNan = false;
            var n = ExternalEquationSet.VariableCount;

            var name = Id;

            for (var i = 0; i < n; i++)
            {
                var after = varsAlt[i];
                if (double.IsNaN(after))
                {
                    isNan = true;
                }

                // The before value is the last value SetValues sent to the external set, so the
                // change is measured against that.
                var before = variableValuesToExternalModel[i];
                totalChange += Math.Abs(after - before);
            }

            // A NaN forces the report even when the total change is below the limit.
            if (totalChange < thresholdValue && !isNan)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            // The header uses invariant culture, but the row lines below are formatted with the
            // current culture.
            sb.AppendLine(CultureInfo.InvariantCulture, $"Initialization of EES {name} with {knownAndFixed.Count} known values.  ||Change|| = {totalChange:G4}");

            sb.AppendLine($"{string.Empty},Name,Before,After,|delta|,Known");
            for (var i = 0; i < n; i++)
            {
                var after = varsAlt[i];
                var before = variableValuesToExternalModel[i];

                // Each row is a comma-separated line: local index, external name, before, after,
                // absolute change, and a Known marker when the index is in the given list.
                var known = knownAndFixed.Contains(i) ? "Known" : string.Empty;
                sb.AppendLine($"{i},{ExternalEquationSet.VariableNames[i]},{before},{after},{Math.Abs(after - before)},{known}");
            }

            return sb.ToString();
        }

        #endregion IClosedFormSolvableEquationSet

        public void HandleFluidComponentRename(string oldComponentName, string newComponentName, Dictionary<string, List<string>> componentVarMap)
        {
            // Nothing happens when the old component has no variables recorded.
            if (!componentVarMap.TryGetValue(oldComponentName, out var subVarNames))
            {
                return;
            }
            var newSubVarNames = new List<string>();
            foreach (var subVarName in subVarNames)
            {
                // String.Replace changes every occurrence of the old component name in the string,
                // not only a prefix.
                var newSubVarName = subVarName.Replace(oldComponentName, newComponentName);
                newSubVarNames.Add(newSubVarName);
                // The dictionary indexers throw KeyNotFoundException for a name that is not
                // mapped, and Add throws if the new name is already present.
                var someVarName = VariableMapName[subVarName];
                var localIDx = ExternalVariableNameToIndex[someVarName];
                ExternalVariableNameToIndex.Remove(someVarName);
                var newVarName = someVarName.Replace(oldComponentName, newComponentName);
                ExternalVariableNameToIndex.Add(newVarName, localIDx);
                VariableMapName.Remove(subVarName);
                VariableMapName.Add(newSubVarName, newVarName);
                // Writes into the stored name array when the names were supplied as string[],
                // keeping positional lookups in step with the new name.
                VariableNames[localIDx] = newVarName;
                var v = VariableMap[someVarName];
                // The host variable object is renamed in place and then kept under its new
                // external name.
                v.Name = v.Name.Replace(oldComponentName, newComponentName);
                VariableMap.Remove(someVarName);
                VariableMap.Add(newVarName, v);
                foreach (var equation in externalEquations)
                {
                    // The cast holds for equations built in the constructor, which are all
                    // ExternalEquation.
                    var seqn = (ExternalEquation)equation;
                    var equationVars = seqn.ExternalVarNamesInEquation;
                    var removed = equationVars.Remove(someVarName);
                    if (removed)
                    {
                        // Only equations that referred to the old name receive the new one.
                        equationVars.Add(newVarName);
                    }
                }
            }
            // The component entry is moved to the new name with the renamed host variable names.
            componentVarMap.Remove(oldComponentName);
            componentVarMap.Add(newComponentName, newSubVarNames);
        }
    }
}
