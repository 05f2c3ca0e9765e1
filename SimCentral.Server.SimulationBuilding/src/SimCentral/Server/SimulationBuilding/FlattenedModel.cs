namespace SimCentral.Server.SimulationBuilding
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using global::NewCode;
    using global::NextGenServices.Contract.ISimSessionService.Messages;
    using Ixvoto.Math;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Errors;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;
    using SolutionEngine;

    using Logging = Ixvoto.Utilities.Logging;
    using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;
    using ModelVariable = global::NewCode.Variable;

    /// <summary>
    /// An object that contains information for all of the equations and variables in
    /// a simulation model - after all of the simulation components have been expanded to
    /// generate a set of equations and standalone variables that are required to solve
    /// the model.
    /// </summary>
    [DebuggerDisplay("IsIncremental = {IsIncremental}.  Equations = {SolnEquations.Count}")]
    public class FlattenedModel : IAnalyzable, IModelNameTable
    {
        /// <summary>
        /// Stored as both the minimum and the maximum for entries added by AddParameter and
        /// AddStateVariablePrevious.
        /// </summary>
        private const double Rmiss = -1e+35;
        /// <summary>
        /// Written into an equation's Index when its incidence cannot be resolved; the add paths
        /// append an equation only while its Index is zero or more, so this negative marker keeps
        /// it out of SolnEquations.
        /// </summary>
        private const int NotInModel = -5;
        /// <summary>
        /// The value GetPreviousStateVariableIndex is compared with to tell that a name is not a
        /// previous-state variable; see GetVariableIncidenceForDerivativeEquation.
        /// </summary>
        private const int NonStateVariableIndex = -1;
        /// <summary>
        /// Returned by GetTearMapForEquations when none of the given equations has tears; the one
        /// instance is shared by every model, so callers must treat it as read-only.
        /// </summary>
        private static readonly Dictionary<int, int> EmptyTearMap = new Dictionary<int, int>();

        /// <summary>
        /// One entry per equation position, in step with SolnEquations: the flatten indexes of the
        /// equation's tear variables, or null when it has none. FinishCreating turns these into
        /// tear slots, and a non-null entry marks an equation that needs torn incidence.
        /// </summary>
        private readonly List<int[]> tearIncidence;
        /// <summary>
        /// Maps a state variable's flatten index to its previous-step partner's flatten index; a
        /// later call for the same state index overwrites the partner.
        /// </summary>
        private readonly Dictionary<int, int> stateVariablePairs;
        /// <summary>
        /// Per equation position, the incidence after tear references are mapped to their tear
        /// slots; null for external equations. Built by FinishCreating, and read by the layout
        /// reports through each equation's Index.
        /// </summary>
        private readonly List<int[]> globalVariableIndexesInEquation;
        /// <summary>
        /// Keyed by equation position and filled only for equations with tear incidence; positions
        /// of tear references hold the index of the final double.MaxValue slot instead of a tear
        /// slot.
        /// </summary>
        private readonly Dictionary<int, int[]> globalVariableIndexesInEquationWithTornSolver;
        /// <summary>
        /// Per equation position, flatten indexes of derivative variables, or null; a null or empty
        /// entry is one condition for the quick path in AddGlobalVariableIndexesInEquation_NewCode.
        /// </summary>
        private readonly List<int[]> derIncidence;
        /// <summary>
        /// Per equation position, indexes of variables referenced both as tear and as non-tear;
        /// array elements and external equations store null.
        /// </summary>
        private readonly List<int[]> incidenceOfVariablesInTearAndNonTear;
        /// <summary>
        /// Maps a tear variable's flatten index to its extra slot in variableValues; built only by
        /// a non-incremental FinishCreating and handed to an incremental model through
        /// CopyVariableReferencesInfo.
        /// </summary>
        private Dictionary<int, int> tearMap;

        // The Index into this List is the free variable number (free variables are the DOF).
        private List<int> freeNonOrphanVariables;

        // The keys to this dictionary are the indices into the variable list. Keys that are NOT
        // indices into this dictionary are not free variables (fixed variables).
        //
        // For an element e, reverseFreeNonOrphanVariables[e] is the free variable number.
        private Dictionary<int, int> reverseFreeNonOrphanVariables;

        private List<VariableStatus> allVariablesStatus; // Index into this List is the FlattenIndex.
        /// <summary>
        /// Name lookup used by the legacy AddVariable and AddParameter paths and by AddEquation;
        /// keys compare without case, so names differing only in case share one index.
        /// </summary>
        private Dictionary<string, int> variableNameToIndex;

        /// <summary>
        /// Grows while variables are added; FinishCreating appends tear slots and a final
        /// double.MaxValue and copies it into variableValues, and ReUse trims those appended
        /// entries back off.
        /// </summary>
        private List<double> variableValueBuilder; // Index into this List is the FlattenIndex.

        private List<SolvedStatusReason> variablesSolvedStatus; // Index into this List is the FlattenIndex.
        private List<string> variableErrorMessages; // Index into this List is the FlattenIndex.
        /// <summary>
        /// Parallel to the other per-index lists; every *_NewCode and state-variable path stores
        /// null here, which makes GetVariableDescription return an empty string for those indexes.
        /// </summary>
        private List<IAnalyzeStatus> variableNotifyStatus;
        /// <summary>
        /// Array copy of variableValueBuilder taken by FinishCreating; it stays null until then and
        /// again after Clean, so users of VariableValue need FinishCreating to have run.
        /// </summary>
        private double[] variableValues;
        private List<double> variableMax;
        private List<double> variableMin;
        /// <summary>
        /// Indexes that appear in no equation's incidence and were not excluded, set by
        /// CalculateOrphans; null until it first runs.
        /// </summary>
        private HashSet<int> orphanVariables;
        /// <summary>
        /// The free members of orphanVariables; OrphanReport lists the remaining orphans as fixed.
        /// </summary>
        private HashSet<int> freeOrphanVariables;
        private ISimulation simulation;
        private bool derWrtFixedFreeWasRequested;
        /// <summary>
        /// Counts every assignment of true to CalculateDerWrtFixedAndFreeVars, repeated true
        /// included; Clean does not reset it.
        /// </summary>
        private int derWrtFixedFreeRequestCount;
        /// <summary>
        /// Number of flatten indexes allocated for variables, parameters and previous-state
        /// variables; tear slots and the final MaxValue slot lie at or above this count.
        /// </summary>
        private int solnVariablesCount;

        /// <summary>
        /// Process-wide counter raised by the constructor and by each Clean that re-flattens.
        /// </summary>
        public static int TotalFlattenedModelsConstructed { get; set; }

        public List<int[]> GlobalVariableIndexesInEquation
        {
            get { return this.globalVariableIndexesInEquation; }
        }

        public Dictionary<int, int[]> GlobalVariableIndexesInEquationWithTornSolver
        {
            get { return this.globalVariableIndexesInEquationWithTornSolver; }
        }

        public Dictionary<int, int> TearMap
        {
            get { return this.tearMap; }
        }

        public ISolnEquations SolnEquations { get; set; }

        // Moved from static SolnSimulation since the equalities of first names are dependent on the models
        public IReadOnlyDictionary<string, string> ConnectedVariableFirstName { get; set; }

        public ISolutionLog Logger { get; private set; }

        /// <summary>
        /// The simulation's own variable list rather than a copy; NonSmoothEquationsReport looks
        /// entries up in it by flatten index.
        /// </summary>
        private IList<ISolnVariable> SolnVariables { get; set; }

        /// <summary>
        /// True if diagnostic option is not empty.
        /// </summary>
        /// <remarks>This will return true whether or not there is an error in the diagnostic option.</remarks>
        public bool IsDiagnosticOptionAdded
        {
            // Casts the simulation to ISimulationInternal; an object that does not implement it
            // throws InvalidCastException.
            get { return ((ISimulationInternal)this.simulation).SolverSettings.IsDiagnosticOptionAdded; }
        }

        public bool CalculateDerWrtFixedAndFreeVars
        {
            get { return this.derWrtFixedFreeWasRequested; }
            set
            {
                this.derWrtFixedFreeWasRequested = value;
                if (this.derWrtFixedFreeWasRequested)
                {
                    this.derWrtFixedFreeRequestCount++;
                }
            }
        }

        public int StartingEquationNumberIncremental { get; set; } = -55555;
        public int StartingVariableNumberIncremental { get; set; } = -66666;

        /// <summary>
        /// Dictionary to map the variable id of the variable to its index in the internal list of variables in FlattenedModel.
        /// </summary>
        private Dictionary<long, int> variableIdToIndexMap = new Dictionary<long, int>();

        /// <summary>
        /// Keeps track of which index in the flattened model (the int) corresponds to which variable in terms of its variable instance id and its element (the ValueTuple int value).
        /// </summary>
        private Dictionary<int, ValueTuple<long, int>> variableIndexIdMap = new Dictionary<int, ValueTuple<long, int>>();

        /// <summary>
        /// Keyed by the VariableState that connected variables share, so the first connected
        /// variable added claims the indexes and later ones reuse them.
        /// </summary>
        private readonly Dictionary<NewCode.VariableState, int> connectedVariableToIndexMap = new Dictionary<NewCode.VariableState, int>();

        /// <summary>
        /// SolnVariables is the simulation's own list; a non-incremental model empties it, while an
        /// incremental one keeps the main model's entries and appends after them.
        /// </summary>
        public FlattenedModel(ISolutionLog solutionLog, ISimulation simulation, bool isIncremental = false)
        {
            this.simulation = simulation;
            this.VarsChangedSinceLastRun = new VariablesChangedSinceLastRun(simulation);
            this.ResetSolnEquations();
            this.SolnVariables = simulation.SolnSimulation.SolutionVariables;
            if (!isIncremental)
            {
                this.SolnVariables.Clear();
            }

            this.Logger = solutionLog;
            this.IsIncremental = isIncremental;

            TotalFlattenedModelsConstructed++;

            this.variableValueBuilder = new List<double>();
            this.variableMin = new List<double>();
            this.variableMax = new List<double>();

            this.tearIncidence = new List<int[]>();
            this.derIncidence = new List<int[]>();
            this.incidenceOfVariablesInTearAndNonTear = new List<int[]>();

            this.variableNotifyStatus = new List<IAnalyzeStatus>();
            this.allVariablesStatus = new List<VariableStatus>();
            this.variableErrorMessages = new List<string>();
            this.variablesSolvedStatus = new List<SolvedStatusReason>();

            this.freeNonOrphanVariables = new List<int>();
            this.reverseFreeNonOrphanVariables = new Dictionary<int, int>();
            this.variableNameToIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            this.stateVariablePairs = new Dictionary<int, int>();

            this.globalVariableIndexesInEquation = new List<int[]>();
            this.globalVariableIndexesInEquationWithTornSolver = new Dictionary<int, int[]>();
            this.tearMap = new Dictionary<int, int>();
        }

        /// <summary>
        /// Removes TotalTearVars + 1 entries from the end of variableValueBuilder, because the loop
        /// runs from 0 through TotalTearVars inclusive: the tear slots plus the final
        /// double.MaxValue slot. For 10 variable values and TotalTearVars = 2 the builder holds 13
        /// entries and three are removed, leaving the 10 values so FinishCreating can append fresh
        /// slots.
        /// </summary>
        public FlattenedModel ReUse()
        {
            for (int i = 0; i <= this.TotalTearVars; i++)
            {
                this.variableValueBuilder.RemoveAt(this.variableValueBuilder.Count - 1);
            }

            return this;
        }

        /// <summary>
        /// With needsFlattening false the model is returned untouched; otherwise every per-index
        /// list, incidence list, map and the equation collection is emptied so the same instance
        /// can be filled again from scratch.
        /// </summary>
        public FlattenedModel Clean(bool needsFlattening)
        {
            if (!needsFlattening)
            {
                return this;
            }

            this.VarsChangedSinceLastRun.Clear();

            // This also empties the simulation's shared SolnVariables list, since the model holds
            // that same list.
            this.SolnVariables.Clear();

            TotalFlattenedModelsConstructed++;

            // Drops the link to any incremental extension, so the next FinishCreating rebuilds
            // global incidence for every equation.
            this.IncrementalFlattenedModel = null;
            this.ConnectedVariableFirstName = null;

            this.variableValueBuilder.Clear();
            // variableValues becomes null; VariableValue readers need a new FinishCreating before
            // use.
            this.variableValues = null;
            this.variableMin.Clear();
            this.variableMax.Clear();

            this.tearIncidence.Clear();
            this.tearMap.Clear();
            this.derIncidence.Clear();
            this.incidenceOfVariablesInTearAndNonTear.Clear();

            this.variableNotifyStatus.Clear();
            this.allVariablesStatus.Clear();
            this.variableErrorMessages.Clear();
            this.variablesSolvedStatus.Clear();

            this.freeNonOrphanVariables.Clear();
            this.reverseFreeNonOrphanVariables.Clear();
            this.variableNameToIndex.Clear();
            this.stateVariablePairs.Clear();
            // The orphan sets exist only after CalculateOrphans, hence the null-conditional calls.
            this.freeOrphanVariables?.Clear();

            this.globalVariableIndexesInEquation.Clear();
            this.globalVariableIndexesInEquationWithTornSolver.Clear();
            this.orphanVariables?.Clear();

            // ResetVariables clears the id maps and the variable count; the per-index lists were
            // already emptied above, so new indexes restart at 0 in step with empty lists.
            this.ResetVariables();
            this.ResetSolnEquations();

            return this;
        }

        public int CountOfFixedFreeDerCalculationRequests()
        {
            return this.derWrtFixedFreeRequestCount;
        }

        /// <summary>
        /// Returns every equation with an error type to None with an empty message; equations
        /// already at None are left as they are.
        /// </summary>
        public void ClearEquationErrorMessages()
        {
            foreach (var eq in this.SolnEquations)
            {
                if (eq.EquationErrorType != ErrorType.None)
                {
                    eq.SetSolvedStatus(ErrorType.None, string.Empty);
                }
            }
        }

        /// <summary>
        /// Resets only entries marked FixableFreeable or carrying a null message; other statuses
        /// such as IsOrphan or Stale keep their status and text. Relies on variablesSolvedStatus
        /// and variableErrorMessages having the same length.
        /// </summary>
        public void ClearVariableErrorMessages()
        {
            for (int i = 0; i < this.variablesSolvedStatus.Count; i++)
            {
                if (this.variablesSolvedStatus[i] == SolvedStatusReason.FixableFreeable || this.variableErrorMessages[i] == null)
                {
                    variablesSolvedStatus[i] = SolvedStatusReason.None;
                    variableErrorMessages[i] = string.Empty;
                }
            }
        }

        /// <summary>
        /// Records the current value of one flatten index in VarsChangedSinceLastRun. An index
        /// outside VariableValue does not add anything: it clears the whole change record and logs.
        /// VariableValue must already be set by FinishCreating or CopyVariableReferencesInfo, since
        /// its Length is read.
        /// </summary>
        public void SaveVariableValue(int globalVariableIndex)
        {
            if (globalVariableIndex < 0 || globalVariableIndex >= this.VariableValue.Length)
            {
                VarsChangedSinceLastRun.Clear();

                Logging.LogUtilities.WriteLine(
                    "SetLastChangedVariable({0}): Index is out of range ({1})".FormatWith(globalVariableIndex, VariableValue.Length));
                return;
            }
            var value = this.VariableValue[globalVariableIndex];
            VarsChangedSinceLastRun.Add(globalVariableIndex, value);
        }

        /// <summary>
        /// A cleaner method to copy over the variable attributes into the child flattenedModel.
        /// Note: Used only in incremental solve.
        /// </summary>
        /// <param name="flattenedModel">The main flattened model.</param>
        public void CopyVariableReferencesInfo(FlattenedModel flattenedModel)
        {
            // Assigns the main model's list and dictionary instances rather than copying them, so
            // anything either model appends to these collections is seen by both; only
            // solnVariablesCount and TotalTearVars are copied as values.
            variableIdToIndexMap = flattenedModel.variableIdToIndexMap;
            variableIndexIdMap = flattenedModel.variableIndexIdMap;
            solnVariablesCount = flattenedModel.solnVariablesCount;
            this.variableMin = flattenedModel.variableMin;
            this.variableMax = flattenedModel.variableMax;
            variableValueBuilder = flattenedModel.variableValueBuilder;
            this.allVariablesStatus = flattenedModel.allVariablesStatus;
            this.variablesSolvedStatus = flattenedModel.variablesSolvedStatus;
            this.variableErrorMessages = flattenedModel.variableErrorMessages;
            this.variableNotifyStatus = flattenedModel.variableNotifyStatus;
            this.variableValues = flattenedModel.variableValues;
            // The incremental model's FinishCreating does not build tears, so it works from this
            // shared map and the shared variableValues above.
            this.tearMap = flattenedModel.tearMap;
            this.TotalTearVars = flattenedModel.TotalTearVars;
        }

        public IVariablesChangedSinceLastRun VarsChangedSinceLastRun { get; set; }

        /// <summary>
        /// A value can change only for a non-fixed, non-parameter index whose solved status is
        /// neither IsOrphan nor FixableFreeable; for example a free variable marked Stale returns
        /// true.
        /// </summary>
        public bool CanVariableValueChange(int index)
        {
            var status = this.AllVariablesStatus[index];
            if (AnalyzableUtilities.IsFixedOrParameter(status))
            {
                return false;
            }

            var solveStatus = this.VariablesSolvedStatus[index];
            if (solveStatus == SolvedStatusReason.IsOrphan || solveStatus == SolvedStatusReason.FixableFreeable)
            {
                return false;
            }

            return true;
        }

        public int TotalTearVars { get; set; }

        public int VariableCount
        {
            get { return this.solnVariablesCount; }
        }

        public IReadOnlyList<int> FreeNonOrphanVariables
        {
            get { return this.freeNonOrphanVariables; }
        }

        public bool RebuildOnNextFlatten { get; set; }

        public IReadOnlyList<VariableStatus> AllVariablesStatus
        {
            get { return this.allVariablesStatus; }
        }

        /// <summary>
        /// Builds a display name for a flatten index by trying, in order, a model variable, a
        /// parameter and a previous-state variable for the index's object id. Array elements get a
        /// bracketed element name, so owner 'S1', variable 'x' and element 'a' give 'S1.x[a]'.
        /// Indexes with no id entry are described as tear slots when they lie between VariableCount
        /// and the end of variableValueBuilder, and as not valid otherwise.
        /// </summary>
        public string GetVariableName(int index)
        {
            if (this.VariableIndexIdMap.TryGetValue(index, out ValueTuple<long, int> objIdAndVarElement))
            {
                if (this.simulation.PrimaryKeyVariableDictionary.TryGetValue(objIdAndVarElement.Item1, out ValueTuple<ISimObject, int> objectAndIndex))
                {
                    var owner = (NewCode.ModelKernel)objectAndIndex.Item1;
                    ref var variable = ref owner.GetVariable(objectAndIndex.Item2);

                    if (!variable.IsScalar)
                    {
                        var variableName = variable.GetElementComponentName(objIdAndVarElement.Item2, false);
                        return owner.GetSubmodelFullName() + "." + variable.Name + "[" + variableName + "]";
                    }
                    else
                    {
                        var parentFullName = owner.GetSubmodelFullName();
                        if (string.IsNullOrEmpty(parentFullName))
                        {
                            return variable.Name;
                        }
                        else
                        {
                            return string.Join(".", new string[] { parentFullName, variable.Name });
                        }
                    }
                }

                // If it is not present in the variable dictionary, then maybe it is a parameter.
                else if (this.simulation.PrimaryKeyParameterDictionary.TryGetValue(objIdAndVarElement.Item1, out IParameterInstance parameter))
                {
                    return parameter.GetFullName();
                }

                // If it is not present in the variable or param dictionaries, then maybe it is a state variable.
                string stateVarName = simulation.SolnSimulation.StateVariableStepPairs.GetPreviousVariableNameFromIndex(index);
                // A non-null name from the state pair table means the index belongs to a
                // previous-state variable, which owns no variable object and so was not found
                // above.
                if (stateVarName != null)
                {
                    return stateVarName;
                }

                // Variable or parameter instance object was not created for this index (for example in case of missing variables).
                return string.Format("no var/param instance could be mapped to {0}", index);
            }
            else
            {
                // Index VariableCount itself is the first tear slot, so it is included.
                if (index >= this.VariableCount && index < this.variableValueBuilder.Count)
                {
                    return string.Format("a tear variable at {0}", index);
                }
                else
                {
                    return string.Format("{0} does not seem to be valid", index);
                }
            }
        }

        public int GetVariableCount()
        {
            return this.solnVariablesCount;
        }

        public List<string> VariableErrorMessages
        {
            get { return this.variableErrorMessages; }
        }

        public IReadOnlyDictionary<string, int> VariableNameToIndex
        {
            get { return this.variableNameToIndex; }
        }

        public int GetEquationCount()
        {
            return this.SolnEquations != null ? this.SolnEquations.Count : 0;
        }

        public string GetEquationName(int index)
        {
            return this.SolnEquations[index].GetFlattenName();
        }

        public string GetEquationFormula(int index)
        {
            return this.SolnEquations[index].GetFormula(this.simulation);
        }

        /// <summary>
        /// Equations without a notify status describe as an empty string.
        /// </summary>
        public string GetEquationDescription(int index)
        {
            var notifyStatus = this.SolnEquations[index].NotifyStatus;
            if (notifyStatus == null)
            {
                return string.Empty;
            }

            return notifyStatus.GetObjectDescription();
        }

        public string GetVariableDescription(int index)
        {
            if (this.variableNotifyStatus[index] == null)
            {
                return string.Empty;
            }

            return this.variableNotifyStatus[index].GetObjectDescription();
        }

        /// <summary>
        /// Builds the sparsity pattern over free variables only, in one-based coordinates: the row
        /// is the equation's position plus one and the column is the variable's free-variable
        /// number plus one. For example, if equation 0 has incidence {3, 5}, index 3 is free with
        /// number 0 and index 5 is fixed, the only entry is (1, 1). The free-variable numbers come
        /// from CalculateOrphans, so it must have run first.
        /// </summary>
        public ISparsityPattern CalculateFreeVariableSparsityPattern()
        {
            int eqnCount = this.GetEquationCount();
            List<int> rows = new List<int>(eqnCount);
            // The capacities are only a starting size; both lists grow by one per (equation, free
            // variable) pair.
            List<int> columns = new List<int>(eqnCount);

            int nonOrphanVarsCount = this.freeNonOrphanVariables.Count;
            int eqnIndexForBlock = -1;

            foreach (var eq in this.SolnEquations)
            {
                eqnIndexForBlock++;
                foreach (int varIndex in eq.Incidence.Where(vIndx => AnalyzableUtilities.IsFree(this.AllVariablesStatus[vIndx])))
                {
                    rows.Add(eqnIndexForBlock + 1);
                    columns.Add(this.reverseFreeNonOrphanVariables.GetValueWithLogging(varIndex, "CalculateFreeVariableSparsityPattern") + 1);
                }
            }

            var pattern = new SparsityPattern(eqnCount, nonOrphanVarsCount, columns.Count, rows.ToArray(), columns.ToArray());
            return pattern;
        }

        /// <summary>
        /// Writes one line per equation listing its free variables by resolved name in sorted
        /// order, then sorts all lines, so the text does not depend on equation order or index
        /// numbering.
        /// </summary>
        public string SparsityPatternReport()
        {
            var result = this.FreeVariableIncidence();

            var allocation = PooledStringBuilder.GetInstance();
            var sb = allocation.Builder;

            sb.AppendLine("Sparsity Pattern Report");
            List<string> items = new List<string>();

            int numEq = GetEquationCount();

            for (int i = 0; i < numEq; i++)
            {
                var incidenceForEqn = result[i];
                var equation = GetEquationName(i);
                var freeVariables = incidenceForEqn.Select(GetResolvedVariableName).ToList();
                freeVariables.Sort();
                var joinedFreeVariableNames = string.Join(", ", freeVariables);
                items.Add(StringUtilities.FormatWith("      {0} has {1} free vars {2}", equation, incidenceForEqn.Length, joinedFreeVariableNames));
            }

            items.Sort();
            foreach (var item in items)
            {
                sb.AppendLine(item);
            }

            return allocation.ToStringAndFree();
        }

        /// <summary>
        /// One array of free incidence per equation position, built with FreeVariablesInEquation.
        /// </summary>
        private List<int[]> FreeVariableIncidence()
        {
            List<int[]> results = new List<int[]>();
            int numEq = this.GetEquationCount();

            for (int i = 0; i < numEq; i++)
            {
                results.Add(this.FreeVariablesInEquation(i));
            }
            return results;
        }

        /// <summary>
        /// Filters the equation's raw incidence to indexes whose status counts as free; the order
        /// follows the incidence array.
        /// </summary>
        public int[] FreeVariablesInEquation(int equationIndex)
        {
            return this.SolnEquations[equationIndex].Incidence.Where(vIndx => AnalyzableUtilities.IsFree(this.AllVariablesStatus[vIndx])).ToArray();
        }

        public IReadOnlyList<int[]> TearIncidence
        {
            get { return this.tearIncidence; }
        }

        public IReadOnlyList<int[]> DerIncidence
        {
            get { return this.derIncidence; }
        }

        public IReadOnlyList<int[]> IncidenceOfVariablesInTearAndNonTear
        {
            get { return this.incidenceOfVariablesInTearAndNonTear; }
        }

        public double[] VariableValue
        {
            get { return this.variableValues; }
        }

        public List<double> VariableValueBuilder
        {
            // Exposes the live builder list; changes after FinishCreating do not reach
            // VariableValue, which is a separate array made by ToArray.
            get { return this.variableValueBuilder; }
        }

        public List<double> VariableMax
        {
            get { return this.variableMax; }
        }

        public List<double> VariableMin
        {
            get { return this.variableMin; }
        }

        public List<SolvedStatusReason> VariablesSolvedStatus
        {
            get { return this.variablesSolvedStatus; }
        }

        public Dictionary<int, int> StateVariablePairs
        {
            get { return this.stateVariablePairs; }
        }

        /// <summary>
        /// Registers a parameter under its original name once; a repeat call with the same name,
        /// compared without case, adds nothing and only reuses the existing index for the alias.
        /// The new index is taken from SolnVariables.Count. A specificFlattenName different from
        /// the original name becomes an extra key through TryAdd, so when several parameters share
        /// that alias the first one keeps it.
        /// </summary>
        [Obsolete("Should not be used anymore in performance code")]
        public void AddParameter(ISolnVariable parameter, string specificFlattenName = "")
        {
            // This should be called during the setup of the number of variable data structures,
            // but it should not be called after setup.

            string originalName = parameter.OriginalName;
            int result;
            if (!this.variableNameToIndex.TryGetValue(originalName, out result))
            {
                result = this.SolnVariables.Count;

                // All Variables to be flattened have the unique original name
                this.variableNameToIndex.Add(parameter.OriginalName, result);
                this.SolnVariables.Add(parameter);

                this.VariableMin.Add(Rmiss);
                this.VariableMax.Add(Rmiss);
                this.variableValueBuilder.Add(parameter.Value);
                this.allVariablesStatus.Add(VariableStatus.Parameter);
                this.variablesSolvedStatus.Add(SolvedStatusReason.None);
                this.variableErrorMessages.Add(parameter.ErrorMessage);
                this.variableNotifyStatus.Add(parameter.NotifyStatus);
            }

            if (!string.IsNullOrEmpty(specificFlattenName) && originalName != specificFlattenName)
            {
                // SpecificName may alias multiple Variables, use first one
                this.variableNameToIndex.TryAdd(specificFlattenName, result);
            }
        }

        /// <summary>
        /// Only the fixed/free status changes; solved status, messages and the free-variable
        /// numbering stay until the next CalculateOrphans.
        /// </summary>
        public void SetVariableSpecStatus(int flattenIndex, bool isFixed)
        {
            VariableStatus status = isFixed ? VariableStatus.Fixed : VariableStatus.Free;
            this.allVariablesStatus[flattenIndex] = status;
        }

        public IReadOnlyDictionary<long, int> VariableIdIndexMap
        {
            get { return this.variableIdToIndexMap; }
        }

        public IReadOnlyDictionary<int, ValueTuple<long, int>> VariableIndexIdMap
        {
            get { return this.variableIndexIdMap; }
        }

        /// <summary>
        /// Returns the named solver parameter as a boxed double only when a diagnostic option is
        /// set and the parameter is found there, otherwise null. The typed wrappers below turn null
        /// into their own not-set values.
        /// </summary>
        public object GetSolverDiagnosticAttribute(string attribute)
        {
            if (((ISimulationInternal)this.simulation).SolverSettings.IsDiagnosticOptionAdded)
            {
                double value;
                if (((ISimulationInternal)this.simulation).SolverSettings.GetSolverParameters(false, false).TryGetSolverParameterValue(attribute, out value))
                {
                    return value;
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup against the optimization parameter set (first GetSolverParameters argument
        /// true), gated on an optimization option having been added.
        /// </summary>
        public object GetOptimizationSettingAttribute(string attribute)
        {
            if (((ISimulationInternal)this.simulation).SolverSettings.IsOptimizationOptionAdded)
            {
                double value;
                if (((ISimulationInternal)this.simulation).SolverSettings.GetSolverParameters(true, false).TryGetSolverParameterValue(attribute, out value))
                {
                    return value;
                }
            }

            return null;
        }

        /// <summary>
        /// Clears the object-id maps, the connected-variable map and the variable count, but not
        /// the per-index lists; new indexes then restart at 0 while those lists keep any old
        /// entries unless they were cleared first, as Clean does.
        /// </summary>
        public void ResetVariables()
        {
            this.variableIdToIndexMap.Clear();
            this.variableIndexIdMap.Clear();
            this.solnVariablesCount = 0;
            this.ResetConnectedVariableToIndexMap();
        }

        public void ResetConnectedVariableToIndexMap()
        {
            this.connectedVariableToIndexMap.Clear();
        }

        /// <summary>
        /// Allocates one flatten index, the current VariableCount, for a previous-state variable
        /// with value 0.0, status Fixed, solved status Stale and Rmiss limits. A negative objId
        /// draws a fresh object id from the simulation and registers it in the id-to-index map; a
        /// caller-supplied id is only recorded in the index-to-id map, so this call does not make
        /// VariableIdIndexMap resolve it. Returns the new index.
        /// </summary>
        public int AddStateVariablePrevious(long objId = -1, int arrayIndex = 0)
        {
            // Important note: for a state variable there is no NewCode.Variable object created. Just like the deltaT 
            // and time variables we have a long ObjectId.
            int varIndex = this.VariableCount;

            // first we update the variable object id and var index map
            if (objId < 0)
            {
                objId = this.simulation.GetNextObjectCount();
                variableIdToIndexMap.Add(objId, varIndex);
            }

            // we update the variable index and var object id map
            variableIndexIdMap.Add(varIndex, new ValueTuple<long, int>(objId, arrayIndex));
            this.VariableMin.Add(Rmiss);
            this.VariableMax.Add(Rmiss);
            this.variableValueBuilder.Add(0.0);
            this.variableErrorMessages.Add(String.Empty);
            this.variablesSolvedStatus.Add(SolvedStatusReason.Stale);
            this.variableNotifyStatus.Add(null);
            this.allVariablesStatus.Add(VariableStatus.Fixed);
            solnVariablesCount++;

            return varIndex;
        }
        /// <summary>
        /// Adds one flatten index per element starting at the current count; an array of size 3 at
        /// count 10 takes 10, 11 and 12, maps objectId to 10, maps 10, 11 and 12 to (objectId, 0),
        /// (objectId, 1) and (objectId, 2), and leaves the count at 13. Connected variables share a
        /// VariableState: the first one seen allocates the indexes and records the state, and each
        /// later one only maps its own ObjectId to that first index and adds nothing else.
        /// </summary>
        public void AddVariable_NewCode(long objectId, ref ModelVariable variable, SimulationMode simulationMode, NewCode.Simulation simulation, ModelKernel parentKernel)
        {
            var isVariableConnected = false;

            // Variable not added in FlattenedModel if already added due to variable connection.
            // We update only the varOID MAP
            if (variable.HasConnectedVariables)
            {
                if(this.connectedVariableToIndexMap.TryGetValue(variable.State, out int variableIndex))
                {
                    this.variableIdToIndexMap.Add(variable.ObjectId, variableIndex);
                    return;
                }

                isVariableConnected = true;
            }

            // If it is not already added, we add the variable to the connected variable index map.
            if(isVariableConnected)
            {
                this.connectedVariableToIndexMap.Add(variable.State, this.solnVariablesCount);
            }

            variableIdToIndexMap.Add(objectId, solnVariablesCount);

            // Array elements are laid out consecutively, so an element's flatten index is the
            // variable's first index plus its element position; every incidence method relies on
            // that layout.
            int dimension = variable.IsScalar ? 1 : variable.ArraySize;
            // In Dynamics mode the solved status on the variable is left alone, and every
            // element is recorded as None.
            var setSolveStatus = simulation.CurrentSimulationMode != SimulationMode.Dynamics;
            for (int j = 0; j < dimension; j++)
            {
                variableIndexIdMap.Add(solnVariablesCount + j, new ValueTuple<long, int>(objectId, j));
                this.VariableMin.Add(variable.MinValue);
                this.VariableMax.Add(variable.MaxValue);
                this.variableValueBuilder.Add(variable.GetValue(j));
                this.variableErrorMessages.Add(String.Empty);

                // An element specified in the current mode becomes Fixed, otherwise Free. Outside
                // Dynamics its solved status is None when specified and Stale when not, and that
                // status is also written back onto the variable element.
                var isSpecifiedInMode = variable.IsSpecifiedInMode(simulationMode, j);
                var status = (isSpecifiedInMode || !setSolveStatus) ? SolvedStatusReason.None : SolvedStatusReason.Stale;
                if (setSolveStatus)
                {
                    variable.SetSolvedStatus(status, string.Empty, simulation, j);
                }

                this.variablesSolvedStatus.Add(status);
                this.variableNotifyStatus.Add(null);
                this.allVariablesStatus.Add(isSpecifiedInMode ? VariableStatus.Fixed : VariableStatus.Free);
            }

            solnVariablesCount += dimension;
        }

        /// <summary>
        /// Adds a parameter only the first time its objectId is seen through TryAdd; a repeat call
        /// changes nothing. Min, max and value are converted to double with the invariant culture,
        /// so a value Convert cannot turn into a double throws here.
        /// </summary>
        public void AddParameter_NewCode(NewCode.Simulation simulation, long objectId, IParameterInstance parameter)
        {
            var added = this.variableIdToIndexMap.TryAdd(objectId, this.solnVariablesCount);
            if (added)
            {
                variableIndexIdMap.Add(solnVariablesCount, new ValueTuple<long, int>(objectId, 0));

                this.VariableMin.Add(Convert.ToDouble(parameter.MinValue, CultureInfo.InvariantCulture));
                this.VariableMax.Add(Convert.ToDouble(parameter.MaxValue, CultureInfo.InvariantCulture));
                this.variableValueBuilder.Add(Convert.ToDouble(parameter.InstanceValue, CultureInfo.InvariantCulture));
                this.variablesSolvedStatus.Add(SolvedStatusReason.None);
                this.allVariablesStatus.Add(VariableStatus.Parameter);
                this.variableErrorMessages.Add(string.Empty);
                this.variableNotifyStatus.Add(null);

                solnVariablesCount++;
            }
        }

        /// <summary>
        /// Returns Int32.MaxValue when diagnostics are off or the attribute is not set;
        /// NonSmoothEquationsReport and GetIncrementalSolveOption treat that value as not set. A
        /// set value goes through Convert.ToInt32, which rounds a fractional double to the nearest
        /// integer, ties to even.
        /// </summary>
        public int GetSolverDiagnosticAttributeInt(string attribute)
        {
            if (this.IsDiagnosticOptionAdded)
            {
                object value = this.GetSolverDiagnosticAttribute(attribute);
                if (value != null)
                {
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
            }

            return Int32.MaxValue;
        }

        /// <summary>
        /// Same lookup as GetSolverDiagnosticAttributeInt but reports whether the attribute was
        /// found; on failure value is Int32.MaxValue.
        /// </summary>
        public bool TryGetSolverDiagnosticAttributeInt(string attribute, out int value)
        {
            if (IsDiagnosticOptionAdded)
            {
                object objValue = this.GetSolverDiagnosticAttribute(attribute);
                if (objValue != null)
                {
                    value = Convert.ToInt32(objValue, CultureInfo.InvariantCulture);
                    return true;
                }
            }

            value = Int32.MaxValue;
            return false;
        }

        /// <summary>
        /// GetSolverDiagnosticAttributeDouble answers PositiveInfinity when unset, which the
        /// IsInfinityOrNan test turns into false; a stored value that is itself infinite or NaN is
        /// reported as not found as well. On failure value is Int32.MaxValue converted to double.
        /// </summary>
        public bool TryGetSolverDiagnosticAttributeDouble(string attribute, out double value)
        {
            if (IsDiagnosticOptionAdded)
            {
                double objValue = this.GetSolverDiagnosticAttributeDouble(attribute);
                if (!objValue.IsInfinityOrNan())
                {
                    value = objValue;
                    return true;
                }
            }

            value = Int32.MaxValue;
            return false;
        }

        /// <summary>
        /// Returns PositiveInfinity when diagnostics are off or the attribute is not set.
        /// </summary>
        public double GetSolverDiagnosticAttributeDouble(string attribute)
        {
            if (this.IsDiagnosticOptionAdded)
            {
                object value = this.GetSolverDiagnosticAttribute(attribute);
                if (value != null)
                {
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
            }

            return Double.PositiveInfinity;
        }

        /// <summary>
        /// On failure value is NaN, unlike the diagnostic Try methods, which use Int32.MaxValue.
        /// </summary>
        public bool TryGetOptimizationSettingAttributeDouble(string attribute, out double value)
        {
            if (((ISimulationInternal)this.simulation).SolverSettings.IsOptimizationOptionAdded)
            {
                object objValue = this.GetOptimizationSettingAttribute(attribute);
                if (objValue != null)
                {
                    value = Convert.ToDouble(objValue, CultureInfo.InvariantCulture);
                    return true;
                }
            }

            value = double.NaN;
            return false;
        }

        /// <summary>
        /// Registers a variable under its original name and returns its flatten index; a name
        /// already present, compared without case, returns the existing index without adding
        /// anything. A different specificFlattenName becomes an alias through TryAdd, so the first
        /// variable to claim an alias keeps it.
        /// </summary>
        [Obsolete("Should not be used anymore in performance code")]
        public int AddVariable(ISolnVariable variable, string specificFlattenName = "")
        {
            // This should be called during the setup of the number of variable data structures,
            // but it should not be called after setup.
            string originalName = variable.OriginalName;
            int originalNameIndex;

            if (!this.VariableNameToIndex.TryGetValue(originalName, out originalNameIndex))
            {
                originalNameIndex = this.VariableCount;
                this.InternalAddVariable(variable, originalNameIndex, originalName);
            }

            if (!string.IsNullOrEmpty(specificFlattenName) && originalName != specificFlattenName)
            {
                // SpecificName may alias multiple Variables, use first one
                // Helpful for debugging
                this.variableNameToIndex.TryAdd(specificFlattenName, originalNameIndex);
            }

            return originalNameIndex;
        }

        public bool IsIncremental { get; set; }
        public bool IsOptimizationRun { get; set; }

        /// <summary>
        /// Gets or sets the IncrementalFlattenedModel that correspond to a main Flattened model.
        /// When the main flatten model is incrementall "extended" an IncrementalFlattenedModel will have been created
        /// that represents the extension.  This can be used for updat ing the main model.
        /// </summary>
        public IAnalyzable IncrementalFlattenedModel { get; set; }

        /// <summary>
        /// Appends one item to each per-index list, to SolnVariables and to the name map, taking
        /// limits, value, message, solved status and notify status from the variable. The
        /// variable's own Index is set only in a non-incremental model. The name must be new, since
        /// Dictionary.Add throws on a duplicate; AddVariable's lookup ensures that.
        /// </summary>
        private void InternalAddVariable(ISolnVariable variable, int varIndex, string varName)
        {
            if (!this.IsIncremental)
            {
                variable.Index = varIndex;
            }

            this.SolnVariables.Add(variable);

            this.variableNameToIndex.Add(varName, varIndex);
            this.VariableMin.Add(variable.MinValue);
            this.VariableMax.Add(variable.MaxValue);
            this.variableValueBuilder.Add(variable.Value);
            this.variableErrorMessages.Add(variable.ErrorMessage);
            this.variablesSolvedStatus.Add(variable.SolvedStatus);
            this.variableNotifyStatus.Add(variable.NotifyStatus);

            this.allVariablesStatus.Add(variable.Fixed ? VariableStatus.Fixed : VariableStatus.Free);
            this.solnVariablesCount++;
        }

        /// <summary>
        /// Overwrites any earlier partner recorded for the same state index.
        /// </summary>
        public void AddStateVariablePairs(int stateVariableIndex, int prevStateVariableIndex)
        {
            this.stateVariablePairs[stateVariableIndex] = prevStateVariableIndex;
        }

        /// <summary>
        /// Resolves the equation's variable names to flatten indexes and appends its tear,
        /// derivative and tear-and-non-tear incidence to the per-equation lists. A pruned equation,
        /// or one naming an unknown variable as flagged by GetVariableIndices, adds nothing. Only
        /// an incremental model appends the equation itself to SolnEquations here.
        /// </summary>
        public void AddEquation(ISolnEquation equation)
        {
            if (equation.IsPruned)
            {
                Logging.LogUtilities.WriteLine(
                   "Warning: FlattenedModel.AddEquation(" + equation.Name + ") called with equation.IsPruned = true.");
                return;
            }

            HashSet<int> variablesInEquation = this.GetVariableIndices(equation);
            if (variablesInEquation == null)
            {
                return;
            }

            this.tearIncidence.Add(this.GetVariableIncidence(equation.TearNamesInEquation));
            this.derIncidence.Add(this.GetVariableIncidence(equation.DerNamesInEquation));
            this.incidenceOfVariablesInTearAndNonTear.Add(this.GetVariableIncidence(equation.VariblesBothTearAndNonTear));

            if (this.IsIncremental)
            {
                this.SolnEquations.Add(equation);
            }

            // The incidence comes from a HashSet, so a variable named twice appears once.
            equation.Incidence = variablesInEquation.ToArray();
        }

        /// <summary>
        /// Appends the main model's equations from startingIndex to its end, together with their
        /// three incidence entries, keeping all four lists aligned by position. The same equation
        /// objects and arrays are shared, so each equation's Index still holds its position in the
        /// main model, which GetGlobalEqnIndexFromIncremental reads.
        /// </summary>
        public void CopyEquationInfo(FlattenedModel mainFlattenedModel, int startingIndex)
        {
            for (int i = startingIndex; i < mainFlattenedModel.GetEquationCount(); i++)
            {
                this.SolnEquations.Add(mainFlattenedModel.SolnEquations[i]);
                this.tearIncidence.Add(mainFlattenedModel.tearIncidence[i]);
                this.derIncidence.Add(mainFlattenedModel.derIncidence[i]);
                this.incidenceOfVariablesInTearAndNonTear.Add(mainFlattenedModel.incidenceOfVariablesInTearAndNonTear[i]);
            }
        }

        /// <summary>
        /// Create a new instance of SolnEquations is one does not already exist; otherwise, reset that instance to the empty state.
        /// </summary>
        public void ResetSolnEquations()
        {
            if (this.SolnEquations == null)
            {
                this.SolnEquations = new SolutionEngine.SolutionEngine.SolnEquations();
            }
            else
            {
                this.SolnEquations.Clear();
            }
        }

        /// <summary>
        /// It adds equations from any External entity like External instance model or a complementarity constraint.
        /// This method is only used by API tests. But not by the simulation GUI.
        /// </summary>
        /// <param name="external">An unconnected Extern instance, or connected ExternalInstance or a Constraint Submodel instance.</param>
        /// <param name="simulation">Simulation instance.</param>
        /// <returns>True if external equations are added successfully, false otherwise.</returns>
        public bool AddExternalEquations_NewCode(IExternal external, ISimulation simulation)
        {
            // Each unpruned external equation gets Index equal to its future position and an
            // incidence from its references; one whose incidence cannot be resolved gets Index
            // NotInModel and is skipped. The tear, derivative and tear-and-non-tear entries are
            // null and are appended only together with the equation, which keeps the lists
            // aligned.
            var externalEquations = external.ExternalEquations;
            if (externalEquations == null)
            {
                return false;
            }

            ((ExternalInstance)external).ValidateMapVariables();

            foreach (ISolnEquation externalEquation in externalEquations)
            {
                if (!externalEquation.IsPruned)
                {
                    externalEquation.Index = this.SolnEquations.Count;

                    externalEquation.Incidence = this.GetVariableIncidence_NewCode((ISolnEquationElement)externalEquation);

                    if (externalEquation.Index >= 0)
                    {
                        this.tearIncidence.Add(null);
                        this.derIncidence.Add(null);
                        this.incidenceOfVariablesInTearAndNonTear.Add(null);

                        this.SolnEquations.Add(externalEquation);
                    }
                }
            }

            ((IClosedFormSolvableEquationSet)external.ExternalEquationSetContainer)?.ResetKnownAndFixedVarIndexes();

            return true;
        }

        /// <summary>
        /// True when the template's error type is neither TemplateError nor MissingVariable, or
        /// when the equation itself has no error flag and its own error type is None. For example a
        /// template marked MissingVariable still passes if this equation instance is error-free.
        /// </summary>
        private static bool HasTemplateErrorDueToMissingSubmodelVariablesOrNoError(Equation equation)
        {
            bool isTemplateError(ErrorType type)
            {
                return type == ErrorType.TemplateError || type == ErrorType.MissingVariable;
            }

            var errorType = ((ILmEquation)equation.GetTemplate()).EquationErrorType;
            var equationHasNoTemplateErrorOrTemplateErrorDueToMissingSubmodelVariable =
                !isTemplateError(errorType) ||
                !equation.EquationError && equation.EquationErrorType == ErrorType.None;

            return equationHasNoTemplateErrorOrTemplateErrorDueToMissingSubmodelVariable;
        }

        /// <summary>
        /// Entry point for adding a model equation. It is skipped when the template check fails, or
        /// when it has a structural error and no pseudo parameter info, since &amp;&amp; binds
        /// before ||. Scalar equations take the scalar or pseudo-parameter path; array equations
        /// are expanded element by element, with their dimension recomputed first when
        /// HasPseudoParameterAsMissingVariable is set.
        /// </summary>
        public void AddEquation_NewCode(IEquation eqn, ISimulation simulation, int integrationMethod)
        {
            var equation = (Equation)eqn;
            if (!HasTemplateErrorDueToMissingSubmodelVariablesOrNoError(equation) || equation.HasStructuralError && equation.PseudoParameterInfo == null)
            {
                Logging.LogUtilities.LogDebug($"Equation {equation.Owner.Name}.{equation.Name} {equation.Formula} is not added to flattened model. HasTemplateError {eqn.GetTemplate().HasTemplateError} HasStructuralError {equation.HasStructuralError} ");
                return;
            }

            // Passed down to derivative-equation generation; true only in dynamics mode when not
            // solving to steady state.
            var isDynamicMode = simulation.IsDynamicsAndNotSolveToSteadyState;
            var solnEquation = equation.GetBaseSolnEquation();

            if (equation.IsScalar)
            {
                if (solnEquation.IsPruned)
                {
                    return;
                }

                if (equation.PseudoParameterInfo != null)
                {
                    AddEquation_NewCodeForScalarEquationWithPseudoParameter(simulation, integrationMethod, equation, isDynamicMode, solnEquation);
                }
                else
                {
                    AddEquation_NewCodeForScalar(simulation, integrationMethod, equation, isDynamicMode, solnEquation);
                }
            }
            else
            {
                // All equation elements are added.
                if (equation.HasPseudoParameterAsMissingVariable)
                {
                    equation.UpdateDimension(equation.Owner as ModelKernel);
                }

                AddEquation_NewCodeForArrayExpansion(simulation, integrationMethod, equation, isDynamicMode, solnEquation);
            }
        }

        /// <remarks>
        /// Added for pseudo scalar equation without pseudo variable.
        /// This allows us to ensure the overspecifications and underspecifications are commensurate with the number of new scalar equations added.
        /// </remarks>
        private void AddEquation_NewCodeForScalarEquationWithPseudoParameter(ISimulation simulation, int integrationMethod, NewCode.Equation equation, bool isDynamicMode, ISolnEquation solnEquation)
        {
            // Expansion may produce equation elements; if it does, the equation is added like an
            // array equation, otherwise as a plain scalar.
            bool hasTemplateError = false;
            equation.ExpandPseudoParameterForScalarEquation(simulation, ref hasTemplateError);
            // Report missing variables when parameter expansion was undefined
            if (hasTemplateError)
            {
                equation.PropagateMissingVariablesError();
            }

            if (equation.SolutionEquationElements != null)
            {
                AddEquation_NewCodeForArrayExpansion(simulation, integrationMethod, equation, isDynamicMode, solnEquation);
            }
            else
            {
                AddEquation_NewCodeForScalar(simulation, integrationMethod, equation, isDynamicMode, solnEquation);
            }
        }

        /// <summary>
        /// Sets Index to the next position, resolves the incidence and returns without adding
        /// anything when that fails. It then appends the tear, derivative and tear-and-non-tear
        /// incidence and, while Index is still non-negative, the equation itself; derivative
        /// variables, when present, also generate extra derivative equations appended right after
        /// it.
        /// </summary>
        private void AddEquation_NewCodeForScalar(ISimulation simulation, int integrationMethod, NewCode.Equation equation, bool isDynamicMode, ISolnEquation solnEquation)
        {
            solnEquation.Index = this.SolnEquations.Count;
            solnEquation.Incidence = GetVariableIncidence_NewCode(solnEquation);

            if (solnEquation.Incidence == null)
            {
                return;
            }

            this.tearIncidence.Add(GetTearVariableIncidence_NewCode(solnEquation));
            var derVariables = GetDerVariableIncidence_NewCode(solnEquation);
            this.derIncidence.Add(derVariables);

            this.incidenceOfVariablesInTearAndNonTear.Add(GetTearAndNonTearVariableIncidence_NewCode(solnEquation));

            if (solnEquation.Index >= 0)
            {
                this.SolnEquations.Add(solnEquation);

                if (derVariables != null)
                {
                    // Update the incidence based on the new derivative equations that are created.
                    var modelKernel = ((NewCode.Equation)solnEquation).Owner as NewCode.ModelKernel;
                    this.UpdateIncidenceForDerEquation(simulation, integrationMethod, isDynamicMode, solnEquation, equation.GetTemplate().SolnEquation.DerNamesInEquation, modelKernel);
                }
            }
        }

        /// <summary>
        /// Adds each unpruned element as its own equation at consecutive positions.
        /// equationElementIndex counts only elements actually added and picks the matching element
        /// of each array variable. The first element whose incidence cannot be resolved ends the
        /// whole method, so the elements after it are not added.
        /// </summary>
        private void AddEquation_NewCodeForArrayExpansion(ISimulation simulation, int integrationMethod, NewCode.Equation equation, bool isDynamicMode, ISolnEquation solnEquation)
        {
            var equationElementIndex = 0; // index of equation element in the array equation.
            var derVarNamesInEquation = equation.GetTemplate().SolnEquation.DerNamesInEquation;
            var varNamesInEquation = equation.GetTemplate().SolnEquation.VarNamesInEquation;
            var equationElements = equation.GetSolnEquationElements(simulation);
            foreach (var eqnElement in equationElements)
            {
                if (!eqnElement.IsPruned)
                {
                    // Index is set before the incidence is resolved because resolution may
                    // overwrite it with NotInModel, and the element is appended only if it stays
                    // non-negative.
                    eqnElement.Index = this.SolnEquations.Count;
                    eqnElement.Incidence = GetVariableIncidence_NewCode(eqnElement, varNamesInEquation, derVarNamesInEquation, equationElementIndex, simulation);
                    if (eqnElement.Incidence == null)
                    {
                        return;
                    }

                    this.tearIncidence.Add(GetTearVariableIncidence_NewCode(solnEquation, eqnElement));
                    this.derIncidence.Add(GetVariableIncidence_NewCode(eqnElement, derVarNamesInEquation, derVarNamesInEquation, equationElementIndex, simulation));
                    this.incidenceOfVariablesInTearAndNonTear.Add(null);  // We don't expect to support tearing for array or equations

                    if (eqnElement.Index >= 0)
                    {
                        this.SolnEquations.Add(eqnElement);

                        // For equations with derivatives, collects the names of this element's
                        // variables that are listed as derivative names, using 'x[e]' for array
                        // variables where e is the element name at equationElementIndex, and
                        // generates derivative equations for just those.
                        if (derVarNamesInEquation != null)
                        {
                            // prune the old derivative variable and find the full name of variables that are current variable instances  
                            // in this equation element
                            var currentVarInstances = new HashSet<string>();
                            foreach (var varIdAndIndex in eqnElement.VarIdsAndIndexes)
                            {
                                if (simulation.PrimaryKeyVariableDictionary.TryGetValue(varIdAndIndex.Item1, out ValueTuple<ISimObject, int> objIndexPair))
                                {
                                    ref var var = ref ((ModelKernel)objIndexPair.Item1).Variables.A[objIndexPair.Item2];
                                    if (derVarNamesInEquation.Contains(var.Name))
                                    {
                                        // Every element will have prefix of Scalar variable (form template) applied for all the elements.
                                        string currVarRawName = var.IsScalar ? var.Name : var.Name + "[" + var.GetElementComponentName(equationElementIndex, false) + "]";
                                        currentVarInstances.Add(currVarRawName);
                                    }
                                }
                            }

                            // Update the incidence based on the new derivative equations that are created.
                            var modelKernel = ((NewCode.Equation)solnEquation).Owner as NewCode.ModelKernel;
                            this.UpdateIncidenceForDerEquation(simulation, integrationMethod, isDynamicMode, solnEquation, currentVarInstances, modelKernel);
                        }

                        equationElementIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Asks the solution simulation to create the derivative equations for the given variable
        /// names into a fresh collection, records the new state/previous-state pairs, then appends
        /// each generated equation with incidence resolved by name. A generated equation whose
        /// incidence cannot be resolved ends the loop, so the generated equations after it are not
        /// added.
        /// </summary>
        private void UpdateIncidenceForDerEquation(ISimulation simulation, int integrationMethod, bool isDynamicMode, ISolnEquation solnEquation, HashSet<string> fullDerVars, ModelKernel modelKernel)
        {
            // Create copies of the newly added Derivative equations, re-set the Lhs and Rhs in the equation.Then find the variable and it's indexes 'in the new equations' created.
            var derivativeEquations = new SolutionEngine.SolutionEngine.SolnEquations();
            var fullSubmodelName = modelKernel.GetSubmodelFullName();
            simulation.SolnSimulation.AddDerivativeEquation(isDynamicMode, integrationMethod, solnEquation, fullDerVars, derivativeEquations, fullSubmodelName);

            // Now add the new state and previous state varible pair for the multiple derivative equations
            FlattenStep.AddStateVariablePairs_NewCode(this, simulation, modelKernel, fullSubmodelName);

            // Add the equations
            foreach (var equation in derivativeEquations)
            {
                // Generated equations take consecutive positions right after the equation they
                // came from.
                equation.Index = this.SolnEquations.Count;
                equation.Incidence = GetVariableIncidenceForDerivativeEquation(equation.VarNamesInEquation, (NewCode.Equation)solnEquation);
                if (equation.Incidence == null)
                {
                    return;
                }

                this.tearIncidence.Add(GetVariableIncidenceForDerivativeEquation(equation.TearNamesInEquation, (NewCode.Equation)solnEquation));
                this.derIncidence.Add(GetVariableIncidenceForDerivativeEquation(equation.DerNamesInEquation, (NewCode.Equation)solnEquation));
                this.incidenceOfVariablesInTearAndNonTear.Add(GetVariableIncidenceForDerivativeEquation(equation.VariblesBothTearAndNonTear, (NewCode.Equation)solnEquation));
               
                this.SolnEquations.Add(equation);
            }
        }

        /// <summary>
        /// Get the tear variable incidence for external equation elements.
        /// </summary>
        /// <param name="equation">External equations that is being added.</param>
        /// <returns>Array of integers containing the tear incidences</returns>
        private int[] GetTearVariableIncidence_NewCode(ISolnEquation equation)
        {
            // Tear references are stored in VariableObjectIdMap as negated object ids, so a
            // negative value is negated to find the flatten index, then shifted by the matching
            // FixVariableIndex offset when the equation has one. The result has one slot per
            // template tear name and the scan stops once that many tear references were seen; a
            // reference whose id has no flatten index leaves its slot at 0.
            var tearVariablesInEquation = ((Equation)equation).GetTemplate().SolnEquation.TearNamesInEquation;
            if (tearVariablesInEquation == null)
            {
                return null;
            }

            var results = new int[tearVariablesInEquation.Count];
            var indx = 0;
            int total = tearVariablesInEquation.Count;

            try
            {
                foreach (var kvp in equation.VariableObjectIdMap)
                {
                    if (kvp.Value < 0)
                    {
                        if (this.VariableIdIndexMap.TryGetValue(-kvp.Value, out var varIndex))
                        {
                            var fixedIndexes = ((NewCode.Equation)equation).FixVariableIndex;
                            if (fixedIndexes != null)
                            {
                                var fixedIndex = fixedIndexes.Find(e => e.Item1 == kvp.Key);
                                results[indx] = varIndex + fixedIndex.Item2;
                            }
                            else
                            {
                                results[indx] = varIndex;
                            }
                        }

                        indx++;
                        if (total == indx)
                        {
                            break;
                        }
                    }
                }
            }
            catch (KeyNotFoundException)
            {
                equation.Index = NotInModel; // so it will not be added to flattened model
                return null;
            }

            return results;
        }

        /// <summary>
        /// Null when the template lists no derivative names; otherwise the names are resolved as
        /// for derivative equations.
        /// </summary>
        private int[] GetDerVariableIncidence_NewCode(ISolnEquation equation)
        {
            // Some equations do not have any Der variables
            var derVariablesInEquation = ((Equation)equation).GetTemplate().SolnEquation.DerNamesInEquation;
            if (derVariablesInEquation == null)
            {
                return null;
            }

            return GetVariableIncidenceForDerivativeEquation(derVariablesInEquation, (Equation)equation);
        }

        /// <summary>
        /// Finds variables referenced both as a tear (negative id) and as a normal variable (the
        /// positive id among the map's values); entries {0: 42, 1: -42} give the flatten index of
        /// id 42. The result length is the number of such names in the template and the scan stops
        /// once it is full.
        /// </summary>
        private int[] GetTearAndNonTearVariableIncidence_NewCode(ISolnEquation equation)
        {
            var varInEquationWithTearAndNonTear = ((Equation)equation).GetTemplate().SolnEquation.VariblesBothTearAndNonTear;
            if (varInEquationWithTearAndNonTear == null)
            {
                return null;
            }

            var results = new int[varInEquationWithTearAndNonTear.Count];
            var indx = 0;
            int total = varInEquationWithTearAndNonTear.Count;

            try
            {
                var positiveValues = equation.VariableObjectIdMap.Values;
                foreach (var kvp in equation.VariableObjectIdMap)
                {
                    if (kvp.Value < 0 && kvp.Value != long.MaxValue && positiveValues.Contains(-kvp.Value))
                    {
                        if (this.VariableIdIndexMap.TryGetValue(-kvp.Value, out var varIndex))
                        {
                            results[indx] = varIndex;
                        }

                        indx++;
                        if (total == indx)
                        {
                            break;
                        }
                    }
                }
            }
            catch (KeyNotFoundException)
            {
                equation.Index = NotInModel; // so it will not be added to flattened model
                return null;
            }

            return results;
        }

        /// <summary>
        /// Incidence of a scalar equation from its VariableObjectIdMap. Negative ids and
        /// long.MaxValue are skipped; every other id must have a flatten index, else
        /// UpdateMissingVariable is called with the number of ids already resolved and null is
        /// returned. Equations with derivative names are resolved by name instead, and duplicate
        /// references collapse in the HashSet.
        /// </summary>
        private int[] GetVariableIncidence_NewCode(ISolnEquation solnEquation)
        {
            var eqn = (Equation)solnEquation;
            var derVarNamesInEquation = eqn.GetTemplate().SolnEquation.DerNamesInEquation;
            var variableIndexesInEquation = new HashSet<int>();

            int indx = 0;

            try
            {
                // If it is not a derivative equation
                if (derVarNamesInEquation == null)
                {
                    foreach (var kvp in solnEquation.VariableObjectIdMap)
                    {
                        var varId = kvp.Value;
                        var isState = varId < 0 || varId == long.MaxValue; // this is a state var or time variable, they are handled elsewhere
                        if (!isState)
                        {
                            // If it is a normal variable or parameter
                            if (this.VariableIdIndexMap.TryGetValue(kvp.Value, out int index))
                            {
                                // FixVariableIndex, when present, adds an element offset chosen by
                                // this reference's map key.
                                var fixedIndexes = eqn.FixVariableIndex;
                                if (fixedIndexes != null)
                                {
                                    var fixedIndex = fixedIndexes.Find(e => e.Item1 == kvp.Key);
                                    variableIndexesInEquation.Add(index + fixedIndex.Item2);
                                }
                                else
                                {
                                    variableIndexesInEquation.Add(index);
                                }
                            }
                            // The var ids in the incidence may not match if the Variables were missing. In such cases, we need to update the missing variable names that we use for reporting template errors.
                            else
                            {
                                eqn.UpdateMissingVariable(indx, null);
                                return null;
                            }

                            indx++;
                        }
                    }
                }
                else  // derivative equation.
                {
                    var varsInEquations = eqn.GetTemplate().SolnEquation.VarNamesInEquation;
                    return GetVariableIncidenceForDerivativeEquation(varsInEquations, eqn);
                }
            }
            catch (Exception e)
            {
                // Any exception here, including from the derivative path, is logged and marks the
                // equation NotInModel.
                Logging.LogUtilities.LogError(e);
                solnEquation.Index = NotInModel; // so it will not be added to flattened model
                return null;
            }

            return variableIndexesInEquation.ToArray();
        }

        /// <summary>
        /// This method creates the incidence for the equation element. It also modifies the incidence structure of the element removing the old variables and adding in new variables created in flattened model.
        /// </summary>
        /// <param name="equationElement"> The element in the equation that is being added.</param>
        /// <param name="varNames">Variable names contained in the template for the given equation. Basically <c>(LibraryManagement.Interfaces.ILmEquation)((Equation)equationElement.GetTemplate()).SolnEquation.VarNamesInEquation</c> </param>
        /// <param name="derNames">Der variable names contained in the template for the given equation. Basically <c>(LibraryManagement.Interfaces.ILmEquation)((Equation)equationElement.GetTemplate()).SolnEquation.DerNamesInEquation</c> </param>
        /// <param name="elementIndex">Index of the element, in the array equation.</param>
        /// <param name="simulation">Simulation instance.</param>
        /// <returns>Incidence of the equation element.</returns>
        private int[] GetVariableIncidence_NewCode(ISolnEquationElement equationElement, HashSet<string> varNames = null, HashSet<string> derNames = null, int? elementIndex = null, ISimulation simulation = null)
        {
            // if *any* of the variables in the equationElement belong to missing submodels in parent equation, we need
            // to loop through all variables and prune each submodel variable belonging to missing submodels in parent equation.
            var incidenceOfEquationElement = new HashSet<int>();
            // Positions in VarIdsAndIndexes to rewrite as (id, elementIndex) after the loop; see
            // the update at the end of the method.
            var varToModifyInEquationData = new List<ValueTuple<int, long, int>>();
            // Index 0 is used when elementIndex is null - this code is used for scalar decimposed equation element, and also by equations with multiple derivative equations, taking the basic case of 1.
            int currentIndex = 0;
            // missingIndex counts non-state references seen, so in the catch it is the position
            // given to UpdateMissingVariable; currentIndex counts non-state references on the
            // derivative path and is the position later rewritten.
            int missingIndex = -1;
            foreach (var varIdAndIndex in equationElement.VarIdsAndIndexes)
            {
                try
                {
                    var currentVarId = varIdAndIndex.Item1;
                    var isState = currentVarId < 0 || currentVarId == Int64.MaxValue; // this is a state var or time variable, they are handled elsewhere
                    if (!isState)
                    {
                        missingIndex++;
                        // This applies only to derivative equations
                        if (derNames != null)
                        {
                            // On the derivative path a variable the template does not list among
                            // its variable names is left out of the incidence, and an array
                            // variable among the derivative names is queued for rewriting.
                            // Template names containing a dot are compared as 'model.variable',
                            // without case.
                            if (simulation.PrimaryKeyVariableDictionary.TryGetValue(varIdAndIndex.Item1, out ValueTuple<ISimObject, int> objectIndexPair))
                            {
                                var kernel = (NewCode.ModelKernel)objectIndexPair.Item1;
                                ref var var = ref kernel.Variables.A[objectIndexPair.Item2];
                                // for scalar variables we can do just a simple check, for array variables we need to find the specific element to take the elementIndex into account
                                var currentVarName = var.Name;
                                var modelName = kernel.container is Submodel ? SubmodelSvc.GetBaseName((Submodel)kernel.container) : PortSvc.GetBaseName((Port)kernel.container);
                                if (!varNames.Any(v => v.Equals(v.Contains('.') ? modelName + "." + currentVarName : currentVarName, StringComparison.OrdinalIgnoreCase)))
                                {
                                    if (derNames.Contains(currentVarName) && !var.IsScalar)
                                    {
                                        if (varToModifyInEquationData == null)
                                        {
                                            varToModifyInEquationData = new List<ValueTuple<int, long, int>>();
                                        }

                                        varToModifyInEquationData.Add(new ValueTuple<int, long, int>(currentIndex, varIdAndIndex.Item1, elementIndex.Value));
                                    }
                                    currentIndex++;
                                    continue;
                                }

                                // A listed variable whose name equals a derivative name or 'd' +
                                // name + 'dt' uses this element's position for array variables;
                                // any other uses the element stored in the reference. With
                                // derivative name 'h' and array 'h' at flatten index 30, element 2
                                // gives 32.
                                bool nonDerivative = false;
                                // Check if the name matches any of the derivative variables
                                foreach (var der in derNames)
                                {
                                    if (currentVarName == der || currentVarName == "d" + der + "dt")
                                    {
                                        nonDerivative = true;
                                        break;
                                    }
                                }

                                if (nonDerivative) // for the new first-law we used derivative variables directly instead of the additional equations.
                                {
                                    incidenceOfEquationElement.Add(this.VariableIdIndexMap[varIdAndIndex.Item1] + (var.IsScalar ? varIdAndIndex.Item2 : elementIndex.Value));

                                    if (!var.IsScalar)
                                    {
                                        if (varToModifyInEquationData == null)
                                        {
                                            varToModifyInEquationData = new List<ValueTuple<int, long, int>>();
                                        }
                                        varToModifyInEquationData.Add(new ValueTuple<int, long, int>(currentIndex, varIdAndIndex.Item1, elementIndex.Value));
                                    }
                                }
                                else
                                {
                                    incidenceOfEquationElement.Add(this.VariableIdIndexMap[varIdAndIndex.Item1] + varIdAndIndex.Item2);
                                }
                            }

                            currentIndex++;
                        }
                        else
                        {
                            // Plain path: the flatten index is the variable's first index plus the
                            // stored element, so first index 20 and element 2 give 22. The indexer
                            // throws KeyNotFoundException for an id with no flatten index, handled
                            // below.
                            incidenceOfEquationElement.Add(this.VariableIdIndexMap[varIdAndIndex.Item1] + varIdAndIndex.Item2);
                        }
                    }
                }
                catch (KeyNotFoundException)
                {
                    // The var ids in the incidence may not match if the Variables were missing. In such cases, we need to update the missing variable names that we use for reporting template errors.
                    var equation = (NewCode.Equation)((NewCode.EquationElement)equationElement).GetOwnerErrorReport();
                    // A non-scalar parameter's name is passed to UpdateMissingVariable; the
                    // element is then excluded through Index NotInModel.
                    string specificName = null;
                    if (((ISimulationInternal)simulation).PrimaryKeyParameterDictionary.TryGetValue(varIdAndIndex.Item1, out var parameter) && !parameter.IsScalar)
                    {
                        specificName = parameter.Name;
                    }

                    equation.UpdateMissingVariable(missingIndex, specificName);
                    equationElement.Index = NotInModel; // so it will not be added to flattened model
                    return null;
                }
            }

            // update varID
            if (!object.ReferenceEquals(varNames, derNames) && varToModifyInEquationData != null)
            {
                // Skipped when both name sets are the same object, as in the derivative-incidence
                // call, so only the main incidence call rewrites references. Each queued position
                // gets (id, elementIndex), pinning that reference to this element.
                foreach (var varData in varToModifyInEquationData)
                {
                    equationElement.VarIdsAndIndexes.RemoveAt(varData.Item1);
                    equationElement.VarIdsAndIndexes.Insert(varData.Item1, new ValueTuple<long, int>(varData.Item2, varData.Item3));
                }
            }

            return incidenceOfEquationElement.ToArray();
        }

        /// <summary>
        /// Get the tear variable incidence for an equation element.
        /// </summary>
        /// <param name="equation">The equation that owns the element.</param>
        /// <param name="equationElement">The equation element that is being added.</param>
        /// <returns>Incidence of the tear variables of the equation element.</returns>
        private int[] GetTearVariableIncidence_NewCode(ISolnEquation equation, ISolnEquationElement equationElement)
        {
            // Tear references in an element are a negated id plus an element, so (-42, 1) with id
            // 42 at index 10 gives 11. An unknown id marks the owning equation, not the element,
            // as NotInModel.
            var tearVariablesInEquation = ((Equation)equation).GetTemplate().SolnEquation.TearNamesInEquation;
            if (tearVariablesInEquation == null)
            {
                return null;
            }

            var results = new int[tearVariablesInEquation.Count];
            var indx = 0;
            int total = tearVariablesInEquation.Count;

            try
            {
                foreach (var varIdAndIndex in equationElement.VarIdsAndIndexes)
                {
                    if (varIdAndIndex.Item1 < 0)
                    {
                        results[indx] = this.VariableIdIndexMap[-varIdAndIndex.Item1] + varIdAndIndex.Item2;

                        indx++;
                        if (total == indx)
                        {
                            break;
                        }
                    }
                }
            }
            catch (KeyNotFoundException)
            {
                equation.Index = NotInModel; // so it will not be added to flattened model
                return null;
            }

            return results;
        }

        /// <summary>
        /// Appends currentIncidenceList to globalVariableIndexesInEquation list.  The actual incidence used is determined
        /// by whether or not it is a tear variable.
        /// </summary>
        /// <param name="eqnIndx">Index into "existing" list of variable incidences.</param>
        /// <param name="externalIndex">Used to determine if this is an external equation or not.</param>
        private void AddGlobalVariableIndexesInEquation_NewCode(int eqnIndx, int externalIndex)
        {
            // A non-negative EquationIndex marks an external equation, which gets a null entry;
            // the layout reports then fall back to the equation's own incidence.
            if (externalIndex >= 0)
            {
                this.globalVariableIndexesInEquation.Add(null);
                return;
            }

            var tearIncidence = this.tearIncidence[eqnIndx];
            int[] currentIncidenceList = null;
            bool tearSolver = tearIncidence != null;
            int[] currentIncidenceListWithTears = null;
            var eqn = this.SolnEquations[eqnIndx];


            // This is a check on the type of equation (not varieties of array).
            if (eqn is SolutionEngine.SolutionEngine.SolnEquation)
            {
                // Equations of the base SolnEquation type use their incidence unchanged.
                this.globalVariableIndexesInEquation.Add(eqn.Incidence);
                return;
            }

            // This is an internal quick check.
            if (!tearSolver && CollectionUtilities.IsNullOrEmpty(this.derIncidence[eqnIndx]))
            {
                // With no tears and no derivatives, and an incidence as long as the reference list
                // so no reference collapsed or was dropped, the incidence is reused as is.
                if (eqn is ISolnEquationElement eqnElement && eqn.Incidence.Length == eqnElement.VarIdsAndIndexes.Count)
                {
                    this.globalVariableIndexesInEquation.Add(eqn.Incidence);
                    return;
                }
                else if (!(eqn is ISolnEquationElement) && eqn.Incidence.Length == eqn.VariableObjectIdMap.Count)
                {
                    this.globalVariableIndexesInEquation.Add(eqn.Incidence);
                    return;
                }
            }


            // This applys to ISolnEquationElement or ISolnEquation.  The two exceptions added in the quick check
            // fix the incidene for both tear and derivatives.  This part handles all other options.
            if (eqn is ISolnEquationElement)
            {
                int size = ((ISolnEquationElement)eqn).VarIdsAndIndexes.Count;
                currentIncidenceListWithTears = new int[size];
                currentIncidenceList = new int[size];

                // Tear references get their own tear slot in the plain array and the final
                // double.MaxValue slot in the torn-solver array. With references (5, 0) and (-7,
                // 0), id 5 at index 4, id 7 at index 9, tearMap[9] = 50 and 52 values, the arrays
                // are [4, 50] and [4, 51].
                int tearIndex = VariableValue.Length - 1;
                var i = 0; // We expect the index in the users of incidences variable to be same as what it is in the var IdsAndIndexes
                foreach (var varIdAndIndex in ((ISolnEquationElement)eqn).VarIdsAndIndexes)
                {
                    var isTear = varIdAndIndex.Item1 < 0;
                    if (this.VariableIdIndexMap.TryGetValue(isTear ? -varIdAndIndex.Item1 : varIdAndIndex.Item1, out int index))
                    {
                        if (!isTear)
                        {
                            currentIncidenceList[i] = index + varIdAndIndex.Item2;
                            currentIncidenceListWithTears[i] = index + varIdAndIndex.Item2;
                        }
                        else
                        {
                            currentIncidenceList[i] = this.tearMap[index + varIdAndIndex.Item2];
                            currentIncidenceListWithTears[i] = tearIndex;
                        }

                        // Position i advances only for ids that have a flatten index, so an
                        // unknown id leaves the trailing slots at 0.
                        i++;
                    }
                }

                this.globalVariableIndexesInEquation.Add(currentIncidenceList);
                if (tearSolver)
                {
                    this.globalVariableIndexesInEquationWithTornSolver[eqnIndx] = currentIncidenceListWithTears;
                }
            }
            else // For ISolnEquation
            {
                // Here each map key is the reference's position, so keys must run from 0 to Count
                // - 1; a key outside that range throws IndexOutOfRangeException.
                int size = eqn.VariableObjectIdMap.Count;
                currentIncidenceListWithTears = new int[size];
                currentIncidenceList = new int[size];
                int tearIndex = VariableValue.Length - 1;

                foreach (var kvp in eqn.VariableObjectIdMap)
                {
                    var isTear = kvp.Value < 0;
                    if (this.VariableIdIndexMap.TryGetValue(isTear ? -kvp.Value : kvp.Value, out int index))
                    {
                        if (!isTear)
                        {
                            var fixedIndexes = ((NewCode.Equation)eqn).FixVariableIndex;
                            if (fixedIndexes != null)
                            {
                                var fixedIndex = fixedIndexes.Find(e => e.Item1 == kvp.Key);
                                currentIncidenceList[kvp.Key] = index + fixedIndex.Item2;
                                currentIncidenceListWithTears[kvp.Key] = index + fixedIndex.Item2;
                            }
                            else
                            {
                                currentIncidenceList[kvp.Key] = index;
                                currentIncidenceListWithTears[kvp.Key] = index;
                            }
                        }
                        else
                        {
                            var fixedIndexes = ((NewCode.Equation)eqn).FixVariableIndex;
                            if (fixedIndexes != null)
                            {
                                var fixedIndex = fixedIndexes.Find(e => e.Item1 == kvp.Key);
                                // The tearMap indexer throws KeyNotFoundException if
                                // FinishCreating gave this index no tear slot.
                                currentIncidenceList[kvp.Key] = this.tearMap[index + fixedIndex.Item2];
                                currentIncidenceListWithTears[kvp.Key] = tearIndex;
                            }
                            else
                            {
                                currentIncidenceList[kvp.Key] = this.tearMap[index];
                                currentIncidenceListWithTears[kvp.Key] = tearIndex;
                            }
                        }
                    }
                }

                this.globalVariableIndexesInEquation.Add(currentIncidenceList);
                if (tearSolver)
                {
                    this.globalVariableIndexesInEquationWithTornSolver[eqnIndx] = currentIncidenceListWithTears;
                }
            }
        }

        /// <summary>
        /// Maps each name through the case-insensitive name table. When the lookup throws
        /// KeyNotFoundException, the equation is flagged with a structural error and a
        /// MissingVariable status naming the variable, marked NotInModel, and null is returned.
        /// </summary>
        private HashSet<int> GetVariableIndices(ISolnEquation equation)
        {
            var variablesInEquation = new HashSet<int>();

            var nameOfProblematicVar = String.Empty;
            try
            {
                foreach (var variableName in equation.VarNamesInEquation)
                {
                    nameOfProblematicVar = variableName;
                    var idx = this.VariableNameToIndex.GetValueWithLogging(variableName, "GetVariableIndices");
                    variablesInEquation.Add(idx);
                }
            }
            catch (KeyNotFoundException)
            {
                equation.HasStructuralError = true;
                string errorMessage = StringUtilities.FormatWith(Resources.StringResources.EquationMissingVarParamMessage, nameOfProblematicVar);
                equation.SetSolvedStatus(ErrorType.MissingVariable, errorMessage);
                equation.Index = NotInModel; // so it will not be added to flattened model
                Logging.LogUtilities.WriteDebug(StringUtilities.FormatWith("KeyNotFound exception in Add equation in Flatten model. Variable {0} is missing", nameOfProblematicVar));
                Logging.LogUtilities.WriteDebug(StringUtilities.FormatWith("Equation Name:{0}     Formula:{1}", equation.Name, equation.Formula));

                return null;
            }

            return variablesInEquation;
        }

        /// <summary>
        /// Resolves template names to flatten indexes for derivative-related equations. Each name
        /// is tried as a previous-state variable, then as 'dt' (the simulation's Dt object), then
        /// as a variable of the equation's owner, then as a parameter; a name matching none makes
        /// the whole result null. A subscript is split off first and becomes an element offset, so
        /// 'x[b]' with b at element 1 of x at index 40 gives 41.
        /// </summary>
        private int[] GetVariableIncidenceForDerivativeEquation(ICollection<string> varNames, NewCode.Equation equation)
        {
            if (CollectionUtilities.IsNullOrEmpty(varNames))
            {
                return null;
            }

            var incidence = new HashSet<int>();
            var modelKernel = equation.Owner as NewCode.ModelKernel;
            var variablesBasedOnParameters = equation.GetTemplate().HasVariablesBasedOnParameters;
            var fullSubmodelNameLower = modelKernel.GetSubmodelFullName().ToLower(CultureInfo.InvariantCulture); // this is an optimization to prevent a string allocation in the loop below

            foreach (var name in varNames)
            {
                // We check if it is a previous variable. Then we find the corresponding state variable and create the incidence.
                int index = simulation.SolnSimulation.StateVariableStepPairs.GetPreviousStateVariableIndex(name);
                if (index != FlattenedModel.NonStateVariableIndex)
                {
                    incidence.Add(index);
                }
                else
                {
                    // If it is d{}dt variable, then we add the index of dt to incidence along with the variable.
                    //ASSUMPTION: Parameters will be replaced in d{}dt variables, if the expression is not in d{}dt form we do not add the extra incidence for dt.
                    var name_lhs = name;
                    var extractedSubscript = string.Empty;
                    SimObjectNameParser.ExtractNameAndSubscript(name_lhs, out name_lhs, ref extractedSubscript);
                    if (variablesBasedOnParameters)
                    {
                        name_lhs = equation.UpdateVariableName(name_lhs);
                    }

                    if (string.Equals("dt", name_lhs, StringComparison.Ordinal))
                    {
                        long dtId = this.simulation.Dt.ObjectId;
                        this.variableIdToIndexMap.TryGetValue(dtId, out int value);
                        incidence.Add(value);
                    }
                    else // If it's a normal variable name, we give it the Submodel name prefix so that the current variable can be found in variable and parameter dictionaries in their entirety.
                    {
                        // StartsWith compares case-sensitively against the lowercased submodel
                        // name, so only a lowercase prefix is removed; submodel 's1' and name
                        // 's1.t' drop 3 characters, the name plus its dot, leaving 't'.
                        if (name_lhs.StartsWith(fullSubmodelNameLower))  // To avoid adding the Submodel Name again (we don't know if the variable name already has submodel prefix in the template).
                        {
                            // Equation is written of other objects in submodel of the parent
                            int submodelLen = fullSubmodelNameLower.Length + 1;
                            name_lhs = name_lhs.Substring(submodelLen, name_lhs.Length-submodelLen);
                        }

                        var indexes = SimObjectNameParser.NameSplitterIndex(name_lhs);
                        var result = ((NewCode.ModelKernel)((NewCode.Equation)(object)equation).Owner).FindVariables(name_lhs, indexes, null, null);
                        if (result.Count > 0)
                        {
                            ref var var = ref result[0].model.Variables.A[(int)result[0].varIndex];
                            long varId = var.ObjectId;
                            int index_element = 0;
                            if (!string.IsNullOrEmpty(extractedSubscript))
                            {
                                index_element = var.GetArrayIndexBasedOnDisplayIndexName(extractedSubscript);
                            }

                            // The indexer throws KeyNotFoundException if the found variable has no
                            // flatten index.
                            int indx = this.variableIdToIndexMap[varId] + index_element;
                            incidence.Add(indx);
                        }
                        else
                        {
                            var results = modelKernel.FindParameters(name_lhs, indexes, null, null);
                            if (results.Count != 0)
                            {
                                long paramId = results[0].Param.ObjectId;
                                int indx = this.variableIdToIndexMap[paramId];
                                incidence.Add(indx);
                            }
                            else
                            {
                                // this is possible if we have a derivative of a parameter that's not type var
                                return null;
                            }
                        }
                    }
                }
            }


            return incidence.ToArray();
        }

        /// <summary>
        /// A null bound leaves the stored limit unchanged.
        /// </summary>
        public void UpdateExternalVariableLimits(int index, double? min, double? max)
        {
            if (min.HasValue)
            {
                this.VariableMin[index] = min.Value;
            }

            if (max.HasValue)
            {
                this.VariableMax[index] = max.Value;
            }
        }

        /// <summary>
        /// Given a set of variable names (e.g., incidence for an equation), return an array of
        /// the indexes corresponding to the variables.
        /// </summary>
        /// <param name="varNames">Variables to convert</param>
        /// <returns>Integer indexes.</returns>
        private int[] GetVariableIncidence(ICollection<string> varNames)
        {
            // Null or empty input gives null, not an empty array; the output keeps the
            // collection's order.
            if (CollectionUtilities.IsNullOrEmpty(varNames))
            {
                return null;
            }

            int[] results = new int[varNames.Count];
            int i = 0;
            foreach (var variableName in varNames)
            {
                int index = this.VariableNameToIndex.GetValueWithLogging(variableName, "GetVariableIncidence");
                results[i] = index;
                i++;
            }

            return results;
        }

        /// <summary>
        /// Tabulates each index below VariableCount with its free-variable number (blank if it has
        /// none), status, solved status, name and one-line message; tear slots are not listed.
        /// Trailing line breaks are trimmed.
        /// </summary>
        public string VariableSummary(string header = "")
        {
            var sb = new StringBuilder();

            if (!header.IsNullOrEmpty())
            {
                sb.AppendLine(header);
            }

            sb.AppendLine("Variables ({0}):".FormatWith(this.VariableCount));
            sb.AppendLine("{0,-8} {1,-10} {2,-10} {3,-15} {4,-25} {5}".FormatWith("Global", "NonOrphan", "Status", "Solved", "Name", "Message"));
            sb.AppendLine("{0,-8} {1,-10} {2,-10} {3,-15} {4,-25} {5}".FormatWith("Index", "FreeVar", string.Empty, string.Empty, string.Empty, string.Empty));
            for (int i = 0; i < this.VariableCount; i++)
            {
                // Add information about the original variable index in a freeNonOrphan.
                var freeNonOrphanInformation = string.Empty;
                int freeNonOrphanIndex;
                if (this.reverseFreeNonOrphanVariables.TryGetValue(i, out freeNonOrphanIndex))
                {
                    freeNonOrphanInformation = freeNonOrphanIndex.ToString(CultureInfo.InvariantCulture);
                }

                sb.AppendLine("{0,-8} {1,-10} {2,-10} {3,-15} {4,-25} {5}".FormatWith(
                    i,
                    freeNonOrphanInformation,
                    this.AllVariablesStatus[i],
                    this.variablesSolvedStatus[i],
                    this.GetVariableName(i),
                    this.variableErrorMessages[i].OneLine()));
            }

            return sb.ToString().TrimEnd(new char[] { '\r', '\n' });
        }

        /// <summary>
        /// Convert the the internal model representation to a printable string
        /// </summary>
        /// <returns>Printable string</returns>
        public string Summary(string header = "Flattened Model Summary")
        {
            // Combines the orphan report, the variable table, the equation table, the
            // free-variable numbering, non-null tear incidence and the tear map; OrphanReport
            // needs CalculateOrphans to have run.
            var allocation = PooledStringBuilder.GetInstance();
            var sb = allocation.Builder;

            sb.AppendLineIfNotNullOrEmpty(header);
            sb.AppendLineIfNotNullOrEmpty(this.OrphanReport());
            sb.AppendLine(this.VariableSummary(""));

            int numEq = this.GetEquationCount();
            sb.AppendLine();
            sb.AppendLine("Equations ({0}):".FormatWith(numEq));

            var eqnHeader = "{0,-5} {1,-10} {2,-20} {3,-14} {4,-30}   {5}".FormatWith("Indx", "Solved", "Incidence", "ExternalIndx", "Name", "Message");
            sb.AppendLine(eqnHeader);
            for (int i = 0; i < numEq; i++)
            {
                var name = this.GetEquationName(i);
                var equation = this.SolnEquations[i];
                var eqnIndex = equation.EquationIndex;

                var incidence = "<" + string.Join(" ", equation.Incidence) + ">";
                var external = eqnIndex.ToString(CultureInfo.InvariantCulture);
                sb.AppendLine("{0,-5} {1,-10} {2,-20} {3,-14} {4,-30}   {5}".FormatWith(
                    i,
                    equation.EquationErrorType,
                    incidence,
                    external,
                    name,
                    equation.ErrorMessage.OneLine()));
            }

            sb.AppendLine();
            sb.AppendLine("Mapping to Free Non-Orphan Variables: (FreeNonOrphanVar index, var index, var name)");

            var nonOrphanIndex = 0;
            foreach (var nonOrphanVariable in this.freeNonOrphanVariables)
            {
                sb.AppendLine("{0,-5} {1,-5} {2,-30}".FormatWith(nonOrphanIndex++, nonOrphanVariable, GetVariableName(nonOrphanVariable)));
            }

            var tearIndex = 0;
            foreach (var tearInc in this.tearIncidence)
            {
                if (tearInc != null)
                {
                    sb.AppendLine("TearIncidence[{0}] = <{1}>".FormatWith(tearIndex, string.Join(", ", tearInc)));
                }

                tearIndex++;
            }

            if (!this.tearMap.IsNullOrEmpty())
            {
                sb.AppendLine();
                sb.AppendLine("TearMap Summary: Variable Index ---> TearVariable Index");
                foreach (var tearMapPair in this.tearMap)
                {
                    sb.AppendLine("TearMap[{0}] = {1}".FormatWith(tearMapPair.Key, tearMapPair.Value));
                }
            }

            return allocation.ToStringAndFree();
        }

        /// <summary>
        /// Lists free orphans, then the rest of orphanVariables as fixed orphans; both sets are
        /// null until CalculateOrphans runs, so this must follow FinishCreating or
        /// IncrementalEditForSpecChange.
        /// </summary>
        public string OrphanReport()
        {
            var allocation = PooledStringBuilder.GetInstance();
            var sb = allocation.Builder;

            if (this.freeOrphanVariables.Count > 0)
            {
                string orphanVars = this.freeOrphanVariables.ListSummary(this.GetVariableName);
                sb.AppendLine("Free orphan variables:  <{0}>".FormatWith(orphanVars));
            }

            var fixedOrphans = this.orphanVariables.Except(this.freeOrphanVariables).ToList();
            if (fixedOrphans.Count > 0)
            {
                string orphanVars = fixedOrphans.ListSummary(this.GetVariableName);
                sb.AppendLine("Fixed orphan variables: <{0}>".FormatWith(orphanVars));
            }

            return allocation.ToStringAndFree();
        }

        /// <summary>
        /// Updates the equation in the flattened model to account for tear variables.
        /// </summary>
        /// <param name="eqnIndx">index of the Equation</param>
        /// <param name="lastVariableIndex">index of the last variable</param>
        private void UpdateGlobalVariableIndexesInEquationForTear(int eqnIndx, int lastVariableIndex)
        {
            // Used when an incremental model extends this one: for an earlier equation with tears,
            // each torn-solver entry above the incremental model's starting variable number has
            // its plain entry shifted by the count of variables from that start to the current
            // count, and its torn entry moved to lastVariableIndex. With start 100 and count 120,
            // a torn entry of 105 shifts the plain entry up by 20.
            int offset = this.IncrementalFlattenedModel.StartingVariableNumberIncremental;
            int variableListLength = this.solnVariablesCount - offset;
            if (this.tearIncidence[eqnIndx] != null)
            {
                for (int i = 0; i < this.globalVariableIndexesInEquation[eqnIndx].Length; i++)
                {
                    if (this.globalVariableIndexesInEquationWithTornSolver[eqnIndx][i] > offset)
                    {
                        this.globalVariableIndexesInEquation[eqnIndx][i] = this.globalVariableIndexesInEquation[eqnIndx][i] + variableListLength;
                        this.globalVariableIndexesInEquationWithTornSolver[eqnIndx][i] = lastVariableIndex;
                    }
                }
            }
        }

        public int FreeOrphanVariablesCount
        {
            get { return this.freeOrphanVariables.Count; }
        }

        public int TimeIndex
        {
            get
            {
                // -1 when the simulation's Time object has no flatten index.
                if (!this.variableIdToIndexMap.TryGetValue(this.simulation.Time.ObjectId, out int value))
                {
                    return -1;
                }

                return value;
            }
        }

        public int DtIndex
        {
            get
            {
                // -1 when the simulation's Dt object has no flatten index.
                if (!this.variableIdToIndexMap.TryGetValue(this.simulation.Dt.ObjectId, out int value))
                {
                    return -1;
                }

                return value;
            }
        }

        /// <summary>
        /// Collects tear-variable to tear-slot pairs for the given equation positions, skipping
        /// equations without tears. A tear index with no slot is logged and given a marker value.
        /// Returns the shared EmptyTearMap when nothing was found.
        /// </summary>
        public Dictionary<int, int> GetTearMapForEquations(IReadOnlyList<int> equationGlobalIndexes)
        {
            Dictionary<int, int> result = null;
            IEnumerable<int> filteredIndexes = equationGlobalIndexes.Where(eq => this.tearIncidence[eq] != null);
            foreach (var index in filteredIndexes)
            {
                foreach (var varIndex in this.tearIncidence[index])
                {
                    if (result == null)
                    {
                        result = new Dictionary<int, int>();
                    }

                    if (this.tearMap.TryGetValue(varIndex, out int tearIndex))
                    {
                        result[varIndex] = tearIndex;
                    }
                    else
                    {
                        Logging.LogUtilities.LogError("Error in GetTearMapForEquations({0})".FormatWith(varIndex));
                        result[varIndex] = -8888888; // arbitrary number that is hopefully different from all the other numbers
                    }
                }
            }

            return result ?? EmptyTearMap;
        }

        /// <summary>
        /// Pushes analyzer results into per-variable solved status, checked in order per index:
        /// fixable, freeable, previously FixableFreeable (reset to Stale if free, else None),
        /// otherwise Stale if an unsolvable block assigns it. Null results leave everything
        /// unchanged.
        /// </summary>
        public void UpdateFromAnalyzerResults(IAnalyzerResults analyzerResults)
        {
            if (analyzerResults == null)
            {
                return;
            }

            var staleMsg = SolutionEngine.StringResources.SolvedStatusStale;

            for (int i = 0; i < this.VariableCount; i++)
            {
                // Update our solved status based on what the solver says ... except when it says its
                // in the "don't know" category which only occurs for the fixable and freeable variables
                if (analyzerResults.FixableVariables.Contains(i))
                {
                    this.SetVariableSolvedStatus(i, SolvedStatusReason.FixableFreeable, "Fixable Variable");
                }
                else if (analyzerResults.FreeableVariables.Contains(i))
                {
                    this.SetVariableSolvedStatus(i, SolvedStatusReason.FixableFreeable, "Freeable Variable");
                }
                else if (this.VariablesSolvedStatus[i] == SolvedStatusReason.FixableFreeable)
                {
                    if (this.AllVariablesStatus[i] == VariableStatus.Free)
                    {
                        this.SetVariableSolvedStatus(i, SolvedStatusReason.Stale, staleMsg);
                    }
                    else
                    {
                        this.SetVariableSolvedStatus(i, SolvedStatusReason.None, string.Empty);
                    }
                }
                else
                {
                    foreach (var block in analyzerResults.Unsolvable)
                    {
                        if (block.AssignedVariables.Contains(i))
                        {
                            this.SetVariableSolvedStatus(i, SolvedStatusReason.Stale, staleMsg);
                        }
                    }
                }
            }

            // Update using the DependsOnOverSpecified blocks if they exist.
            foreach (int variableIndex in analyzerResults.DependsOnOverSpecified.SelectMany(b => b.FreeVariables))
            {
                // Applied after the per-index loop, so even a fixable or freeable variable ends up
                // Stale when a DependsOnOverSpecified block lists it among its free variables;
                // equation statuses are updated last.
                this.SetVariableSolvedStatus(variableIndex, SolvedStatusReason.Stale, staleMsg);
            }

            this.SetEquationStatus(analyzerResults);
        }

        private void SetEquationStatus(IAnalyzerResults analyzerResults)
        {
            // Clears Unsolvable only from equations the analyzer calls solvable, leaving other
            // error types in place; unsolvable block equations are then marked with the block
            // message, which wins if an index is in both.
            foreach (var index in analyzerResults.Solvable.AllEquations)
            {
                // This test, to prevent overwriting OverConstrainedSpecErrorStatus and UnderConstrainedSpecification errors, determines rows with no structural errors.
                ISolnEquation eq = this.SolnEquations[index];
                if (eq.EquationErrorType == ErrorType.Unsolvable)
                {
                    eq.SetSolvedStatus(ErrorType.None, string.Empty);
                }
            }

            foreach (var block in analyzerResults.Unsolvable)
            {
                foreach (var equationIndex in block.Equations)
                {
                    this.SolnEquations[equationIndex].SetSolvedStatus(ErrorType.Unsolvable, block.Message);
                }
            }
        }

        public void SetVariableSolvedStatus(
            int index,
            SolvedStatusReason solvedStatus,
            string message)
        {
            this.VariablesSolvedStatus[index] = solvedStatus;
            this.VariableErrorMessages[index] = message;
        }

        /// <summary>
        /// Must run after all variables and equations are added and before solving or reporting.
        /// Orphans come first, then, for a non-incremental model, tear slots and the frozen value
        /// array, and then global incidence, which reads VariableValue.Length and tearMap.
        /// </summary>
        public void FinishCreating(params int[] excludedOrphanIndexes)
        {
            this.CalculateOrphans(excludedOrphanIndexes);

            // Add tears to tear map
            if (!this.IsIncremental)
            {
                // Each tear listing appends a slot holding a copy of the variable's current value.
                // With 10 values and tearIncidence [[3], null, [7]]: tearMap {3: 10, 7: 11},
                // copies at 10 and 11, double.MaxValue at 12, 13 values in all and TotalTearVars
                // 2. A variable listed by two equations gets two slots and the map keeps the later
                // one.
                this.tearMap.Clear();
                this.TotalTearVars = 0;
                foreach (var tearInfo in this.tearIncidence.Where(ti => ti != null))
                {
                    foreach (var tearVarIndex in tearInfo)
                    {
                        this.tearMap[tearVarIndex] = this.variableValueBuilder.Count;
                        this.variableValueBuilder.Add(this.variableValueBuilder[tearVarIndex]);
                        this.TotalTearVars++;
                    }
                }

                // Final slot; its index, VariableValue.Length - 1, is where torn-solver incidence
                // points for every tear reference.
                this.variableValueBuilder.Add(double.MaxValue);
                this.variableValues = this.variableValueBuilder.ToArray();
            }

            // With an incremental extension, only equations from its starting number on get new
            // global incidence, and earlier entries stay and are shifted for tears below. Without
            // one, both global lists are rebuilt from position 0.
            int equationStart = 0;
            int equationEnd = this.GetEquationCount();
            if (this.IncrementalFlattenedModel != null)
            {
                equationStart = this.IncrementalFlattenedModel.StartingEquationNumberIncremental;
            }
            else
            {
                this.globalVariableIndexesInEquation.Clear();
                this.globalVariableIndexesInEquationWithTornSolver.Clear();
            }

            // Capacity must not fall below the current Count, or List throws
            // ArgumentOutOfRangeException.
            this.globalVariableIndexesInEquation.Capacity = equationEnd;
            for (int eqnIndx = equationStart; eqnIndx < equationEnd; eqnIndx++)
            {
                // EquationIndex decides whether the equation is treated as external.
                this.AddGlobalVariableIndexesInEquation_NewCode(eqnIndx, this.SolnEquations[eqnIndx].EquationIndex);
            }

            if (equationStart != 0)
            {
                // lastVariableIndex is the final double.MaxValue slot.
                var lastVariableIndex = this.VariableValue.Length - 1;
                for (int eqnIndx = 0; eqnIndx < equationStart; eqnIndx++)
                {
                    // we want to update the global variable Indexes in Equation of an equation if it is being solved with other equations to solve a block.
                    if (this.tearIncidence[eqnIndx] != null)
                    {
                        this.UpdateGlobalVariableIndexesInEquationForTear(eqnIndx, lastVariableIndex);
                    }
                }
            }

            // The report runs only when the NonSmoothEquationsReport diagnostic attribute is set
            // to a non-zero value.
            this.NonSmoothEquationsReport();
        }

        /// <summary>
        /// Recomputes orphans for indexes from startIndex (StartingVariableNumberIncremental when
        /// incremental, else 0) up to VariableCount. Old orphans become Stale, then every index in
        /// no equation's incidence and not excluded is marked IsOrphan; with indexes 0 to 5,
        /// incidence {0, 2, 3} and excluded {5}, the orphans are {1, 4}. Free non-orphan indexes
        /// are then numbered 0, 1, 2 in ascending index order, in both directions.
        /// </summary>
        private void CalculateOrphans(params int[] excludedIndexes)
        {
            var startIndex = this.IsIncremental ? this.StartingVariableNumberIncremental : 0;

            var cnt = this.VariableCount;

            for (var i = startIndex; i < cnt; i++)
            {
                // The purpose of this is to get rid of any variables that used to be potential orphans,
                // but are not orphans any more (because other equations have been added to the flattened model
                // since the last time the orphans were calculated).
                if (this.VariablesSolvedStatus[i] == SolvedStatusReason.IsOrphan)
                {
                    this.VariablesSolvedStatus[i] = SolvedStatusReason.Stale;
                    this.variableErrorMessages[i] = "Flatten: Variable reset to Stale";
                }
            }

            // Build the working hash set
            var orphanVariables = new HashSet<int>(Enumerable.Range(startIndex, this.VariableCount - startIndex));

            // Remove all variables that are in any equation
            foreach (var eq in this.SolnEquations)
            {
                // Incidence indexes outside the range, such as tear slots or earlier variables, do
                // not affect the set; the loop ends early once nothing is left.
                orphanVariables.ExceptWith(eq.Incidence);
                if (orphanVariables.Count == 0)
                {
                    break;
                }
            }

            // this was moved from before eq loop in case of multiple spec changes in a new simulation
            // where the variable index can be in excludedIndexes to avoid setting as orphan
            orphanVariables.ExceptWith(excludedIndexes);

            this.orphanVariables = orphanVariables;

            var freeOrphans = new HashSet<int>();
            foreach (var orphanIndex in this.orphanVariables)
            {
                if (AnalyzableUtilities.IsFree(this.AllVariablesStatus[orphanIndex]))
                {
                    freeOrphans.Add(orphanIndex);
                }

                // Every orphan, free or fixed, gets IsOrphan and a message, so
                // CanVariableValueChange reports false for it.
                this.VariablesSolvedStatus[orphanIndex] = SolvedStatusReason.IsOrphan;
                this.VariableErrorMessages[orphanIndex] = "Variable does not appear in an equation";
            }

            this.freeOrphanVariables = freeOrphans;

            this.freeNonOrphanVariables.Clear();
            this.reverseFreeNonOrphanVariables.Clear();
            // An excluded index is not an orphan and, if free, is numbered here like any other
            // free variable.
            for (int i = startIndex; i < cnt; i++)
            {
                if (this.AllVariablesStatus[i] == VariableStatus.Free
                  && this.VariablesSolvedStatus[i] != SolvedStatusReason.IsOrphan)
                {
                    this.reverseFreeNonOrphanVariables.Add(i, this.freeNonOrphanVariables.Count);
                    this.freeNonOrphanVariables.Add(i);
                }
            }
        }

        /// <summary>
        /// This method takes in a variable index and returns its resolved variable name.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetResolvedVariableName(int index)
        {
            return this.GetResolvedVariableNamePerf(index, (NewCode.Simulation)this.simulation);
        }

        /// <summary>
        /// Gives connected variables one stable name: it builds the full element name of the
        /// variable behind the index, then of every other member of its connected group, and keeps
        /// the smallest in case-insensitive order, so 'B.p' and 'A.p' sharing an index both report
        /// 'A.p'. An index whose id is not a model variable falls back to GetVariableName; an index
        /// with no id entry makes the indexer throw KeyNotFoundException.
        /// </summary>
        private string GetResolvedVariableNamePerf(int index, NewCode.Simulation sim = null)
        {
            var objIdAndVarElement = this.VariableIndexIdMap[index];
            if (!sim.PrimaryKeyVariableDictionary.TryGetValue(objIdAndVarElement.Item1, out ValueTuple<ISimObject, int> objectIndexPair))
            {
                return GetVariableName(index);
            }

            var owner = (NewCode.ModelKernel)objectIndexPair.Item1;
            ref var var = ref owner.Variables.A[objectIndexPair.Item2];

            var parentFullName = ((NewCode.ModelKernel)objectIndexPair.Item1).GetSubmodelFullName();
            var varFullName = !String.IsNullOrEmpty(parentFullName) ? parentFullName + "." + NewCode.VariableSvc.GetElementName(ref var, owner, objIdAndVarElement.Item2) :
                              NewCode.VariableSvc.GetElementName(ref var, owner, objIdAndVarElement.Item2);
            var variableName = varFullName;

            if (var.ConnectedVariableGroup != null)
            {
                foreach (var vId in var.ConnectedVariableGroup)
                {
                    if (vId == objIdAndVarElement.Item1 || !sim.PrimaryKeyVariableDictionary.TryGetValue(vId, out objectIndexPair))
                    {
                        continue;
                    }

                    owner = (NewCode.ModelKernel)objectIndexPair.Item1;
                    var = ref owner.Variables.A[objectIndexPair.Item2];
                    parentFullName = ((NewCode.ModelKernel)objectIndexPair.Item1).GetSubmodelFullName();
                    // The element position of the original reference is reused for each connected
                    // variable.
                    varFullName = !String.IsNullOrEmpty(parentFullName) ? parentFullName + "." + NewCode.VariableSvc.GetElementName(ref var, owner, objIdAndVarElement.Item2) :
                                  NewCode.VariableSvc.GetElementName(ref var, owner, objIdAndVarElement.Item2);
                    if (string.Compare(varFullName, variableName, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        variableName = varFullName;
                    }
                }
            }

            return variableName;
        }

        [ExcludeFromCodeCoverage]
        private void NonSmoothEquationsReport()
        {
            // Level 0 or unset (Int32.MaxValue) disables the report; level 1 lists possibly
            // non-smooth equations; a higher level also logs the value of each variable in their
            // incidence, which needs variableValues and a SolnVariables entry for each incidence
            // index.
            var reportIndicator = this.GetSolverDiagnosticAttributeInt("NonSmoothEquationsReport");
            if (reportIndicator == 0 || reportIndicator == int.MaxValue)
            {
                return;
            }

            var nonSmoothTerms = new[] { "fsqrt(", "min(", "max(", "select(", "abs(" };

            Logging.LogUtilities.WriteLine(
                "NonSmooth Equations Report: eqns containing " + string.Join(", ", nonSmoothTerms));
            int numEq = this.GetEquationCount();
            for (int i = 0; i < numEq; i++)
            {
                var equation = this.SolnEquations[i];
                var name = this.GetEquationName(i);
                var formula = this.GetEquationFormula(i);
                if (IsEquationNonSmooth(formula, nonSmoothTerms))
                {
                    Logging.LogUtilities.WriteLine("{0} : may be non-smooth: {1}".FormatWith(name, formula));
                    if (reportIndicator > 1)
                    {
                        foreach (var varIndex in equation.Incidence)
                        {
                            var varName = this.SolnVariables[varIndex].OriginalName;
                            double value = this.variableValues[varIndex];
                            Logging.LogUtilities.WriteLine("     {0} = {1}".FormatWith(varName, value));
                        }
                    }
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private static bool IsEquationNonSmooth(string formula, string[] nonSmoothTerms)
        {
            // Substring test on the lowercased formula, so 'MAX(' matches, and so does a longer
            // function name ending in one of the terms, such as 'fmin('.
            string lowerCaseFormula = formula.ToLower(CultureInfo.InvariantCulture);
            var result = nonSmoothTerms.Any(lowerCaseFormula.Contains);
            return result;
        }

        [ExcludeFromCodeCoverage]
        public void ExternalModelsReport()
        {
            // Groups distinct parent equation sets by (equation count, type) and logs how many
            // sets share each pair, the total equation count and the mean set size. FluidState
            // sets are labelled by how many of their external variables have '.z[' in the name.
            // Two sets of 5 equations and one of 3 give sum 13, 3 sets and average 4.333.
            if (this.SolnEquations.Count == 0)
            {
                return;
            }

            // SortedDictionary keeps keys ordered by equation count, then by type name, so the
            // loop below already lists them in that order.
            var counts = new SortedDictionary<Tuple<int, string>, int>();
            foreach (var eset in this.SolnEquations.Select(e => e.ParentEquationSet).Where(p => p != null).Distinct())
            {
                var type = eset.GetExternalEquationSetType();
                if (type == "FluidState")
                {
                    int tempCount = 0;
                    foreach (var varIndex in eset.ExternalVariableIndex)
                    {
                        var vName = this.GetVariableName(varIndex);
                        if (vName.LastIndexOf(".z[", StringComparison.Ordinal) >= 0)
                        {
                            tempCount++;
                        }
                    }
                    type = "FluidState (" + tempCount + " components)";
                }

                var key = Tuple.Create(eset.ExternalEquations.Count, type);
                if (!counts.ContainsKey(key))
                {
                    counts.Add(key, 0);
                }

                counts[key]++;
            }

            var sb = new StringBuilder();
            sb.AppendLine("External Equation Set Report");
            sb.AppendLine("{0,-5} {1,6} {2,8}  {3}".FormatWith(string.Empty, "#Eqns", "#Models", "Type"));

            var sum = 0;
            var nSets = 0;
            foreach (var kvp in counts) // do not sort output
            {
                var eqns = kvp.Key.Item1;
                var ext = kvp.Key.Item2;
                var nModels = kvp.Value;
                sb.AppendLine("{0,-5} {1,6} {2,8}  {3}".FormatWith(string.Empty, eqns, nModels, ext));
                sum += (eqns * nModels);
                nSets += nModels;
            }

            var avg = nSets == 0 ? 0.0 : sum / (double)nSets;
            sb.AppendLine(
                "{0,-5} {1,6} {2,8}  {3}".FormatWith("Sum:", sum, nSets, counts.Count) +
                "   Average external model size: " + avg.ToString("G4", CultureInfo.InvariantCulture));

            sb.AppendLine();
            Logging.LogUtilities.WriteLine(sb.ToString());
        }

        /// <summary>
        /// Incremental equations are the main model's objects, so their Index is the global
        /// position. Throws ArgumentException when there is no incremental model, and the cast
        /// throws InvalidCastException if it is not a FlattenedModel.
        /// </summary>
        public int GetGlobalEqnIndexFromIncremental(int eqnIndexInIncrementalFlattenedModel)
        {
            if (this.IncrementalFlattenedModel == null)
            {
                throw new ArgumentException("IncrementalFlattenedModel does not exist in GetGlobalEqnIndexFromIncremental()");
            }

            return ((FlattenedModel)this.IncrementalFlattenedModel).SolnEquations[eqnIndexInIncrementalFlattenedModel].Index;
        }

        /// <summary>
        /// Only an explicit IncrementalAlgorithm of 0 gives None; unset (Int32.MaxValue) or any
        /// other value selects Algorithm2.
        /// </summary>
        public IncrementalSolveOption GetIncrementalSolveOption()
        {
            const int SelectStandard = 0;

            int incrementalAlgorithm = this.GetSolverDiagnosticAttributeInt("IncrementalAlgorithm");
            if (incrementalAlgorithm == Int32.MaxValue || incrementalAlgorithm != SelectStandard)
            {
                return IncrementalSolveOption.Algorithm2;
            }

            return IncrementalSolveOption.None;
        }

        /// <summary>
        /// Returns false without work when incremental solving is off; otherwise bumps the
        /// spec-change statistic, only if some spec changed and a statistic object is given, and
        /// recomputes orphans and free-variable numbering with nothing excluded.
        /// </summary>
        public bool IncrementalEditForSpecChange(List<ValueTuple<string, bool>> variablesWhoseSpecChanged, IFlattenStatistic flattenStatistic)
        {
            if (this.GetIncrementalSolveOption() == IncrementalSolveOption.None)
            {
                return false;
            }

            if (variablesWhoseSpecChanged.Count > 0 && flattenStatistic != null)
            {
                flattenStatistic.IncrementFlattenSpecChange(this);
            }

            this.CalculateOrphans();
            return true;
        }

        /// <summary>
        /// Produce an ordered CSV table, in which the variables are sorted by variable name; 
        /// show the value of each variable, if requested; and show the all equations in 
        /// simple form in this table in which the variables are just shown by their indexes.
        /// </summary>
        /// <param name="title">Heading to appear at the top of the CSV table.</param>
        /// <param name="showValues">
        /// Indicate whether or not to show the value of each variable.  Note that it 
        /// will be much easier to find a difference between two tables if the 
        /// values are not shown.  The difference may be in the variable name (a Stale
        /// variable with a value not yet computed) so that the two simulations are
        /// not directly comparable.  Especially in such a case, you may observe differences
        /// in the values of the variables that do not mean anything.  The tests will
        /// pass so long as the variable names match, while a change in value in a static
        /// model (even a Fixed variable value) will still be identified as a failed
        /// goldfile comparison.
        /// </param>
        /// <returns>The printable CSV table.</returns>
        public string ToSortedCsvTable(string title = " ", bool showValues = false)
        {
            var lines = new Dictionary<string, string>();
            var allocation = PooledStringBuilder.GetInstance();
            var sb = allocation.Builder;
            sb.AppendLine(title);
            // Pairs the i-th name from the aggregated diagnostic data with the i-th key of
            // VariableIndexIdMap in enumeration order, so both sequences must list variables in
            // the same order; ToDictionary throws ArgumentException on a repeated name.
            var variableIndexOrdering = NewCode.FlattenModelDiagnosticData.Aggregate(this.simulation, true, false).VariableNames
                .Select((k, i) => new { k, v = this.VariableIndexIdMap.ElementAt(i).Key })
                .ToDictionary(x => x.k, x => x.v);
            var variableOrdering = from x in variableIndexOrdering orderby x.Key select x.Value;
            // Rows are keyed by resolved name, so connected indexes that resolve to the same name
            // keep only the last row written.
            foreach (var index in variableOrdering)
            {
                var varstatus = this.AllVariablesStatus[index].IsFixedOrParameter() ? "Fixed" : "Free";
                var varName = this.GetResolvedVariableName(index);
                if (showValues)
                {
                    lines[varName] = "{0}, {1}, {2}".FormatWith(varName, varstatus, this.VariableValue[index]);
                }
                else
                {
                    lines[varName] = "{0}, {1}".FormatWith(varName, varstatus);
                }
            }

            var varlines = from x in lines orderby x.Key select x.Value;
            foreach (var value in varlines)
            {
                sb.AppendLine(value);
            }

            if (!showValues)
            {
                sb.AppendLine();
                // Equations are listed only when values are hidden, ordered by name and looked up
                // through Index, which must equal the equation's position.
                foreach (var equation in this.SolnEquations.OrderBy(e => this.GetEquationName(e.Index)))
                {
                    sb.AppendLine("{0}, {1}".FormatWith(GetEquationName(equation.Index), GetEquationFormula(equation.Index)));
                }
            }

            return allocation.ToStringAndFree();
        }

        /// <summary>
        /// Produce an ordered CSV table, in which the variables are sorted by variable name; 
        /// show the value of each variable, if requested; and show the all equations in 
        /// simple form in this table in which the variables are just shown by their indexes.
        /// </summary>
        /// <param name="simulation">The current simulation to get its equations.</param>
        /// <param name="title">Heading to appear at the top of the CSV table.</param>
        /// <param name="showValues">
        /// Indicate whether or not to show the value of each variable.  Note that it 
        /// will be much easier to find a difference between two tables if the 
        /// values are not shown.  The difference may be in the variable name (a Stale
        /// variable with a value not yet computed) so that the two simulations are
        /// not directly comparable.  Especially in such a case, you may observe differences
        /// in the values of the variables that do not mean anything.  The tests will
        /// pass so long as the variable names match, while a change in value in a static
        /// model (even a Fixed variable value) will still be identified as a failed
        /// goldfile comparison.
        /// </param>
        /// <param name="useG12Format">Determines if sorted values are converted to string using ToString() or ToString("G12"). Recommend using G12 for refactoring tests.
        ///                            G3 is good when names are different but values are the same.
        /// </param>
        /// <returns>The printable CSV table.</returns>
        public string ToSortedCsvTable(ISimulation simulation, string title = " ", bool showValues = false, bool useG12Format = false)
        {
            var allocation = PooledStringBuilder.GetInstance();
            var sb = allocation.Builder;
            sb.AppendLine(title);

            // Store all the variables inside 'vars' then mimic matlab code.
            var vars = new List<ValueTuple<string, int>>();
            // Walks object ids in flatten-index order and expands arrays into one (name, index)
            // pair per element, first index plus element position; parameters take their owner's
            // submodel name when there is an owner.
            foreach (var key in this.VariableIdIndexMap.OrderBy(a => a.Value))
            {
                if (simulation.PrimaryKeyVariableDictionary.TryGetValue(key.Key, out ValueTuple<ISimObject, int> objectIndexPair))
                {
                    var kernel = (NewCode.ModelKernel)objectIndexPair.Item1;
                    ref var var = ref kernel.GetVariable(objectIndexPair.Item2);
                    if (var.IsScalar)
                    {
                        var varName = !String.IsNullOrEmpty(kernel.GetSubmodelFullName()) ? String.Join(".", new string[] { kernel.GetSubmodelFullName(), var.Name }) : var.Name;
                        vars.Add(new ValueTuple<string, int>(varName, key.Value));
                    }
                    else
                    {
                        var submodelName = kernel.GetSubmodelFullName();
                        var variableData = var.GetVariableDataArray();

                        for (int indx = 0; indx < variableData?.Length; indx++)
                        {
                            var varFullName = submodelName + "." + NewCode.VariableSvc.GetElementName(ref var, kernel, indx);
                            vars.Add(new ValueTuple<string, int>(varFullName, key.Value + indx));
                        }
                    }
                }
                else if (simulation.PrimaryKeyParameterDictionary.TryGetValue(key.Key, out IParameterInstance param))
                {
                    NewCode.ModelKernel kernel = (NewCode.ModelKernel)param.Owner;
                    var submodelName = string.Empty;
                    if (kernel != null)
                    {
                        submodelName = kernel.GetSubmodelFullName();
                    }

                    var varName = !String.IsNullOrEmpty(submodelName) ? String.Join(".", new string[] { submodelName, param.Name }) : param.Name;
                    vars.Add(new ValueTuple<string, int>(varName, key.Value));
                }
            }

            // Sorted by name with the default string comparer; G12 gives a fixed-precision text
            // while the other branch leaves formatting to FormatWith.
            foreach (var variable in vars.OrderBy(a => a.Item1))
            {
                var index = variable.Item2;
                var varstatus = this.AllVariablesStatus[index].IsFixedOrParameter() ? "Fixed" : "Free";
                if (showValues)
                {
                    sb.AppendLine("{0}, {1}, {2}".FormatWith(variable.Item1, varstatus, useG12Format ? this.VariableValue[index].ToString("G12", System.Globalization.CultureInfo.InvariantCulture) : this.VariableValue[index]));
                }
                else
                {
                    sb.AppendLine("{0}, {1}".FormatWith(variable.Item1, varstatus));
                }
            }

            return allocation.ToStringAndFree();
        }

        /// <summary>
        /// Writes the diagnostic layout sections in a fixed order; it reads variableValues and
        /// global incidence, so FinishCreating must have run.
        /// </summary>
        public string GetFlattenedLayout(ISimulation simulation, string title)
        {
            var stringBuilderPool = PooledStringBuilder.GetInstance();
            var sb = stringBuilderPool.Builder;
            sb.AppendLine(title);
            FlattenedModel.AppendSimulationSpecError(sb, (ISimulationInternal)simulation);
            var variableNamesAndIndexes = new List<ValueTuple<string, int>>();
            this.GetVariableNamesAndIndexes(simulation, variableNamesAndIndexes);
            this.AppendFixedAndFreeVariablesInformation(simulation, sb, variableNamesAndIndexes);
            FlattenedModel.AppendVariableConnectionsGroupsInformation(simulation, sb);
            var orderedVariablesByIndex = variableNamesAndIndexes.OrderBy(a => a.Item2).ThenBy(a => a.Item1).ToList();
            this.AppendSolnEquationsWithVariableNamesInformation(sb, orderedVariablesByIndex);
            this.AppendVariablesOrderedByFlattenIndexInformation(sb, orderedVariablesByIndex);
            this.AppendSolnEquationsWithIncidenceInformation(sb);
            this.AppendTearMapInformation(sb, orderedVariablesByIndex);
            return stringBuilderPool.ToStringAndFree();
        }

        private void AppendTearMapInformation(StringBuilder sb, List<ValueTuple<string, int>> orderedVariablesByIndex)
        {
            sb.AppendLine("--------------------Tear Map-----------------------------");
            var tearNameValues = new List<ValueTuple<string, int, int>>();
            foreach (var tearItem in this.TearMap)
            {
                // First throws InvalidOperationException if a tear variable has no name entry;
                // Item2 of the match is the tear variable's own index, so each line shows the tear
                // slot value beside the variable value.
                var varName = orderedVariablesByIndex.First(a => a.Item2 == tearItem.Key);
                var tearValue = varName.Item2;
                tearNameValues.Add(new ValueTuple<string, int, int>(varName.Item1, tearItem.Value, tearValue));
            }

            tearNameValues.Sort((item1, item2) => string.Compare(item1.Item1, item2.Item1, StringComparison.OrdinalIgnoreCase));
            foreach (var tea in tearNameValues)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}_tear value is {1} and actualVariable value {2}", tea.Item1, this.variableValues[tea.Item2], this.variableValues[tea.Item3]).AppendLine();
            }
        }

        private void GetVariableNamesAndIndexes(ISimulation simulation, List<ValueTuple<string, int>> variableNamesAndIndexes)
        {
            // Builds (name, flatten index) pairs in index order; arrays with no elements are
            // skipped, and previous-state variables, which have no variable object, are added by
            // name from the state pair table.
            foreach (var key in this.VariableIdIndexMap.OrderBy(a => a.Value))
            {
                if (simulation.PrimaryKeyVariableDictionary.TryGetValue(key.Key, out ValueTuple<ISimObject, int> objectIndexPair))
                {
                    var owner = (NewCode.ModelKernel)objectIndexPair.Item1;
                    ref var variable = ref owner.GetVariable(objectIndexPair.Item2);
                    if (variable.IsArrayVariableWithNoElements)
                    {
                        continue;
                    }

                    if (variable.IsScalar)
                    {
                        var variableName = !String.IsNullOrEmpty(owner.GetSubmodelFullName()) ? string.Join(".", new string[] { owner.GetSubmodelFullName(), variable.Name }) : variable.Name;
                        variableNamesAndIndexes.Add(new ValueTuple<string, int>(variableName, key.Value));
                    }
                    else
                    {
                        var submodelName = owner.GetSubmodelFullName();
                        var variableData = variable.GetVariableDataArray();

                        for (int indx = 0; indx < variableData.Length; indx++)
                        {
                            var variableName = submodelName + "." + NewCode.VariableSvc.GetElementName(ref variable, owner, indx);
                            variableNamesAndIndexes.Add(new ValueTuple<string, int>(variableName, key.Value + indx));
                        }
                    }
                }
                else if (simulation.PrimaryKeyParameterDictionary.TryGetValue(key.Key, out IParameterInstance param))
                {
                    var owner = (NewCode.ModelKernel)param.Owner;
                    var submodelName = string.Empty;
                    if (owner != null)
                    {
                        submodelName = owner.GetSubmodelFullName();
                    }

                    string variableName = !String.IsNullOrEmpty(submodelName) ? string.Join(".", new string[] { submodelName, param.Name }) : param.Name;
                    variableNamesAndIndexes.Add(new ValueTuple<string, int>(variableName, key.Value));
                }
            }

            // State variables don't point to any variable instance
            foreach (var stateVar in simulation.SolnSimulation.StateVariableStepPairs.PreviousStateVariableIndexPair)
            {
                variableNamesAndIndexes.Add(new ValueTuple<string, int>(stateVar.Key, stateVar.Value));
            }
        }

        private void AppendSolnEquationsWithIncidenceInformation(StringBuilder sb)
        {
            sb.AppendLine("--------------------Solution equations (with Incidences)-----------------------------");

            var format = "  {0, -30} {1, -30} {2, -14} {3}";
            sb.AppendLine(StringUtilities.FormatWith(format, "Name", "Formula", "SolvedStatus", "Incidence"));
            foreach (var equation in this.SolnEquations.OrderBy(e => e.Name))
            {
                string incidenceAfterTear;
                // Indexed by Index, which must equal the equation's position; a null entry for an
                // external equation falls back to the raw incidence.
                if (this.globalVariableIndexesInEquation[equation.Index] != null)
                {
                    incidenceAfterTear = string.Join(",", this.globalVariableIndexesInEquation[equation.Index]);
                }
                else
                {
                    incidenceAfterTear = string.Join(",", equation.Incidence);
                }

                sb.AppendLine(StringUtilities.FormatWith(format,
                    equation.Name,
                    equation.Formula,
                    equation.EquationErrorType,
                    incidenceAfterTear));
            }
        }

        private void AppendVariablesOrderedByFlattenIndexInformation(StringBuilder sb, List<ValueTuple<string, int>> orderedVariablesByIndex)
        {
            sb.AppendLine("--------------------VARIABLES ordered by flatten index-----------------------------");
            var format = "  {0, -6} {1, -30} {2, -8} {3, -15} {4}";
            sb.AppendLine(StringUtilities.FormatWith(format, "Index", "Name", "Fixed?", "SolvedStatus", "Value"));
            foreach (var variable in orderedVariablesByIndex)
            {
                var index = variable.Item2;
                var isFixed = this.AllVariablesStatus[index].IsFixedOrParameter();
                var solvedStatus = this.VariablesSolvedStatus[index];
                var fixStatus = isFixed ? "Fixed" : "Free";
                var value = this.variableValues[index];
                sb.AppendLine(StringUtilities.FormatWith(format, index, variable.Item1, fixStatus, solvedStatus, GetDisplayValue(value)));
            }
        }

        private void AppendSolnEquationsWithVariableNamesInformation(StringBuilder sb, List<ValueTuple<string, int>> orderedVariablesByIndex)
        {
            sb.AppendLine("--------------------Solution Equations (with variable names)-----------------------------");
            var format = "  {0, -30} {1, -10} {2, -30} {3}";
            sb.AppendLine(StringUtilities.FormatWith(format, "Equation Name", "SolvedStaus", "Formula", "Variables"));
            foreach (var currentEquation in this.SolnEquations.OrderBy(e => e.Name))
            {
                var incidenceNames = string.Empty;
                if (this.globalVariableIndexesInEquation[currentEquation.Index] != null)
                {
                    foreach (var incidenceElem in this.globalVariableIndexesInEquation[currentEquation.Index])
                    {
                        // Tear slot indexes have no name entry; FirstOrDefault then yields a
                        // default tuple whose name is null, printed as 'TearVar'.
                        var varName = orderedVariablesByIndex.FirstOrDefault(a => a.Item2 == incidenceElem).Item1;
                        incidenceNames += string.IsNullOrEmpty(varName) ? "TearVar" : varName;
                        incidenceNames += ",";
                    }
                }
                else
                {
                    foreach (var incidenceElem in currentEquation.Incidence)
                    {
                        // First throws InvalidOperationException when an incidence index has no
                        // name entry.
                        incidenceNames += orderedVariablesByIndex.First(a => a.Item2 == incidenceElem).Item1;
                        incidenceNames += ",";
                    }
                }

                sb.AppendLine(StringUtilities.FormatWith(format, currentEquation.Name, currentEquation.EquationErrorType, currentEquation.Formula?.ToLower(CultureInfo.InvariantCulture), incidenceNames));
            }
        }

        private void AppendFixedAndFreeVariablesInformation(ISimulation simulation, StringBuilder sb, List<ValueTuple<string, int>> variableNamesAndIndexes)
        {
            sb.AppendLine("--------------------Fixed VARIABLES-----------------------------");
            var format = "  {0, -30} {1, -10} {2, -10} {3}";
            sb.AppendLine(StringUtilities.FormatWith(format, "Variable", "Specified?", "Value", "SolvedStaus"));
            // Two passes over the name-sorted list: fixed and parameter indexes first, free ones
            // in the second loop.
            foreach (var variable in variableNamesAndIndexes.OrderBy(a => a.Item1))
            {
                var index = variable.Item2;
                var isFixed = this.AllVariablesStatus[index].IsFixedOrParameter();
                if (isFixed)
                {
                    var value = this.variableValues[index];
                    sb.AppendLine(StringUtilities.FormatWith(format, variable.Item1, "Fixed", GetDisplayValue(value), this.variablesSolvedStatus[index]));
                }
            }

            sb.AppendLine("--------------------Free VARIABLES-----------------------------");
            foreach (var variable in variableNamesAndIndexes.OrderBy(a => a.Item1))
            {
                var index = variable.Item2;
                var isFixed = this.AllVariablesStatus[index].IsFixedOrParameter();
                if (!isFixed)
                {
                    var value = this.variableValues[index];
                    sb.AppendLine(StringUtilities.FormatWith(format, variable.Item1, "Free", GetDisplayValue(value), this.variablesSolvedStatus[index]));
                }
            }
        }

        /// <summary>
        /// Magnitudes up to 1e-08 print as '0'; others use three significant digits, so 12345.6
        /// prints as '1.23E+04'.
        /// </summary>
        private static string GetDisplayValue(double value)
        {
            // Prevent noise in test outputs
            return Math.Abs(value) <= 1e-08 ? "0" : value.ToString("G3", System.Globalization.CultureInfo.InvariantCulture);
        }

        private static void AppendVariableConnectionsGroupsInformation(ISimulation simulation, StringBuilder sb)
        {
            // Casts through object to the concrete flowsheet and simulation types and appends the
            // connection report as returned.
            sb.AppendLine(((NewCode.Flowsheet)(object)simulation.MainFlowsheet).Model.ConnectionReport("Main", (NewCode.Simulation)(object)simulation, false));
        }

        private static void AppendSimulationSpecError(StringBuilder sb, ISimulationInternal simulation)
        {
            // Writes a blank line, then the main flowsheet's over- and under-specification counts.
            sb.AppendLine();
            sb.AppendLine("Number of OverSpecifications: " + simulation.MainIFlowsheet.NumberOfOverSpecifications);
            sb.AppendLine("Number of UnderSpecifications: " + simulation.MainIFlowsheet.NumberOfUnderSpecifications);
        }
    }
}
