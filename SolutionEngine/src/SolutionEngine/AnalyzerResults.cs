/*
 * Holds the outcome of a structural analysis of a model: equation blocks sorted into solvable,
 * over-specified, under-specified and dependent-on-over-specified groups, plus sets of variable
 * indices that could be fixed or freed. The constructor replaces null lists with empty ones
 * outside unit testing and derives the fixable and freeable sets. It then finalizes the solvable
 * collection and writes a long and a short message onto each block in all four groups.
 * ToStringRecipe and ToString build a text report from those groups, with each private helper
 * returning one section built in a pooled string builder. AppendValuesFromIncrementalRecipe merges
 * a later partial analysis into this one: it renumbers the appended blocks, drops the full square
 * block and does not rewrite any messages. Two more report methods summarize the external equation
 * sets used by solvable blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Results object whose lists are stored by reference and grown in place by
    /// AppendValuesFromIncrementalRecipe, while callers only see read-only views of them.
    /// </summary>
    public class AnalyzerResults : IAnalyzerResults
    {

        /// <summary>
        /// Caps how many items a summary lists. It is also the threshold in ToStringRecipe: with 11
        /// solvable blocks a size histogram is printed, with 10 it is not.
        /// </summary>
        private const int MaxValuesToPrint = 10;

        /// <summary>
        /// Resolves variable and equation indices into names for every message. Neither constructor
        /// checks it, so it must be non-null whenever a message includes names.
        /// </summary>
        private readonly IModelNameTable nameTable;

        /// <summary>
        /// The three block lists are stored by reference, so appending to them later also changes
        /// any list the caller still holds.
        /// </summary>
        private readonly List<IModelBlock> overSpecified;
        private readonly List<IModelBlock> underSpecified;
        private readonly List<IModelBlock> dependsOnOverSpecified;

        /// <summary>
        /// Builds an empty result: all groups are empty, yet the main constructor still runs its
        /// finalization and message steps on them.
        /// </summary>
        public AnalyzerResults(IModelNameTable nameTable,
                               IModelBlockCollection fullSquareBlock = null)
            : this(overSpecified: new List<IModelBlock>(),
                underSpecified: new List<IModelBlock>(),
                dependsOnOverSpecified: new List<IModelBlock>(),
                solvable: new ModelBlockCollection(new List<IModelBlock>()),
                nameTable: nameTable,
                fullSquareBlock: fullSquareBlock)
        {
        }

        public AnalyzerResults(List<IModelBlock> overSpecified,
                               List<IModelBlock> underSpecified,
                               List<IModelBlock> dependsOnOverSpecified,
                               IModelBlockCollection solvable,
                               IModelNameTable nameTable,
                               IModelBlockCollection fullSquareBlock = null
        )
        {
            // Under unit testing a null list fails an assertion. Elsewhere it is replaced by an
            // empty list, so the SelectMany calls and loops below never see null.
            if (EnvironmentContext.IsUnitTesting)
            {
                AssertUtilities.IsNotNull(overSpecified);
                AssertUtilities.IsNotNull(underSpecified);
                AssertUtilities.IsNotNull(dependsOnOverSpecified);
                AssertUtilities.IsNotNull(solvable);
            }
            else
            {
                if (overSpecified == null)
                {
                    overSpecified = new List<IModelBlock>();
                }
                if (underSpecified == null)
                {
                    underSpecified = new List<IModelBlock>();
                }
                if (dependsOnOverSpecified == null)
                {
                    dependsOnOverSpecified = new List<IModelBlock>();
                }
                if (solvable == null)
                {
                    solvable = new ModelBlockCollection(new List<IModelBlock>());
                }
            }

            Solvable = solvable;
            this.nameTable = nameTable;
            this.dependsOnOverSpecified = dependsOnOverSpecified;
            this.underSpecified = underSpecified;
            this.overSpecified = overSpecified;
            FullSquareBlock = fullSquareBlock;

            // The order matters. The full square block and the solvable collection are finalized
            // here, and SetBlockMessages runs last because it reads all four groups and the name
            // table. Example: under-specified blocks assigning {3,5} and {5,8} give
            // FixableVariables {3,5,8}, because the HashSet drops the duplicate.
            FullSquareBlock?.FinishCreatingSolvableModelsCollection();
            FixableVariables = new HashSet<int>(underSpecified.SelectMany(m => m.AssignedVariables));
            FreeableVariables = new HashSet<int>(overSpecified.SelectMany(m => m.FixedVariables));
            Solvable.FinishCreatingSolvableModelsCollection();
            SetBlockMessages();

        }

        /// <summary>
        /// Settable, and AppendValuesFromIncrementalRecipe sets it to null.
        /// </summary>
        public IModelBlockCollection FullSquareBlock { get; set; }

        public IReadOnlyList<IModelBlock> OverSpecified
        {
            get { return overSpecified; }
        }

        public IReadOnlyList<IModelBlock> UnderSpecified
        {
            get { return underSpecified; }
        }

        public IReadOnlyList<IModelBlock> DependsOnOverSpecified
        {
            get { return dependsOnOverSpecified; }
        }

        /// <summary>
        /// Builds a new list on each read, with over-specified blocks first and then
        /// under-specified ones. Blocks that only depend on over-specified ones are not included,
        /// and changing the returned list does not affect this object.
        /// </summary>
        public IReadOnlyList<IModelBlock> Unsolvable
        {
            get { return OverSpecified.Concat(UnderSpecified).ToList(); }
        }

        public IModelBlockCollection Solvable { get; }

        /// <summary>
        /// Mutable on purpose: AppendValuesFromIncrementalRecipe adds the incremental recipe's
        /// indices to both sets.
        /// </summary>
        public HashSet<int> FreeableVariables { get; }

        public HashSet<int> FixableVariables { get; }

        public IAnalyzerResults IncrementalRecipe {
            get;
            set; }

        public bool IsDiagnosticOptionAdded {
            get; 
            set; }

        /// <summary>
        /// Sections come out in a fixed order: the fixable/freeable header, a blank line, the
        /// histogram (only above 10 blocks), the solvable recipe, the dependent-block note, and
        /// then the stored message of each unsolvable block. showAllValues switches to the verbose
        /// listing and lifts the equation cap in the dependent-block note. showKnownVariables
        /// affects only the verbose listing, and show1X1Blocks only the one-line listing. The whole
        /// text is trimmed at both ends.
        /// </summary>
        public string ToStringRecipe(bool showAllValues = false,
            bool showKnownVariables = true,
            bool showVerboseErrorMessages = true,
            bool show1X1Blocks = true)
        {
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder.Builder;
            string headerString = ToStringHeader();
            stringBuilder.AppendLineIfNotNullOrEmpty(headerString);
            stringBuilder.AppendLine();
            if (Solvable.Count > MaxValuesToPrint)
            {
                stringBuilder.AppendLine(Solvable.HistogramToString("Solvable Model size distribution", false));
            }
            stringBuilder.AppendLineIfNotNullOrEmpty(GetSolvableMessage(showAllValues, showKnownVariables, show1X1Blocks));
            stringBuilder.AppendLineIfNotNullOrEmpty(GetAssignedButUnsolvableMessage(showAllValues));
            stringBuilder.AppendLineIfNotNullOrEmpty(GetRolledupUnsolvableMessages(showVerboseErrorMessages));
            return pooledStringBuilder.ToStringAndFree().Trim();
        }

        /// <summary>
        /// Does not rebuild any text. It prints the Message or ShortMessage already stored on each
        /// over-specified and then each under-specified block, so the text is whatever the block
        /// carries when this runs.
        /// </summary>
        private string GetRolledupUnsolvableMessages(bool verbose)
        {
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder.Builder;
            foreach (IModelBlock modelBlock in this.Unsolvable)
            {
                stringBuilder.AppendLine(verbose ? modelBlock.Message : modelBlock.ShortMessage);
            }
            return pooledStringBuilder.ToStringAndFree().TrimEnd();
        }

        /// <summary>
        /// Lists at most MaxValuesToPrint fixable and freeable variables by resolved name, each
        /// with its own label.
        /// </summary>
        private string ToStringHeader()
        {
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder.Builder;
            stringBuilder.AppendLineIfNotNullOrEmpty(FixableVariables.ListSummary(this.nameTable.GetResolvedVariableName, MaxValuesToPrint, "Fixable Variables "));
            stringBuilder.AppendLineIfNotNullOrEmpty(FreeableVariables.ListSummary(this.nameTable.GetResolvedVariableName, MaxValuesToPrint, "Freeable Variables "));
            return pooledStringBuilder.ToStringAndFree().TrimEnd();
        }


        /// <summary>
        /// Returns empty when no block depends on an over-specified one. Shared variables are those
        /// assigned in over-specified blocks that are also known to dependent blocks. Example:
        /// assigned {1,2,4} and known {2,4,7} give {2,4}, reported as count 2. SetBlockMessages
        /// calls this with false, so the stored message lists at most 10 equations.
        /// </summary>
        private string GetAssignedButUnsolvableMessage(bool showAllValues)
        {
            if (DependsOnOverSpecified.IsNullOrEmpty())
            {
                return string.Empty;
            }
            int maxValuesToPrint = MaxValuesToPrint;
            if (showAllValues)
            {
                // Large enough that the equation list is in effect not capped.
                maxValuesToPrint = 999999;
            }
            IEnumerable<int> assignedVarsInOverSpecifiedBlocks = OverSpecified.SelectMany(m => m.AssignedVariables);
            IEnumerable<int> knownVars = DependsOnOverSpecified.SelectMany(m => m.KnownVariables);
            // Intersect yields each shared index once, so the count is of distinct variables.
            var commonVariables = assignedVarsInOverSpecifiedBlocks.Intersect(knownVars).ToList();
            string commonVarsList = commonVariables.ListSummary(this.nameTable.GetResolvedVariableName, -1,
                errorIfNull: false, ifNotEmptyReturnUntouchedIfNull: false);
            var assignedEquationsIndices = DependsOnOverSpecified.SelectMany(m => m.Equations).ToList();
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder.Builder;
            stringBuilder.AppendLine("\r\nThese are well determined but can't be solved, because they depend on variables in the Overspecified block:");
            string equationString = assignedEquationsIndices.ListSummary(this.nameTable.GetEquationName, maxValuesToPrint,
                ifNotEmptyReturnUntouchedIfNull: false);
            stringBuilder.AppendLine("   Equations {0}".FormatWith(equationString));
            stringBuilder.AppendLine("   Variables shared with overspecified blocks ({0}): {1}"
                .FormatWith(commonVariables.Count, commonVarsList));
            return pooledStringBuilder.ToStringAndFree().TrimEnd();
        }

        /// <summary>
        /// Returns empty when there are no solvable blocks. Otherwise it writes a count line and
        /// then the verbose or one-line listing. Example: three blocks with 1, 2 and 4 equations
        /// give "7 solvable equations in 3 blocks".
        /// </summary>
        private string GetSolvableMessage(bool showAllValues, bool showKnownVariables, bool show1X1Blocks)
        {
            if (Solvable.IsNullOrEmpty())
            {
                return string.Empty;
            }

            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder.Builder;
            stringBuilder.AppendLine("Solution Recipe: {0} solvable equations in {1} blocks".FormatWith(
                this.Solvable.SelectMany(m => m.Equations).Count(), this.Solvable.Count));
            stringBuilder.AppendLine(showAllValues
                ? GetVerboseSolvableMessage(showKnownVariables)
                : GetOneLineSolvableMessage(show1X1Blocks));
            return pooledStringBuilder.ToStringAndFree().Trim();
        }

        /// <summary>
        /// Lists solvable blocks that do not depend on the variable named "dt". It needs a
        /// non-empty Solvable whose first block is also an IModelNameTable containing that name.
        /// Example: 5 blocks with dependents {1,3} give time-independent blocks {0,2,4}. A formula
        /// is looked up only for single-equation blocks, through the name table cast to
        /// IAnalyzable.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private string GetTimeIndependentBlocks()
        {
            // ReSharper disable once PossibleNullReferenceException
            int dtIndex = ((IModelNameTable)this.Solvable[0]).VariableNameToIndex["dt"];
            IReadOnlyList<int> dependentBlocks = Solvable.GetDependentBlocksFromVariable(dtIndex);
            int[] timeIndependentBlocks =
                Enumerable.Range(0, this.Solvable.Count).Except(dependentBlocks).ToArray();
            int numTimeIndependentEqns = timeIndependentBlocks.Sum(b => Solvable[b].EquationCount);
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder sb = pooledStringBuilder.Builder;
            sb.AppendLine("Time-independent blocks ({0} blocks with {1} eqns)"
                .FormatWith(timeIndependentBlocks.Length, numTimeIndependentEqns));
            string eqn = string.Empty;
            foreach (int blockIndex in timeIndependentBlocks)
            {
                IModelBlock block = Solvable[blockIndex];
                if (block.EquationCount == 1)
                {
                    eqn = ((IAnalyzable)nameTable).SolnEquations[block.Equations[0]].Formula;
                }
                sb.AppendLine("  " + block.SummaryVerbose(true) + "      " + eqn);
            }
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Prints every solvable block. A block that carries its own AnalyzerResults has its nested
        /// solvable blocks printed right after it, one level deep only.
        /// </summary>
        private string GetVerboseSolvableMessage(bool showKnownVariables)
        {
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder.Builder;
            foreach (IModelBlock modelBlock in Solvable)
            {
                stringBuilder.AppendLine("  " + modelBlock.SummaryVerbose(showKnownVariables));
                if (modelBlock.AnalyzerResults != null)
                {
                    foreach (IModelBlock modelBlock2 in modelBlock.AnalyzerResults.Solvable)
                    {
                        stringBuilder.AppendLine("  " + modelBlock2.SummaryVerbose(showKnownVariables));
                    }
                }
            }
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// When show1X1Blocks is false, blocks with a single equation are skipped at both levels. A
        /// skipped outer block also hides its nested blocks and its tear report, because those are
        /// printed only inside the outer loop.
        /// </summary>
        private string GetOneLineSolvableMessage(bool show1X1Blocks = true)
        {
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder.Builder;
            var blocksWeCareAbout = show1X1Blocks ? Solvable : Solvable.Where(m => m.EquationCount > 1);
            foreach (IModelBlock modelBlock in blocksWeCareAbout)
            {
                stringBuilder.AppendLine(modelBlock.SummaryOneLine(AnalyzerResults.MaxValuesToPrint));
                if (modelBlock.AnalyzerResults != null)
                {
                    stringBuilder.AppendLine("                   " + modelBlock.TornReport());
                    var blocksToDisplay = show1X1Blocks 
                        ? modelBlock.AnalyzerResults.Solvable 
                        : modelBlock.AnalyzerResults.Solvable.Where(m => m.EquationCount > 1);
                    foreach (IModelBlock modelBlock2 in blocksToDisplay)
                    {
                        stringBuilder.AppendLine(modelBlock2.SummaryOneLine(AnalyzerResults.MaxValuesToPrint, show1X1Blocks));
                    }
                }
            }
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// DegreesOfFreedom is taken as an absolute value so the count reads positive whatever its
        /// sign. The short form is a single line listing up to 10 fixed variables. The verbose form
        /// is delegated.
        /// </summary>
        private string GetOverSpecifiedMessage(IModelBlock overSpecifiedBlock, bool verbose = true)
        {
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder.Builder;
            string equationsString = overSpecifiedBlock.Equations.ListSummary(this.nameTable.GetEquationName, MaxValuesToPrint,
                ifNotEmptyReturnUntouchedIfNull: false);
            IReadOnlyList<int> fixedVars = overSpecifiedBlock.FixedVariables; 
            int dof = Math.Abs(overSpecifiedBlock.DegreesOfFreedom);
            if (!verbose)
            {
                string fixedVarsString = fixedVars.ListSummary(this.nameTable.GetResolvedVariableName,
                    AnalyzerResults.MaxValuesToPrint, errorIfNull: false, ifNotEmptyReturnUntouchedIfNull: false);
                stringBuilder.AppendLine(("Equations {0} are OVERSPECIFIED. " +
                                   "Unspecify {1} of these fixed variables: {2}")
                    .FormatWith(equationsString, dof, fixedVarsString));
            }
            else
            {
                stringBuilder.AppendLine(GetOverSpecifiedMessageVerbose(overSpecifiedBlock));
            }
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Picks advice by comparing the fixed-variable count with the degrees of freedom d.
        /// Example with d = 3: no fixed variables gives "delete 3 equations". One fixed variable
        /// gives "unspecify 1 and remove 2 equations". Five fixed variables give "unspecify 3 of
        /// these 5".
        /// </summary>
        private string GetOverSpecifiedMessageVerbose(IModelBlock overSpecifiedBlock)
        {
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder sb = pooledStringBuilder.Builder;
            string equationsString = overSpecifiedBlock.Equations.ListSummary(this.nameTable.GetEquationName, AnalyzerResults.MaxValuesToPrint,
                ifNotEmptyReturnUntouchedIfNull: false);
            IReadOnlyList<int> fixedVars = overSpecifiedBlock.FixedVariables; 
            int degreesOfFreedom = Math.Abs(overSpecifiedBlock.DegreesOfFreedom);
            // Over-Specified, not potentially back-calculating
            sb.Append(("This equation is part of an OVERSPECIFIED block of {0} equations and {1} " +
                        "variables. ").FormatWith(overSpecifiedBlock.Equations.Count, overSpecifiedBlock.AssignedVariables.Count));
            // With nothing fixed, removing equations is the only remedy the message can offer.
            if (fixedVars.Count == 0)
            {
                sb.AppendLine("Since there are no fixed variables to free, delete {0} equations".FormatWith(degreesOfFreedom));
                sb.AppendLine("   Equations: {0}".FormatWith(equationsString));
            }
            else if (fixedVars.Count < degreesOfFreedom)
            {
                string fixedVarsString = fixedVars.ListSummary(this.nameTable.GetResolvedVariableName, MaxValuesToPrint,
                    ifNotEmptyReturnUntouchedIfNull: false);
                int numEquationsToDelete = degreesOfFreedom - fixedVars.Count;
                sb.AppendLine(("Unspecify {0} of the following variables and remove {1} of the following " +
                               "equations:").FormatWith(fixedVars.Count, numEquationsToDelete));
                sb.AppendLine("   Variables: {0}".FormatWith(fixedVarsString));
                sb.AppendLine("   Equations: {0}".FormatWith(equationsString));
            }
            else
            {
                string fixedVarsString = fixedVars.ListSummary(this.nameTable.GetResolvedVariableName, MaxValuesToPrint,
                    ifNotEmptyReturnUntouchedIfNull: false);
                sb.AppendLine("Unspecify {0} of the following variables".FormatWith(degreesOfFreedom));
                sb.AppendLine("   Variables: {0}".FormatWith(fixedVarsString));
                sb.AppendLine("   Equations: {0}".FormatWith(equationsString));
            }
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Uses DegreesOfFreedom as it stands, with no Math.Abs. The variables offered are the
        /// block's AssignedVariables, and both forms report the equation and variable counts.
        /// </summary>
        private string GetUnderSpecifiedMessage(IModelBlock underSpecifiedBlock, bool verbose)
        {
            int degreesOfFreedom = underSpecifiedBlock.DegreesOfFreedom;
            string equationsString = underSpecifiedBlock.Equations.ListSummary(this.nameTable.GetEquationName, MaxValuesToPrint,
                errorIfNull: false, ifNotEmptyReturnUntouchedIfNull: false);
            string nullVars = underSpecifiedBlock.AssignedVariables.ListSummary(this.nameTable.GetResolvedVariableName, MaxValuesToPrint,
                errorIfNull: false, ifNotEmptyReturnUntouchedIfNull: false);
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder.Builder;
            if (verbose)
            {
                stringBuilder.AppendLine(("This equation is part of an UNDERSPECIFIED block of " +
                                   "{0} equations and {1} variables. Specify {2} of the following " +
                                   "variables:").FormatWith(underSpecifiedBlock.Equations.Count, underSpecifiedBlock.AssignedVariables.Count, degreesOfFreedom));
                stringBuilder.AppendLine("   Variables ({0}): {1}".FormatWith(underSpecifiedBlock.AssignedVariables.Count, nullVars));
                stringBuilder.AppendLine("   Equations ({0}): {1}".FormatWith(underSpecifiedBlock.Equations.Count, equationsString));
            }
            else
            {
                stringBuilder.AppendLine(("Equations ({0}): {1} are UNDERSPECIFIED. Fix {2} of these " +
                                   "unassigned free variables: {3}").FormatWith(underSpecifiedBlock.Equations.Count, equationsString, degreesOfFreedom, nullVars));

            }
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Same as ToStringRecipe with its defaults, except that unsolvable blocks show their short
        /// messages.
        /// </summary>
        public override string ToString()
        {
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            pooledStringBuilder.Builder.AppendLine(this.ToStringRecipe(showVerboseErrorMessages: false));
            return pooledStringBuilder.ToStringAndFree().TrimEnd();
        }

        /// <summary>
        /// Solvable blocks get empty messages, so no stale text is left on them. A block with a
        /// tear error gets fixed wording instead of the computed advice. All dependent blocks share
        /// one long message, built once in its capped form.
        /// </summary>
        private void SetBlockMessages()
        {
            foreach (IModelBlock modelBlock in Solvable)
            {
                modelBlock.Message = string.Empty;
                modelBlock.ShortMessage = string.Empty;
            }
            foreach (IModelBlock modelBlock in UnderSpecified)
            {
                modelBlock.Message = GetUnderSpecifiedMessage(modelBlock, true);
                modelBlock.ShortMessage = GetUnderSpecifiedMessage(modelBlock, false);
            }
            foreach (IModelBlock modelBlock in OverSpecified)
            {
                if (modelBlock.HasTornError)
                {
                    modelBlock.Message = "The simulation is not specified properly. An equation tear prevents back calculation. Exchange variable specifications or remove the tear.";
                    modelBlock.ShortMessage =
                        "Tear specifications lead to unfeasible problem, no choice of tear variable available.";
                }
                else
                {
                    modelBlock.Message = GetOverSpecifiedMessage(modelBlock, true);
                    modelBlock.ShortMessage = GetOverSpecifiedMessage(modelBlock, false);
                }
            }
            string message = string.Empty;
            if (DependsOnOverSpecified.Count > 0)
            {
                message = this.GetAssignedButUnsolvableMessage(false);
            }
            foreach (IModelBlock modelBlock in DependsOnOverSpecified)
            {
                modelBlock.Message = message;
                modelBlock.ShortMessage = "This model cannot be solved, because it depends on an OVERSPECIFIED model.";
            }
        }

        /// <summary>
        /// Adds up the under-specified blocks' degrees of freedom as they stand.
        /// </summary>
        public int CalculateTotalNumberOfUnderspecifiedVariables()
        {
            return UnderSpecified.Sum(b => b.DegreesOfFreedom);
        }

        /// <summary>
        /// Takes the absolute value of the sum, not of each term. Example: -2 and -1 give 3.
        /// </summary>
        public int CalculateTotalNumberOfOverSpecifiedVariables()
        {
            return Math.Abs(OverSpecified.Sum(b => b.DegreesOfFreedom));
        }

        /// <summary>
        /// After the null guard, merges the incremental recipe's variable sets, block lists and
        /// solvable collection into this object, then calls setNeedsAnalyzing(false). That call is
        /// skipped if any earlier step throws. Block messages are neither recomputed nor rewritten.
        /// </summary>
        public void AppendValuesFromIncrementalRecipe(IAnalyzerResults incrementalRecipe, Action<bool> setNeedsAnalyzing, IAnalyzable fullFlattenedModel)
        {
            incrementalRecipe.ThrowIfNullArgument(nameof(incrementalRecipe), "Cannot append if incremental recipe is null");
            int startingBlockIndex;
            foreach (int freeableVariable in incrementalRecipe.FreeableVariables)
            {
                FreeableVariables.Add(freeableVariable);
            }
            foreach (int fixableVariable in incrementalRecipe.FixableVariables)
            {
                FixableVariables.Add(fixableVariable);
            }
            startingBlockIndex = 0;
            // Numbering continues from the last block in the list, not from the highest Id.
            // Example: a last Id of 5 gives startingBlockIndex 4, so the appended blocks receive
            // 5, 6 and so on. With an empty list they receive 1, 2 and so on.
            if (!overSpecified.IsNullOrEmpty())
            {
                // the BlockID is 1-indexed
                startingBlockIndex = overSpecified[overSpecified.Count - 1].BlockId.Id - 1; // get the last overSpecified's index
            }
            // AppendOverSpecified
            if (!incrementalRecipe.OverSpecified.IsNullOrEmpty())
            {
                foreach (IModelBlock block in incrementalRecipe.OverSpecified)
                {
                    block.AdjustForAppend(++startingBlockIndex, fullFlattenedModel);
                    overSpecified.Add(block);
                }
            }
            // AppendUnderSpecified
            startingBlockIndex = 0;
            // Same continuation rule as for the over-specified list, counted separately for this
            // list.
            if (!underSpecified.IsNullOrEmpty())
            {
                // the BlockID is 1-indexed
                startingBlockIndex = underSpecified[underSpecified.Count - 1].BlockId.Id - 1; // get the last underSpecified's index
            }
            if (!incrementalRecipe.UnderSpecified.IsNullOrEmpty())
            {
                foreach (IModelBlock block in incrementalRecipe.UnderSpecified)
                {
                    block.AdjustForAppend(++startingBlockIndex, fullFlattenedModel);
                    underSpecified.Add(block);
                }
            }
            // AppendDependsOnOverSpecified
            startingBlockIndex = 0;
            // Same continuation rule again, read through the read-only view of the same list.
            if (!this.DependsOnOverSpecified.IsNullOrEmpty())
            {
                // the BlockID is 1-indexed
                startingBlockIndex = DependsOnOverSpecified[DependsOnOverSpecified.Count - 1].BlockId.Id - 1; // get the last dependsOnOverSpecified's index
            }
            if (!incrementalRecipe.DependsOnOverSpecified.IsNullOrEmpty())
            {
                foreach (IModelBlock block in incrementalRecipe.DependsOnOverSpecified)
                {
                    block.AdjustForAppend(++startingBlockIndex, fullFlattenedModel);
                    dependsOnOverSpecified.Add(block);
                }
            }
            // Currently we must discard the fullSquareBlock as we'd rather
            // brute force the incremental since difficult to update the
            // full square block
            this.FullSquareBlock = null;
            // Solvable is not replaced, only extended through AppendIncremental, so it keeps its
            // identity.
            if (!incrementalRecipe.Solvable.IsNullOrEmpty())
            {
                this.Solvable.AppendIncremental(incrementalRecipe.Solvable, fullFlattenedModel);
            }
            setNeedsAnalyzing(false);
        }

        /// <summary>
        /// Rows come from the solvable blocks plus each block's nested solvable blocks, one level
        /// deep. Each kept block gets one row per unique parent equation set. The name column is 12
        /// wider than the longest set Id: an Id of 20 characters gives a width of 32. First()
        /// cannot fail, because an empty set list returns early.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string ExternalModelsReportDetailed(bool exclude1X1Blocks)
        {
            var cfses = this.Solvable.GetAllExternalEquationSets();
            if (cfses.Count == 0)
            {
                return string.Empty;
            }
            var maxEesName = cfses.Select(e => e.Id).OrderByDescending(s => s.Length).First().Length;
            maxEesName = maxEesName + 12; // allow a few extra places
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder sb = pooledStringBuilder.Builder;
            sb.AppendLine("Detailed External Equations Report");
            string format = "{0,-9} {1,8} {2,8} {3,10}    {4,-" + maxEesName + "} {5}";
            sb.AppendLine(format.FormatWith("Block", "Size", "#EES", "EES_Size", "EES_Instance", "EqnName"));
            var blocks = new List<IModelBlock>();
            foreach (var block in this.Solvable)
            {
                blocks.Add(block);
                if (block.AnalyzerResults != null)
                {
                    blocks.AddRange(block.AnalyzerResults.Solvable);
                }
            }
            foreach (var block in blocks)
            {
                if (!exclude1X1Blocks || block.EquationCount != 1)
                {
                    var numUniqueParentEqs = block.UniqueParentEquationSetIndexes.Count;
                    foreach (var parent in block.UniqueParentEquationSetIndexes)
                    {
                        var pesDef = block.GetParentEquationSet(parent);
                        var pesName = pesDef.Id;
                        // For FluidState sets, the component count is the number of variable names
                        // starting with "z[". For example, 3 such names append "_(3_Comps)".
                        if (pesDef.GetExternalEquationSetType() == "FluidState")
                        {
                            var numComps = pesDef.VariableNames.Count(n => n.StartsWith("z[", StringComparison.Ordinal));
                            pesName = pesName + "_(" + numComps + "_Comps)";
                        }
                        var eqnNameString = ".";
                        // An equation name is shown only when the block has exactly one equation.
                        // Otherwise the column shows ".".
                        if (block.EquationCount == 1)
                        {
                            var equationIndex = block.Equations[0];
                            eqnNameString = ((IModelNameTable)block).GetEquationName(equationIndex);
                        }
                        sb.AppendLine(format.FormatWith(
                            block.BlockId,
                            block.EquationCount,
                            numUniqueParentEqs,
                            pesDef.ExternalEquations.Count,
                            pesName,
                            eqnNameString));
                    }
                }
            }
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Groups solvable blocks by equation count, in ascending order because the dictionary is
        /// sorted. Blocks whose equations have no parent set are skipped. The Ids in a block's
        /// parents array keep their duplicates, one entry per equation with a parent.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string ExternalEquationsHistogram()
        {
            if (Solvable.Count == 0)
            {
                return string.Empty;
            }
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder sb = pooledStringBuilder.Builder;
            sb.AppendLine("External Equations Histogram");
            var eesHistogram = new SortedDictionary<int, EESHistogramData>();
            foreach (var block in this.Solvable)
            {
                var parents = block.Equations.Select(block.GetParentEquationSet)
                    .Where(a => a != null)
                    .Select(a => a.Id)
                    .ToArray();
                if (parents.Length > 0)
                {
                    var numEqns = block.EquationCount;
                    if (!eesHistogram.ContainsKey(numEqns))
                    {
                        eesHistogram[numEqns] = new EESHistogramData();
                    }
                    eesHistogram[numEqns].Increment(parents);
                }
            }
            sb.AppendLine("{0,7}  {1,11}  {2,10}  {3,11}  {4,10}  {5,12}".FormatWith(
                "Block", "# blocks", "External", "", "Distinct","Distinct"));
            sb.AppendLine("{0,7}  {1,11}  {2,10}  {3,11}  {4,10}  {5,12}".FormatWith(
                "Size","with EES", "Equations","EE/Block","EES","EES/Block"));
            var sumEE = 0;
            // Example: two 3-equation blocks with parents [A,A,B] and [A,C,C] give one row: size
            // 3, value 2, value 6, ratio 3, 3 distinct names, ratio 1.5. The divisor is at least 1
            // whenever a row exists.
            foreach (var kv in eesHistogram)
            {
                var section = kv.Key;
                var sectionData = kv.Value;
                var blocksWithEes = sectionData.blocksWithEes;
                sumEE += sectionData.blocksWithEes;
                var externEqns = sectionData.externalEqns;
                var eesNames = sectionData.EESNames.Count;
                sb.AppendLine("{0,7}  {1,11}  {2,10}  {3,11}  {4,10}  {5,12}".FormatWith(
                    section,
                    externEqns,
                    blocksWithEes,
                    (((double) blocksWithEes / externEqns)).ToString("G6", System.Globalization.CultureInfo.InvariantCulture),
                    eesNames,
                    (((double) eesNames / externEqns)).ToString("G6", System.Globalization.CultureInfo.InvariantCulture)));
            }
            // The total adds up each row's count of equations that have a parent set.
            sb.AppendLine("Total external equations: " + sumEE);
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Accumulates the figures for one block size. Increment is called once per block.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private class EESHistogramData
        {
            /// <summary>
            /// Adds the block's parent-Id count, including duplicates, merges its distinct names
            /// and counts the block once.
            /// </summary>
            public void Increment(IList<string> eesNames)
            {
                this.blocksWithEes += eesNames.Count;
                this.EESNames.UnionWith(eesNames);
                externalEqns++;
            }

            /// <summary>
            /// Despite its name, it holds the total number of parent-set entries across blocks, not
            /// a count of blocks.
            /// </summary>
            public int blocksWithEes;
            /// <summary>
            /// Holds the number of blocks added so far for this size.
            /// </summary>
            public int externalEqns;
            public readonly HashSet<string> EESNames = new HashSet<string>();
        }

    }
}
