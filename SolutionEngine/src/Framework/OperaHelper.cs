/*
 * Adapts an equation system and an optimization set to the Opera optimizer. It reads solver
 * settings, falling back to defaults, and translates between global variable indexes and the
 * optimizer's 0-based local indexes. It answers the optimizer's requests for values, bounds, trust
 * bounds, residuals, derivatives and sparsity. The constructor captures the variable list, its
 * reverse lookup and the initial values, and later calls index through these. Sparsity arrays and
 * independence flags are built lazily on first request and must exist before EvaluateDerivatives
 * uses them. In feasible-path mode, GetFeasibleSolution drives the system solver along a halving
 * line search between the previous and recommended points.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.SolutionEngine;


namespace SolutionEngine.Framework
    {
    /// <summary>
    /// This class adapts the equation system and the optimization set data to the Opera optimizer through
    /// the IOperaHelper interface.
    /// 
    /// All of this class's methods operate off of the Opera-local variable handles.  (Array index from 0..n).
    /// </summary>
    public sealed class OperaHelper :  IOperaHelper
        {
        /// <summary>
        /// Maps an Opera result code to a label: 0 through 4 give the five named outcomes, e.g. 3
        /// gives "Improved". Any other code, including a negative one, gives the generic unknown
        /// text.
        /// </summary>
        public static string GetOperaSolvedMessage(int index)
            {
            switch (index)
                {
                case 0: return "NullMathAns";
                case 1: return "MathAbort";
                case 2: return "Failure";
                case 3: return "Improved";
				case 4: return "Optimized";
                default: return "Unknown Opera solver code";
                }
            }

        private const bool UseDebugPrinting = false;
        /// <summary>
        /// Used as infinity for the optimizer: ProcessBounds uses plus or minus this value for
        /// unbounded variables, and GetTrustBounds uses it to mean no trust limit.
        /// </summary>
        public static readonly double OperaUndef = 1E+30;

        /// <summary>
        /// Static, so the count is shared by every instance; it is incremented each time values are
        /// pushed into the equation system.
        /// </summary>
        private static int setValuesDebugCounter;
        /// <summary>
        /// Static count of EvaluateResiduals calls across all instances, shown in the
        /// start-of-evaluation log line.
        /// </summary>
        private static int evaluateResidualsCounter;
        /// <summary>
        /// Per-instance count of GetFeasibleSolution calls, incremented on both success and
        /// failure, so log messages number the optimizer iterations.
        /// </summary>
        private int operaIterationNumber;
        private const int MaxDebugSize = 20;
        private readonly ISystemSolver systemSolver;
        private readonly IEquationSystem equationSet;
		private readonly IOptimizationSetData optimizationSetData;
        /// <summary>
        /// Local-to-global map: position i is the optimizer's local variable index and the element
        /// is the global index into AllVariableValues. Fixed and free variables are both included.
        /// </summary>
        private readonly IReadOnlyList<int> fixedAndFreeVarGlobalIndx;
        /// <summary>
        /// Reverse of fixedAndFreeVarGlobalIndx, used to turn a global index into a local one.
        /// Every VariableOptimizationData.Id is looked up here, so each Id must belong to the
        /// model's variables.
        /// </summary>
        private readonly Dictionary<int, int> globalVariableIndexToLocal;
        /// <summary>
        /// Captured once in the constructor before any optimizer step, so trust bounds and reports
        /// measure from the starting point.
        /// </summary>
        private readonly double[] initialVariableValues;
        private string lastErrorMessage;
        /// <summary>
        /// Keyed by global index for each known or fixed variable, and true when that variable is
        /// also an active independent variable. SetupVarIsIndependent fills it, and the sparsity
        /// and derivative calls receive it.
        /// </summary>
        private Dictionary<int, bool> fixedVariableIsIndependent;

        /// <summary>
        /// equList, varList and varPermutation are parallel arrays from the sparsity analysis.
        /// Entry k gives the equation, the local variable and the permutation slot of the k-th
        /// derivative that EvaluateDerivatives returns.
        /// </summary>
        private int[] equList;
        private int[] varList;
        private int[] varPermutation;
        /// <summary>
        /// Indexed by local variable; an entry is true only for an active entry of the optimization
        /// set's variable data.
        /// </summary>
        private bool[] varIsIndependent;
        
        // Default Optimization Parameter settings
        private const int DefaultOptimizationMethod = 1;    // 0=IP, 1=FP, 2=RG
        private const int DefaultTraceLevel = 2;
        private const int DefaultMaxOptIterations = 100;
        private const double DefaultObjectiveTolerance = 1.0E-03;
        private const double DefaultConstraintTolerance = 1.0E-06;
        private const double DefaultInitialHessianDiag = 1.0E-06;
        private const double DefaultTrustBoundFrac = 0.05;
        private const int DefaultOptimizationBoundOption = 1;       // 0=noBounds, 1=regularBounds, 2=infiniteBounds;
        private const int DefaultCreepType = 1;                     // 0=noCreep, 1=bestValue, 2=lastValue
        private const double DefaultCreepFactor = 0.05;
        private const int DefaultCreepIterations = 20;                  // Stops optimization if no improvement after this many iterations
        private const double DefaultFastStopConvergenceCriteria = 1.0E-4;
        
        private readonly bool okToPrint;
        /// <summary>
        /// These settings are resolved once in the constructor from the equation system's
        /// optimization settings, with the Default constants as fallbacks, and afterwards are only
        /// read by the Get accessors.
        /// </summary>
        readonly int optimizationMethod;
        readonly int traceLevel;
        readonly int maxOptIterations;
        readonly double initialHessianDiag;
        readonly double constraintTolerance;
        readonly double objectiveTolerance;
        readonly double trustBoundFrac;
        readonly int creepType;
        readonly double creepFactor;
        readonly int creepIterations;
        readonly double fastStoppingCriteriaTolerance;
        /// <summary>
        /// One entry per active independent variable, in independentVariables order: the
        /// objective's sensitivity to that variable from the last SensitivityAnalysis run.
        /// </summary>
        readonly double[] lastSensitivityResults;
        /// <summary>
        /// Holds only the active entries of the optimization set's variable data. It stays null
        /// when that data is null, and so do the name and sensitivity arrays.
        /// </summary>
        private readonly VariableOptimizationData[] independentVariables;
        /// <summary>
        /// Names parallel to independentVariables, looked up through local indexes.
        /// </summary>
        private readonly string[] independentVariableNames;

        /// <summary>
        /// All settings are read first, then the method may be downgraded, then the index maps are
        /// built. The maps must exist before GetVariableValues runs, because it captures the
        /// initial values through fixedAndFreeVarGlobalIndx.
        /// </summary>
        public OperaHelper(IEquationSystem equationSet, IOptimizationSetData optimizationSetData, ISystemSolver systemSolver)
            {
            // Only the equation set is checked. systemSolver may be null and is handled below, and
            // optimizationSetData is dereferenced without a check.
            AssertUtilities.IsNotNull(equationSet);
			this.systemSolver = systemSolver;
            this.equationSet = equationSet;
			this.optimizationSetData = optimizationSetData;

            // Assign the optimization Parameters via the equationSet methods, or the defaults
            this.optimizationMethod = GetOptimizationParameterAsInt("OptimizationMethod", DefaultOptimizationMethod);
            this.traceLevel = GetOptimizationParameterAsInt("TraceLevel", DefaultTraceLevel);                        
            this.maxOptIterations = GetOptimizationParameterAsInt("MaxOptIterations", DefaultMaxOptIterations);
            this.objectiveTolerance = GetOptimizationParameterAsDouble("ObjectiveTolerance",  DefaultObjectiveTolerance);  
            this.constraintTolerance = GetOptimizationParameterAsDouble("ConstraintTolerance", DefaultConstraintTolerance);
            this.initialHessianDiag = GetOptimizationParameterAsDouble("InitialHessianDiag", DefaultInitialHessianDiag);
            this.trustBoundFrac = GetOptimizationParameterAsDouble("TrustBoundFrac", DefaultTrustBoundFrac);
            this.creepType = GetOptimizationParameterAsInt("CreepType", DefaultCreepType);    
            this.creepIterations = GetOptimizationParameterAsInt("CreepIterations", DefaultCreepIterations);            
            this.creepFactor = GetOptimizationParameterAsDouble("CreepFactor", DefaultCreepFactor);
            this.fastStoppingCriteriaTolerance = GetOptimizationParameterAsDouble("FastStoppingCriteriaTolerance", DefaultFastStopConvergenceCriteria);

            this.okToPrint = false;

            // Feasible path (method 1) runs the system solver in GetFeasibleSolution, so with no
            // solver the method falls back to infeasible path (0). Other methods keep a null
            // solver unchanged.
            if (systemSolver == null && optimizationMethod == 1)
                {
                LogUtilities.WriteLine("Warning: Feasible Path optimization requires a solver. Resetting to Infeasible Path algorithm");
                optimizationMethod = 0;
                }

            fixedAndFreeVarGlobalIndx = this.equationSet.VariablesInModel;
            globalVariableIndexToLocal = CollectionUtilities.ToReverseDictionary(fixedAndFreeVarGlobalIndx);
            // Must come after fixedAndFreeVarGlobalIndx is assigned, since the values are read
            // through that list in local order.
            initialVariableValues = GetVariableValues();

            this.lastErrorMessage = string.Empty;

            IReadOnlyList<VariableOptimizationData> variablesData = this.optimizationSetData.VariablesData;
            
            if (variablesData != null)
                {
				// Only active entries count as independent. Inactive entries still supply bounds
				// in ProcessBounds and are still checked in FreeVariableViolatesBounds.
				independentVariables = variablesData.Where(v => v.IsActive).ToArray();

	            // Each global Id is converted to a local index, because GetVariableName is called
	            // here with local indexes, unlike GetVariableNameFromGlobalIndex elsewhere.
	            var independentVariableIds = independentVariables.Select(v => globalVariableIndexToLocal[v.Id]);
	            this.independentVariableNames = independentVariableIds.Select(vi => this.equationSet.GetVariableName(vi)).ToArray();
				this.lastSensitivityResults = new double[this.independentVariables.Length];
				}
            }

        /// Returns the Opera optimization setting, or the default if it does not exist in the Solution
        private int GetOptimizationParameterAsInt(string optParamName, int defaultValue)
            {
            double value;
            if (this.equationSet.TryGetOptimizationSettings(optParamName, out value)) 
                {
                // Settings are stored as doubles, so integer settings are floored: 2.7 gives 2,
                // and -0.5 gives -1, not 0.
                return (int) Math.Floor(value);
                }
            
            return defaultValue;
            }

        /// Returns the Opera optimization setting, or the default if it does not exist in the Solution
        private double GetOptimizationParameterAsDouble(string optParamName, double defaultValue)
            {
            double value;
            if (this.equationSet.TryGetOptimizationSettings(optParamName, out value)) 
                {
                return value;
                }

            return defaultValue;
            }

        /// <summary>
        /// Determine optimization approach from System Solver interface.
        /// </summary>
        public int GetOptimizationMethod()
            {
            // Reflects the downgrade to 0 that the constructor makes when no solver was supplied.
            return optimizationMethod;
            }

        public int GetOptTraceLevel()
            {
            return traceLevel;
            }

        public int GetMaxOptIterations()
            {
            return maxOptIterations;
            }

        public double GetObjTolerance()
            {
            return objectiveTolerance;
            }

        public double GetConTolerance()
            {
            return constraintTolerance;
            }

        public double GetInitialHessianDiag()
            {
            return initialHessianDiag;
            }

        public double GetTrustBoundFrac()
            {
            return trustBoundFrac;
            }

        public int GetCreepType()
            {
            return creepType;
            }

        public double GetCreepFactor()
            {
            return creepFactor;
            }

        public int GetCreepIterations()
            {
            return creepIterations;
            }

        public double GetFastStoppingCriteriaTolerance()
            {
            return fastStoppingCriteriaTolerance;
            }

        /// <summary>
        /// Rebuilds the independence flags first, because the sparsity request takes
        /// fixedVariableIsIndependent. The three returned arrays are kept for the derivative call
        /// and for SparsityReport.
        /// </summary>
        private void ProcessSparsity()
            {
            SetupVarIsIndependent();
            Tuple<int[], int[], int[]> analyzerPattern = equationSet.GetSparsityPatternIncludingFixedVariablesForOpt(
                this.globalVariableIndexToLocal, 
                fixedVariableIsIndependent);

            equList = analyzerPattern.Item1;
            varList = analyzerPattern.Item2;
            varPermutation = analyzerPattern.Item3;
            }

        /// <summary>
        /// Triggers the sparsity analysis on the first call. varList and varPermutation are filled
        /// at the same time, so calling either sparsity getter first prepares EvaluateDerivatives.
        /// </summary>
        public int[] GetEquListForSparsity()
            {
            if (this.equList == null)
                {
                ProcessSparsity();
                }

            return this.equList;
            }

        public int[] GetVarListForSparsity()
            {
            if (this.varList == null)
                {
                ProcessSparsity();
                }

            return this.varList;
            }

        /// <summary>
        /// Number of equations; GetEquationScaling and VariableReport size their loops by it.
        /// </summary>
        public int GetSize()
            {
            return this.equationSet.Size;
            }

        /// <summary>
        /// recommendedValue must respect bounds on variables.  previousValue must also respect bounds on variables.
        /// Opera will never ask for a set of variables that violates the bounds set for a variable.
        /// Returns the variable values (so this is ready to use for SetVariableValues), and whether GetFeasibleSolution
        /// was able to find any feasible solution. 
        /// </summary>
        public double[] GetFeasibleSolution(double[] previousValues, double[] recommendedValues, Func<bool> stopRequested,
            out bool wasSuccessful, out int numberOfFeasibleCutbacks)
            {
            // Stays false unless an attempt below is accepted.
            wasSuccessful = false;
            // Residuals at the current equation-system values, taken before anything changes and
            // used only for the log line.
            double[] startingResiduals = EvaluateResiduals(null, out _, false);
            LogUtilities.WriteLine(string.Format("\r\nStart of GetFeasibleSolution() for Opera Iteration Number {0}. Initial ||resid|| = {1:G6}.",
                this.operaIterationNumber, SimSciMath.L2Norm(startingResiduals)));

            bool experimentalRequestSensitivityData = false;
            if (experimentalRequestSensitivityData)
                {
                PrintDebugMessages(previousValues, recommendedValues, startingResiduals);
                }

            // The line search step starts at 1.0, which goes all the way to the recommended values, and is halved
            // on each difficulty.  It is in [0,1].
            // retVal = (1-linesearchstep)*previous + (linesearchstep)*recommended;
            double lineSearchStep = 1.0;
            
            // Each failed attempt halves the step. With the default of 8 cutbacks, the tries use
            // steps 1, 0.5 and so on down to 1/128 before giving up.
            int maxLinesearchCutbacks = GetOptimizationParameterAsInt("MaxFeasibleLinesearchCutbacks", 8);
            numberOfFeasibleCutbacks = 0;

            numberOfFeasibleCutbacks = 0;
            // stopRequested is checked before each attempt. If it is already true, no solve is
            // tried and the failure path below runs.
            while (numberOfFeasibleCutbacks < maxLinesearchCutbacks && !stopRequested())
                {
                LogUtilities.WriteLine($"GetFeasibleSolution() with LineSearch =  {lineSearchStep}.  Iteration {this.operaIterationNumber}");
                // Blends toward the recommendation by the current step; LineSearchStep shows the
                // arithmetic.
                double[] lastLineSearch = LineSearchStep(previousValues, recommendedValues, lineSearchStep);

                // Pushes the blended point into the equation system unconditionally, with the flag
                // set to true, so the solver starts from it.
                SetValuesIfChanged(lastLineSearch, true);
                systemSolver.PreSolve(true, false);
                bool isSolveSuccessful = systemSolver.Solve(false); 

                // The solve must succeed and no free variable may violate its bounds for this step to go through.
                // Otherwise the step is cut back and tried again.
                if (isSolveSuccessful && FreeVariableViolatesBounds() == false)
                    {
                    // Copy variable values and exit			
                    double[] solutionVariables = GetVariableValues();
                    wasSuccessful = true;
                    // Short vectors are logged in full and longer ones by count only, which keeps
                    // the log lines bounded.
                    if (solutionVariables.Length <= 6) 
                        {
                        LogUtilities.WriteLine($"Solve Succeeded with objective {GetObjectiveVariableValue()}. Returning values = {string.Join(", ", solutionVariables)}");
                        } else
                        {
                        LogUtilities.WriteLine($"Solve Succeeded with objective {GetObjectiveVariableValue()}. Returning {solutionVariables.Length} values");
                        }                   
                    // Residuals after the solve, used only for the closing log line.
                    var updatedResiduals = EvaluateResiduals(null, out _, false);
                    if (experimentalRequestSensitivityData)
                        {
                        SensitivityAnalysis();
                        }

                    LogUtilities.WriteLine(string.Format(
                        "End of GetFeasibleSolution() for Iteration {0}. Succeeded with ||resid|| = {1:G6}.\r\n", 
                        this.operaIterationNumber, SimSciMath.L2Norm(updatedResiduals)));

                    // The counter advances on both exits, so each call gets its own iteration
                    // number in the log.
                    this.operaIterationNumber++;
                    return solutionVariables;
                    }

                // Halves the step, e.g. 1 to 0.5 to 0.25. On success, numberOfFeasibleCutbacks
                // equals the number of attempts rejected before the accepted one.
                lineSearchStep *= 0.5;
                numberOfFeasibleCutbacks++;
                }
            LogUtilities.WriteLine("Warning: GetFeasibleSolution.Solve() failed in Feasible path optimizer");
            // On failure wasSuccessful stays false and a zero-filled array of the input length is
            // returned, so callers must check the flag rather than the values.
            this.operaIterationNumber++;
            
            // The client of this function now knows not to set any values.
            return new double[previousValues.Length];
            }

        /// <summary>
        /// Logs the five largest residual magnitudes, then the cosine between the finite-difference
        /// gradient and the last sensitivity results. It ends with the five largest variable moves
        /// between the previous and recommended points.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void PrintDebugMessages(double[] previousValues, double[] recommendedValues, double[] startingResiduals)
            {
            // Optimizer diagnostic output:
            //
            // Create the search space with indices and values, then take the top 5
            // and write that out to the debug log
            var z = new List<(int, double)>();
            for (int i = 0; i < startingResiduals.Length; i++)
                {
                // Pairs each equation index with its absolute residual, so sorting keeps the index
                // for the name lookup.
                z.Add((i, Math.Abs(startingResiduals[i])));
                }

            foreach (var (i, residualMagnitude) in z.OrderByDescending(m => m.Item2).Take(5))
                {
                LogUtilities.WriteLine(string.Format("    Largest Starting Residuals {0:G6}    {1}", residualMagnitude,
                    this.GetEquationName(i)));
                }
            // GradientReport is recomputed from the two points here, while lastSensitivityResults
            // holds the values from the previous SensitivityAnalysis run.
            var corrFirstAndNext = SimSciMath.CosineSimilarity(GradientReport(previousValues, recommendedValues), lastSensitivityResults);
            string outputSensitivity = string.Join(", ", lastSensitivityResults.Select(r => r.ToString("G6", CultureInfo.InvariantCulture)));
            LogUtilities.WriteLine(StringUtilities.FormatWith("Sensitivity dObj/dInd = <{0}>." +
                "  Cosine(gradient) = {1:G4}", outputSensitivity, corrFirstAndNext));

            //
            // Now report on the largest movement made by the solver
            z.Clear();
            for (int i = 0; i < recommendedValues.Length; i++)
                {
                // The list is reused, now holding local variable indexes, so the names come from
                // GetVariableNames.
                z.Add((i, Math.Abs(recommendedValues[i] - previousValues[i])));
                }
            foreach (var (i, moveMagnitude) in z.OrderByDescending(m => m.Item2).Take(5))
                {
                LogUtilities.WriteLine(string.Format("    Largest variable moves {0:G6}    {1}", moveMagnitude,
                    this.GetVariableNames()[i]));
                }
            }

        /// <summary>
        /// Checks current equation-system values against the user bounds of every entry in the
        /// variable data, active or not. Known or fixed variables are skipped even when out of
        /// range. The first free violator is logged and ends the scan with true. A null bound never
        /// triggers, because comparing a double with a null nullable value yields false.
        /// </summary>
        bool FreeVariableViolatesBounds()
            {
            foreach (VariableOptimizationData v in this.optimizationSetData.VariablesData)
                {
                // These are the scaled variable limits that the user interacts with
                var vId = v.Id;
                // vId is a global index, so the value is read straight from AllVariableValues.
                var value = this.GetVariableValue(vId);
                if (value < v.LowerBound || value > v.UpperBound)
                    {
                    // GetKnownAndFixedVariables is queried again for each out-of-range entry.
                    bool isVarFree = !this.equationSet.GetKnownAndFixedVariables().Contains(vId);
                    if (isVarFree)
                        {
                        var vName = this.equationSet.GetVariableNameFromGlobalIndex(vId);
                        if (value < v.LowerBound)
                            {
                            LogUtilities.WriteLine($"Warning: Lower bound ({v.LowerBound}) violated for Free variable {vName}  = {value}");
                            }
                        else if (value > v.UpperBound)
                            {
                            LogUtilities.WriteLine($"Warning: Upper bound ({v.UpperBound}) violated for Free variable {vName}  = {value}");
                            }

                        return true;
                        } 
                    }
                }
			return false;
            }

        /// <summary>
        /// For each active independent variable, runs a solver sensitivity calculation and keeps
        /// only the entry at the objective's position in the solver's variable ordering. Results
        /// are stored in independentVariables order for PrintDebugMessages.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void SensitivityAnalysis()
            {
            int objectiveId = this.optimizationSetData.ObjectiveFunctionId;
            var systemSolution = systemSolver.GetVariableOrdering();
            // Position of the objective's Id in the solver's ordering; each sensitivity result
            // array is read at this position.
            var index = systemSolution.ToList().IndexOf(objectiveId);

            int vi = 0;
            foreach (var v in independentVariables)
				{
				// The global:: prefix selects the SensitivityAnalysis type, because inside this
				// method the bare name refers to the method itself.
				var sensAnalysis = new global::SolutionEngine.SolutionEngine.SensitivityAnalysis(systemSolver, v.Id, -999);
				sensAnalysis.Calculate();
				lastSensitivityResults[vi++] = sensAnalysis.GetSensitivityAnalysisResults()[index];
				}

            if (okToPrint)
                {
                LogUtilities.WriteLine(StringUtilities.FormatWith("Objective Sensitivity WRT:  <{0}> = <{1}>", string.Join(", ", independentVariableNames),
                string.Join(", ", lastSensitivityResults)));
                }
            }

        /// <summary>
        /// Linear blend per component: with previous 2, recommended 6 and step 0.5, the result is
        /// 0.5*2 + 0.5*6 = 4. Step 1 returns the recommendation and step 0 the previous point. A
        /// new array is returned, so neither input is modified.
        /// </summary>
        static double[] LineSearchStep(double[] previousValues, double[] recommendedValues, double lineSearchStep)
            {
            var lastLineSearch = new double[previousValues.Length];
            for (int i = 0; i < lastLineSearch.Length; i++)
                {
                lastLineSearch[i] = ((1 - lineSearchStep) * previousValues[i]) + (lineSearchStep * recommendedValues[i]);
                }
            return lastLineSearch;
            }

        /// <summary>
        /// Estimates each dObj/dInd as the objective's change divided by that variable's change
        /// between the two points. For example, an objective moving from 10 to 12 while a variable
        /// moves from 1 to 1.5 gives 2/0.5 = 4.
        /// </summary>
        private double[] GradientReport(double[] previousValues, double[] recommendedValues)
            {
            // This is basically a brute force numerical derivative, estimated by finite differences.
            int objectiveId = this.optimizationSetData.ObjectiveFunctionId;
            var systemSolution = systemSolver.GetVariableOrdering();
            // The objective's position in the solver ordering, which is then used to index both
            // value arrays.
            var index = systemSolution.ToList().IndexOf(objectiveId);

            double deltaObj = recommendedValues[index] - previousValues[index];
            double[] gradient = new double[independentVariables.Length];
            for (int i = 0; i < independentVariables.Length; i++)
                {
                var id = independentVariables[i].Id;
                // Independent Ids are global, so they are mapped to their local positions in the
                // value vectors.
                int varIndex = this.globalVariableIndexToLocal[id];
                gradient[i] = deltaObj / (recommendedValues[varIndex] - previousValues[varIndex]);
                }
            LogUtilities.WriteLine(StringUtilities.FormatWith("Gradient: dObj/dInd:  <{0}> = <{1}>", string.Join(", ", independentVariableNames),
                string.Join(", ", gradient)));
            return gradient;
            }

        /// <summary>
        /// Computes residuals at the given local-ordered values when variableValuesHaveChanged is
        /// true, and otherwise at the values the equation system already holds. Callers pass null
        /// with false to re-evaluate in place. Only an AggregateException is reported, through
        /// wasSuccessful and lastErrorMessage. ResidValue is returned in either case.
        /// </summary>
        public double[] EvaluateResiduals(double[] value, out bool wasSuccessful, bool variableValuesHaveChanged)
            {

            // The torn-solver switch is static state, so it is saved here and restored in finally,
            // and callers see the same setting afterwards.
            bool previousTornValue = SimSciMath.UsingTornSolver;

            wasSuccessful = true;
            if (this.okToPrint)
                {
                LogUtilities.WriteLine(StringUtilities.FormatWith("\r\nStart EvaluateResiduals({0}) for block {1}", evaluateResidualsCounter, this.equationSet.BlockId));
                }

            // I must force occurrence analysis of logical equations so this can communicate with tearing and the solver.
            this.equationSet.PreResidual(true);

            // The request flag is on only around the residual calculation and is cleared in
            // finally, even when the calculation throws.
            this.equationSet.UpdateAnalyzableFixedFreeVarRequest(true);
            SetValuesIfChanged(value, variableValuesHaveChanged);
            double[] resid;
            try
				{
                SimSciMath.UsingTornSolver = false;
                this.equationSet.CalculateResiduals();
                } catch (AggregateException exception)
                {
                Console.WriteLine(exception);
                this.lastErrorMessage = exception.Message;
                wasSuccessful = false;

                } finally
				{
                SimSciMath.UsingTornSolver = previousTornValue;
                this.equationSet.UpdateAnalyzableFixedFreeVarRequest(false);
                }

            // Read after the finally block, so a failed calculation still returns whatever
            // ResidValue holds.
            resid = this.equationSet.ResidValue;

            evaluateResidualsCounter++;
			
            return resid;
            }

        /// Sets values in this.equationSet if variableValuesHaveChanged is true.
        void SetValuesIfChanged(double[] value, bool variableValuesHaveChanged)
            {
            if (variableValuesHaveChanged)
                {
                // Values are in local order and are written to the global slots listed in
                // fixedAndFreeVarGlobalIndx, so the array needs one entry per model variable.
                this.equationSet.SetValues(value, this.fixedAndFreeVarGlobalIndx);
                setValuesDebugCounter++;
                }
            }

        /// <summary>
        /// Returns Jacobian entries in the order set by the sparsity analysis. varPermutation and
        /// fixedVariableIsIndependent come from ProcessSparsity, so a sparsity getter must run
        /// first. On AggregateException the result is null and wasSuccessful is false, and the
        /// torn-solver switch is still restored.
        /// </summary>
        public double[] EvaluateDerivatives(double[] value, out bool wasSuccessful, bool variableValuesHaveChanged, bool ignoreFixedVarDerivs)
            {
            wasSuccessful = true;
            bool tornValue = SimSciMath.UsingTornSolver;

            SetValuesIfChanged(value, variableValuesHaveChanged);
                        
            // Stays null if the derivative call throws, and the caller then receives that null.
            double[] dzdy = null;
            try
				{
                SimSciMath.UsingTornSolver = false;
                dzdy = this.equationSet.GetDerivativesIncludingFixedVariablesForOptimization(
                    this.varPermutation, 
                    ignoreFixedVarDerivs,
                    this.fixedVariableIsIndependent);

                if (this.okToPrint)
                    {
                    string message = StringUtilities.FormatWith("Derivatives = {0}", string.Join(", ", dzdy.Select(d => d.ToString("G6", CultureInfo.InvariantCulture))));
                    LogUtilities.WriteLine(message);
                    }
                } catch (AggregateException exception)
                {
                Console.WriteLine(exception);
                // At present the client of this function makes no use of the error message.
                this.lastErrorMessage = exception.Message;
                wasSuccessful = false;
                
                } finally
				{
                SimSciMath.UsingTornSolver = tornValue;
                }

            return dzdy;
            }

        /// <summary>
        /// Local-ordered copy: entry i is the value of global variable
        /// fixedAndFreeVarGlobalIndx[i], which is the layout SetValuesIfChanged expects back.
        /// </summary>
        public double[] GetVariableValues()
            {
            int numVariables = this.fixedAndFreeVarGlobalIndx.Count;
            var variableValues = new double[numVariables];

            for (int i = 0; i < numVariables; i++)
                {
                int variableIndex = this.fixedAndFreeVarGlobalIndx[i];
                variableValues[i] = this.equationSet.AllVariableValues[variableIndex];
                }
            return variableValues;
            }

        /// <summary>
        /// Takes a global index, unlike the local-indexed public accessors.
        /// </summary>
        private double GetVariableValue(int globalIndex)
            {
            return this.equationSet.AllVariableValues[globalIndex];
            }

        /// <summary>
        /// Returns the field itself, not a copy, so a caller that edits it also changes later trust
        /// bounds and reports.
        /// </summary>
        public double[] GetInitialVariableValues()
            {
            return initialVariableValues;
            }

        public int GetNumVariables()
            {
            return this.fixedAndFreeVarGlobalIndx.Count;
            }

        /// <summary>
        /// Any scale factor that is zero or negative becomes 1.0, so factors {2.5, 0, -1} give
        /// {2.5, 1, 1}.
        /// </summary>
        public double[] GetEquationScaling()
            {          
            int numEquations = GetSize();
            var scaleFactors = new double[numEquations];

            // Only some equations have scales.  Look in this.equationSet.ScaleFactor.
            for (int i = 0; i < numEquations; i++)
                {
                if (this.equationSet.ScaleFactor[i] > 0)
                    {
                    scaleFactors[i] = this.equationSet.ScaleFactor[i];
                    }
                else
                    {
                    scaleFactors[i] = 1.0;
                    }
                }
            return scaleFactors;
            }

        public string[] GetEquationNames()
            {
            // A null equation list yields an empty name array instead of an exception.
            int numEquations = this.equationSet.Equations == null ? 0 : this.equationSet.Equations.Count;
            var equationNames = new string[numEquations];
            for (int i = 0; i < numEquations; i++)
                {
                equationNames[i] = this.equationSet.GetEquationName(i);
                }
            return equationNames;
            }

        public string GetEquationName(int localIndex)
            {
            return this.equationSet.GetEquationName(localIndex);
            }

        /// <summary>
        /// Names are produced in local order but looked up by global index.
        /// </summary>
        public string[] GetVariableNames()
            {
            int numVariables = this.fixedAndFreeVarGlobalIndx.Count;
            string[] variableNames = new string[numVariables];

            for (int i = 0; i < numVariables; i++)
                {
                variableNames[i] = this.equationSet.GetVariableNameFromGlobalIndex(this.fixedAndFreeVarGlobalIndx[i]);
                }
            return variableNames;
            }

        public double[] GetLowerBounds()
            {
            // A selector for ProcessBounds, not a bound value; UpperBound passes 2 to select the
            // upper array.
            const int LowerBound = 1;
            return ProcessBounds(LowerBound);
            }

        public double[] GetUpperBounds()
            {
            const int UpperBound = 2;
            return ProcessBounds(UpperBound);
            }

        /// <summary>
        /// Builds both bound arrays in local order and returns the selected one: 1 gives lower, any
        /// other value upper. With OptimizationBoundOption 2, every variable starts at plus or
        /// minus OperaUndef; otherwise the equation system supplies the bounds. User bounds from
        /// the variable data then override per variable, active or not, and a null user bound keeps
        /// the model bound.
        /// </summary>
        private double[] ProcessBounds(int returnThisBound)
            {
            const int LowerBound = 1;
            const int InfiniteBounds = 2;

            int numVariables = GetNumVariables();
            var lowerBounds = new double[numVariables];
            var upperBounds = new double[numVariables];
            // The bound option is read from the settings on each call rather than cached.
            if (GetOptimizationParameterAsInt("OptimizationBoundOption", DefaultOptimizationBoundOption) == InfiniteBounds)
                {
                for (int i = 0; i < numVariables; i++)
                    {
                    lowerBounds[i] = -OperaUndef;
                    upperBounds[i] = OperaUndef;
                    }
                } else
                {
                this.equationSet.GetBounds(lowerBounds, upperBounds, this.fixedAndFreeVarGlobalIndx);
                }
            // Apply any user settings of lower and upper bounds.

            if (this.optimizationSetData.VariablesData != null)
                {
				foreach (VariableOptimizationData v in this.optimizationSetData.VariablesData)
                    {
					int varId = v.Id;
	                // User Ids are global and are mapped to local positions; the dictionary
	                // indexer throws for an Id outside the model.
	                int i = this.globalVariableIndexToLocal[varId];
                    
                    if (returnThisBound == LowerBound) 
                    	{
						if (v.LowerBound != null) 
							{
	                    	lowerBounds[i] = (double) v.LowerBound.Value;
							}

	                    } else
						{
						if (v.UpperBound != null) 
							{
							upperBounds[i] = (double) v.UpperBound.Value;
							}
                    	}
                    }
                }
            return returnThisBound == LowerBound ? lowerBounds : upperBounds;
            }

        /// <summary>
        /// Every variable starts at OperaUndef, meaning no trust limit. A non-positive trust
        /// fraction or missing variable data leaves all of them there. Only active independent
        /// variables receive a finite limit.
        /// </summary>
        public double[] GetTrustBounds()
            {
            int numVariables = this.GetNumVariables();
            double[] trustBounds = new double[numVariables];

            for (int i = 0; i < numVariables; i++)
                {
                trustBounds[i] = OperaUndef;
                }
            if (this.trustBoundFrac <= 0.0)
                {
                return trustBounds;
                }

            var variablesData = this.optimizationSetData.VariablesData;
            if (variablesData == null)
                {
                return trustBounds;
                }

	        foreach (
                VariableOptimizationData v in variablesData.Where(v => v.IsActive).ToArray())
                {
                int vId = v.Id;
                int i = this.globalVariableIndexToLocal[vId];

                // Trust bounds are set around the initial values; initial values near 0.0 use the width of the bounds instead.
                if (Math.Abs(this.initialVariableValues[i]) > 1.0E-8)
                    {
                    // With fraction 0.05 and an initial value of -200, the limit is 0.05 * 200 =
                    // 10.
                    trustBounds[i] = this.trustBoundFrac * Math.Abs(this.initialVariableValues[i]);
                    } else
                    {
                    // Uses the width between the variable's bounds: lower 0 and upper 50 give 50,
                    // and then 0.05 * 50 = 2.5. Both bound arrays are rebuilt on each use here.
                    var trustBound = Math.Abs(this.GetUpperBounds()[i] - this.GetLowerBounds()[i]);
                    // A width of 1.0E+6 or more, including the span of the OperaUndef infinite
                    // bounds, gets a fixed limit of 10 instead.
                    if (trustBound < 1.0E+6)
                        {
                        trustBounds[i] = this.trustBoundFrac * trustBound;
                        } else
                        {
                        trustBounds[i] = 10.0;
                        }
                    }
                 }
            return trustBounds;
            }

        /// <summary>
        /// The objective is itself a variable, so its gradient has a single nonzero entry, at the
        /// objective's local index.
        /// </summary>
        public int[] GetObjectiveSparsityPattern()
            {
            int objId = this.optimizationSetData.ObjectiveFunctionId;
            int localVariableObjectiveId = this.globalVariableIndexToLocal[objId];
            return new[] { localVariableObjectiveId };
            }

        /// <summary>
        /// Runs the sparsity analysis if it has not run yet.
        /// </summary>
        public int TotalNumberOfEquationDerivatives()
            {
            return this.GetEquListForSparsity().Length;
            }

        public double GetObjectiveVariableValue()
            {
            int objId = this.optimizationSetData.ObjectiveFunctionId;
            // The objective Id is a global index, so it reads AllVariableValues directly without
            // the local map.
            double result = this.equationSet.AllVariableValues[objId];

            if (this.okToPrint)
                {
                LogUtilities.WriteLine(string.Format("GetObjective ({0})  = {1}", this.GetObjectiveVariableName(), result));
                }

            return result;
            }

        public string GetObjectiveVariableName()
            {
            int objId = this.optimizationSetData.ObjectiveFunctionId;
            return this.equationSet.GetVariableNameFromGlobalIndex(objId);
            }

        public bool IsObjectiveGoalMaximize()
            {
            // Any goal other than Maximize is reported as not maximizing.
            return this.optimizationSetData.ObjectiveGoal == ObjectiveFunctionGoal.Maximize;
            }

        public bool[] IsVarIndependent()
            {
            // Built once and then reused; ProcessSparsity also rebuilds it.
            if (this.varIsIndependent == null)
                {
                SetupVarIsIndependent();
                }

            return this.varIsIndependent;
            }

        /// <summary>
        /// Rebuilds both independence tables from scratch: first the local-indexed flags from
        /// active variable data, then the global-keyed map for each known or fixed variable. The
        /// map reads the flags, so the two steps must stay in this order.
        /// </summary>
        void SetupVarIsIndependent()
            {
            varIsIndependent = new bool[this.fixedAndFreeVarGlobalIndx.Count];

            if (this.optimizationSetData.VariablesData != null)
                {
                foreach (VariableOptimizationData v in this.optimizationSetData.VariablesData.Where(v => v.IsActive).ToArray())
                    {
                    int varId = v.Id;
                    int varIndex = this.globalVariableIndexToLocal[varId];
                    varIsIndependent[varIndex] = true;
                    }
                }

            fixedVariableIsIndependent = new Dictionary<int, bool>();
            foreach (int globalIndex in this.equationSet.GetKnownAndFixedVariables())
                {
                int localIndex = this.globalVariableIndexToLocal[globalIndex];
                this.fixedVariableIsIndependent[globalIndex] = this.varIsIndependent[localIndex];
                }
            }

        /// <summary>
        /// Starts with every variable free, then marks known or fixed variables as not free unless
        /// they are active independent variables. A fixed variable that is also an active decision
        /// variable stays free, so the optimizer may move it, while any other fixed variable
        /// reports false.
        /// </summary>
        public bool[] IsVariableFree()
            {
            // Copy bool as var
            bool[] freeVar = (from variable in fixedAndFreeVarGlobalIndx select true).ToArray();

            // Adjust for knownFixed variables.
            foreach (int knownFixed in this.equationSet.GetKnownAndFixedVariables())
                {
                int localIndex = this.globalVariableIndexToLocal[knownFixed];

                // In this problem formulation, we pass in dependent vars as knownFixed vars.
                // marked as free==true here (for now).  Reset them (here) as being fixed vars.
                if (!IsVarIndependent()[localIndex])
                    {
                    freeVar[localIndex] = false;
                    }
                }
            return freeVar;
            }

        // This method gets the name by a 0-based local variable index.
        public string GetVarName(int localIndex)
            {
            // An out-of-range index, including a negative one, returns error text instead of
            // throwing, so reports keep going.
            if (localIndex < 0 || localIndex >= this.fixedAndFreeVarGlobalIndx.Count)
                {
                return "Error: Couldn't find variable name for index " + localIndex;
                }
            int variableIndex = this.fixedAndFreeVarGlobalIndx[localIndex];
            return this.equationSet.GetVariableNameFromGlobalIndex(variableIndex);
            }

        public string GetLastErrorMessage()
            {
            // Holds the message from the most recent AggregateException in residual or derivative
            // evaluation; later successful calls do not clear it.
            return this.lastErrorMessage;
            }

        /// <summary>
        /// Re-evaluates residuals at the current values and lists each equation's residual and
        /// formula. It then prints a table of every variable with initial and current values,
        /// bounds and its Ind, Free or Fixed class, and tags the objective row.
        /// </summary>
        public string VariableReport()
            {
            StringBuilder result = new StringBuilder();
            
            // No values are passed, so the residuals reflect the equation system as it stands.
            var resid = EvaluateResiduals(null, out bool wasSuccessful, false);
            result.AppendLine("EvaluateResiduals:  WasSuccessful = " + wasSuccessful.ToString());

            for (int i = 0; i < this.equationSet.Size; i++)
                {
                // G2 prints each residual to two significant digits, enough to spot large ones.
                var resVal = resid[i].ToString("G2", CultureInfo.InvariantCulture);
                result.AppendLine(StringUtilities.FormatWith("{0,-25}:  {1,-8} {2}", 
                    this.equationSet.GetEquationName(i), resVal, this.equationSet.GetEquationFormula(i)));
                }

            result.AppendLine();
            var initialValues = GetInitialVariableValues();
            var finalValues = GetVariableValues();
            bool[] free = IsVariableFree();
            bool[] independent = IsVarIndependent();
            var lowerBounds = GetLowerBounds();
            var upperBounds = GetUpperBounds();

            result.AppendLine(StringUtilities.FormatWith("{0,-25} {1,-12} {2,-15} {3,-10} {4, -10} {5,-10} {6}", "Variable", "Initial", "Final", "Lower", "Upper",
                "Fix/Free", string.Empty));

            string objectiveVariableName = GetObjectiveVariableName();
            for (int i = 0; i < initialValues.Length; i++)
                {
                var vName = GetVarName(i);
                var lastColumn = string.Empty;
                // The objective row is found by comparing variable names, not indexes.
                if (vName == objectiveVariableName)
                    {
                    lastColumn = "** objective";
                    }

                var fixFreeType = VariableFixFreeType(free[i], independent[i]);
                var vInitValue = initialValues[i].ToString("G4", CultureInfo.InvariantCulture);
                var vValue = finalValues[i].ToString("G8", CultureInfo.InvariantCulture);
                result.AppendLine(StringUtilities.FormatWith("{0,-25} {1,-12} {2,-15} {3,-10} {4, -10} {5,-10} {6}", 
                    vName, vInitValue, vValue, lowerBounds[i], upperBounds[i], fixFreeType, lastColumn));
                }
            return result.ToString();
            }

        /// <summary>
        /// Lists each sparsity entry k with its equation, local variable, permutation slot and the
        /// k-th derivative from a full evaluation. It then adds a second evaluation with
        /// fixed-variable derivatives ignored. It reads equList, varList and varPermutation
        /// directly, so the sparsity analysis must run before this is called.
        /// </summary>
        public string SparsityReport()
            {
            StringBuilder result = new StringBuilder();

            result.AppendLine("\r\nSparsity Info with ignoreFixedVarDerivs = False:\r\n");
            result.AppendLine(StringUtilities.FormatWith("{0,-5} {1,-5}  {2,-5}  {3,-8}  {4,-12}  {5,-10}  {6}", 
                    "Eq#", "Var#", "Perm", "Counter", "Eq", "Var", "Derivative"));

            // With ignoreFixedVarDerivs false, derivative entry k lines up with equList[k] and
            // varList[k] in the table.
            var derivatives = EvaluateDerivatives(null, out _, false, false);

            for (int i = 0; i < this.equList.Length; i++)
                {
                int localEquationNumber = this.equList[i];
                int localVariableNumber = this.varList[i];
                double derivEntry = derivatives[i];
                int derivativePermutationNumber = this.varPermutation[i];
                string equName = this.equationSet.GetEquationName(localEquationNumber);
                string varName = this.equationSet.GetVariableName(localVariableNumber);
                result.AppendLine(StringUtilities.FormatWith("{0,-5} {1,-5}  {2,-5}  {3,-8}  {4,-12}  {5,-10}  {6}", 
                    localEquationNumber, localVariableNumber, derivativePermutationNumber, i, equName, varName, derivEntry));
                }

            // This pass sets ignoreFixedVarDerivs to true, and the report shows its success flag
            // together with the values as a flat list.
            var derivativesBeforePermutation = this.EvaluateDerivatives(null, out bool wasSuccessful, false, true); 
            result.AppendLine("Derivatives excluding those WRT fixed variables: wasSuccessful = " + wasSuccessful.ToString());
            result.AppendLine("     " + string.Join(", ", derivativesBeforePermutation));

            result.AppendLine();
            return result.ToString();
            }

        /// <summary>
        /// Independence takes precedence: free and independent gives "Ind", free alone gives
        /// "Free", and anything not free gives "Fixed".
        /// </summary>
        static string VariableFixFreeType(bool isVarFree, bool isVarInd)
            {
            if (isVarFree && isVarInd)
                return "Ind";
            if (isVarFree)
                return "Free";
            return "Fixed";
            }        

        public void AppendLog(string log)
            {
            // Forwards the text to the equation system's logger under the "Optimizer" category,
            // with the third argument passed as false.
            this.equationSet.Logger.AppendLog(log, "Optimizer", false);
            }
        }
    }
