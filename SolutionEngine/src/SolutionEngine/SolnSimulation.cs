namespace SolutionEngine.SolutionEngine
{
    using global::SolutionEngine.Solvers;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.Solver.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;

    /// <summary>
    /// This class bundles all relevant data structures needed for numerical simulation. 
    /// </summary>
    public class SolnSimulation : IDisposable
    {
        /// <summary>
        /// Suffix marking the previous-step value of a state variable.
        /// </summary>
        public const string Delta = "δ";
        /// <summary>
        /// The statistics
        /// </summary>
        public SolnStats Statistics { get; } = new SolnStats();
        /// <summary>
        /// The solver factory utils
        /// </summary>
        public SolverFactory SolverFactoryUtils = new SolverFactory();
        /// <summary>
        /// True if the model was solved
        /// </summary>
        public bool PreviouslySolved { get; set; } = true;
        /// <summary>
        /// The needs solving
        /// </summary>
        private bool needsSolving; // have not solved the flowsheet since something changed equations
        /// <summary>
        /// The needs analyzing
        /// </summary>
        private bool needsAnalyzing;   // have not computed a block decomposition since something changed equations
        /// <summary>
        /// The needs flattening
        /// </summary>
        private bool needsFlattening;   // need to call IUnitOperation.Flatten()
        /// <summary>
        /// Gets or sets the prune.
        /// </summary>
        /// <value>
        /// The prune.
        /// </value>
        public Prune Pruner { get; set; }
        /// <summary>
        /// These are user spec changes such as after specifying z[1]=0.5, z[4]=0.2 (but not after specifying something only to undo that specification).
        /// </summary>
        public List<(string varName, bool isOverspecifed)> VariablesWithSpecChange { get; } = new List<(string, bool)>();
        /// <summary>
        /// Used with instantly undo redo spec and instantly undo redo solve 
        /// </summary>
        private VariableSpecChangeData varSpecChangeData;

        /// <summary>
        /// Sets the specifications change data.
        /// </summary>
        /// <param name="varName">Name of the variable.</param>
        /// <param name="dof">The dof.</param>
        /// <param name="isSolved">if set to <c>true</c> [is solved].</param>
        /// <param name="squareBlocksCount">The square blocks count.</param>
        public void SetSpecChangeData(string varName, int dof, bool isSolved, int squareBlocksCount)
        {
            // This snapshot is read once by IsSolveRequiredDueToSpecChange, which compares its
            // SquareBlocksCount with the blocks found by the next analysis.
            this.varSpecChangeData = new VariableSpecChangeData(varName, dof, isSolved, squareBlocksCount);
        }

        /// <summary>
        /// Set by SolnSimulation.SetupAndValidateSquaredFlowsheetEquations when there is a structural error due to constraint equation(s).
        /// </summary>
        /// <value>
        /// The not solved tooltip.
        /// </value>
        public string NotSolvedTooltip { get; set; }
        /// <summary>
        /// Gets or sets the analyzer results.
        /// </summary>
        /// <value>
        /// The analyzer results.
        /// </value>
        public virtual IAnalyzerResults AnalyzerResults { get; set; }
        /// <summary>
        /// Gets or sets the analyzable.
        /// </summary>
        /// <value>
        /// The analyzable.
        /// </value>
        public virtual IAnalyzable Analyzable { get; set; }
        /// <summary>
        /// Gets or sets the system solver.
        /// </summary>
        /// <value>
        /// The system solver.
        /// </value>
        public virtual ISystemSolver SystemSolver { get; set; }
        /// <summary>
        /// Gets or sets the number of equation input for fast undo redo.
        /// </summary>
        /// <value>
        /// The number of equation input for fast undo redo.
        /// </value>
        public double NumberOfEquationInputForFastUndoRedo { get; set; } = 50000;
        /// <summary>
        /// Gets or sets a value indicating whether [retain incremental model for unit testing].
        /// </summary>
        /// <value>
        /// <c>true</c> if [retain incremental model for unit testing]; otherwise, <c>false</c>.
        /// </value>
        public bool RetainIncrementalModelForUnitTesting { get; set; }
        /// <summary>
        /// Gets or sets the previous all solved blocks.
        /// </summary>
        /// <value>
        /// The previous all solved blocks.
        /// </value>
        public double[] PreviousAllSolvedBlocks { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [needs flattening].
        /// </summary>
        /// <value>
        /// <c>true</c> if [needs flattening]; otherwise, <c>false</c>.
        /// </value>
        public bool NeedsFlattening
        {
            get => this.needsFlattening;
            set
            {
                if (this.needsFlattening == value)
                {
                    return;
                }
                this.needsFlattening = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [needs analyzing].
        /// </summary>
        /// <value>
        /// <c>true</c> if [needs analyzing]; otherwise, <c>false</c>.
        /// </value>
        public bool NeedsAnalyzing
        {
            get => this.needsAnalyzing;
            set
            {
                if (this.needsAnalyzing == value)
                {
                    return;
                }
                // Old analyzer results are dropped only when there is no incremental flattened
                // model. When one exists, the previous results are kept. Because of the early
                // return above, setting true when it is already true clears nothing.
                if (value && this.Analyzable?.IncrementalFlattenedModel == null)
                {
                    this.AnalyzerResults = null; 
                }
                this.needsAnalyzing = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [needs validate flowsheet equations].
        /// </summary>
        /// <value>
        /// <c>true</c> if [needs validate flowsheet equations]; otherwise, <c>false</c>.
        /// </value>
        public bool NeedsValidateFlowsheetEquations { get; set; }
        /// <summary>
        /// Number of equations.
        /// </summary>
        /// <value>
        /// The number of equations.
        /// </value>
        public int NumberOfEquations { get; set; } = 0; 
        /// <summary>
        /// Gets or sets a value indicating whether [needs solving].
        /// </summary>
        /// <value>
        /// <c>true</c> if [needs solving]; otherwise, <c>false</c>.
        /// </value>
        public bool NeedsSolving
        {
            get
            {
                // When solve sufficiency is Off this always reads false, whatever was stored. The
                // setter still stores the flag, so switching back to On exposes the last stored
                // value.
                if (this.SolveSufficiencyMode == SolveSufficiencyEnabled.Off)
                {
                    return false;
                }
                return this.needsSolving;
            }

            set => this.needsSolving = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [undo redo solve error].
        /// </summary>
        /// <value>
        /// <c>true</c> if [undo redo solve error]; otherwise, <c>false</c>.
        /// </value>
        public bool UndoRedoSolveError { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [undo redo spec error].
        /// </summary>
        /// <value>
        /// <c>true</c> if [undo redo spec error]; otherwise, <c>false</c>.
        /// </value>
        public bool UndoRedoSpecError { get; set; }
        /// <summary>
        /// Skips the analyze and solve.
        /// </summary>
        /// <value>
        /// The skip analyze and solve.
        /// </value>
        public bool SkipAnalyzeAndSolve { get; set; }
        /// <summary>
        /// Gets or sets the solve sufficiency mode.
        /// </summary>
        /// <value>
        /// The solve sufficiency mode.
        /// </value>
        public SolveSufficiencyEnabled SolveSufficiencyMode { get; set; }
        /// <summary>
        /// Used in the model
        /// </summary>
        [Obsolete("Should not be used anymore in performance code. Refer to collections like Analyzable.VariableIdIndexMap")]
        public SolnVariables SolutionVariables { get; } = new SolnVariables();
        /// <summary>
        /// Used in the model
        /// </summary>
        [Obsolete("Should not be used anymore in performance code. Refer to collection Analyzable.SolnEquations")]
        public SolnEquations SolutionEquations { get; } = new SolnEquations();

        /// <summary>
        /// Enum for Solve sufficiency
        /// </summary>
        public enum SolveSufficiencyEnabled
        {
            /// <summary>
            /// The on
            /// </summary>
            On, 
            /// <summary>
            /// The off
            /// </summary>
            Off,
            Disabled = Off
        }

        /// <summary>
        /// The state variable step pairs.
        /// </summary>
        private readonly StateVariableStepPairs stateVariableStepPairs = new StateVariableStepPairs();

        /// <summary>
        /// Gets the state variable step pairs.
        /// Contains all the pairs of <Dx[1], x[1]δ> for <Dx[1], x[1]> state variables
        /// where Dx[1] is the derivative variable of x[1]. x[1]δ is the step variable
        /// for x[1]
        /// </summary>
        public StateVariableStepPairs StateVariableStepPairs => this.stateVariableStepPairs;

        /// <summary>
        /// Clears the state variable step pairs.
        /// </summary>
        public void ClearStateVariableStepPairs()
        {
            this.stateVariableStepPairs.Clear();
        }

        /// <summary>
        /// Prepares for simulation. 
        /// </summary>
        public void ClearAnalyzeSolve()
        {
            this.NeedsFlattening = false;
            this.NeedsAnalyzing = false;
            // The field is set directly, so this reset ignores SolveSufficiencyMode. It does not
            // clear AnalyzerResults, because only setting NeedsAnalyzing to true can do that.
            this.needsSolving = false;
            this.NeedsValidateFlowsheetEquations = false;
        }

        /// <summary>
        /// Prints messages and sets diagnostic message for block.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="solver">The solver.</param>
        /// <param name="writeMessagesToConsole">if set to <c>true</c> [write messages to console].</param>
        public static void PropagateMessages(List<MessageDestination> messages, 
                                             EquationSolver solver,
                                             bool writeMessagesToConsole)
        {
            // An empty list leaves the solver's diagnostic message untouched.
            if (messages.Count == 0)
            {
                return;
            }

            var firstMessage = messages.First();
            if (writeMessagesToConsole)
            {
                LogUtilities.WriteLine(firstMessage.Message);
            }

            // Only the first message reaches the solver, even when console output is off. Later
            // messages are not propagated.
            solver.SetDiagnosticMessage(firstMessage.Message);
        }

        /// <summary>
        /// This function adds the derivative equations. Called from incremental Flattening
        /// to make sure that dx/dt is calculated alongwith x.
        /// </summary>
        /// <param name="isDynamics">TRUE if it is in dynamics mode, FALSE if in optimization.</param>
        /// <param name="integrationMethod">The integration method. 0 for implicit Euler method, 1 for trapezoidal.</param>
        /// <param name="solnEquationsWithOutStructuralErrors">Valid equations counted before this flattening. Used only for optimization.</param>
        public void AddDerivativeEquations(bool isDynamics, 
                                           int integrationMethod = (int)IntegrationMethod.Euler,
                                           ISolnEquations solnEquationsWithOutStructuralErrors = null)
        {
            this.AddDerivativeEquations(isDynamics, integrationMethod, true, this.GetSolnEquationEnumerator(), solnEquationsWithOutStructuralErrors);
        }

        /// <summary>
        /// method to get the enumerator to iterate through solution equations list
        /// </summary>
        /// <returns>An enumerator used to evaluate the solution equations list.</returns>
        private IEnumerable<ISolnEquation> GetSolnEquationEnumerator()
        {
            // The iterator reads Count and the indexer on each step, so it follows the list as it
            // is while being enumerated.
            for (var i = 0; i < this.SolutionEquations.Count; i++)
            {
                yield return this.SolutionEquations[i];
            }
        }

        /// <summary>
        /// Adds the derivative equations.
        /// </summary>
        /// <param name="isDynamics">if set to <c>true</c> [is dynamics].</param>
        /// <param name="integrationMethod">The integration method.</param>
        /// <param name="clearMapping">if set to <c>true</c> [clear mapping].</param>
        /// <param name="eqns">The equns.</param>
        /// <param name="solnEquationsWithOutStructuralErrors">The solution equations with out structural errors.</param>
        public void AddDerivativeEquations(bool isDynamics,
                                           int integrationMethod,
                                           bool clearMapping,
                                           IEnumerable<ISolnEquation> eqns,
                                           ISolnEquations solnEquationsWithOutStructuralErrors)
        {
            // Passing false lets a caller add pairs across several calls. The public overload
            // without this flag always clears first.
            if (clearMapping)
            {
                this.stateVariableStepPairs.Clear();
            }
            // ToList takes a snapshot, so equations added while this loop runs are not visited.
            foreach (var eq in eqns.ToList())
            {
                // Equations with structural errors get no integrator equation and no step-variable
                // pair.
                if (eq.HasStructuralError)
                {
                    continue;
                }

                // A null list means the equation holds no derivatives.
                if (eq.DerNamesInEquation == null)
                {
                    continue;
                }

                var referenceEquation = eq;
                foreach (var derName in eq.DerNamesInEquation)
                {
                    // Some variables for the string derName that is being processed
                    //e.g.   DefDeN1.HistoryStub.PreviousPlatformValues._values[21]

                    // Index of the last index of '.' in the derName 
                    var indexDot = derName.LastIndexOf('.');

                    // Prefix for the derName 
                    // e.g. DefDeN1.HistoryStub.PreviousPlatformValues.                    
                    var prefix = indexDot >= 0 ? derName.Substring(0, indexDot + 1) : string.Empty;

                    // Index of '[' appearing after the index of '.'
                    var indexBracket = derName.IndexOf('[', indexDot + 1);

                    // postfix for the derName
                    // e.g.          [21]
                    var postfix = indexBracket > 0 ? derName.Substring(indexBracket) : string.Empty;

                    // the part of derName string between these two indices.
                    // e.g. _values
                    var xCurrentName = indexBracket > 0
                        ? derName.Substring(indexDot + 1, indexBracket - indexDot - 1)
                        : derName.Substring(indexDot + 1);

                    // integratorFormula is the integration formula used to approximate dx/dt
                    // Depending on the IntegrationMethod, there can be several formulas in use.
                    string integratorFormula;
                    if (isDynamics)
                    {
                        // Here we compute the complete formula used for approximating the integration formula 
                        // Two terms in the formula and the types of approximation formulas
                        // is decided by the IntegrationMethod that is being used.
                        if (integrationMethod == (int)IntegrationMethod.Euler)
                        {
                            integratorFormula = ImplicitEulerFormula(prefix, xCurrentName, postfix);
                        }
                        else
                        {
                            // Any integration method other than Euler selects the trapezoid
                            // formula here.
                            integratorFormula = TrapezoidFormula(prefix, xCurrentName, postfix);
                        }
                    }
                    else
                    {
                        // If not dynamics then dx/dt = 0
                        integratorFormula = StringUtilities.FormatWith("{0}d{1}dt{2} = 0", prefix, xCurrentName, postfix);
                    }

                    // add the equation and also add the variable
                    this.AddDerivativeEquationAndVariable(
                        isDynamics,
                        integrationMethod,
                        prefix,
                        xCurrentName,
                        postfix,
                        integratorFormula,
                        derName,
                        solnEquationsWithOutStructuralErrors,
                        referenceEquation);

                }
            }
        }

        /// <summary>
        /// Adds the derivative equation.
        /// </summary>
        /// <param name="isDynamics">if set to <c>true</c> [is dynamics].</param>
        /// <param name="integrationMethod">The integration method.</param>
        /// <param name="equation">The equation.</param>
        /// <param name="derVarNames">The der variable names.</param>
        /// <param name="solnEquationsWithOutStructuralErrors">The solution equations with out structural errors.</param>
        /// <param name="prefix">The prefix.</param>
        public void AddDerivativeEquation(bool isDynamics,
                                          int integrationMethod,
                                          ISolnEquation equation,
                                          HashSet<string> derVarNames,
                                          ISolnEquations solnEquationsWithOutStructuralErrors,
                                          string prefix)
        {

            var referenceEquation = equation;//For fast index comparison

            var prefixWithQuotes = StringUtilities.EncloseStringWithDoubleQuotes(prefix) + ".";
            // The quoted form was taken before the dot was appended. Equation and state-variable
            // names use the unquoted prefix, while dynamic formulas use the quoted one. For prefix
            // "B1" and "x[2]", derName is "B1.x[2]", xCurrentName is "x" and postfix is "[2]".
            prefix += ".";
            foreach (var derVarName in derVarNames)
            {
                var derName = StringUtilities.FormatWith("{0}{1}", prefix, derVarName);

                // Some variables for the string derName that is being processed
                //e.g.   DefDeN1.HistoryStub.PreviousPlatformValues._values[21]

                // Index of the last index of '.' in the derName 
                var indexDot = derName.LastIndexOf('.');

                // Index of '[' appearing after the index of '.'
                var indexBracket = derName.IndexOf('[', indexDot + 1);

                // postfix for the derName
                // e.g.          [21]
                var postfix = indexBracket > 0 ? derName.Substring(indexBracket) : string.Empty;

                // the part of derName string between these two indices.
                // e.g. _values
                var xCurrentName = indexBracket > 0
                    ? derName.Substring(indexDot + 1, indexBracket - indexDot - 1)
                    : derName.Substring(indexDot + 1);

                // integratorFormula is the integration formula used to approximate dx/dt
                // Depending on the IntegrationMethod, there can be several formulas in use.
                string integratorFormula;
                if (isDynamics)
                {
                    // Here we compute the complete formula used for approximating the integration formula 
                    // Two terms in the formula and the types of approximation formulas
                    // is decided by the IntegrationMethod that is being used.
                    if (integrationMethod == (int) IntegrationMethod.Euler)
                    {
                        integratorFormula = ImplicitEulerFormula(prefixWithQuotes, xCurrentName, postfix);
                    }
                    else
                    {
                        integratorFormula = TrapezoidFormula(prefixWithQuotes, xCurrentName, postfix);
                    }
                }
                else
                {
                    // If not dynamics then dx/dt = 0
                    integratorFormula = StringUtilities.FormatWith("{0}d{1}dt{2} = 0", string.Empty, xCurrentName,
                        postfix);
                }

                // add the equation and also add the variable
                this.AddDerivativeEquationAndVariable(
                    isDynamics,
                    integrationMethod,
                    prefix,
                    xCurrentName,
                    postfix,
                    integratorFormula,
                    derName,
                    solnEquationsWithOutStructuralErrors,
                    referenceEquation);

            }
        }

        /// <summary>
        /// Adds the derivative equation and variable.
        /// </summary>
        /// <param name="isDynamics">if set to <c>true</c> [is dynamics].</param>
        /// <param name="integrationMethod">The integration method.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="xCurrentName">The x current name.</param>
        /// <param name="postfix">The postfix.</param>
        /// <param name="integratorFormula">The integration formula.</param>
        /// <param name="stateVariableName">Name of the state variable.</param>
        /// <param name="solnEquationsWithOutStructuralErrors">The solution equations with out structural errors.</param>
        /// <param name="referenceEquation">The reference equation.</param>
        private void AddDerivativeEquationAndVariable(bool isDynamics, 
                                                      int integrationMethod, 
                                                      string prefix, 
                                                      string xCurrentName, 
                                                      string postfix, 
                                                      string integratorFormula, 
                                                      string stateVariableName,
                                                      ISolnEquations solnEquationsWithOutStructuralErrors, 
                                                      ISolnEquation referenceEquation)
        {
            // this will add the IntegratorSolnEquation to the
            // soln equations.
            this.AddDerivativeEquation(prefix, xCurrentName, postfix, integratorFormula, solnEquationsWithOutStructuralErrors, referenceEquation);

            // Only if it is dynamic simulation we register the previous-step variable for
            // every state variable.
            if (isDynamics)
            {
                this.AddDerivativeVariable(prefix, xCurrentName, postfix, stateVariableName);

                // Trapezoid formula has two variables, so the second state variable dx/dt is being
                // added here.
                if (integrationMethod == (int)IntegrationMethod.Trapezoid)
                {
                    // This registers the pair for dxdt as well, e.g. "a.b.dxdt[3]" with
                    // "a.b.dxdt0δ[3]", because the trapezoid formula also uses the previous-step
                    // derivative.
                    var stateVariableDash = StringUtilities.FormatWith("d{0}dt", xCurrentName);
                    var sVD = StringUtilities.FormatWith("{0}{1}{2}", prefix, stateVariableDash, postfix);
                    this.AddDerivativeVariable(prefix, stateVariableDash, postfix, sVD);
                }
            }
        }

        /// <summary>
        /// This function registers the previous-step variable for a state variable "x"
        /// as a pair with that state variable.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="xCurrentName">Name of the x current.</param>
        /// <param name="postfix">The postfix.</param>
        /// <param name="stateVariableName">Name of the state variable.</param>
        private void AddDerivativeVariable(string prefix, string xCurrentName, string postfix, string stateVariableName)
        {
            // For prefix "a.b.", x "x" and postfix "[3]" the name is "a.b.x0δ[3]". This is the
            // same text the integrator formulas use for the previous-step value, so each
            // equation's step variable matches its pair.
            var deltaVarName = StringUtilities.FormatWith("{0}{1}0{2}{3}", prefix, xCurrentName, Delta, postfix);
            var solnVariable = new SolnVariable(deltaVarName, 0.0)
            {
                Fixed = true
            };

            this.stateVariableStepPairs.AddStateAndPreviousStateVariablePair(stateVariableName, deltaVarName);
            this.stateVariableStepPairs.StateVariablesCache.Add(stateVariableName);
        }

        /// <summary>
        /// This function adds a new derivative equation for approximating the 
        /// state variable. 
        /// State variable is dependent on a variable, which due to whose change
        /// it can vary with time. Each and every state variable is approximated
        /// by an equation. The integrator formula used is either 
        /// Implicit Euler or Trapezoidal formulae.
        /// </summary>
        /// <param name="prefix">Unit operation name appended to state variable.
        /// For example, in Burner model, it could be g.Flowsheet.Burner.</param>
        /// <param name="xCurrentName"></param>
        /// <param name="postfix"></param>
        /// <param name="integratorFormula"></param>
        /// <param name="solnEquationsWithOutStructuralErrors"></param>
        /// <param name="referenceEquation"></param>
        private void AddDerivativeEquation(string prefix, string xCurrentName, string postfix, string integratorFormula, ISolnEquations solnEquationsWithOutStructuralErrors, ISolnEquation referenceEquation)
        {
            // one new derivative equation added. Name of the new derivative equation like =
            // Eqn x4δ δ
            var eqnName = StringUtilities.FormatWith("{0}Eqn {1}{2} {3}", prefix, xCurrentName, postfix, Delta);

            // new IntegratorSolnEquation being created
            var solnEquation = new IntegratorSolnEquation(string.Empty, eqnName, integratorFormula)
            {
                ReferenceEquationIndex = referenceEquation.Index
            };

            // Only do this for optimization because we need mapping from equation to equation index. In case of Optimization,
            // IntegratorEquations are sort of dynamic in nature. So everytime we check if a given 
            // set of parameters satisfied the first order necessary conditions we need to add these equations.
            // Because, these are dynamic in time, they don't need to get added to the main blocks list.
            if (solnEquationsWithOutStructuralErrors != null)
            {
                // The index is the count before the add, so it equals the equation's position in
                // that collection. The equation is marked solved with no error.
                solnEquation.Index = solnEquationsWithOutStructuralErrors.Count;
                solnEquation.SetSolvedStatus(ErrorType.NoError, string.Empty);
                solnEquationsWithOutStructuralErrors.Add(solnEquation);
            }
        }

        /// <summary>
        /// Makes the system solver using the evaluator and jacobian evaluator.
        /// </summary>
        /// <param name="solverParameters">The solver parameters.</param>
        /// <returns></returns>
        public ISystemSolver MakeSystemSolver(SolverParameters solverParameters = null)
        {
            // After this call SystemSolver is null. If there are no analyzer results or no
            // solvable blocks, the method therefore returns null.
            this.DeleteSystemSolver();

            if (this.AnalyzerResults == null || this.AnalyzerResults.Solvable.IsNullOrEmpty())
            {
                if (this.SystemSolver != null)
                {
                    this.SystemSolver.Dispose();
                    // Assign system solver to null for garbage collection to reclaim memory
                    this.SystemSolver = null; 
                }
            }
            else
            {
                // Forcing one block solves FullSquareBlock instead of the per-block Solvable list.
                // The log line reads FullSquareBlock[0], so that list must not be empty here.
                if (ForceSolveAs1Block(solverParameters))
                {
                    LogUtilities.WriteLine(
                        StringUtilities.FormatWith("Forcing solve as a single block of size {0} because ForceSolveAs1Block = true",
                        this.AnalyzerResults.FullSquareBlock[0].GetEquationCount()));

                    //Dispose system solver before reassigning
                    this.SystemSolver?.Dispose();
                    this.SystemSolver = new SystemSolver(
                        this.AnalyzerResults.FullSquareBlock, Analyzable.Logger, this.SolverFactoryUtils,
                        Analyzable.IsDiagnosticOptionAdded, Analyzable);
                }
                else
                {
                    //Dispose system solver before reassigning
                    this.SystemSolver?.Dispose(); 
                    this.SystemSolver = new SystemSolver(
                        this.AnalyzerResults.Solvable, Analyzable.Logger, this.SolverFactoryUtils,
                        Analyzable.IsDiagnosticOptionAdded,
                        Analyzable);
                }
                // Parameters are applied after construction. A null argument is passed through as
                // null.
                this.SystemSolver.SetSolverParameters(solverParameters);

            }
            return this.SystemSolver;
        }

        /// <summary>
        /// Forces the solve as 1 block.
        /// </summary>
        /// <param name="solverParameters">The solver parameters.</param>
        /// <returns></returns>
        private static bool ForceSolveAs1Block(SolverParameters solverParameters)
        {
            var solveAsOneBlockValue = 0;
            if (solverParameters != null)
            {
                solveAsOneBlockValue = (int)solverParameters.GetSolverParameterValue(
                                                      "ForceSolveAs1Block", 
                                                      defaultValue: 0, 
                                                      useDefaultIfValueEqualsThis: 0);
            }
            // Only a value of exactly 1 forces a single block. Null parameters never force it.
            return solveAsOneBlockValue == 1;
        }

        /// <summary>
        /// Deletes the incremental flattened model.
        /// </summary>
        public void DeleteIncrementalFlattenedModel()
        {
            // Keep the incremental model in unit tests so subsequent analysis can be done
            // through IPC.
            if (EnvironmentContext.IsUnitTesting && this.RetainIncrementalModelForUnitTesting)
            {
                return;
            }

            if (this.Analyzable != null)
            {
                this.Analyzable.IncrementalFlattenedModel = null;
            }
        }

        /// <summary>
        /// Deletes the system solver.
        /// </summary>
        public void DeleteSystemSolver()
        {
            if (this.SystemSolver == null)
            {
                return;
            }
            this.SystemSolver.Dispose();
            this.SystemSolver = null;
        }

        /// <summary>
        /// Based on the most recent specification change and the analysis results,
        /// decides whether solve of the flowsheet is necessary or not.
        /// </summary>
        /// <param name="isRequestAnalyzeAndSolve"></param>
        /// <returns></returns>
        public bool IsSolveRequiredDueToSpecChange(bool isRequestAnalyzeAndSolve)
        {
            // No snapshot means no recorded spec change to compare against, so a solve is always
            // required.
            if (this.varSpecChangeData == null)
            {
                return true;
            }

            try
            {
                if (!isRequestAnalyzeAndSolve)
                {
                    return false;
                }

                var results = this.AnalyzerResults;
                if (results == null)
                {
                    // Without analyzer results there are no blocks to compare, so no solve is
                    // requested.
                    return false;
                }
                
                // With no over- or under-specified variables the system is square, so a solve is
                // always requested whatever the block count.
                if (results.CalculateTotalNumberOfOverSpecifiedVariables() + results.CalculateTotalNumberOfUnderspecifiedVariables() == 0)
                {
                    return true;
                }

                var old = this.varSpecChangeData;
                // The spec change leaves the flowsheet over- or under-specified here, so a solve
                // is needed only if it produced more solvable blocks than the snapshot recorded.
                // For example, 3 square blocks before and 4 now gives true, and 3 now gives false.
                // A null Solvable counts as 0 blocks.
                return (results.Solvable?.Count ?? 0) > old.SquareBlocksCount;
            }
            finally
            {
                // The snapshot is used only once. Every return path clears it, so a later call
                // without a new SetSpecChangeData returns true at the first check.
                this.varSpecChangeData = null;
            }
        }

        #region Integration-helpers

        /// <summary>
        /// returns the implicit Euler formula
        /// </summary>
        /// <returns>the formula</returns>
        private static string ImplicitEulerFormula(string prefix, string xCurrentName, string postfix)
        {            
            var formattedXZero =  StringUtilities.FormatWith("{0}0{1}{2}", xCurrentName, SolnSimulation.Delta, postfix);
            // For prefix "a.b.", x "x" and postfix "[3]" this gives "a.b.dxdt[3] * dt = a.b.x[3] -
            // a.b.x0δ[3]". The step-variable name must match the one built in
            // AddDerivativeVariable.
            return StringUtilities.FormatWith("{0}d{1}dt{3} * dt = {0}{1}{3} - {0}{2}", prefix, xCurrentName, formattedXZero, postfix);
        }

        /// <summary>
        /// returns the 1-step trapezoid rule formula
        /// </summary>
        /// <returns>the formula</returns>
        private static string TrapezoidFormula(string prefix, string xCurrentName, string postfix)
        {            
            var formattedXZero =  StringUtilities.FormatWith("{0}0{1}{2}", xCurrentName, SolnSimulation.Delta, postfix);
            var dXdT = StringUtilities.FormatWith("d{0}dt", xCurrentName);
            var dXdT0 =  StringUtilities.FormatWith("{0}0{1}{2}", dXdT, SolnSimulation.Delta, postfix);
            // For prefix "a.b.", x "x" and postfix "[3]" this gives "a.b.x[3] - a.b.x0δ[3] =
            // 0.5*(a.b.dxdt[3] + a.b.dxdt0δ[3])*dt". It needs step variables for both x and dxdt.
            return StringUtilities.FormatWith("{0}{1}{5} - {0}{2} = 0.5*({0}{3}{5} + {0}{4})*dt", prefix, xCurrentName, formattedXZero, dXdT, dXdT0, postfix);
        }

        #endregion Integration-helpers

        #region IDisposable Support

        /// <summary>
        /// Implements IDisposable.Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Disposal has already run, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizer in case Dispose() isn’t called.
        /// </summary>
        ~SolnSimulation()
        {
            Dispose(false);
        }

        /// <summary>
        /// True if object has been disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">TRUE if explicitly called, usually because it is no longer being used and memory should be freed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the solver is disposed at most once through
            // this path.
            if (this.disposed)
            {
                return;
            }

            // On the finalizer path the solver is left alone, because other managed objects may
            // already have been finalized.
            if (disposing)
            {
                // Free any other managed objects here.
                LogUtilities.LogDebug("//Conn SolnSimulation - SystemSolver Dispose");
                this.SystemSolver?.Dispose();
                this.SystemSolver = null;
            }

            this.disposed = true;
        }

        #endregion IDisposable Support

        /// <summary>
        ///   Re-partitions graph for optimization problems.
        /// </summary>
        ///
        /// <param name="ObjFctBlock">the block that contains the objective function</param>
        /// <param name="BlocksWithFreeBounds">blocks that contains at least one variable with a free side constraint</param>
        /// <param name="FixedIndependentVarsAppearInBlocks">the mapping from indepenedent variables to blocks that contains the 
        ///   variable in its fixed point form</param>
        /// <param name="PruningOption">the type of pruning methods to use in pruning</param>
        /// <param name="verboseReport">the verbose report of the pruning</param>
        public bool MakeAndRunPrunerForOptimization(int ObjFctBlock,
                                                List<int>                  BlocksWithFreeBounds,
                                                Dictionary<int, HashSet<int>> FixedIndependentVarsAppearInBlocks,
                                                int PruningOption,
                                                StringBuilder verboseReport)
        {
            // With pruning off the method returns before building a pruner, so any earlier Pruner
            // is kept.
            if (PruningOption == (int)PruningMethodOption.None)
            {
                return false;
            }

            if (this.AnalyzerResults == null)
            {
                return false;
            }

            // Each run replaces the previous pruner with one built over the current solvable
            // blocks.
            this.Pruner = new Prune(this.AnalyzerResults.Solvable, PruningOption);
            // True only when PruneGraphForOptimization returns a count above zero.
            return this.Pruner.PruneGraphForOptimization(ObjFctBlock,
                                                         BlocksWithFreeBounds,
                                                         FixedIndependentVarsAppearInBlocks,
                                                         verboseReport, Analyzable.Logger) > 0;
        }
    }
}
