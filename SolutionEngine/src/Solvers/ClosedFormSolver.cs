/*
 * Runs a block whose equations the equation system can solve directly, without iteration. Solve
 * passes the work to the system's closed-form solve. On failure it stores the system's error text,
 * followed by a variable table, in ModelErrorMessage. Sensitivity is found by finite differences,
 * through a private getter and setter pair that read and write the closed-form variables by their
 * position in ClosedFormVariables. Most other solver members either forward to the equation system
 * or do nothing.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Solver.Interfaces;
using System.Linq;
using SolutionEngine.Exceptions;
using SolutionEngine.SolutionEngine;

namespace SolutionEngine.Solvers
{
 

    public class ClosedFormSolver: ISolver, ISolverDiagnostics
    {
        private readonly IEquationSystem equationSet;

        public ClosedFormSolver(IEquationSystem equationSet, ISolverStatistics solverStatistics)
        {
            this.CanReSolve = false;
            this.equationSet = equationSet;
            // Marks the shared iteration history as a closed-form solve as soon as the solver is
            // created.
            solverStatistics.IterationHistory.ClosedFormSolve = true;
        }

        public bool Solve(bool dynamicMode = false) 
        { 
            var isSolved = this.equationSet.SolveClosedForm(); 
            
            if (!isSolved)
            {
                var pool = PooledStringBuilder.GetInstance();
                var sb = pool.Builder;
                var message = equationSet.SolverErrorMessage;
                sb.AppendLine(message);
                var variableInfo = equationSet.GetVariableInfoTableForClosedFormSolvableBlock();
                sb.AppendLine(variableInfo);
                // Set only on failure, so a success keeps any earlier text until
                // InitializeErrorMessages clears it; TrimEnd drops the newline left by the last
                // AppendLine.
                this.ModelErrorMessage = pool.ToStringAndFree().TrimEnd();
            }

            return isSolved;
        }


        // Do nothing for this particular implementation of ISolver.
        public void SetFailFast(bool value)
        {
        }

        /// <summary>
        /// Does nothing for ClosedFormSolver.
        /// </summary>
        public bool ReSolve(bool isDynamics)
        {
            return false;
        }

        public void StopSolve()
        {
        }
        public void ResetStopSolve() { }

        public void InitializeErrorMessages()
        {
            this.ModelErrorMessage = string.Empty;
        }

        public void SetValues(double[] values)
        {
            this.equationSet.SetValues(values, null);
        }

        public double[] GetValuesAsCopy()
        {
            var memory = new double[this.Size()];
            this.equationSet.GetValues(memory, null);       // no known variables for ClosedFormSolver.
            return memory;
        }

        public IReadOnlyList<int> GetVariableOrdering()
        {      
            return this.equationSet.GetVariableOrdering();
        }

        /// <summary>
        /// Position i of values goes to the global variable index ClosedFormVariables[i]; any other
        /// array length throws ArgumentException.
        /// </summary>
        private void SetAssignedValues(double[] values)
        {
            var ncl = this.equationSet.ClosedFormVariables.Count;

            if (values.Length != ncl)
                throw new System.ArgumentException("SetAssignedVariables is intended for grouped closed form solvable.");

            for (int i = 0; i < ncl; i++)
            {
                var index = this.equationSet.ClosedFormVariables[i];
                this.equationSet.AllVariableValues[index] = values[i];
            }
        }

        /// <summary>
        /// Inverse of SetAssignedValues: returns the closed-form variables in ClosedFormVariables
        /// order, so both delegates agree on positions.
        /// </summary>
        private double[] GetAssignedValuesAsCopy()
        {
            var ncl = this.equationSet.ClosedFormVariables.Count;
            double[] values = new double[ncl];
            for (int i = 0; i < ncl; i++)
            {
                var index = this.equationSet.ClosedFormVariables[i];
                values[i] = this.equationSet.AllVariableValues[index];
            }
            return values;
        }

        private BlockId BlockId { get { return this.equationSet.BlockId; } }
       
        public int Size()
        {
            return this.equationSet.Size;
        }

        public void SetVariableValue(int globalIndex, double value)
        {
            // Writes by global index into the system's full variable vector.
            this.equationSet.AllVariableValues[globalIndex] = value;
        }

        public double GetVariableValue(int globalIndex)
        {
            return this.equationSet.AllVariableValues[globalIndex];
        }

        public void SetSolverParameters(SolverParameters solverParameters)
        {
            // Not used for closed form solvable block.
        }

        public void ChangeSolverParameter(SolverParams parameter, double value)
        {
            // Not used for closed form solvable block.
        }
        
        public bool PreSolve(bool resetStatus, bool dynamicMode)
        {
            // For right now, don't need anthing like this for closed-form solvable.  Solve() call below will check for an error.
            return true;
        }

        public string GetId()
        {
            return this.BlockId.ToString();
        }


        public bool CanReSolve { get;  set; }

        public bool HasVariableBound(int localVariableIndex)
        {
            return false;   // Not used for Closed Form Solvable blocks.
        }

        public string GetVariableErrorMessage(int localVariableIndex)
        {
            // Both per-index messages return the system's message for the whole block, whatever
            // index is passed.
            return this.equationSet.SolverErrorMessage;
        }

        public string GetEquationErrorMessage(int localEquationIndex)
        {
            return this.equationSet.SolverErrorMessage;
        }

        public string ModelErrorMessage { get; set; }

        public override string ToString()
        {
            return global::SolutionEngine.SolutionEngine.SolverUtils.TypeAndSizeReport(this);
        }

        public void CalculateSensitivity(SensitivityAnalysis sa)
        {
            // Only a block reported as OkSolved gets sensitivities; otherwise the method returns
            // without touching sa.
            if (equationSet.GetClosedFormSolvedStatus() != ClosedFormSolvedStatus.OkSolved)
            {
                return;
            }

            var satemp = new SensitivityAnalysis(this, sa.SensitivityVariableGlobalIndex, -999);
            var knownVariables = this.equationSet.GetKnownAndFixedVariables();   // Local indices.
            // The finite-difference helper reads and writes the block's variables through the two
            // private delegates. A failure is logged and thrown as a SensitivityAnalysisException
            // carrying the block id and the current model message.
            if (!satemp.TryCalculateSensitivityUsingFiniteDifference(out double[] sens, null, GetAssignedValuesAsCopy, SetAssignedValues, 
                                                                     sa.GetGlobalSensitivity(), knownVariables))
            {
                string msg = StringUtilities.FormatWith("CalculateSensitivity failed for ClosedFormSolver block {0}\r\n{1}", GetId(), ModelErrorMessage);
                LogUtilities.WriteLine(msg);
                throw new SensitivityAnalysisException(msg, null);
            }

            // sens[i] belongs to ClosedFormVariables[i], the same order the delegates use.
            for (int i = 0; i < sens.Length; i++)
            {
                var index = this.equationSet.ClosedFormVariables[i];            // Sensitivity index for each closed-form variable.
                if (!knownVariables.Contains(index))                            // Don't include sensitivity value if it is a Known Variable
                    sa.SetSensitivityAnalysisResult(index, sens[i]);             // Clobber anything already there, because it is not possibly an assocated variable.
            }
        }
        /// <summary>
        /// Reported as one iteration because the solve is a single direct step.
        /// </summary>
        public int IterationCount => 1;

        public string GetMessageForIterationHistory() { return String.Empty; }

        public IEnumerable<ISolver> GetSolversRecursive()
        {
            yield return this;
        }

    
        #region ISolver members without an effect here

        /// <summary>
        /// This solver has no fail fast mode (see SetFailFast).
        /// </summary>
        public bool GetFailFast() => false;

        public int GetNumberOfSignChanged() => 0;

        public void SetDiagnosticLevel(int value)
        {
            equationSet.SetDiagnosticLevel(value);
        }

        public void SetShowDeterminantInfo(int showDeterminantInfo)
        {
            // There is no Jacobian factorization, so there is no determinant to show.
        }

        public void UpdateSolverStats()
        {
            // The iteration history is the only statistic kept; it is filled during Solve.
        }

        public void Dispose()
        {
            // Holds no linear solver or other disposable resource.
        }

        #endregion
}
}
