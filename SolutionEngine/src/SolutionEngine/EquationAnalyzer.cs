namespace SolutionEngine.SolutionEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using global::SolutionEngine.SolutionEngine.Analyzer;

    using Ixvoto.Math;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Logging.Measure;
    using Ixvoto.Utilities.Utilities;

    using Isolver = SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// Class EquationAnalyzer.
    /// Implements the <see cref="SimCentral.Server.Solver.Interfaces.IAnalyzer" />.
    /// </summary>
    /// <seealso cref="SimCentral.Server.Solver.Interfaces.IAnalyzer" />
    public class EquationAnalyzer : Isolver.IAnalyzer
    {
        /// <summary>
        ///  This option will cause the analyzer to calculate the full square block.  Ordinarily the analyzer will
        ///  perform an additional step to remove orphan equations and variables from the main square block.
        ///  This is a useful diagnostic aid as a way of indentifying the orphans
        ///  In the future, we might add this as a new specication or diagnostic option.  Because there is a performance penalty,
        ///  it should stay off for normal operation.
        /// </summary>
        private readonly bool calculateFullSquareBlock;

        /// <summary>
        /// Initializes a new instance of the <see cref="EquationAnalyzer" /> class.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        /// <param name="calculateFullSquareBlock">
        ///  This option will cause the analyzer to calculate the full square block.  Ordinarily the analyzer will
        ///  perform an additional step to remove orphan equations and variables from the main square block.
        ///  This is a useful diagnostic aid as a way of indentifying the orphans
        ///  In the future, we might add this as a new specication or diagnostic option.  Because there is a performance penalty,
        ///  it should stay off for normal operation.
        /// </param>
        /// <exception cref="System.ArgumentNullException">analyzable.</exception>
        public EquationAnalyzer(Isolver.IAnalyzable analyzable, bool calculateFullSquareBlock = false)
        {
            analyzable.ThrowIfNullArgument("analyzable");
            this.calculateFullSquareBlock = calculateFullSquareBlock;
            // The diagnostic attribute ForceSolveAs1Block equal to 1 overrides the constructor
            // argument and turns the full-square option on.
            if (analyzable.GetSolverDiagnosticAttributeInt("ForceSolveAs1Block") == 1)
            {
                this.calculateFullSquareBlock = true;
            }

            // A new analysis always asks for a full solve, whatever changed since the last run;
            // the analysis itself runs in the constructor, so a built instance already holds its
            // results.
            analyzable.VarsChangedSinceLastRun.NeedsFullSolve = true;
            Analyze(analyzable);
        }

        /// <summary>
        /// Gets the analyzer results.
        /// </summary>
        /// <value>The analyzer results.</value>
        public Isolver.IAnalyzerResults AnalyzerResults { get; private set; }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <returns>AnalyzerErrorCode.</returns>
        public Isolver.AnalyzerErrorCode GetErrorStatus()
        {
            // A null result covers both the empty-model early return and a failure before the
            // results are assigned.
            return this.AnalyzerResults == null ? Isolver.AnalyzerErrorCode.AnalyzerFailed : Isolver.AnalyzerErrorCode.Success;
        }

        /// <summary>
        /// Calculates the blocks.
        /// </summary>
        /// <param name="dulmageMendelsohnResults">The results.</param>
        /// <param name="freeVariableMap">The free variable map.</param>
        /// <param name="underSpecifiedBlocks">The under specified blocks.</param>
        /// <param name="overSpecifiedBlocks">The over specified blocks.</param>
        /// <param name="equationMap">The equation map.</param>
        /// <returns>List&lt;MatrixIndex&gt;.</returns>
        private static IReadOnlyList<MatrixIndex> CalculateBlocksZeroBased(
            DulmageMendelsohnOutputData dulmageMendelsohnResults,
            IReadOnlyList<int> freeVariableMap,
            out List<MatrixIndex> underSpecifiedBlocks, out List<MatrixIndex> overSpecifiedBlocks, IReadOnlyList<int> equationMap = null)
        {
            var squareBlocks = dulmageMendelsohnResults.CalculateSquareBlocksZeroBased(freeVariableMap, equationMap);
            underSpecifiedBlocks = dulmageMendelsohnResults.CalculateUnderspecifiedBlocksZeroBased(freeVariableMap, equationMap);
            overSpecifiedBlocks = dulmageMendelsohnResults.CalculateOverSpecifiedBlocksZeroBased(freeVariableMap, equationMap);

            MoveOrphanBlocksWorkaround(squareBlocks, underSpecifiedBlocks);

            return squareBlocks;
        }

        /// <summary>
        /// Moves the orphan blocks.
        /// </summary>
        /// <param name="squareBlocks">The square blocks.</param>
        /// <param name="underSpecifiedBlocks">The under specified blocks.</param>
        private static void MoveOrphanBlocksWorkaround(ICollection<MatrixIndex> squareBlocks, ICollection<MatrixIndex> underSpecifiedBlocks)
        {
            // ToList takes a snapshot first so that removing from squareBlocks while iterating
            // does not invalidate the enumeration. A square block with no equations, only
            // variables, is moved to the underspecified list.
            foreach (var block in squareBlocks.Where(b => b.EquationIndices.Count == 0).ToList())
            {
                underSpecifiedBlocks.Add(block);
                squareBlocks.Remove(block);
            }
        }

        /// <summary>
        /// Analyzes the specified analyzable.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        private void Analyze(Isolver.IAnalyzable analyzable)
        {
            ShowInputsToAnalyzer(analyzable);
            // With no equations, the method returns before AnalyzerResults is set, so
            // GetErrorStatus reports AnalyzerFailed and no recipe is printed.
            if (analyzable.GetEquationCount() == 0)
            {
                return;
            }

            // The large blocks of code block get timing so we an get a quick view without logging in VS.

            using (var autoStopwatch = LogUtilities.DiagSolver.Measure.Block("Full Analyze"))
            {
                TimeRecorder.Instance.BeginIfNotRunning();

                ISparsityPattern fullSparsityPattern;
                using (LogUtilities.DiagSolver.Measure.Block("GetSparsityPattern"))
                {
                    fullSparsityPattern = analyzable.CalculateFreeVariableSparsityPattern();
                }

                TimeRecorder.Instance.Timestamp("GetSparsityPattern");

                DulmageMendelsohnOutputData dulmageMendelsohnResults;
                using (LogUtilities.DiagSolver.Measure.Block("FineDecomp"))
                {
                    dulmageMendelsohnResults = DulmageMendelsohnWrapper.FineDecomposition(fullSparsityPattern);
                }

                TimeRecorder.Instance.Timestamp("FineDecomp");

#pragma warning disable S1481 // Unused local variables should be removed
                List<MatrixIndex> underSpecifiedVariables;
                List<MatrixIndex> overspecified;
#pragma warning restore S1481 // Unused local variables should be removed
                IReadOnlyList<MatrixIndex> assigned;
                List<MatrixIndex> underSpecifiedBlocks;

                ModelBlockCollection workerTornGpecifiedBlockCollection = null;
                List<Isolver.IModelBlock> underconstrained;

                using (LogUtilities.DiagSolver.Measure.Block("CalculateBlocks"))
                {
                    assigned = CalculateBlocksZeroBased(dulmageMendelsohnResults, analyzable.FreeNonOrphanVariables, out underSpecifiedVariables, out overspecified);
                    underSpecifiedBlocks = new List<MatrixIndex>();
                    foreach (var indexOfUnderSpecifiedBlock in underSpecifiedVariables)
                    {
                        // Blocks with no equations, including the orphan ones just moved in, are
                        // dropped here, so they never become underspecified model blocks; they
                        // only decide whether the full-square path below is taken.
                        if (indexOfUnderSpecifiedBlock.EquationIndices.Count != 0)
                        {
                            underSpecifiedBlocks.Add(indexOfUnderSpecifiedBlock);
                        }
                    }

                    // With full analysis, we need to handle the case of a single block equaiton system....
                    if (calculateFullSquareBlock && (underSpecifiedBlocks.Count == 0 && overspecified.Count == 0))
                    {
                        // This is meant to find square blocks, even those with orphans.
#pragma warning disable S1481 // Unused local variables should be removed
                        MatrixIndex fullSquareBlock = dulmageMendelsohnResults.CalculateSquareBlockZeroBased(analyzable.FreeNonOrphanVariables);
#pragma warning restore S1481 // Unused local variables should be removed

                        // Create a keyEqns worker collection from the single square equation block
                        Isolver.IModelBlock singleBlock = Partition(analyzable, fullSquareBlock);
                        workerTornGpecifiedBlockCollection = new ModelBlockCollection(new[] { singleBlock });
                    }

                    // This list starts empty and is filled only by CreateSolvableModelCollection
                    // with the blocks that depend on overspecified ones.
                    underconstrained = new List<Isolver.IModelBlock>();
                }

                TimeRecorder.Instance.Timestamp("CalculateBlocks");

#pragma warning disable S1481 // Unused local variables should be removed
                List<Isolver.IModelBlock> overconstrained;
                List<Isolver.IModelBlock> assignedSquare;
                List<Isolver.IModelBlock> assignedUnderconstrained;
#pragma warning restore S1481 // Unused local variables should be removed
                using (LogUtilities.DiagSolver.Measure.Block("Partitioning"))
                {
                    overconstrained = Partition(analyzable, overspecified, Isolver.SquareStatus.Overspecified);
                    assignedSquare = Partition(analyzable, assigned, Isolver.SquareStatus.Square);
                    assignedUnderconstrained = Partition(analyzable, underSpecifiedBlocks, Isolver.SquareStatus.Underspecified);
                }

                TimeRecorder.Instance.Timestamp("Partitioning");
                ModelBlockCollection allAssignedBlocks;

                using (LogUtilities.DiagSolver.Measure.Block("Make ModelBlockCollection (CalculateBlockSparsityPattern)"))
                {
                    var tornBlocks = assignedSquare.Where(solvable => solvable.IsBlockTorn).ToList();
                    if (!tornBlocks.IsNullOrEmpty())
                    {
                        // This static flag is only ever set here, never cleared, so once any
                        // analysis finds a torn block it stays set for later runs in the same
                        // process.
                        SimSciMath.UsingTornSolver = true;

                        AnalyzeTear(analyzable, tornBlocks);

                        // back patch tear-side errors
                        foreach (var tornBlock in tornBlocks)
                        {
                            // A torn block with any unsolvable inner block is taken out of the
                            // square list before the solvable collection is built, so it is
                            // reported as overconstrained and is never scheduled as solvable.
                            if (tornBlock.AnalyzerResults.Unsolvable.Count > 0)
                            {
                                tornBlock.HasTornError = true;
                                overconstrained.Add(tornBlock);
                                assignedSquare.Remove(tornBlock);
                            }
                        }
                    }
                }

                TimeRecorder.Instance.Timestamp("Make ModelBlockCollection (CalculateBlockSparsityPattern)");

                using (LogUtilities.DiagSolver.Measure.Block("Create AnalysisResults"))
                {
                    // we do not need pruning graph calculations during the implementation of the analyzer
                    // this is simply to make reports make sense until we do the work of re-implementing both solvers and reports
                    allAssignedBlocks = CreateSolvableModelCollection(overconstrained, assignedSquare, underconstrained);

                    // The results must exist before the error calls below, since both go through
                    // AnalyzerResults.
                    this.AnalyzerResults = new AnalyzerResults(overconstrained, assignedUnderconstrained, underconstrained, allAssignedBlocks, analyzable, workerTornGpecifiedBlockCollection);

                    // The known variables that are solvable are initialized by the solver;
                    // don't want the generic initializer to set them twice because 
                    // the Initializer will freak out when it sees the variable needs initialization the second time.
                    allAssignedBlocks.SetupGetKnownVariablesForInitialize();

                    // Errors are cleared on the solvable set before the unsolvable blocks are
                    // marked, so the marks set in the next call are not wiped.
                    this.AnalyzerResults.Solvable.ClearAllErrors();

                    // training wheels - probably should be re-implemented
                    this.SetErrorOnUnsolvableModelAllEquations();
                }

                TimeRecorder.Instance.Timestamp("Create AnalysisResults");
                TimeRecorder.Instance.End();
                var totalTime = TimeRecorder.Instance.TotalTime;

                analyzable.Logger.AppendEmptyLine();
                var model = $"{analyzable.GetEquationCount()} equations partitioned into {allAssignedBlocks.Count} solvable blocks ({overconstrained.Count + assignedUnderconstrained.Count} unsolvable) in {totalTime} ms";

                analyzable.Logger.AppendLog(model);

                // The size histogram is logged only when there are more than ten solvable blocks.
                if (this.AnalyzerResults.Solvable.Count > 10)
                {
                    analyzable.Logger.AppendLog(this.AnalyzerResults.Solvable.HistogramToString("Solvable Model size distribution", false));
                }

                PrintAnalyzerPerformanceReport(analyzable);

                CalculateAndPrintIslands(analyzable, allAssignedBlocks);
            }

            // The recipe is printed outside the timed block so its formatting time is not counted;
            // after an early return on zero equations it is not reached at all.
            PrintRecipe(analyzable, this.AnalyzerResults);
        }

        /// <summary>
        /// Calculates the recipe report.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        /// <param name="blocks">The blocks.</param>
        /// <returns>System.String.</returns>
        private static string CalculateRecipeReportWithPruningOption(Isolver.IAnalyzable analyzable, Isolver.IModelBlockCollection blocks)
        {
            // ShowRecipe will be 0 if not included; 1 is the default when option is blank
            int showRecipeOption = analyzable.GetSolverDiagnosticAttributeInt("ShowRecipe");

            var allBlocks = new StringBuilder();
            IReadOnlyList<HashSet<int>> modelBlocks = blocks.BlockSparsityPattern;

            // Sorted list of {Priority + Execute Line"} -> Recipe Report Line
            var map = new SortedDictionary<string, string>();
            var prunedResult = BasicGraph.PruneGraph(modelBlocks, (indx) =>
            {
                // Option -21 removes only blocks with at most one equation; every other option
                // prunes nothing, so no block is listed.
                if (showRecipeOption == -21)
                {
                    // prune all but the small blocks
                    int eqCnt = blocks[indx].EquationCount;
                    if (eqCnt > 1)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            });

            var removedNodesIndex = prunedResult.Item2;
            foreach (int indx in removedNodesIndex)
            {
                var block = blocks[indx];
                var recipeLines = block.ToStringSummarySorted();
                var key = recipeLines.Item1;
                var value = recipeLines.Item2;
                // Add throws if two removed blocks give the same summary key; the sorted
                // dictionary orders the report lines by that key.
                map.Add(key, value);

                if (block.IsBlockTorn && showRecipeOption == -22)
                {
                    // Don't exclude tears if ShowReceipe option is -22
                    var temp = CalculateRecipeReportWithPruningOption(analyzable, block.AnalyzerResults.Solvable);
                    allBlocks.AppendLine(temp);
                }
            }

            allBlocks.AppendLine();
            foreach (var item in map.Values)
            {
                allBlocks.AppendLine("/@   " + item);
            }

            return allBlocks.ToString();
        }

        /// <summary>
        /// Calculates the and print islands.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        /// <param name="blocks">The blocks.</param>
        private static void CalculateAndPrintIslands(Isolver.IAnalyzable analyzable, Isolver.IModelBlockCollection blocks)
        {
            int showIslandsOption = analyzable.GetSolverDiagnosticAttributeInt("ShowIslands");
            // Zero and int.MaxValue both mean the option is off; any other value prints the
            // report.
            if (showIslandsOption == 0 || showIslandsOption == int.MaxValue)
            {
                return;
            }

            var islands = BasicGraph.GetIslands(blocks.BlockSparsityPattern);
            // Island reports are written only for a top-level collection.
            if (!blocks.IsSubBlockCollection)
            {
                IslandReport(islands, blocks, analyzable.IsIncremental);
            }
        }

        /// <summary>
        /// Islands the report.
        /// </summary>
        /// <param name="allIslands">All islands.</param>
        /// <param name="modelBlocks">The model blocks.</param>
        /// <param name="isIncremental">if set to <c>true</c> [is incremental].</param>
        private static void IslandReport(List<List<int>> allIslands, IReadOnlyList<Isolver.IModelBlock> modelBlocks, bool isIncremental)
        {
            if (allIslands.IsNullOrEmpty() || modelBlocks.IsNullOrEmpty())
            {
                return;
            }

            var report = new StringBuilder();

            report.AppendLine(isIncremental ? "Islands Report: INCREMENTAL (to see all islands run a manual solve)" : "Islands Report:");
            int islandName = 0;
            // Islands are listed largest first, and numbering follows that order, so island 0 is
            // always the one with the most blocks.
            foreach (var islandBlocks in allIslands.OrderByDescending(m => m.Count))
            {
                int totalIslandEquations = 0;
                var eesSet = new HashSet<string>();
                foreach (var blockIndex in islandBlocks)
                {
                    var currentBlock = modelBlocks[blockIndex];
                    totalIslandEquations += currentBlock.EquationCount;
                    var parents = currentBlock.GetParentIds();
                    eesSet.UnionWith(parents);
                }

                var islandReportItem = $"Island[{islandName++,4}]: {islandBlocks.Count,4} nodes  {totalIslandEquations,4} eqns";
                               
                var eesList = eesSet.ToList();
                eesList.Sort();
                if (eesSet.Count > 0)
                {
                    islandReportItem += $"   {eesSet.Count} EES = {string.Join(", ", eesList)}";
                }

                if (islandBlocks.Count == 1)
                {
                    int blockIndex = islandBlocks[0];
                    var currentBlock = modelBlocks[blockIndex];
                    // A one-block island shows only the first equation of that block, even if the
                    // block holds more.
                    var eqnName = currentBlock.GetEquationName(currentBlock.Equations[0]);
                    var eqnFormula = currentBlock.GetEquationFormula(currentBlock.Equations[0]);
                    islandReportItem += $"    {blockIndex}    {eqnName}    {eqnFormula}";

                }
                else
                {
                    var consectvieStr = islandBlocks.ConsecutiveIntsAsString();
                    // Block lists of 300 characters or more are left out of the report; lists from
                    // 100 up to 299 characters go on their own line.
                    if (consectvieStr.Length < 100)
                    {
                        islandReportItem += $"    {consectvieStr}";
                    }
                    else if (consectvieStr.Length < 300)
                    {
                        islandReportItem += $"{Environment.NewLine}             {consectvieStr}";
                    }
                }

                report.AppendLine(islandReportItem);
            }

            LogUtilities.WriteLine(report.ToString());
        }

        /// <summary>
        /// Prints the analyzer performance report.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        private static void PrintAnalyzerPerformanceReport(Isolver.IAnalyzable analyzable)
        {
            // Profiling output needs both the diagnostic option and ShowProfiling equal to 1.
            if (!analyzable.IsDiagnosticOptionAdded)
            {
                return;
            }

            if (analyzable.GetSolverDiagnosticAttributeInt("ShowProfiling") == 1)
            {
                analyzable.Logger.AppendLog(TimeRecorder.Instance.Report("Analyzer "));
            }
        }

        /// <summary>
        /// Shows the inputs to analyzer.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        public static void ShowInputsToAnalyzer(Isolver.IAnalyzable analyzable)
        {
            if (!analyzable.IsDiagnosticOptionAdded)
            {
                return;
            }

            // Only values 1 to 3 print anything; value 2 passes true to the CSV table, and value 3
            // prints the incremental model first when there is one, then the full model.
            switch (analyzable.GetSolverDiagnosticAttributeInt("ShowInputsToAnalyzer"))
            {
                case 1:
                    analyzable.Logger.AppendLog(analyzable.ToSortedCsvTable("Input to Analyzer"));
                    analyzable.Logger.AppendLog(analyzable.SparsityPatternReport());
                    break;
                case 2:
                    analyzable.Logger.AppendLog(analyzable.ToSortedCsvTable("Input to Analyzer", true));
                    analyzable.Logger.AppendLog(analyzable.SparsityPatternReport());
                    break;
                case 3:
                    if (analyzable.IncrementalFlattenedModel != null)
                    {
                        analyzable.Logger.AppendLog("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
                        analyzable.Logger.AppendLog(analyzable.IncrementalFlattenedModel.Summary("IncrementalFlattenedModel Summary"));
                        analyzable.Logger.AppendLog(analyzable.IncrementalFlattenedModel.SparsityPatternReport());
                        analyzable.Logger.AppendLog("^^^^^^^^^^^ End of IncrementalFlattenedModel Summary ^^^^^^^^^^^^^^^^^^^^^");
                        analyzable.Logger.AppendEmptyLine();
                        analyzable.Logger.AppendEmptyLine();
                    }

                    analyzable.Logger.AppendLog("FULL FlattenedModel Summary");
                    analyzable.Logger.AppendLog(analyzable.Summary("Flattened Model Summary"));
                    analyzable.Logger.AppendLog(analyzable.SparsityPatternReport());
                    analyzable.Logger.AppendLog("End of FULL FlattenedModel Summary");
                    break;
            }
        }

        /// <summary>
        /// Prints the recipe.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        /// <param name="analyzerResults">The analyzer results.</param>
        public static void PrintRecipe(Isolver.IAnalyzable analyzable, Isolver.IAnalyzerResults analyzerResults)
        {
            if (!analyzable.IsDiagnosticOptionAdded)
            {
                return;
            }

            // Any value not listed here, including 0, prints nothing.
            switch (analyzable.GetSolverDiagnosticAttributeInt("ShowRecipe"))
            {
                // The three pruning options share one report; they differ only inside the pruning
                // callback and in whether torn blocks are expanded.
                case -22:
                case -21:
                case -2:
                    var tempRecipe = CalculateRecipeReportWithPruningOption(analyzable, analyzerResults.Solvable);
                    analyzable.Logger.AppendLog(tempRecipe);
                    break;

                case -1:
                    analyzable.Logger.AppendLog(analyzerResults.ToStringRecipe(showKnownVariables: true, showVerboseErrorMessages: true, show1X1Blocks: true));
                    break;

                case 1:
                    analyzable.Logger.AppendLog(analyzerResults.ToStringRecipe(showKnownVariables: true, showVerboseErrorMessages: true, show1X1Blocks: false));
                    break;

                case 2:
                    analyzable.Logger.AppendLog(analyzerResults.ToStringRecipe(showKnownVariables: false, showVerboseErrorMessages: false, show1X1Blocks: false));
                    break;

                case 3:
                    analyzable.Logger.AppendLog(analyzerResults.ToStringRecipe(showKnownVariables: false, showVerboseErrorMessages: false, show1X1Blocks: false));
                    break;

                case 4:
                    analyzable.Logger.AppendLog(analyzerResults.ExternalModelsReportDetailed(exclude1X1Blocks: true));
                    break;

                case 5:
                    analyzable.Logger.AppendLog(analyzerResults.ExternalModelsReportDetailed(true));
                    break;

                case 6:
                    analyzable.Logger.AppendLog(analyzerResults.ExternalEquationsHistogram());
                    break;
            }
        }

        /// <summary>
        /// Can set error on only unsolvable blocks, I don't believe this works
        /// because the call to BlocksToCalculateForInitialization in the initializer
        /// calls GetNonTornEquationsForInitialization and GetTornEquationsForInitialization
        /// which requires all the deps being known, since the variables are are marked as unknown
        /// these methods fail.
        /// </summary>
        private void SetErrorOnUnsolvableModelAllEquations()
        {
            foreach (var model in this.AnalyzerResults.Unsolvable)
            {
                model.SetSolvedStatus(Isolver.ErrorType.Unsolvable, model.Message);
            }
        }

        /// <summary>
        /// Creates the solvable model collections with overspecified.
        /// </summary>
        /// <param name="overspecifiedModels">The overspecified models.</param>
        /// <param name="assignedModels">The assigned models.</param>
        /// <param name="dependsOnOverspecifiedModels">dependent models</param>
        /// <returns>SolvableModelCollection.</returns>
        private static ModelBlockCollection CreateSolvableModelCollection(
            List<Isolver.IModelBlock> overspecifiedModels,
            List<Isolver.IModelBlock> assignedModels,
            ICollection<Isolver.IModelBlock> dependsOnOverspecifiedModels)
        {
            ModelBlockCollection allSolvableBlocks;

            // Dependency marking needs both lists; if either is empty, the square blocks are
            // returned unchanged and nothing is added to the dependent list.
            if (overspecifiedModels.Count > 0 && assignedModels.Count > 0)
            {
                var solvable = new List<Isolver.IModelBlock>();

                // Marking must run before the split below, because the split reads the
                // SquareStatus that this call sets.
                MarkAssignedButUnsolvable(overspecifiedModels, assignedModels);
                foreach (var model in assignedModels)
                {
                    if (model.SquareStatus == Isolver.SquareStatus.DependentOverSpecified)
                    {
                        // The list passed in is the caller's underconstrained list, so blocks
                        // found to depend on an overspecified block come out of the solvable set
                        // and are reported there instead.
                        dependsOnOverspecifiedModels.Add(model);
                    }
                    else
                    {
                        solvable.Add(model);
                    }
                }

                TimeRecorder.Instance.Timestamp("Calculate assigned but unsolvable");
                allSolvableBlocks = new ModelBlockCollection(solvable) { Name = "Solvable Models" };
            }
            else
            {
                allSolvableBlocks = new ModelBlockCollection(assignedModels);
                return allSolvableBlocks;
            }

            return allSolvableBlocks;
        }

        /// <summary>
        /// Analyzes the tear.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        /// <param name="tornBlocks">The torn blocks.</param>
        private static void AnalyzeTear(Isolver.IAnalyzable analyzable, IEnumerable<Isolver.IModelBlock> tornBlocks)
        {
            foreach (var tearBlock in tornBlocks)
            {
                // Inside a torn block only variables not already known count as free; their
                // position in this list becomes the local column index, so the dictionary built
                // from it and the list passed as the free variable map must keep the same order.
                var freeVariablesInModel = tearBlock.VariablesInModel.Except(tearBlock.KnownVariables).ToList();
                var sparsityPattern = CalculateSparsityPatternForTear(
                    tearBlock,
                    analyzable,
                    freeVariablesInModel.Select((v, i) => new { v, i }).ToDictionary(a => a.v, a => a.i));
                var torDm = DulmageMendelsohnWrapper.FineDecomposition(sparsityPattern);
                var results = CalculateBlocksZeroBased(
                                torDm,
                                freeVariablesInModel,
                                out var indexOfUnderSpecifiedBlocks,
                                out var indexOfOverSpecifiedBlocks,
                                tearBlock.Equations);

                // The inner square blocks are built with isTornBlock set, so none of them is
                // flagged as a key block even when its equations have tear incidence.
                var assignedInnerBlocks = Partition(analyzable, results, Isolver.SquareStatus.Square, true);
                var overspecifiedInnerBlocks = Partition(analyzable, indexOfOverSpecifiedBlocks, Isolver.SquareStatus.Overspecified);

                var solvables = new ModelBlockCollection(assignedInnerBlocks);

                var overconstrainedBlocks = new List<Isolver.IModelBlock>();
                var underconstrained = new List<Isolver.IModelBlock>();
                // The inner overspecified blocks go into the first slot and empty lists into the
                // rest; the back-patch step in Analyze reads Unsolvable from this result to decide
                // whether the torn block moves to the overconstrained list.
                tearBlock.AnalyzerResults = new AnalyzerResults(overspecifiedInnerBlocks, overconstrainedBlocks, underconstrained, solvables, analyzable, null);
            }
        }

        /// <summary>
        /// Calculates the sparsity pattern for tear.
        /// </summary>
        /// <param name="tearBlock">The tear block.</param>
        /// <param name="analyzable">The analyzable.</param>
        /// <param name="freeVariablesInModel">The free variables in model.</param>
        /// <returns>SparsityPattern.</returns>
        private static ISparsityPattern CalculateSparsityPatternForTear(
                            Isolver.IModelBlock tearBlock,
                            Isolver.IAnalyzable analyzable,
                            IReadOnlyDictionary<int, int> freeVariablesInModel)
        {
            var rows = new List<int>();
            var columns = new List<int>();

            var equationCount = tearBlock.EquationCount;
            var variableCount = freeVariablesInModel.Count;
            for (var newEqnIndex = 0; newEqnIndex < equationCount; newEqnIndex++)
            {
                var originalIndex = tearBlock.Equations[newEqnIndex];
                var solnEqn = analyzable.SolnEquations[originalIndex];

                IEnumerable<int> eqnFreeVariables;
                var tearIncidence = analyzable.TearIncidence[originalIndex];
                if (tearIncidence != null)
                {
                    // The Incidence of tear equations includes the COUPLED variables
                    // and the Tear Variables.         We need to take the tear variables out of the incidence of all the 
                    // tear side equations because they are the known values and we don't want weird pivots.
                    eqnFreeVariables = solnEqn.Incidence.Except(tearIncidence);
                }
                else
                {
                    eqnFreeVariables = solnEqn.Incidence;
                }

                // Concatenate a list, to include variables that are in tear and non-tear equations
                var variablesInBothTearAndNonTearEqns = analyzable.IncidenceOfVariablesInTearAndNonTear[originalIndex];
                if (variablesInBothTearAndNonTearEqns != null)
                {
                    // The concatenation can repeat a variable that is already in the incidence, so
                    // the same (row, column) pair can be entered twice and the non-zero count
                    // passed on will count it twice.
                    eqnFreeVariables = eqnFreeVariables.Concat(variablesInBothTearAndNonTearEqns);
                }

                foreach (var vi in eqnFreeVariables)
                {
                    // Only variables in the free-variable map are kept, which drops the tear
                    // block's known variables and anything outside the block; the map's value is
                    // the local column index, not the global one.
                    if (freeVariablesInModel.TryGetValue(vi, out var newVariableValue))
                    {
                        // SparsityPattern takes one-based row and column indices, so both the
                        // local equation index and the remapped variable index are shifted by one;
                        // equation 0 paired with local variable 3 is stored as (1, 4).
                        rows.Add(newEqnIndex + 1);
                        columns.Add(newVariableValue + 1);
                    }
                }
            }

            // The non-zero count is the number of collected pairs, so the rows and columns arrays
            // must stay the same length.
            return new SparsityPattern(equationCount, variableCount, columns.Count, rows.ToArray(), columns.ToArray());
        }

        /// <summary>
        /// Marks the assigned but unsolvable.
        /// </summary>
        /// <param name="overSpecifiedModels">The over specified models.</param>
        /// <param name="assignedModels">The assigned models.</param>
        private static void MarkAssignedButUnsolvable(
                            IReadOnlyCollection<Isolver.IModelBlock> overSpecifiedModels,
                            IEnumerable<Isolver.IModelBlock> assignedModels)
        {
            // Overspecified blocks are placed first, so their indices in the combined collection
            // come before every assigned block's.
            var allDependentBlocks = new ModelBlockCollection(overSpecifiedModels.Concat(assignedModels).ToList()) { Name = "Combined over + assigned" };

            // The dependents of every overspecified block are found and marked;
            // every block returned has its status overwritten, whichever list it came from.
            foreach (var dependentBlockIndex in Enumerable.Range(0, overSpecifiedModels.Count).SelectMany(overIndex => allDependentBlocks.GetDependentBlocksFromBlock(overIndex)))
            {
                // this mutates the assignedSquare list, set all dependents to be the value Isolver.SquareStatus.DependentOverSpecified
                // the caller of this MUST remove the assigned model if that model is depdendent from this list and add it to anohter list
                // (dependsOnErrors) this can be then used to assemble the all.
                allDependentBlocks[dependentBlockIndex].SquareStatus = Isolver.SquareStatus.DependentOverSpecified;
            }
        }

        /// <summary>
        /// Partitions the specified collection.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        /// <param name="matrixIndexCollection">The matrix index collection.</param>
        /// <param name="status">The status.</param>
        /// <param name="isTornBlock">if set to <c>true</c> [is torn block].</param>
        /// <returns>List&lt;IModelBlock&gt;.</returns>
        private static List<Isolver.IModelBlock> Partition(Isolver.IAnalyzable analyzable, IReadOnlyList<MatrixIndex> matrixIndexCollection, Isolver.SquareStatus status, bool isTornBlock = false)
        {
            var solvable = new List<Isolver.IModelBlock>(matrixIndexCollection.Count);
            foreach (var block in matrixIndexCollection)
            {
                var freeVariables = new HashSet<int>();
                bool isKeyBlock = false;

                // ExternalEquations equations do not exist in solnEqns, these are not part of the decomposition
                var tearIncidence = analyzable.TearIncidence;
                var solnEqn = analyzable.SolnEquations;
                foreach (var variableEquationIndex in block.EquationIndices)
                {
                    // Only blocks outside a tear are flagged as key blocks, and only when at least
                    // one of their equations has tear incidence; once set, the flag is not checked
                    // again.
                    if (isKeyBlock == false && isTornBlock == false && tearIncidence[variableEquationIndex] != null)
                    {
                        isKeyBlock = true;
                    }

                    freeVariables.UnionWith(solnEqn[variableEquationIndex].Incidence);
                }

                // Removing the block's own variables leaves the incident variables that belong to
                // other blocks and that this block needs as inputs; a block with equations on
                // variables 1, 2 and 5 that solves 1 and 2 keeps {5}.
                freeVariables.ExceptWith(block.VariableIndices);
                var solvableBlock = new ModelBlock(
                        analyzable,
                        block.EquationIndices,
                        block.VariableIndices,
                        freeVariables.ToArray(),
                        status,
                        isKeyBlock);
                solvable.Add(solvableBlock);
            }

            return solvable;
        }

        /// <summary>
        /// Partitions the specified analyzable.
        /// </summary>
        /// <param name="analyzable">The analyzable.</param>
        /// <param name="matrixIndex">Index of the matrix.</param>
        /// <returns>IModelBlock.</returns>
        private static Isolver.IModelBlock Partition(Isolver.IAnalyzable analyzable, MatrixIndex matrixIndex)
        {
            var freeVariables = new HashSet<int>();

            // ExternalEquations equations do not exist in solnEqns, these are not part of the decomposition
            var solnEqn = analyzable.SolnEquations;
            foreach (var variableEquationIndex in matrixIndex.EquationIndices)
            {
                freeVariables.UnionWith(solnEqn[variableEquationIndex].Incidence);
            }

            // The same rule as the list overload, except that the single full block is always
            // Square and never a key block.
            freeVariables.ExceptWith(matrixIndex.VariableIndices);
            var returnedModelBlock = new ModelBlock(
                                            analyzable,
                                            matrixIndex.EquationIndices,
                                            matrixIndex.VariableIndices,
                                            freeVariables.ToArray(),
                                            Isolver.SquareStatus.Square,
                                            false);

            return returnedModelBlock;
        }
    }
}
