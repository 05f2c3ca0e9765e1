/*
 * Ordered, indexable set of model blocks for a solve, with dependency queries from a block or
 * variables, lookups between equations, variables and blocks, skip marking after a failed solve,
 * closed-form grouping, incremental appending and text reports. The blocks are reachable both as
 * this read-only list and through the Blocks list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Math.Exceptions;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IModelBlockCollection : IReadOnlyList<IModelBlock>
    {
        IReadOnlyList<int> GetDependentBlocksFromBlock(int startingBlock);

        IReadOnlyList<int> GetDependentBlocksFromVariable(int variableIndex);

        /// <summary>
        /// Gets the dependent blocks from multiple variables. The effect will be that the results will be
        /// combined into a tree based on starting with the first variable and then all remaining
        /// </summary>
        IReadOnlyList<int> GetDependentBlocksFromVariables(IList<int> variableIndexes);

        IReadOnlyList<int> GetAssignedVariablesFromBlocks(IReadOnlyList<int> theBlocks);

        /// <summary>
        /// Provides numbers of equations in models, variables that are assigned in models
        /// and free variables that appear in models
        /// </summary>
        /// <returns>Summary strings</returns>
        string DependentBlocksSummary(bool showBlockIndexMapping = true, bool showEquationAppearsInSummary = true, bool showEmpty = false);

        string BlockSummary();

        double BlockSparsityPatternMicroseconds { get; }

        IReadOnlyList<int> AllEquations { get; }

        IReadOnlyList<int> AllAssignedVariables { get; }

        IReadOnlyList<int> FailedToSolveModels { get; }

        int ParentTornBlockId { get; set; }

        bool IsSubBlockCollection { get; }

        HashSet<IClosedFormSolvableEquationSet> GetAllClosedFormSolvableEquationSets();

        IEnumerable<IModelBlock> NextNotSkippedModel();

        IReadOnlyList<IModelBlock> BigBlocks { get; }

        void ResetStatus(bool isDynamicMode);

        void ClearAllErrors();

        string VariableSummary();

        string ToStringSummary();

        HashSet<IClosedFormSolvableEquationSet> GetAllExternalEquationSets();

        void FinishCreatingSolvableModelsCollection();

        int GetBlockEquationAppearsIn(int eqnNumber);

        /// <summary>
        /// Returns a VariableInBlockInfo whose BlockNumber is int.MinValue when none was supplied,
        /// so read Result before trusting the number.
        /// </summary>
        VariableInBlockInfo GetBlockVariableIsAssignedTo(int variableNumber);

        bool IsVariableFixedInThisContext(int variableGlobalIndex);

        void MarkDependentBlocksToSkip(IModelBlock modelThatFailedToSolve);

        string HistogramToString(string message = "", bool showTiming = true);

        string GetVariableName(int localIndex);

        List<Tuple<SelectClassification, string>> SelectRampCheck(string rampReportFmt);

        List<(int aIndex0, int aIndex1, int zIndex, int valueIndex, string msgFormat)> GetPhaseFracGlobalIndexes();

        /// <summary>
        /// Merges another collection into this one given the full flattened model, the same model
        /// IModelBlock.AdjustForAppend takes; HasBeenAppended is settable.
        /// </summary>
        void AppendIncremental(IModelBlockCollection other, IAnalyzable fullFlattenedModel);

        List<IModelBlock> Blocks { get; }

        /// <summary>
        /// 0 to Count - 1.
        /// </summary>
        IReadOnlyList<int> AllBlockIndexes { get; }

        IReadOnlyDictionary<int, HashSet<int>> FixedVariableAppearsInBlock { get; }

        IReadOnlyList<HashSet<int>> BlockSparsityPattern { get; }

        IReadOnlyDictionary<int, int> AssignedToBlock { get; }

        IReadOnlyList<IModelBlock> ClosedFormSolvable { get; }

        /// <summary>
        /// Keys are closed-form equation sets and values are int lists, so one set can cover
        /// several entries.
        /// </summary>
        IReadOnlyDictionary<IClosedFormSolvableEquationSet, List<int>> ClosedFormGroups { get; }

        bool HasBeenAppended { get; set; }

        /// <summary>
        /// The array is returned directly, so callers can read and change its flags in place.
        /// </summary>
        bool[] AlreadyVisitedBlocks { get; }

        int StopSolvingAfterBlock { get; set; }

        void MakeOrderedClosedFormVariables();

        void AdjustForTornBlocksSparsityPattern();

        /// <summary>
        /// theFunc defaults to null; its type matches
        /// IClosedFormSolvableEquationSet.GetKnownVariablesForInitialize.
        /// </summary>
        void SetupGetKnownVariablesForInitialize(Func<BlockId, IClosedFormSolvableEquationSet, ExternalVarInfo> theFunc = null);

        /// <summary>
        /// Takes a flag and a maximum count and returns groups in the same shape as
        /// IIsolatedBlockCollection.IsolatedBlockGroups, which SetIsolatedBlocksForTesting can
        /// supply directly.
        /// </summary>
        IReadOnlyList<IReadOnlyList<int>> DeferIsolatedBlockGroups(bool ShouldExecute, int MaxEES);

        void SetIsolatedBlocksForTesting(IIsolatedBlockCollection isolatedBlocks);
    }
}
