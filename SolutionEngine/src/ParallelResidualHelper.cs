/*
 * Splits the equations of one equation system into groups for residual evaluation, so that the
 * groups can run as separate tasks or, for small blocks, in one sequential pass. Equations that
 * belong to a parent equation set are gathered into one group per set. The remaining native
 * equations are cut into contiguous slices. Each group is an object pair holding the equation
 * system and a list of cached equation parameters. The constructor must keep its order: the
 * external pass also fills the native list, the native slicing reads that list, the sequential
 * decision reads both group counts, and the task array is sized from them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using SimCentral.Server.Solver.Interfaces;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Tracked;

namespace SolutionEngine
{
    ///-------------------------------------------------------------------------
    public class ParallelResidualHelper : IParallelResidualHelper
    {
        /// <summary>
        /// Source of the equations and of the residual helpers; every group built here carries this
        /// same instance as element 0.
        /// </summary>
        private readonly IEquationSystem eqnSystem;
        
        /// <summary>
        /// Native equations in local index order, filled as a side effect of
        /// MakeExternalEquationParallelStrategy and later sliced into tasks.
        /// </summary>
        private readonly List<NativeEquationParamsCache> nativeEquations;
        /// <summary>
        /// One entry per parent equation set: element 0 is the equation system, element 1 a List of
        /// ExternalEquationParamsCache for that set.
        /// </summary>
        private readonly List<object[]> externalEquationsParallelStrategy;
        /// <summary>
        /// Entries of the same shape whose element 1 is a contiguous slice of the native list.
        /// </summary>
        private readonly List<object[]> nativeEquationsParallelStrategy;

        /// <summary>
        /// The array of tasks required to parallelize the residual evaluation.
        /// </summary>
        public Task[] Tasks { get; }

        /// <summary>
        /// Allocated only when solver diagnostic flags are on, with one slot per external or native
        /// group; otherwise they stay null.
        /// </summary>
        public Task[] NativeEquationTasks { get; set; }
        public Task[] ExternalEquationTasks { get; set; }
        
        /// <summary>
        /// True when residuals are to be evaluated in one pass; in that case Tasks is null.
        /// </summary>
        public bool IsSequential { get; }

        public IReadOnlyList<NativeEquationParamsCache> NativeEquations => this.nativeEquations;
        public IReadOnlyList<object[]> ExternalEquationsParallelStrategy => this.externalEquationsParallelStrategy;
        public IReadOnlyList<object[]> NativeEquationsParallelStrategy => this.nativeEquationsParallelStrategy;

        /// <summary>
        /// Fixed at 8 under unit tests so the task split does not depend on the machine running
        /// them.
        /// </summary>
        private readonly int processorCount = EnvironmentContext.IsUnitTesting ? 8 : Environment.ProcessorCount;
        /// <summary>
        /// Shared by every instance and returned whenever a strategy has no groups, so nothing may
        /// ever be added to it.
        /// </summary>
        private static readonly List<object[]> EmptyListOfObjects = new List<object[]>(0);

        ///-------------------------------------------------------------------------
        /// <summary>
        /// Constructor.
        /// </summary>
        ///
        /// <param name="eqnSystem">The EquationSystem.</param>
        /// <param name="parallelOption">
        /// Explicitly, set the <see cref="Tasks"/> original to a single task with
        /// the index set {all indexes}, or to parallel tasks (with index sets
        /// containing subsets of <see cref="NativeEquations"/>.
        /// </param>
        ///-------------------------------------------------------------------------
        public ParallelResidualHelper(IEquationSystem eqnSystem, ParallelChoice parallelOption = ParallelChoice.Undefined)
        {
            // The field must be set first because both strategy builders read it, and the external
            // builder fills nativeEquations, which the native builder needs.
            this.eqnSystem = eqnSystem;
            this.externalEquationsParallelStrategy = this.MakeExternalEquationParallelStrategy(out this.nativeEquations);
            
            this.nativeEquationsParallelStrategy = this.MakeNativeEquationsParallelStrategy(parallelOption);
            this.IsSequential = this.CalculateIsSequential(parallelOption);
            this.Tasks = this.MakeTasks(this.IsSequential);
        }

        /// <summary>
        /// Returns null for sequential evaluation; otherwise an array with one slot per external
        /// and native group, with the slots left empty here.
        /// </summary>
        private Task[] MakeTasks(bool isSequential)
        {
            if (isSequential) return null;
            
            var count = this.ExternalEquationsParallelStrategy.Count + this.NativeEquationsParallelStrategy.Count;
            var tasks = new Task[count];

            if (LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
            {
                this.ExternalEquationTasks = new Task[this.ExternalEquationsParallelStrategy.Count];
                this.NativeEquationTasks = new Task[this.NativeEquationsParallelStrategy.Count];
            }
            
            return tasks;
        }

        /// <summary>
        /// An explicit SingleTask or MultiTask choice wins. Otherwise a lone group, or a system
        /// with no more than twice the processor count of equations, is evaluated sequentially. For
        /// example, with the unit-test count of 8, a block of 16 equations stays sequential, while
        /// a block of 17 split into more than one group runs in parallel.
        /// </summary>
        private bool CalculateIsSequential(ParallelChoice parallelOption)
        {
            if (parallelOption == ParallelChoice.SingleTask) return true;
            if (parallelOption == ParallelChoice.MultiTask) return false;
            
            if (this.ExternalEquationsParallelStrategy.Count + this.NativeEquationsParallelStrategy.Count == 1) return true;
            if (this.eqnSystem.Equations.Count <= 2 * this.processorCount) return true;
            
            return false;
        }

        #region MakeExternalEquationParallelStrategy

        /// <summary>
        /// Makes the Parallelization Strategy for External equations.
        /// The strategy is returned as a list of the equation set for each task.
        /// </summary>
        /// <returns>A List of object[] {EquationSystem, List&lt;EquationIndex&gt;.</returns>
        private List<object[]> MakeExternalEquationParallelStrategy(out List<NativeEquationParamsCache> nativeEqns)
        {
            // Created only when the first equation with a parent set is found, so a block of
            // native equations alone allocates no dictionary and gets the shared empty list back.
            Dictionary<IClosedFormSolvableEquationSet, List<ExternalEquationParamsCache>> externalEqnIndices = null;
            
            var count = eqnSystem.Equations.Count;
            var countByTwo = count / 2;
            nativeEqns = new List<NativeEquationParamsCache>(countByTwo);  // Will need about half as many as the count.
            
            // Each local index goes to exactly one destination: the list keyed by its parent set
            // when it has one, or the native list when it has none.
            for (int localEqnIndex = 0; localEqnIndex < count; localEqnIndex++)
            {
                var eqn = this.eqnSystem.GetSolnEquation(localEqnIndex);
                var eset = eqn.ParentEquationSet;
                if (eset != null)
                {
                    if (externalEqnIndices == null)
                        externalEqnIndices = new Dictionary<IClosedFormSolvableEquationSet, List<ExternalEquationParamsCache>>();

                    if (!externalEqnIndices.ContainsKey(eset))
                        externalEqnIndices[eset] = new List<ExternalEquationParamsCache>();
                    
                    // Caches the indices, incidence length and external variable index up front,
                    // so residual evaluation need not query the equation again.
                    var cache = new ExternalEquationParamsCache
                    {
                        LocalEquationIndex = localEqnIndex, 
                        GlobalEquationIndex = eqn.Index,
                        ExternalEquationIndex = eqn.EquationIndex,
                        IncidenceLength = eqn.Incidence.Length,
                        ParentEquationSet = eset,
                        ExternalVariableIndex = eset.ExternalVariableIndex
                    };
                    externalEqnIndices[eset].Add(cache);
                }
                else
                {
                    // Native entries carry the residual delegate and the destinations created from
                    // the equation's derivative, ready for direct evaluation.
                    var validDestinations = eqnSystem.CreateValidDestinations(localEqnIndex, eqn.Derivative);
                    var nativeEqnIndex = new NativeEquationParamsCache
                    {
                        EqnIndexForModelBlock = localEqnIndex,
                        GlobalEquationIndex = eqn.Index, 
                        ResidualFunc = eqn.Residual.Func, 
                        ValidDestinations = validDestinations
                    };
                    nativeEqns.Add(nativeEqnIndex);
                }
            }

            // For the return, we need a list of object[].  Item[0] is always the same, the EquationSystem.
            // Alt: 1. (easier to consume) Make a MultiTaskCacheObject (equatinoSystem, List) and return List<MultiTaskCacheObject>
            //      2. (more light-weight) List<object[2]> with same data. 
            // Do Option 2 
            if (externalEqnIndices != null)
            {
                var parallelEqnIndices = new List<object[]>();
                // One group per parent set, in the dictionary's enumeration order, so the number
                // of external groups equals the number of distinct parent sets.
                foreach (var pair in externalEqnIndices)
                {
                    parallelEqnIndices.Add(new object[] { this.eqnSystem, pair.Value });
                }

                return parallelEqnIndices;
            }

            return EmptyListOfObjects;
        }

        #endregion

        #region MakeNativeEquationsParallelStrategy

        /// <summary>
        /// Make the Parallelization stragegy for Native Equations.
        /// The strategy is return as a List over each parallel task.  Each item
        /// in the list is a 'MultiTaskCache' object, which has two members:
        ///          MultiTaskCacheObject member 1: set to the EquationSystem 
        ///          MultiTaskCacheObject member 2: is a list of indices for the 
        ///                                        subset of the equations 
        ///                                        that require evaluation in
        ///                                        that task. The equations are
        ///                                        relative to this EquationSytem.
        /// 
        /// </summary>
        /// <returns>List of MultiTaskCacheObjects</returns>
        private List<object[]> MakeNativeEquationsParallelStrategy(ParallelChoice parallelOption)
        {
            var nbrOfNative = this.nativeEquations.Count;
            if (nbrOfNative == 0) return EmptyListOfObjects;  // 0 should not be possible, but just in case.
            
            // A forced single task gets the whole native list as one group, with no slicing.
            if (parallelOption == ParallelChoice.SingleTask) return new List<object[]>
                                                                    {
                                                                        new object[] {this.eqnSystem, this.nativeEquations}
                                                                    };

            // Divide in to half of Task Count.
            var maxNbrOfTasks = global::SolutionEngine.SolutionEngine.SolverUtils.DivideRoundUp(this.processorCount, 2);
            // nbrOfTasks is used below as the number of slices and index as the length of each
            // slice.
            var (nbrOfTasks, index) = global::SolutionEngine.SolutionEngine.SolverUtils.SubDivideEvenly(nbrOfNative, maxNbrOfTasks, 8);
                                                        
            var eqnIndicesParaList = new List<object[]>(nbrOfTasks);

            for (int i = 0; i < nbrOfTasks; i++)
            {
                try
                {
                    // Slice i starts at i * index, and Math.Min shortens the last one. For
                    // example, 20 equations with index 6 give slices of 6, 6 and 6, then
                    // GetRange(18, 2).
                    var list = this.nativeEquations.GetRange(i * index, Math.Min(index, nbrOfNative - i * index));
                    var cacheObject = new object[] { this.eqnSystem, list };
                    eqnIndicesParaList.Add(cacheObject);
                }
                catch(Exception)
                {
                    // If a slice cannot be taken, because GetRange throws when the start or length
                    // falls outside the list, all native equations go into a single group and the
                    // slices already built are dropped.
                    return new List<object[]>
                           {
                               new object[] { this.eqnSystem, this.NativeEquations }
                           };
                }
            }

            return eqnIndicesParaList;
        }


        #endregion
        
        #region Summary

       /// <summary>
       /// Because of the Conditional attribute, calls to this method are dropped unless the DEBUG
       /// symbol is defined.
       /// </summary>
       [Conditional("DEBUG")]
        [ExcludeFromCodeCoverage]
        private void Summary()
        {
            if (this.externalEquationsParallelStrategy == null) return;

            // Both labels are ten characters wide, so the log lines line up.
            var strategy = this.IsSequential ? "Sequential" : "Parallel  ";
            LogUtilities.WriteLine(
                $"{strategy} strategy for block {eqnSystem.BlockId} of size {eqnSystem.Size}.  " +
                $"{this.externalEquationsParallelStrategy.Count} EES and {this.nativeEquationsParallelStrategy.Count} Native tasks.");

            foreach (var indexGrouping in this.externalEquationsParallelStrategy)
            {
                var indices = (List<int>)indexGrouping[1];
                if (!indices.IsNullOrEmpty())
                {
                    var equationSet = eqnSystem.GetParentEquationSet(0);
                    if (equationSet != null)
                        LogUtilities.WriteLine($"        ExternalEquationSet = {equationSet.Id}  {indices.Count}");

                    foreach (var index in indices)
                        LogUtilities.WriteLine($"             Eqn {index}   =  {eqnSystem.GetEquationName(index)}");
                }
            }

            // Numbers the native groups in the order they appear in the strategy.
            int nxt = 0;
            foreach (var indexGrouping in this.nativeEquationsParallelStrategy)
            {
                LogUtilities.WriteLine($"        NATIVE Parallel Strategy {nxt++} for block {eqnSystem.BlockId}");
                foreach (var index in (List<int>)indexGrouping[1])
                    LogUtilities.WriteLine($"             Eqn {index}   =  {eqnSystem.GetEquationName(index)}");
            }
        }
        #endregion
    }
}
