using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Framework;
using SolutionEngine.SolutionEngine.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace SolutionEngine.SolutionEngine
{
    [DebuggerDisplay("Id={BlockId}")]
    public class ModelBlock : IModelBlock, IModelNameTable, IModelBlockDataForEqnSystem
    {
        private int[] variablesInModel;
        private int[] fixedVariables;
        private IAnalyzable analyzable;
        private EquationSystem equationSystem;
        private SolvabilityClassification solvabilityClassification;
        private IList<int> equations;
        private IList<int> assignedVariables;
        private IList<int> knownVariables;
        private IList<int> freeVariables;
        private bool hasBeenAdjusted;

        public IAnalyzerResults AnalyzerResults { get; set; }

        /// <summary>
        /// The NameTable is the fullFlattencModel that the block belong to's table - the one that this SHBlock was originally
        /// created with.
        /// We get our equation and variable names using the block's assigned equations and variables, however those are indexes
        /// into the full flat model, so we need full flat model's name table.  
        /// However, when we call SetBlockNumbersForAppend we replace this variable with the new analyzable that has the multi-part
        /// variable names.
        /// </summary>
        private IModelNameTable NameTable => analyzable;

        #region Name Table Properties Proxied to Analyzable
        public IReadOnlyDictionary<string, int> VariableNameToIndex => NameTable.VariableNameToIndex;

        /// <summary>
        /// This dictionary maps VariableId to the index into the arrays of the FlattenedModel and AllIds lists
        /// Note that the DuplicateName variables are not filtered out
        /// </summary>
        public IReadOnlyDictionary<long, int> VariableIdIndexMap => NameTable.VariableIdIndexMap;

        public IReadOnlyDictionary<int, (long, int)> VariableIndexIdMap => NameTable.VariableIndexIdMap;

        /// <summary>
        /// Generally this is the same as SolverServices.Flattened.VariableValue(),
        /// but we make it a property here because we override it during external equation calls.
        /// </summary>
        public IList<double> VariableValues => analyzable.VariableValue;

        public List<SolvedStatusReason> VariableSolvedStatus => analyzable.VariablesSolvedStatus;

        public List<string> VariableErrorMessages => analyzable.VariableErrorMessages;

        public IReadOnlyList<VariableStatus> AllVariableStatuses => analyzable.AllVariablesStatus;

        public IClosedFormSolvableEquationSet ClosedFormSolvableEquationSet { get; private set; }
        #endregion

        public ISolverStatistics SolverStats { get; }

        #region Constructors
        public ModelBlock(IAnalyzable analyzable, IList<int> equations, IList<int> assignedVariables, 
            int[] knownVariables, SquareStatus status = SquareStatus.NotYetSet, bool isBlockTorn = false)
        {
            analyzable.ThrowIfNullArgument(nameof(analyzable), "");   // just to avoid static analysis moaning
            this.analyzable = analyzable;
            this.equations = equations;
            this.assignedVariables = assignedVariables;
            this.knownVariables = knownVariables;
            IsBlockTorn = isBlockTorn;

            // BlockId is a placeholder until the real id is assigned; the constructor never sets
            // it, so a block that keeps showing it was never numbered. Id, and SetTearSolvable's
            // ParentTornBlockId, read from it.
            BlockId = new BlockId(-999, -98765);  // Some junk values so that if we had a bug while assigning the real ones, we would see these values
            // Figure out fixed and free variables
            List<int> freeVariablesList = new List<int>();
            List<int> fixedVariablesList = null;
            variablesInModel = assignedVariables.Concat(knownVariables).ToArray();
            // This must run after equations is stored, because it reads Equations and
            // EquationCount. It also fills UniqueParentEquationSetIndexes, which GetParentIds
            // depends on.
            GetUniqueExternalEquationIndexes();

            foreach (int varIndex in variablesInModel)
            {
                // Each assigned or known variable is split on its global status. Anything other
                // than Free counts as fixed, so FreeVariables plus FixedVariables always covers
                // VariablesInModel.
                if (AllVariableStatuses[varIndex] == VariableStatus.Free)
                    freeVariablesList.Add(varIndex);
                else
                {
                    // The fixed list is created only on first use, so fixedVariables stays null
                    // when no variable is fixed. The FixedVariables getter turns that null into
                    // the shared empty array.
                    if (fixedVariablesList == null)
                        fixedVariablesList = new List<int>();
                    fixedVariablesList.Add(varIndex);
                }
            }

            if (fixedVariablesList != null)
                fixedVariables = fixedVariablesList.ToArray();
            freeVariables = freeVariablesList.ToArray();

            // This is assigned count minus equation count. For example, 4 assigned variables and 3
            // equations give 1, while a square block gives 0. It is set once here, and
            // AdjustForAppend does not recompute it.
            DegreesOfFreedom = AssignedVariables.Count - Equations.Count;
            SolvedState = SolvedStatus.Unsolved;
            SquareStatus = status;

            // Initialize stats collector if not the empty square block
            if (SquareStatus != SquareStatus.NotSquare)
            {
                SolverStats = new SolverStatistics(SolvabilityClassification.NotYetSet, Equations.Count);
            }

        }
        #endregion
        #region Set SolvabilityClassification & Tear methods
        // In order to set ClosedFormSolvableEquationSet, we need an SHBlock, but creation of these blocks is now split in several steps to handle 
        // descretized states.  We want to keep SHBlock immutable, so we just don't call it until we're done creating it, but then at that point we 
        // need to set the ClosedFormSolvableEquationSet.  
        public void SetClosedFormSolvable()
        {
            SolvabilityClassification = SolvabilityClassification.ClosedFormSolvable;
            // The classification is set before the empty check, so a block with no equations is
            // still marked closed form. Its ClosedFormSolvableEquationSet stays unchanged, though.
            if (Equations.IsNullOrEmpty())
            {
                LogUtilities.WriteLine("Warning: SetClosedFormSolvable() called on a block with no equations");
                return;
            }
            // The first equation's parent set stands for the whole block. This assumes every
            // equation in the block shares that parent; GetExternalEquationSetUsedByAllEquations
            // is the method that actually checks this.
            int eqn = Equations[0];
            ClosedFormSolvableEquationSet = analyzable.SolnEquations[eqn].ParentEquationSet;
        }

        public void SetGeneralSolvable()
        {
            SolvabilityClassification = SolvabilityClassification.GeneralSolvable;
            ClosedFormSolvableEquationSet = null;
        }

        public void SetTearSolvable()
        {
            SolvabilityClassification = SolvabilityClassification.TearSolvable;
            // AnalyzerResults may not be set yet, so the torn id is only passed to the inner
            // collection when both it and Solvable exist.
            if (AnalyzerResults?.Solvable != null)
                AnalyzerResults.Solvable.ParentTornBlockId = Id;
            ClosedFormSolvableEquationSet = null;
        }


        public SolvabilityClassification SolvabilityClassification
        {
            get => solvabilityClassification;
            private set
            {
                solvabilityClassification = value;
                // SolverStats is null for blocks that were not NotSquare at construction, so the
                // classification is only mirrored into the stats when they exist.
                if (SolverStats != null)
                    SolverStats.Classification = solvabilityClassification;
            }
        }
        #endregion Set SolvabilityClassification & Tear methods

        // Note that this ties the blocks immutablity just a little bit because caller might change the state later, but for performance reasons
        // we are making this a mutable value.  There is not a great way to make something a final parameter passed in.  The previous implementation 
        // used a bit manipulation method to set or pass back the whole state, which was tedious and did not work as nice as this.
        public SolvedStatus SolvedState 
        {
            get => solvedState;
            set  //  Should only be called by Analyzer.SetSolvedStatusAndErrorMessages
            {
                // Setting the same state again is a no-op, so repeating Stale does not reset the
                // variable statuses a second time.
                if (value == solvedState)
                    return;
                solvedState = value;   // May be redundant if always unsolved, but it's easier to think about than the more efficient code
                // Moving to Stale marks every assigned variable Solved with an empty message.
                // Other transitions leave the variable statuses alone.
                if (value == SolvedStatus.Stale)
                    SetAssignedVariableSolvedStatus(SolvedStatusReason.Solved, String.Empty);
            }
        } 
        private SolvedStatus solvedState;
        public string SolverMessageAndVariableTable
        {
            get
            {
                // This builds the equation system lazily if it does not exist yet, so reading this
                // property has that side effect.
                string cachedBtSummary = GetEquationSystem().GetVariableInfoTableForClosedFormSolvableBlock();
                var psb = PooledStringBuilder.GetInstance();
                StringBuilder sb = psb.Builder;
                if (!SolverMessageHeader.IsNullOrEmpty())
                {
                    sb.AppendLine(SolverMessageHeader);
                    sb.AppendLine();
                }
                sb.AppendLine(SolverMessage);
                sb.AppendLine(cachedBtSummary);
                return psb.ToStringAndFree().TrimEnd();
            }
        }

        public string SolverMessageHeader { get; set; }

        public string SolverMessage
        {
            get
            {
                // In a closed-form block the message always comes from the shared parent equation
                // set. As a result, every block under the same parent reports the same text.
                if (ClosedFormSolvableEquationSet != null)
                    return ClosedFormSolvableEquationSet.SolverErrorMessage;
                return solverMessage;
            }
            set
            {
                // A set is silently dropped while ClosedFormSolvableEquationSet is non-null. A
                // value stored before SetClosedFormSolvable becomes hidden by the parent's
                // message.
                if (ClosedFormSolvableEquationSet == null)
                    solverMessage = value;
                //else ignore attempted sets to the SolverMessage because we use the one from the parent equation set
            }
        }
        private string solverMessage;

        public bool IsBlockTorn { get; }

        /// <summary>
        /// Returns the inner solvable ModelBlockCollection if this is a torn block. Null otherwise.
        /// </summary>
        /// <returns></returns>
        public IModelBlockCollection GetInnerModelBlockCollection()
        {
            if (IsBlockTorn)
                return AnalyzerResults.Solvable;
            return null;
        }
        public bool HasTornError { get; set; } = false;

        /// <summary>
        /// These casts rely on the stored lists also implementing IReadOnlyList&lt;int&gt;, which
        /// List&lt;int&gt; and arrays both do.
        /// </summary>
        public IReadOnlyList<int> Equations => (IReadOnlyList<int>)equations;
        public IReadOnlyList<int> AssignedVariables => (IReadOnlyList<int>)assignedVariables;
        public IReadOnlyList<int> KnownVariables => (IReadOnlyList<int>)knownVariables;
        public IReadOnlyList<int> FreeVariables => (IReadOnlyList<int>)freeVariables;
        public IReadOnlyList<int> FixedVariables
        {
            get
            {
                if (fixedVariables == null)
                    return EmptyIntList;
                return fixedVariables;
            }
        }
        public IReadOnlyList<int> VariablesInModel => variablesInModel;

        public string Message { get; set; }
        public string ShortMessage { get; set; }

        public BlockId BlockId { get; set; }

        public int Id => BlockId.Id;

        public int DegreesOfFreedom { get; }
        public int EquationCount => Equations.Count;
        public int VariableCount => VariablesInModel.Count;

        #region SquareStatus
        public SquareStatus SquareStatus { get; set; }
        #endregion

        #region Summaries
        public string Summary()
        {
            string baseSummary = StringUtilities.FormatWith("Eqn: <{0}>  Assigned: <{1}>   Known: <{2}>",
                string.Join(", ", Equations), string.Join(", ", AssignedVariables), string.Join(", ", KnownVariables));
            if (FixedVariables.Count > 0)
                return baseSummary + StringUtilities.FormatWith("  Fixed: <{0}>", string.Join(",", FixedVariables));
            return baseSummary;
        }
        #endregion Summaries

        #region Single Block EquationSystem
        public IEquationSystem GetEquationSystem()
        {
            // The system is created once and cached. AdjustForAppend clears it so it gets rebuilt
            // against the new analyzable.
            return equationSystem ??= new EquationSystem(this, analyzable);
        }

        /// <summary>
        /// Called at the beggining of every solve.  At the end of every solve, the error marks on this block will be set indicating how the 
        /// solve went.
        /// </summary>
        public void ResetStatus(bool isDynamicMode)
        {
            string statusMessage = StringResources.SolvedStatusStale;
            SolvedStatusReason status = SolvedStatusReason.NotSolved;
            // In dynamic mode, variables are marked Solved with no message instead of NotSolved
            // with the stale text.
            if (isDynamicMode)
            {
                statusMessage = String.Empty;
                // We clear StatusMessage here so that it isn't displayed as a warning in dynamics.
                status = SolvedStatusReason.Solved;  // So the variable colors are zero or one, not 2 or 3
            }
            // Set Variables and equations to "stale"
            SetAssignedVariableSolvedStatus(status, statusMessage);
            ClearEquationErrors();

            // Setting SolvedState last matters: the setter's Stale branch would otherwise
            // overwrite the statuses just set. Unsolved does not trigger it.
            SolvedState = SolvedStatus.Unsolved;
        }

        public void ClearEquationErrors()
        {
            SetSolvedStatus(ErrorType.None, string.Empty);
        }
        #endregion

        #region Mapping Multi-Block Variables and Equations To Unique Parent Classes
        public IReadOnlyList<int> UniqueParentEquationSetIndexes { get; private set; }
        public HashSet<string> GetParentIds()
        {
            // This returns the shared static empty set when there are no parents, so callers must
            // not modify the result.
            if (UniqueParentEquationSetIndexes.IsNullOrEmpty())
                return EmptyHashSet;
            HashSet<string> parentIds = new HashSet<string>(UniqueParentEquationSetIndexes.Count);
            foreach (int parentEquationSetIndex in UniqueParentEquationSetIndexes)
            {
                parentIds.Add(analyzable.SolnEquations[parentEquationSetIndex].ParentEquationSet.Id);
            }
            return parentIds;
        }

        /// <summary>
        /// This is run once on instantiation.  It does not change with sub-block colorings (which do not need knowledge of external
        /// nor continuous parent classes).  I intended to call it again after sub-blocking to reduce the number of set oprations needed.
        /// </summary>
        private void GetUniqueExternalEquationIndexes()
        {
            // This optimization was added because there are so many single equation solve modules.
            if (EquationCount == 1)
            {
                // For one equation, the list holds that equation's own index only when it has a
                // parent set. In both this path and the loop below, the entries are equation
                // indexes, not set indexes.
                int equationIndex = Equations[0];
                UniqueParentEquationSetIndexes = analyzable.SolnEquations[equationIndex].ParentEquationSet != null
                    ? (IReadOnlyList<int>)new List<int>(1) { equationIndex }
                    : EmptyIntList;
                return;
            }
            HashSet<IClosedFormSolvableEquationSet> visitedSet = new HashSet<IClosedFormSolvableEquationSet>();
            List<int> uniqueEquations = null;  // Lazy instantiation - Most blocks have no external equations
            for (int i = 0; i < EquationCount; i++)
            {
                int equationIndex = Equations[i];
                IClosedFormSolvableEquationSet parentSet = analyzable.SolnEquations[equationIndex].ParentEquationSet;
                // HashSet.Add returns false for a set already seen, so only the first equation of
                // each parent set is recorded. Blocks with several equations from one parent get a
                // single entry.
                if (parentSet != null && visitedSet.Add(parentSet))
                {
                    if (uniqueEquations == null)
                    {
                        uniqueEquations = new List<int>();
                    }
                    uniqueEquations.Add(equationIndex);
                }
            }
            UniqueParentEquationSetIndexes = (IReadOnlyList<int>)uniqueEquations ?? EmptyIntList;
        }
        #endregion

            #region Methods to Set Solved Status
            /// <summary>
            /// Sets the state of the equations in this block
            /// </summary>
            /// <param name="errorType"></param>
            /// <param name="message"></param>
        public void SetSolvedStatus(ErrorType errorType, string message)
        {
            // Only closed-form blocks need the extra work below. Every other classification writes
            // the status straight onto its own equations.
            if (SolvabilityClassification != SolvabilityClassification.ClosedFormSolvable)
            { // Non-external equations can be set directly
                SetEqnSolvedStatus(errorType, message);
                return;
            }

            // Parent equation lists are collected into a set so each shared list is visited once,
            // even when several block equations point to it.
            HashSet<ISolnEquations> parentEqSetSet = new HashSet<ISolnEquations>();
            foreach (int eqIndex in Equations)
            {
                IClosedFormSolvableEquationSet parentEqnSet = analyzable.SolnEquations[eqIndex].ParentEquationSet;
                if (parentEqnSet != null)
                    parentEqSetSet.Add(parentEqnSet.ExternalEquations); // The Parent types equations need to be set.
                else // The equation == null, so it's not an external equation; we can set its error state now.
                    SetEqnSolvedStatus(eqIndex, errorType, message);
            }

            // Now set all of the External Equations as having been evaluated.
            foreach (ISolnEquation equation in parentEqSetSet.SelectMany(e => e.Equations))
            {
                int slotIndex = equation.Index;
                // In incremental mode, equation.Index is global, but the slots are offset by the
                // incremental start. Example: index 120 with a start of 100 writes slot 20.
                if (analyzable.IsIncremental)
                    slotIndex -= analyzable.StartingEquationNumberIncremental;
                if (!equation.IsPruned)
                    SetEqnSolvedStatus(slotIndex, errorType, message);
            }
        }

        /// <summary>
        /// This sets the equation's solved error state directly to the equation.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="errorType"></param>
        /// <param name="message"></param>
        public void SetEqnSolvedStatus(int index, ErrorType errorType, string message)
        {
            try
            {   // With external equations marked as "evaluated", the index might be oom at this point, so just catch it.
                // Indexes that land outside the list after the incremental shift throw
                // ArgumentOutOfRangeException, and that equation is simply skipped.
                analyzable.SolnEquations[index].SetSolvedStatus(errorType, message);
            }
            catch (ArgumentOutOfRangeException _)
            {
            }
        }

        /// <summary>
        /// This is called in MarkEvaluatedF/G/H.  If a derivative equation has an eqnfinst equation 
        /// as its reference function mark the referenced function as evaluated now.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="errorType"></param>
        /// <param name="message"></param>
        public int CheckForReferenceDerivativeEqn(int index, ErrorType errorType, string message)
        {
            // Only the reference index is returned. errorType and message are not used and nothing
            // is marked.
            return analyzable.SolnEquations[index].ReferenceEquationIndex;
        }

        public void SetVariableSolvedStatus(int index, SolvedStatusReason solvedStatus, string message)
        {
            analyzable.SetVariableSolvedStatus(index, solvedStatus, message);
        }

        public void SetEqnSolvedStatus(ErrorType errorType, string message)
        {
            foreach (int eqIndex in Equations)
                SetEqnSolvedStatus(eqIndex, errorType, message);
        }

        public void SetAssignedVariableSolvedStatus(SolvedStatusReason solvedStatus, string message)
        {
            foreach (int varIndex in AssignedVariables)
                SetVariableSolvedStatus(varIndex, solvedStatus, message);
        }
        #endregion Block Implementation

        #region Methods For Analyzable / GeneralMatrix
        /// <summary>
        ///  Note that this Equations variable contains gaps when in incremental mode.
        ///  It is imperative that the Analyzable never call this (start using SHBlock.Equations instead)
        /// </summary>
        /// <returns></returns>
        public int GetEquationCount()  
        {
            return Equations.Count;
        }
        public string GetEquationName(int globalIndex)
        {
            return  NameTable.GetEquationName(globalIndex);
        }
        public string GetEquationFormula(int globalIndex)
        {
            return NameTable.GetEquationFormula(globalIndex);
        }
        public string GetVariableName(int index)
        {
            return NameTable.GetVariableName(index);
        }
        public int GetVariableCount()
        {
            return NameTable.GetVariableCount();  // This is only used on a flat model once we are done parsing.
        }

        public string GetResolvedVariableName(int index)
        {
            return NameTable.GetResolvedVariableName(index);
        }
        public IReadOnlyDictionary<string, string> ConnectedVariableFirstName => NameTable.ConnectedVariableFirstName; 

        public string GetEquationDescription(int index)
        {
            return NameTable.GetEquationDescription(index);
        }
        public string GetVariableDescription(int index)
        {
            return NameTable.GetVariableDescription(index);
        }
        public (string detailed, string compressed) ToStringSummarySorted()
        {
            StringBuilder sb = new StringBuilder();
            string shortBlockType = SolvabilityClassification.ShortName();
            if (shortBlockType == "Torn")
            {
                // AnalyzerResults.Solvable must be set when the classification's short name is
                // "Torn".
                int numberOfSubBlocks = AnalyzerResults.Solvable.Count;
                sb.AppendLine(StringUtilities.FormatWith("Summary for block:  {0} ({1})  {2} {3} blocks", BlockId, EquationCount, numberOfSubBlocks, shortBlockType));
            }
            else
                sb.AppendLine(StringUtilities.FormatWith("Summary for block:  {0} ({1})  {2}", BlockId, EquationCount, shortBlockType));
            var (message, header) = Equations.BlockSummaryVertical(GetEquationName, "Equations", true, true);
            sb.AppendLineIfNotNullOrEmpty(header);
            var variablesSummary = VariablesInModel.BlockSummaryVertical(GetResolvedVariableName, "Variables", true, true).header;
            sb.AppendLineIfNotNullOrEmpty(variablesSummary);
            var knownVariablesSummary = KnownVariables.BlockSummaryVertical(GetResolvedVariableName, "Known Variables", true, true).header;
            sb.AppendLineIfNotNullOrEmpty(knownVariablesSummary);
            var fixedVariablesSummary = FixedVariables.BlockSummaryVertical(GetResolvedVariableName, "Fixed Variables", true, true).header;
            sb.AppendLineIfNotNullOrEmpty(fixedVariablesSummary);
            string shortMessage = sb.ToString();
            // The pieces are swapped on purpose: the equation table goes out as shortMessage, and
            // the built summary with all the headers goes out as message.
            return (message, shortMessage);
        }

        /// <summary>
        /// Prints the block id and a summary of each equation and variable in the block along with its error type and message.
        /// </summary>
        /// <returns></returns>
        public string ToStringSummary()
        {
            var psb = PooledStringBuilder.GetInstance();
            StringBuilder sb = psb.Builder;
            sb.AppendLine(StringUtilities.FormatWith("Summary for block:  {0}", BlockId));
            sb.AppendLine("Equations:");
            for (int i = 0; i < Equations.Count; i++)
            {
                int eqNum = Equations[i];
                ISolnEquation equation = analyzable.SolnEquations[eqNum];
                sb.AppendLine(StringUtilities.FormatWith("{0,-3} {1,-5} {2,-30} {3, -12} {4}", i, eqNum, GetEquationName(eqNum), equation.EquationErrorType, equation.ErrorMessage));
            }
            sb.AppendLine();

            sb.AppendLine("Variables:");
            for (int i = 0; i < variablesInModel.Length; i++)
            {
                int varNum = variablesInModel[i];
                sb.AppendLine(StringUtilities.FormatWith("{0,-3} {1,-5} {2,-30} {3,-12} {4}", i, varNum, GetResolvedVariableName(varNum), VariableSolvedStatus[varNum], VariableErrorMessages[varNum]));
            }

            sb.AppendLine();
            sb.AppendLineIfNotNullOrEmpty(FreeVariables.ListSummary(GetResolvedVariableName, -1, "Free : ", false, false));
            sb.AppendLineIfNotNullOrEmpty(FixedVariables.ListSummary(GetResolvedVariableName, -1, "Fixed : ", false, false));
            return psb.ToStringAndFree();
        }
        /// <summary>
        /// Prints the block summary on one line.
        /// </summary>
        /// <param name="maxValuesToPrint">The maximum number of variables or equations to be shown before truncating it with '...'</param>
        /// /// <param name="showKnownVariables"></param>
        /// <returns></returns>
        public string SummaryOneLine(int maxValuesToPrint, bool showKnownVariables = true, bool show1x1Blocks = true)
        {
            string equationList = Equations.ListSummary(NameTable.GetEquationName, maxValuesToPrint, "", true, false);
            string varList = AssignedVariables.ListSummary(NameTable.GetResolvedVariableName, maxValuesToPrint, "", false, false);
            string knownList = showKnownVariables
                ? KnownVariables.ListSummary(NameTable.GetResolvedVariableName, maxValuesToPrint, "", false, false) : string.Empty;
            string bid = StringUtilities.FormatWith(
                knownList.Length > 0
                ? "{0,-7} {1,-7} {2} for {3} (Known: {4})"
                : "{0,-7} {1,-7} {2} for {3}", BlockId, SolvabilityClassification.ShortName(),
                equationList, varList, knownList);
            // The formula is appended only for single-equation top-level blocks, not sub-blocks.
            if (Equations.Count == 1 && !BlockId.IsSubBlock)
                return bid + "   " + NameTable.GetEquationFormula(Equations[0]);
            return bid;
        }

        public string SummaryVerbose(bool showKnownVariables = true)
        {
            var psb = PooledStringBuilder.GetInstance();
            StringBuilder sb = psb.Builder;
            // Blocks under five equations are shown on one line with no truncation (a very large
            // maximum). Larger blocks use the multi-line layout.
            if (Equations.Count < 5)
            {
                sb.Append(SummaryOneLine(99999999, showKnownVariables));
                if (IsBlockTorn)
                {
                    sb.AppendLine();
                    sb.Append("                " + TornReport());
                }
                return psb.ToStringAndFree();
            }
            if (IsBlockTorn)
                sb.AppendLine(StringUtilities.FormatWith("{0,-7} {1,-7} {2} eqns in {3} sub-blocks.   {4}", BlockId, SolvabilityClassification.ShortName(),
                    Equations.Count, AnalyzerResults.Solvable.Count, TornReport()));
            else
                sb.AppendLine(StringUtilities.FormatWith("{0,-7} {1,-7} {2} equations.", BlockId, SolvabilityClassification.ShortName(), Equations.Count));
            sb.AppendLine(Equations.ListSummary(NameTable.GetEquationName, -1, "       Equations:     ", false, false));
            sb.AppendLine(AssignedVariables.ListSummary(NameTable.GetResolvedVariableName, -1, "       Assigned Vars: ", false, false));
            string knownsList = showKnownVariables
                ? KnownVariables.ListSummary(NameTable.GetResolvedVariableName, -1, "       Known Vars:    ", false, false)
                : string.Empty;
            sb.AppendLineIfNotNullOrEmpty(knownsList);
            return psb.ToStringAndFree();
        }

        public string ErrorMessageReport()
        {
            var psb = PooledStringBuilder.GetInstance();
            StringBuilder sb = psb.Builder;
            sb.AppendLine(StringUtilities.FormatWith("Block {0} has SolvedState: {1}  and the following Solver Message:", BlockId, SolvedState));
            sb.AppendLine(SolverMessage);
            sb.AppendLine("-------- end of Solver message -----------");
            sb.AppendLine();
            foreach (int varIndex in Equations)
            {
                ISolnEquation equation = analyzable.SolnEquations[varIndex];
                sb.AppendLine(StringUtilities.FormatWith("   {0,-5} has ErrorMessage: '{1}'", equation.Name, equation.ErrorMessage));
            }
            foreach (int varIndex in AssignedVariables)
            {
                sb.AppendLine(StringUtilities.FormatWith("   {0,-5} has ErrorMessage: '{1}'", GetResolvedVariableName(varIndex),
                    VariableErrorMessages[varIndex]));
            }
            return psb.ToStringAndFree();
        }

        public string TornReport()
        {
            var eqnSystem = GetEquationSystem();
            // TearIncidence is indexed by global equation number. Only equations with a non-null
            // tear entry count as torn.
            var torn = Equations.Where(e => eqnSystem.TearIncidence[e] != null).Distinct().ToList();
            var tornVars = torn.SelectMany(e => eqnSystem.TearIncidence[e]).Distinct().ToList();
            string tornEqns = torn.ListSummary(NameTable.GetEquationName, -1, "", shorten:true, false);
            string tornVarList = tornVars.ListSummary(NameTable.GetResolvedVariableName, -1, "", shorten: true, false);
            string rpt = StringUtilities.FormatWith("Torn Eqns {0}.   Torn Vars {1}", tornEqns, tornVarList);
            // Torn variables that are also known are flagged, since a variable that is torn and
            // known at once is reported as unusual.
            var knows = tornVars.Intersect(KnownVariables).Select(NameTable.GetResolvedVariableName).ToArray();
            if (knows.Length > 0)
                rpt += StringUtilities.FormatWith("\r\n             Unusual: The following {0} torn variables are also known:  {1}", knows.Length, String.Join(", ", knows));
            return rpt;
        }
        public string ToSortedCsvTableVariables(string title = "Variables", bool showValues = false)
        {
            var psb = PooledStringBuilder.GetInstance();
            StringBuilder sb = psb.Builder;
            sb.AppendLineIfNotNullOrEmpty(title);
            // Rows are keyed by resolved name, so two variables with the same name keep only the
            // last one written. Later loops can overwrite earlier types; for example, a fixed
            // variable in KnownVariables stays Fixed because Except removes it.
            var dictionary = new Dictionary<string, (string name, int assignedIndex, int globalId, string type)>();
            var eqnSystem = GetEquationSystem();
            if (SolvabilityClassification == SolvabilityClassification.ClosedFormSolvable)
            {
                foreach (var i in eqnSystem.ClosedFormVariables)
                {
                    string @type = "Known";
                    if (AllVariableStatuses[i] == VariableStatus.Fixed)
                       type = "Fixed";
                    else if (AssignedVariables.Contains(i))
                       type = "Free";
                    string name = GetResolvedVariableName(i);
                    // The -999 position marks that no bounds column exists, so these rows print
                    // without lower and upper values.
                    dictionary[name] = (name, -999, i, type);
                }
            }
            else
            {
                for (int i = 0; i < AssignedVariables.Count; i++)
                {
                    int globalIndex = AssignedVariables[i];
                    string name = GetResolvedVariableName(globalIndex);
                    dictionary[name] = (name, i, globalIndex, "Free");
                }
                foreach (int globalIndex in FixedVariables)
                {
                    string name = GetResolvedVariableName(globalIndex);
                    dictionary[name] = (name, -1, globalIndex, "Fixed");
                }

                foreach (int globalIndex in KnownVariables.Except(FixedVariables))
                {
                    string name = GetResolvedVariableName(globalIndex);
                    dictionary[name] = (name, -1, globalIndex, "Known");
                }
            }

            var keyValues = dictionary.OrderBy((key) => key.Key).Select((kvp) => kvp.Value);
            if (!showValues)
            {
                foreach (var (name, sortedPosition, globalIndex, type) in keyValues)
                {
                    string id = globalIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    string str = type;
                    sb.AppendLine(StringUtilities.FormatWith("{0}, {1}, {2}", name, id, str));
                }
                return psb.ToStringAndFree();
            }
#pragma warning disable RCS1179 // Unnecessary assignment
            // GetBounds fills the first array with lower bounds, despite its name. Both arrays are
            // indexed by position within AssignedVariables, which is why only rows with a
            // non-negative position look them up.
            double[] upr = new double[eqnSystem.Size];
            double[] currentValues = new double[eqnSystem.Size];
            eqnSystem.GetBounds(currentValues, upr);
#pragma warning restore RCS1179 // Unnecessary assignment
            foreach (var (name, sortedPosition, globalIndex, type) in keyValues)
            {
                int id = globalIndex;
                // The printed id is 1-based: global index 0 is written as 1. The CSV without
                // values prints the 0-based index instead.
                id++;
                double @value = eqnSystem.AllVariableValues[globalIndex];
                if (sortedPosition >= 0)
                {
                    double lower = currentValues[sortedPosition];
                    double upper = upr[sortedPosition];
                    sb.AppendLine(StringUtilities.FormatWith("{0}, {1}, {2}, {3}, {4}, {5}", name, id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        type, value.ToString("G8", System.Globalization.CultureInfo.InvariantCulture), lower.ToString("G8", System.Globalization.CultureInfo.InvariantCulture),
                        upper.ToString("G8", System.Globalization.CultureInfo.InvariantCulture)));
                }
                else
                    sb.AppendLine(StringUtilities.FormatWith("{0}, {1}, {2}, {3}", name, id.ToString(System.Globalization.CultureInfo.InvariantCulture), type,
                        value.ToString("G8", System.Globalization.CultureInfo.InvariantCulture)));
            }
            return psb.ToStringAndFree();
        }
        #endregion
        #region Solver Diagnostic Methods
        public string IterationHistorySummary(string title = "")
        {
            var eqnSystem = GetEquationSystem();
            SolverStats.IterationHistory.AssignNames(eqnSystem.GetVariableName, eqnSystem.GetEquationName);
            return SolverStats.IterationHistorySummary(title, BlockId);
        }

        public string SolverStatsSummary(bool includeProfiling)
        {
            var eqnSystem = GetEquationSystem();
            SolverStats.IterationHistory.AssignNames(eqnSystem.GetVariableName, eqnSystem.GetEquationName);
            return SolverStats.Summary(includeProfiling, BlockId);
        }

        public string IterationHistorySummaryForDetInfo(string title = "")
        {
            var eqnSystem = GetEquationSystem();
            SolverStats.IterationHistory.AssignNames(eqnSystem.GetVariableName, eqnSystem.GetEquationName);
            return SolverStats.IterationHistorySummaryForDetInfo(title, BlockId);
        }

        public string SolverStatsSummaryForDetInfo(bool includeProfiling)
        {
            var eqnSystem = GetEquationSystem();
            SolverStats.IterationHistory.AssignNames(eqnSystem.GetVariableName, eqnSystem.GetEquationName);
            return SolverStats.SummaryForDetInfo(includeProfiling, BlockId);
        }

        public string DetailedIterationHistoryCsv(int verbose = 0, string format = "G12")
        {
            // Verbose 0 produces nothing. Verbose 1 adds variable rows, and 2 also adds residual
            // rows.
            if (verbose == 0)
                return string.Empty;

            var eqnSystem = GetEquationSystem();
            var history = SolverStats.IterationHistory;
            history.AssignNames(eqnSystem.GetVariableName, eqnSystem.GetEquationName);
            int size = eqnSystem.Size;
            var upr = new double[size];
            var currentValues = new double[size];
            eqnSystem.GetBounds(currentValues, upr);
            var iterationData = history.IterationData;
            var psb = PooledStringBuilder.GetInstance();
            var sb = psb.Builder;
            // We'll sort the columns alphabetically by variable and equation name.
            // Key is variable name, value is list of variable values in the order of the iterations
            var logStrings = new SortedList<string, List<string>>();
            sb.AppendLine($"Block {BlockId} with {EquationCount} equations");
            sb.AppendLine(String.Join(",",
                    "Name,Type,Min,Max",
                    String.Join(",", iterationData.Select(d => d.IterationNumber)),  // Now output all the Variable Values that we got before
                    "StdDev(5)")
                );
            // The four commas leave Name, Type, Min and Max empty, so the iteration notes line up
            // under the iteration-number columns.
            sb.Append(",,,,");
            for (int i = 0; i < history.Iterations; i++)
            {
                int cutbackSteps = history[i].NumberLineSearchCutbacks;
                string cutbacks = cutbackSteps == 0 ? string.Empty : cutbackSteps.ToString(System.Globalization.CultureInfo.InvariantCulture); 
                sb.Append($"{history[i].Notes.TrimEnd()} {cutbacks},");
            }
            sb.AppendLine();
            if (iterationData.Count > 0)
            {
                var variables = AssignedVariables.Select(GetResolvedVariableName).ToList();
                // Variable rows are written only when the first iteration recorded values. The
                // i-th value is taken to be the i-th assigned variable, matching the bounds order.
                if (!history[0].VariableValues.IsNullOrEmpty())
                {
                    for (int i = 0; i < variables.Count; i++)
                    {
                        var vals = iterationData.Select(d => d.VariableValues[i]).ToList();
                        // This takes the square root of the second item of the five-point average,
                        // which is treated as a variance, to give a standard deviation over the
                        // last five iterations.
                        double stdDev = System.Math.Sqrt(SimSciMath.AverageOfLastPoints(vals, 5).Item2);
                        // the 3 + is high bias on how many iterations is probably reasonable
                        var logVals = new List<double>(3 + vals.Count);
                        logVals.Add(currentValues[i]);  // Min
                        logVals.Add(upr[i]);            // Max
                        logVals.AddRange(vals);         // All the values
                        logVals.Add(stdDev);            // StdDev Calculated
                        // SortedList.Add throws on a duplicate key, so two assigned variables with
                        // the same resolved name would throw here.
                        logStrings.Add(variables[i], logVals.ConvertAll((d) => DoubleToString(d, format)));
                    }
                }
                AppendAllSortedValues(sb, "Variable", logStrings);
                if (verbose == 2)
                {
                    if (!history[0].ResidualValues.IsNullOrEmpty())
                    {
                        // Add in the residual values if that vector got populated (some solvers don't get it right)
                        logStrings.Clear();
                        // One row is written per equation-system slot. Each iteration's
                        // ResidualValues must hold at least size entries.
                        for (int i = 0; i < size; i++)
                        {
                            var vals = iterationData.Select(d => d.ResidualValues[i]).ToList();
                            logStrings.Add(eqnSystem.GetEquationName(i), vals.ConvertAll((d) => DoubleToString(d, format)));
                        }
                    }

                    // This still runs when residuals were skipped. logStrings then still holds the
                    // variable rows, which get printed again under the Residual label.
                    AppendAllSortedValues(sb, "Residual,,", logStrings);
                }
            }
            var residualVals = iterationData.Select(d => d.ResidualMaxNorm).ToList();
            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},,,,{1}\r\n", "Residual Norm", string.Join(",", residualVals));
            var residalEquations = iterationData.Select(d => d.EquationWithMaxResidual).ToList();
            var changedVariables = iterationData.Select(d => d.VariableWithMaxRelativeChange).ToList();
            var percentStep = iterationData.Select(d => d.StepFraction * 100.0).ToList();
            var percentBoundChange = iterationData.Select(d => d.BoundFraction * 100.0).ToList();
            var maxChangedVariableDelta = iterationData.Select(d => d.DeltaOfVariableWithMaxRelativeChange).ToList();
            // Each delta is scaled by the accepted step fraction. For example, a delta of 2.0 at a
            // 50% step gives 1.0.
            var maxChangedDeltas = percentStep.Select((t, i) => maxChangedVariableDelta[i] * t / 100.0).ToList();
            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},,,,{1}\r\n", "Equation with Largest Residual", string.Join(",", residalEquations));
            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},,,,{1}\r\n", "Most Changed Variable (relative)", string.Join(",", changedVariables));
            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},,,,{1}\r\n", "Most Changed Delta", string.Join(",", maxChangedDeltas));
            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},,,,{1}\r\n", "% Step", string.Join(",", percentStep));
            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},,,,{1}\r\n", "% Bound Step", string.Join(",", percentBoundChange));
            return psb.ToStringAndFree();
        }

        private static void AppendAllSortedValues(StringBuilder sb, string valueType, SortedList<string, List<string>> sortedData)
        {
            foreach (var kvp in sortedData)
                sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}, {2}\r\n", kvp.Key, valueType, string.Join(", ", kvp.Value));
        }

        private static string DoubleToString(double d, string format)
        {
            return d.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion Solver Diagnostic Methods

        /// <summary>
        /// The only time you cannot redistribute is with slanted external equations.
        /// </summary>
        /// <returns></returns>
        public IClosedFormSolvableEquationSet GetExternalEquationSetUsedByAllEquations()
        {
            if (Equations.IsNullOrEmpty()) return null;
            int equation = Equations[0];
            IClosedFormSolvableEquationSet firstExternalEquationSet = analyzable.SolnEquations[equation].ParentEquationSet;
            if (firstExternalEquationSet == null)
                return null;
            // This returns null when any equation has a different parent or none at all. The only
            // non-null result is a single parent shared by every equation.
            if (Equations.Any((equation) => analyzable.SolnEquations[equation].ParentEquationSet != firstExternalEquationSet))
                return null;
            return firstExternalEquationSet;
        }

        #region Tear Step
        public void AdjustForAppend(int id, IAnalyzable fullFlattenedModel)
        {
            // A second call is logged but not blocked. It would map the already-global indexes
            // through the incremental-to-global conversion again.
            if (hasBeenAdjusted)
                LogUtilities.WriteLine("ModelBlock.AdjustForAppend(): Attempt to adjust a block " + Id + " twice");
            hasBeenAdjusted = true;
            // Change the private variables that are about to become stale.
            BlockId.Id = id;
            // The equation indexes are converted from incremental to global numbering for the full
            // model. The variable indexes are kept as they are.
            equations = Equations.Select(fullFlattenedModel.GetGlobalEqnIndexFromIncremental).ToList();
            assignedVariables = (IList<int>)AssignedVariables;  // This is really just to mark the intent to not change it in this spot
            knownVariables = (IList<int>)KnownVariables;
            freeVariables = (IList<int>)FreeVariables;
            fixedVariables = FixedVariables.ToArray();
            variablesInModel = VariablesInModel.ToArray(); 
            // The analyzable has to be replaced before GetUniqueExternalEquationIndexes runs,
            // because it looks up parents in analyzable.SolnEquations using the new global
            // indexes.
            analyzable = fullFlattenedModel;
            GetUniqueExternalEquationIndexes();
            equationSystem = null;
        }

        public IClosedFormSolvableEquationSet GetParentEquationSet(int uniqueParentEquationSet)
        {
            return analyzable.SolnEquations[uniqueParentEquationSet].ParentEquationSet;
        }
        #endregion

        #region  STATUS Information Access Methods
        public string GetEquationErrorMessage(int localEquationIndex)
        {
            // The argument is a position within this block and is mapped to the global equation
            // index first.
            return analyzable.SolnEquations[Equations[localEquationIndex]].ErrorMessage;
        }

        public string GetEquationErrorMessageWithGlobalIndex(int globalEquationIndex)
        {
            return analyzable.SolnEquations[globalEquationIndex].ErrorMessage;
        }

        public ISolnEquation GetSolnEquation(int GlobalEquationId)
        {
            return analyzable.SolnEquations[GlobalEquationId];
        }

        public object GetSolverDiagnosticAttribute(string attribute)
        {
            return analyzable.GetSolverDiagnosticAttribute(attribute);
        }

        public bool TryGetOptimizationSettingAttributeDouble(string attribute, out double value)
        {
            return analyzable.TryGetOptimizationSettingAttributeDouble(attribute, out value);
        }

        public bool TryGetSolverDiagnosticAttributeInt(string attribute, out int value)
        {
            return analyzable.TryGetSolverDiagnosticAttributeInt(attribute, out value);
        }

        public bool TryGetSolverDiagnosticAttributeDouble(string attribute, out double value)
        {
            return analyzable.TryGetSolverDiagnosticAttributeDouble(attribute, out value);
        }

        public int GetSolverDiagnosticAttributeInt(string attribute)
        {
            return analyzable.GetSolverDiagnosticAttributeInt(attribute);
        }

        public double GetSolverDiagnosticAttributeDouble(string attribute)
        {
            return analyzable.GetSolverDiagnosticAttributeDouble(attribute);
        }
        #endregion  STATUS Information Access Methods

        /// <summary>
        /// The empty array is shared by every instance and returned to callers, so it must never be
        /// written to through a cast.
        /// </summary>
        static readonly int[] EmptyIntList = Array.Empty<int>();
        static readonly HashSet<string> EmptyHashSet = new HashSet<string>(0);
    }
}
