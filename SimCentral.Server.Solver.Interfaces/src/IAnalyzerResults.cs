/*
 * Holds the outcome of structural analysis: blocks sorted into over-specified, under-specified,
 * dependent on over-specified, solvable and unsolvable groups, plus sets of variables that could
 * be freed or fixed. An incremental result can be kept in IncrementalRecipe and merged in through
 * AppendValuesFromIncrementalRecipe.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Math;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IAnalyzerResults
    {
        IReadOnlyList<IModelBlock> OverSpecified { get; }

        IReadOnlyList<IModelBlock> UnderSpecified { get; }

        IReadOnlyList<IModelBlock> DependsOnOverSpecified { get; }

        IModelBlockCollection Solvable { get; }

        HashSet<int> FreeableVariables { get; }

        HashSet<int> FixableVariables { get; }

        IReadOnlyList<IModelBlock> Unsolvable { get; }

        IAnalyzerResults IncrementalRecipe { get; set; }

        IModelBlockCollection FullSquareBlock { get; }

        bool IsDiagnosticOptionAdded { get; set; }

        string ToStringRecipe(bool showAllValues = false, bool showKnownVariables = true, bool showVerboseErrorMessages = true, bool show1X1Blocks = true);

        int CalculateTotalNumberOfUnderspecifiedVariables();

        int CalculateTotalNumberOfOverSpecifiedVariables();

        /// <summary>
        /// Receives the incremental recipe, a callback taking a bool flag, and the full flattened
        /// model the merge works against.
        /// </summary>
        void AppendValuesFromIncrementalRecipe(IAnalyzerResults incrementalRecipe, Action<bool> setNeedsAnalyzing, IAnalyzable fullFlattenedModel);

        string ExternalModelsReportDetailed(bool exclude1X1Blocks);

        string ExternalEquationsHistogram();
    }
}
