using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Utilities;
using Ixvoto.Math;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Exceptions;
using Ixvoto.Utilities.Logging;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// implement the pruning phase of solution engine.
    /// </summary>
    public class Prune
    {
        List<int> prunedBlockIndexes;
        readonly int verbose;
        readonly IModelBlockCollection subBlocksToSolve;

        /// <summary>
        /// Subblocks after Prune is called that need to be solved.
        /// </summary>
        public IModelBlockCollection UnPrunedBlocks;

        /// <summary>
        /// The subblocks pruned by Prune.
        /// </summary>
        IModelBlockCollection prunedBlocks; 
        List<ISolnEquation> prunedEqns;
        List<int> badIndependentVars;
        /// <summary>
        /// Constructor to initialize prune data.
        /// </summary>
        /// <exception cref="ArgumentException">If the collection is a sub-block collection (i.e. of an inner tear block).</exception>
        public Prune(IModelBlockCollection subBlocksToSolve, int verboseReporting)
        {
            //For inner tear blocks the prune routine resulted in removing the inner tear block... which didn't solve correctly.
            //This was because the sub-blocks all start at index 0, which caused conflicts in using the indexes.
            //There are also other fundmental design issues in using the prune routine below in the context of the inner tear block (in the optimizer).
            //The main design issue is that only one prune should be called and then used for both the inner loop (in SolveGivenSubBlocks) and the 
            //outer loop solution (in SolveAllEquationsAsOneSystem).
            //For now (Feb 2019) disable any usage of prune for sub-block collections, since this seems to generally lead to inferior outcomes
            //due to the large amount of time needed to run the prune for the millions of subsets of equations that can result from the larger
            //system of equations that result from MPEC constraints and also from the multiple objective functions that exist in the optimizer.
            //Another design issue is how the UnPrunedBlocks are passed for final calculations of slacks, bounds and derivatives -- the current design
            //probably results in the wrong blocks getting passed into the derivative calculations. This is part of the confusing design that
            //makes the prune routine difficult to debug as well.
            if(subBlocksToSolve.IsSubBlockCollection)
            {
                // This check runs before any state is set, so a sub-block collection never
                // produces a usable instance.
                string msg = "Error Prune() constructor was passed a sub-block collection (i.e. inner tear block). Algorithm not yet implemented for sub-blocks.";
                LogUtilities.WriteLine(msg);
                throw new ArgumentException(msg, "subBlocksToSolve");               
            }
            verbose = verboseReporting;

            this.subBlocksToSolve = subBlocksToSolve;
        }

        ModelBlockCollection MakeBlockCollection(IEnumerable<int> blockIndexes)
        {
            List<IModelBlock> blocks =
                (from ind in blockIndexes select subBlocksToSolve[ind]).ToList();
            ModelBlockCollection mbc = new ModelBlockCollection(blocks);
            return mbc;
        }

        /// <summary>
        /// From the data presented in Prune, identify the minimum number of blocks required to perform a solution
        /// </summary>
        /// <returns>Returns the number of pruned blocks.</returns>
        public int PruneGraphForOptimization(int ObjFctBlock, List<int> BlocksWithFreeBounds, Dictionary<int, HashSet<int>> FixedIndependentVarsAppearInBlocks, StringBuilder verboseReport, ISolutionLog logger)
        {
            prunedEqns ??= new List<ISolnEquation>();

            Stopwatch sw = Stopwatch.StartNew();

            List<int> unPrunedBlockIndexes;
            // Pruning runs at most once per instance. A later call returns the cached count and
            // does not touch block states, equations or the report, so UnPrunedBlocks stays as set
            // by the first call.
            if (prunedBlockIndexes == null)
            {
                (unPrunedBlockIndexes, prunedBlockIndexes, badIndependentVars)
                    = BasicGraph.PruneGraphForOptimization(
                    subBlocksToSolve.BlockSparsityPattern,
                    FixedIndependentVarsAppearInBlocks,
                    ObjFctBlock,
                    BlocksWithFreeBounds);
            }
            else
            {
                // The skip message is only logged when verbosity is negative, which is the same
                // convention PruneReport uses.
                if (verbose < 0)
                {
                    LogUtilities.WriteLine("Skipping PruneGraphForOptimization() because prunedBlocks are already calculated " + prunedBlockIndexes.Count.ToString());
                }
                sw.Stop();
                return prunedBlockIndexes.Count;
            }

            // Each pruned block is marked Pruned and every one of its equations is flagged, and
            // those equations are kept in prunedEqns so that UnPrune can clear the flags again.
            foreach (int i in prunedBlockIndexes)
            {
                IModelBlock block = subBlocksToSolve[i];
                block.SolvedState = SolvedStatus.Pruned;
                foreach (int row in block.Equations)
                {
                    ISolnEquation eqn = block.GetSolnEquation(row);
                    eqn.IsPruned = true;
                    prunedEqns.Add(eqn);
                }
            }

            // Both collections are rebuilt from indexes into subBlocksToSolve, so the indexes
            // returned by the graph routine must be positions in that collection.
            UnPrunedBlocks = MakeBlockCollection(unPrunedBlockIndexes);
            prunedBlocks = MakeBlockCollection(prunedBlockIndexes);
            sw.Stop();

            LogUtilities.WriteLine(
                $"Total PruneGraphForOptimization(): Starting Blocks/Eqns = {subBlocksToSolve.Count}/{subBlocksToSolve.AllEquations.Count}."
                    + $"   Ending = {UnPrunedBlocks.Count}/{UnPrunedBlocks.AllEquations.Count} in {sw.Elapsed.TotalMilliseconds} ms"
                );

            // The report goes to both the caller's StringBuilder and the logger, so logger must be
            // non-null whenever verboseReport is non-null.
            if (verboseReport != null)
            {
                string report = PruneReport();
                verboseReport.AppendLine(report);
                logger.AppendLog(report, "Optimizer", true);
            }

            return prunedBlockIndexes.Count;
        }

        string PruneReport()
        {
            StringBuilder tmp = new StringBuilder($"Pruner Report:   verbosity = {verbose}\r\n");

            // Variable names are looked up through block 0, which assumes any block can name any
            // global variable index. An empty collection would fail at the indexer before the null
            // check is reached.
            if (badIndependentVars.Count > 0 && subBlocksToSolve[0] != null)
            {
                IModelBlock mdlBlk = subBlocksToSolve[0];
                foreach (int ind in badIndependentVars)
                {
                    string varName = mdlBlk.GetVariableName(ind);
                    tmp.AppendLine(CultureInfo.InvariantCulture, "     WARNING: FixedIndependent variable '" + varName + "' does not affect the objective function.");
                }
            }

            tmp.AppendLine(CultureInfo.InvariantCulture, "     Total PruneGraphForOptimization(): Starting Blocks/Eqns = "
                + $"{subBlocksToSolve.Count}/{subBlocksToSolve.AllEquations.Count}."
                + $"   Ending = {UnPrunedBlocks.Count}/{UnPrunedBlocks.AllEquations.Count}");

            tmp.AppendLine();

            // Only the negative verbosity values -1, -2 and -3 add a block listing. Any other
            // value gives just the warnings and the totals line.
            if (verbose == -1)
            {
                tmp.AppendLine(VerboseReport());
            }
            else if (verbose == -2)
            {
                tmp.AppendLine(MediumReport());
            }
            else if (verbose == -3)
            {
                tmp.AppendLine(BriefReport());
            }

            return tmp.ToString();
        }

        string VerboseReport()
        {
            StringBuilder tmp = new StringBuilder();
            tmp.AppendLine("     Block, Size, FullVarName, ShortVar, FullEqnName");

            foreach (int i in prunedBlockIndexes)
            {
                IModelBlock block = subBlocksToSolve[i];
                BlockReport(tmp, block, false);
            }

            return tmp.ToString();
        }

        string MediumReport()
        {
            // Pruned 1x1 blocks are counted rather than listed. They appear as one summary row
            // with block id -1, and only larger blocks are written out in full.
            int prunedBlockCount = 0;
            StringBuilder tmp = new StringBuilder();
            foreach (int i in prunedBlockIndexes)
            {
                IModelBlock block = subBlocksToSolve[i];
                if (block.EquationCount == 1)
                {
                    prunedBlockCount++;
                    continue;
                }
                BlockReport(tmp, block, false);
            }
            StringBuilder med = new StringBuilder();
            med.AppendLine("     Block, Size, FullVarName, ShortVar, FullEqnName");
            med.AppendLine(CultureInfo.InvariantCulture, $"     {"-1"}, {prunedBlockCount}, {"Total 1x1 pruned blocks"}, {"."}, {"."}");
            med.AppendLine(tmp.ToString());
            return med.ToString();
        }

        string BriefReport()
        {
            // This is the same as MediumReport, except each larger block contributes only its
            // first equation and variable pair.
            int prunedBlockCount = 0;
            StringBuilder tmp = new StringBuilder();
            foreach (int i in prunedBlockIndexes)
            {
                IModelBlock block = subBlocksToSolve[i];
                if (block.EquationCount == 1)
                {
                    prunedBlockCount++;
                    continue;
                }
                BlockReport(tmp, block, true);
            }
            StringBuilder brief = new StringBuilder();
            brief.AppendLine("     Block, Size, FullVarName, ShortVar, FullEqnName");
            brief.AppendLine(CultureInfo.InvariantCulture, $"     {"-1"}, {prunedBlockCount}, {"Total 1x1 pruned blocks"}, {"."}, {"."}");
            brief.AppendLine(tmp.ToString());
            return brief.ToString();
        }

        static void BlockReport(StringBuilder sb, IModelBlock block, bool OnlyFirstItem)
        {
            // Equations[j] is paired with FreeVariables[j], so FreeVariables must have at least
            // EquationCount entries.
            int i = block.EquationCount;
            if (OnlyFirstItem)
            {
                i = 1;
            }
            for (int j = 0; j < i; ++j)
            {
                int eqn = block.Equations[j];
                string eqnName = block.GetEquationName(eqn);
                int ind   = block.FreeVariables[j];
                string varName = block.GetVariableName(ind);
                // This takes the text after the last '.'. If there is no dot, LastIndexOf gives -1
                // and the whole name is kept.
                string shortVarName = varName.Substring(varName.LastIndexOf('.') + 1);
                sb.AppendLine(CultureInfo.InvariantCulture, 
                    $"     {block.BlockId}, {block.EquationCount}, {varName}, {shortVarName}, {eqnName}");
            }
        }

        /// <summary>
        /// Undo the effects of Prune
        /// </summary>
        public void UnPrune()
        {
            // This returns pruned blocks to NotSolved rather than to the state they had before
            // pruning. It needs a prior successful PruneGraphForOptimization, because prunedBlocks
            // and prunedEqns are null until then.
            prunedBlocks.Blocks.ForEach(block => block.SolvedState = SolvedStatus.NotSolved);
            prunedEqns  .ForEach(eqn   => eqn  .IsPruned = false);
        }

    }
}
