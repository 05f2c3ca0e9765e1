/*
 * Holds one process-wide set of 55 Stopwatch objects and 15 long counters, created together the
 * first time the nested Index singleton is reached. They are exposed as the Sws and Cnts arrays,
 * indexed by Index's named constants. ResetStaticTimersForSolverReport zeroes the solver-report
 * slots, and GetElapsedSeconds converts ticks to seconds. DumpGlobalStopwatches turns a list of
 * Agg label/stopwatch pairs into formatted lines. The arrays are handed out directly, so every
 * caller shares the same objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Ixvoto.Utilities.Logging.Measure;

namespace Ixvoto.Utilities.Logging
{
    [ExcludeFromCodeCoverage]
    public static class Stopwatches
    {
        /// <summary>
        /// Returns the singleton's array itself, so valid indexes are 0 to 54 and anything past
        /// that throws IndexOutOfRangeException.
        /// </summary>
        public static Stopwatch[] Sws
        {
            get
            {
                return Index.Instance.Stopwatches;
            }
        }

        /// <summary>
        /// Counter indexes run 0 to 14; a write such as Cnts[i]++ changes the value every reader
        /// sees.
        /// </summary>
        public static long[] Cnts
        {
            get
            {
                return Index.Instance.Counters;
            }
        }

        /// <summary>
        /// The private constructor plus the Lazy field allow only one Index, built on the first
        /// read of Instance.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public sealed class Index
        {
            ////Primary Stopwatches and Counters for Stopwatch Report

            private static readonly Lazy<Index> Lazy =
                new Lazy<Index>(() => new Index());

            //0-7 stopwatches are for general use
            public const int Sw0 = 0;

            public const int Sw1 = 1;
            public const int Sw2 = 2;
            public const int Sw3 = 3;
            public const int Sw4 = 4;
            public const int Sw5 = 5;

            /// <summary>
            /// Slots 0 to 7 are never cleared by ResetStaticTimersForSolverReport.
            /// </summary>
            public const int MeasureSharedStopwatchTest = 6;
            public const int CompileModelInstantiate = 7;

            //these are for solver reports
            public const int SparseMatrixFactorBacksolve = 8;

            /// <summary>
            /// Slot 9 has no name, and slots 51 to 54 are allocated but unnamed, so it is safe to
            /// add new names there.
            /// </summary>
            public const int DenseMatrixFactorBacksolve = 10;
            public const int CalculateResid = 11;
            public const int CalculateResidNative = 12;
            public const int CalculateResidExternal = 13;
            public const int ExternalInitialize = 14;
            public const int CalculateSlopes = 15;
            public const int MatrixSetAb = 16;
            public const int SolverEvaluateResid = 17;
            public const int Solve = 18;
            public const int ExternalSetValues = 19;
            public const int LinearAlgebraTotal = 20;
            public const int FiniteDifference = 21;
            public const int WallClock = 22;
            public const int SetSolverParameters = 23;
            public const int CopyDataFromFlattenedModelToSim = 24;
            public const int HomotopySetup = 25;
            public const int CalculateReuseJacobian = 26;
            public const int KLUFactorSetup = 27;
            public const int KLUFactorAnalyze = 28;
            public const int KLUFactorFactor = 29;
            public const int SolverSetAb = 30;
            public const int HomotopySolve = 31;

            public const int MakeSolvers = 32;
            public const int Make1X1Solver = 33;

            public const int GetEquationSystem = 34;
            public const int MakeEquationSolver = 35;
            public const int GetEquationSystem1X1 = 36;

            public const int PrePostSolveDiagnostics = 37;

            //Solver Spec Change stopwatches

            public const int MakeDerivativeDestinations = 38;
            public const int ScenarioWallClock = 39;
            public const int CalculateResid1X1 = 40;

            public const int CalculateResid1X1Native = 41;
            public const int CalculateResid1X1External = 42;
            public const int SpecChangeSkipSolveOverhead = 43;
            public const int GetDeferredBlockGroups = 44;
            public const int SolveDeferredBlockGroups = 45;
            public const int DepthFirstSearch = 46;
            public const int IsStuckCheck = 47;
            public const int Pruning = 48;
            public const int AllDynamicResultsProcessed = 49;
            public const int OptimizerPruneSetup = 50;
            /// <summary>
            /// Slot 51 is named, so the named slots run 0 to 51, with 9 and 52 to 54 unnamed. The
            /// reset method does not clear this slot.
            /// </summary>
            public const int ScenarioTotalRun = 51;

            /// <summary>
            /// This is the array length, not the highest index. Named slots currently run from 0 to
            /// 50.
            /// </summary>
            private const int NumberOfStopwatches = 55;

            //Counters
            public const int Cnt0 = 0;

            public const int Cnt1 = 1;
            public const int Cnt2 = 2;
            public const int Cnt3 = 3;

            /// <summary>
            /// Counters 4 to 11 are the ones the reset method zeroes; 0 to 3 and the unnamed 12 to
            /// 14 keep their values.
            /// </summary>
            public const int Native1x1Counter = 4;
            public const int External1x1Counter = 5;
            public const int Native1x1DerivCounter = 6;
            public const int External1x1DerivCounter = 7;
            public const int DepthFirstSearchCounter = 8;
            public const int InitializeCounter = 9;
            public const int OperaCounter = 10;
            public const int IsStuckCounter = 11;

            /// <summary>
            /// Any new counter constant must stay below this array length of 15.
            /// </summary>
            private const int NumberOfCounters = 15;

            /// <summary>
            /// Every slot gets its own Stopwatch, so no entry is null, and each starts stopped at
            /// zero; the counter array starts all zero.
            /// </summary>
            private Index()
            {
                // Initialize stopwatches
                this.Stopwatches = new Stopwatch[NumberOfStopwatches];
                for (var i = 0; i < this.Stopwatches.Length; i++)
                {
                    this.Stopwatches[i] = new Stopwatch();
                }

                Counters = new long[NumberOfCounters];
            }

            /// <summary>
            /// Zeroes counters 4 to 11 and resets stopwatch slots 8 and 10 to 50; Reset also stops
            /// a running watch. Instance.Counters and Sws reach the same singleton arrays.
            /// </summary>
            public static void ResetStaticTimersForSolverReport()
            {
                Instance.Counters[Native1x1Counter] = 0;
                Instance.Counters[External1x1Counter] = 0;
                Instance.Counters[Native1x1DerivCounter] = 0;
                Instance.Counters[External1x1DerivCounter] = 0;
                Instance.Counters[DepthFirstSearchCounter] = 0;
                Instance.Counters[IsStuckCounter] = 0;
                Instance.Counters[InitializeCounter] = 0;
                Instance.Counters[OperaCounter] = 0;
                Sws[KLUFactorSetup].Reset();
                Sws[KLUFactorAnalyze].Reset();
                Sws[KLUFactorFactor].Reset();
                Sws[CalculateReuseJacobian].Reset();
                Sws[HomotopySetup].Reset();
                Sws[HomotopySolve].Reset();
                Sws[MakeSolvers].Reset();
                Sws[Make1X1Solver].Reset();
                Sws[MakeEquationSolver].Reset();
                Sws[GetEquationSystem1X1].Reset();
                Sws[PrePostSolveDiagnostics].Reset();
                Sws[GetEquationSystem].Reset();
                Sws[CopyDataFromFlattenedModelToSim].Reset();
                Sws[WallClock].Reset();
                Sws[ScenarioWallClock].Reset();
                Sws[SetSolverParameters].Reset();
                Sws[CalculateSlopes].Reset();
                Sws[SparseMatrixFactorBacksolve].Reset();
                Sws[MatrixSetAb].Reset();
                Sws[DenseMatrixFactorBacksolve].Reset();
                Sws[CalculateResid].Reset();
                Sws[CalculateResid1X1].Reset();
                Sws[CalculateResid1X1Native].Reset();
                Sws[CalculateResid1X1External].Reset();
                Sws[SolverEvaluateResid].Reset();
                Sws[CalculateResidExternal].Reset();
                Sws[ExternalSetValues].Reset();
                Sws[CalculateResidNative].Reset();
                Sws[Solve].Reset();
                Sws[ExternalInitialize].Reset();
                Sws[LinearAlgebraTotal].Reset();
                Sws[FiniteDifference].Reset();
                Sws[SolverSetAb].Reset();
                Sws[MakeDerivativeDestinations].Reset();
                Sws[SpecChangeSkipSolveOverhead].Reset();
                Sws[GetDeferredBlockGroups].Reset();
                Sws[SolveDeferredBlockGroups].Reset();
                Sws[DepthFirstSearch].Reset();
                Sws[IsStuckCheck].Reset();
                Sws[Pruning].Reset();
                Sws[AllDynamicResultsProcessed].Reset();
                Sws[OptimizerPruneSetup].Reset();
            }

            // Instance returns the singleton instance
            internal static Index Instance
            {
                // Lazy<T> built from a factory defaults to a thread-safe mode, so concurrent first
                // reads still create one Index.
                get
                {
                    return Lazy.Value;
                }
            }

            internal Stopwatch[] Stopwatches { get; }

            internal long[] Counters { get; }
        }

        /// <summary>
        /// The cast to double avoids integer division: 2,500,000 ticks at a frequency of 10,000,000
        /// gives 0.25 rather than 0.
        /// </summary>
        public static double GetElapsedSeconds(Stopwatch sw)
        {
            return (double)sw.ElapsedTicks / Stopwatch.Frequency;
        }

        /// <summary>
        /// Yields one line per Agg in list order, and an empty list gives an empty result. A
        /// running watch reports its time so far, since ElapsedTicks includes the current run. Each
        /// line carries the current local time and the calling thread's id.
        /// </summary>
        public static List<string> DumpGlobalStopwatches(IList<Agg> aggList)
        {
            var strings = new List<string>();
            foreach (var agg in aggList)
            {
                var label = agg.Label;
                var sw = agg.Sw;
                strings.Add(AutoStopwatch.FormatEndMeasurement(
                    DateTime.Now,
                    Environment.CurrentManagedThreadId,
                    0,
                    0,
                    0,
                    label,
                    GetElapsedSeconds(sw),
                    0));
            }

            return strings;
        }

        [ExcludeFromCodeCoverage]
        public class Agg
        {
            /// <summary>
            /// Leaves Label and Sw null; the value from RunStopwatch on slot Sw1 is disposed as the
            /// constructor returns, because of the using declaration.
            /// </summary>
            public Agg()
            {
                using var logger = LogUtilities.DiagSolver.RunStopwatch(Index.Sw1);
            }

            public Agg(int swIndex, string label)
            {
                Label = label;
                // Keeps a reference to the shared Stopwatch, so later starts, stops or resets on
                // that slot show through this Agg. swIndex must be 0 to 54.
                Sw = Sws[swIndex];
            }

            public string Label { get; set; }

            public Stopwatch Sw { get; set; }
        }
    
        /// <summary>
        /// Counters that code names, as Cnts indexes.
        /// </summary>
        public enum CounterId
        {
            /// <summary>
            /// Bound to counter slot 9, so (int)CounterId.InitializeCalls indexes Cnts at the same
            /// place as Index.InitializeCounter.
            /// </summary>
            InitializeCalls = Index.InitializeCounter,
        }
    }
}
