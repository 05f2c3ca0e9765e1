/*
 * Captures the statistics of one nonlinear-solver iteration and turns them into log lines, table
 * rows and debugger text. One constructor takes the raw residual, variable and step vectors and
 * derives norms and the indexes of the largest residual and the most changed variables through
 * SetValues. The other takes norms and names already computed by the trust-region solver. Indexes
 * are shown as numbers until AssignNames maps them to names, so it should run before the summaries
 * when names are wanted. IterationHeader and IterationSummary share the FmtIterations layout so
 * rows line up under the header.
 */
namespace SolutionEngine.SolutionEngine
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using SimCentral.Server.Solver.Interfaces;
    using Ixvoto.Math;
    using Ixvoto.Utilities;
    using Solvers;

    /// <summary>
    /// The debugger shows the iteration, the max residual norm in one-digit scientific form and the
    /// Notes flags; reading Notes here can cache the flag string in the notes field.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Iter = {IterationNumber}.  MaxNorm = {ResidualMaxAsString(ResidualMaxNorm)}  {Notes}")]
    public class SolverIterationData : ISolverIterationData
    {
        /// <summary>
        /// Seven columns: iteration right-aligned in 3, max residual left-aligned in 10,
        /// line-search cutbacks right-aligned in 3, bound percent left-aligned in 10, notes
        /// left-aligned in 7, largest-residual equation left-aligned in 35, then the most changed
        /// variable unpadded. The same string goes to BoundInfo.WriteIterationSummary so bound rows
        /// line up with iteration rows.
        /// </summary>
        private const string FmtIterations = "{0,3}   {1,-10} {2,3}  {3,-10} {4,-7} {5,-35} {6}";
        /// <summary>
        /// Passed as the first argument to BoundInfo.WriteIterationSummary when a summary includes
        /// bound rows.
        /// </summary>
        private const int MaxBoundsToPrint = 10;
        private readonly bool boundsActive;
        private readonly double tolerance;
        /// <summary>
        /// Copies are kept only when the vector constructor gets logFullIterationHistory of 1 or
        /// more for variables, or 2 or more for residuals; otherwise these stay null and
        /// VariableValues and ResidualValues return null.
        /// </summary>
        private readonly double[] variableValues;
        private readonly double[] residualValues;

        /// <summary>
        /// Set by AssignNames or by the trust-region constructor; while it is null or empty, the
        /// EquationWithMaxResidual getter falls back to maxEqnIndex as text.
        /// </summary>
        private string equationWithMaxResidual;
        private int maxEqnIndex;
        private double valueOfVariableWithMaxRelativeChange;
        private double maxVariableConvergenceStatistic;
        /// <summary>
        /// The top-N lists exist only when more than one move is reported. Position i in the value,
        /// delta and statistic lists matches position i in
        /// indexesOfTopNVariablesWithRelativeChange, and position 0 is the variable also held in
        /// indexOfVariableWithMaxRelativeChange.
        /// </summary>
        private List<int> maxNEquationIndexes;
        private List<string> nEquationsWithMaxResidual;
        private List<int> indexesOfTopNVariablesWithRelativeChange;
        private List<double> valuesOfTopVariablesWithMaxRelativeChange;
        private List<double> maxNVariablesConvergenceStatistic;
        private List<double> deltaOfTopNVariablesWithMaxRelativeChange;
        private List<string> variablesWithMaxRelativeChange;
        private int indexOfVariableWithMaxRelativeChange;
        private string notes;
        /// <summary>
        /// Values of 1 or less take the single-entry path. SetValues reads this field, so the
        /// constructor must assign it before calling SetValues.
        /// </summary>
        private int variableResidualMovesToReport;
        private bool linearAlgebraFailure;
        private string variableWithMaxChange;
        private string variableWithMaxRelativeChange;
        private bool lineSearchFailed;

        public double DeltaOfVariableWithMaxRelativeChange { get; private set; }

        public double DeltaL1Norm { get; private set; }

        /// <summary>
        /// This is the fundamental fraction by which the step is shortened.  It always has a value, even if no
        /// line search is done.  This is from the trust region algorithm.
        /// </summary>
        public double StepFraction { get; }

        public double BoundFraction { get; }

        public bool JacobianCalculated { get; }

        public int IterationNumber { get; }

        /// <summary>
        /// This is the fundamental system-convergence metric used to determine convergence of the solver.
        /// </summary>
        public double ResidualMaxNorm { get; private set; }

        public double ResidualL2Norm { get; private set; }

        public double ResidualL1Norm { get; private set; }

        public double VariableL2Norm { get; private set; }

        public double VariableL1Norm { get; private set; }


        public int NumberLineSearchCutbacks { get; }

        /// <summary>
        /// Falls back to the index as invariant-culture text until a name is assigned, so a log
        /// line still identifies the variable.
        /// </summary>
        public string VariableWithMaxChange
        { 
            get
            {
                if (variableWithMaxChange.IsNullOrEmpty())
                {
                    return this.IndexOfVariableWithMaxAbsoluteChange.ToString(CultureInfo.InvariantCulture);
                }

                return this.variableWithMaxChange;
            }
            private set => this.variableWithMaxChange = value; 
        }

        /// <summary>
        /// Same fallback as VariableWithMaxChange, but using the index chosen by relative change
        /// rather than absolute change.
        /// </summary>
        public string VariableWithMaxRelativeChange
        {
            get
            {
                if (variableWithMaxRelativeChange.IsNullOrEmpty())
                {
                    return this.indexOfVariableWithMaxRelativeChange.ToString(CultureInfo.InvariantCulture);
                }

                return this.variableWithMaxRelativeChange;
            }
            private set => this.variableWithMaxRelativeChange = value;
        }

        public string EquationWithMaxResidual
        {
            get
            {
                if (equationWithMaxResidual.IsNullOrEmpty())
                {
                    return this.maxEqnIndex.ToString(CultureInfo.InvariantCulture);
                }

                return this.equationWithMaxResidual;
            }
        }

        public int IndexOfVariableWithMaxAbsoluteChange {get; private set;}

        /// <summary>
        /// Holds the signed step entry at that index, not its absolute value; e.g. a step of {2,
        /// -5, 3} gives index 1 and -5.
        /// </summary>
        public double MaxChangedVariableDelta {get; private set;}
        
        public bool LinearAlgebraFailure => this.linearAlgebraFailure;

        /// <summary>
        /// Built once on first read by IterationNotes and then cached; a note passed to the
        /// constructor is returned instead of the flag string.
        /// </summary>
        public string Notes
        {
            get
            {
                if (this.notes == null) { this.notes = this.IterationNotes(); }
                return this.notes;
            }
        }

        public IBoundInfoCollection BoundInfo { get; }

        /// <summary>
        /// Builds the record from raw vectors. deltaVariables must be non-empty, since the
        /// absolute-change search reads its first entry, and variables must be at least as long as
        /// deltaVariables. logFullIterationHistory of 0 or less keeps no copies, 1 also copies
        /// variables, and 2 or more also copies residuals.
        /// </summary>
        public SolverIterationData(
            int iterationNumber,
            double[] residuals,
            double[] variables,
            double[] deltaVariables, 
            double stepFraction,
            double boundFraction,
            int numberLineSearchCutbacks,
            bool lineSearchFailed, 
            bool boundsActive, 
            bool uphill,
            bool jacobianCalculated,
            bool linearAlgebraFailure,
            IBoundInfoCollection variablesAtBounds,
            double tolerance,
            string note = null,
            int variableResidualMovesToReport = 1,
            int logFullIterationHistory = 0)
        {
            this.IterationNumber = iterationNumber;
            this.StepFraction = stepFraction;
            this.BoundFraction = boundFraction;
            this.NumberLineSearchCutbacks = numberLineSearchCutbacks;
            this.lineSearchFailed = lineSearchFailed;
            this.boundsActive = boundsActive;
            this.Uphill = uphill;
            this.JacobianCalculated = jacobianCalculated;
            this.tolerance = tolerance;
            this.linearAlgebraFailure = linearAlgebraFailure;
            this.BoundInfo = variablesAtBounds;
            this.notes = note;
            this.variableResidualMovesToReport = variableResidualMovesToReport;
            // Runs only after tolerance and variableResidualMovesToReport are set, because the
            // relative-change ranking and the top-N lists depend on both.
            this.SetValues(residuals, variables, deltaVariables);

            if (logFullIterationHistory <= 0)
            {
                return;
            }

            // Copies the caller's array rather than keeping it, so later writes to that array do
            // not change the stored values.
            variableValues = new double[variables.Length];
            Array.Copy(sourceArray: variables, destinationArray: variableValues, length: variables.Length);

            if (logFullIterationHistory <= 1)
            {
                return;
            }

            residualValues = new double[residuals.Length];
            Array.Copy(sourceArray: residuals, destinationArray: residualValues, length: residuals.Length);
        }

        /// <summary>
        /// Used by the TRUST solver that has four "max" results.
        /// </summary>
        /// <param name="iterationNumber">The underlying solver iteration number</param>
        /// <param name="residualL2AndMaxNorm">NOTE: For the TRUST solver, these are the same.  The max is achieved by the 2-norm</param>
        /// <param name="stepFraction">Trust region step fraction.  Post line search it differs from the LS fraction</param>
        /// <param name="equationWithMaxResidual">Only the name of the equation is captured as this is only used for logging</param>
        /// <param name="variableWithMaxChange">Only the name of the variable is captured as this is only used for logging</param>
        /// <param name="variableWithMaxRelativeChange">Only the name of the variable is captured as this is only used for logging</param>
        public SolverIterationData(
            int iterationNumber,
            double residualL2AndMaxNorm,
            double residualL1Norm,
            double variableL2Norm,
            double variableL1Norm,
            double stepFraction,
            int numberLineSearchCutbacks,
            string equationWithMaxResidual,
            string variableWithMaxChange,
            string variableWithMaxRelativeChange,
            double maxRelativeChange,
            double deltaMaxRelativeChange,
            bool boundsActive,
            bool uphill,
            bool jacobianCalculated,
            bool linearAlgebraFailure = false,
            IBoundInfoCollection variablesAtBounds = null)
        {
            // Missing bound info becomes the shared empty collection, so IterationSummary can read
            // BoundInfo.Count without a null check. Tolerance is fixed here, and the index fields
            // stay 0, so the name arguments are this record's only identification of equations and
            // variables.
            variablesAtBounds ??= BoundInfoCollection.EmptyBoundInfoCollection;
            this.tolerance = 1e-06;

            this.IterationNumber = iterationNumber;
            this.ResidualL2Norm = residualL2AndMaxNorm;
            // Both norms receive the same value, as the parameter note says. No per-entry vectors
            // are kept, so the top-N lists stay null and summaries show a single row.
            this.ResidualMaxNorm = residualL2AndMaxNorm;
            this.ResidualL1Norm = residualL1Norm;
            this.VariableL2Norm = variableL2Norm;
            this.VariableL1Norm = variableL1Norm;
            this.StepFraction = stepFraction;
            this.NumberLineSearchCutbacks = numberLineSearchCutbacks;
            this.boundsActive = boundsActive;
            this.Uphill = uphill;
            this.JacobianCalculated = jacobianCalculated;
            this.linearAlgebraFailure = linearAlgebraFailure;
            this.BoundInfo = variablesAtBounds;

            this.equationWithMaxResidual = equationWithMaxResidual;
            this.VariableWithMaxChange = variableWithMaxChange;
            this.VariableWithMaxRelativeChange = variableWithMaxRelativeChange;
            this.valueOfVariableWithMaxRelativeChange = maxRelativeChange;
            this.DeltaOfVariableWithMaxRelativeChange = deltaMaxRelativeChange;
        }
        
        private void SetValues(double[] residuals, double[] variables, double[] deltaVariables)
        {
            // Norms cover the full vectors. ResidualMaxNorm is then the absolute value at the
            // index of the largest-magnitude residual, which is the infinity norm.
            this.ResidualL2Norm = SimSciMath.L2Norm(residuals);
            this.ResidualL1Norm = SimSciMath.L1Norm(residuals);
            this.VariableL2Norm = SimSciMath.L2Norm(variables);
            this.VariableL1Norm = SimSciMath.L1Norm(variables);
            this.DeltaL1Norm = SimSciMath.L1Norm(deltaVariables);
            
            this.maxEqnIndex = SimSciMath.IndexOfMaximumAbsoluteValue(residuals);
            this.ResidualMaxNorm = System.Math.Abs(residuals[this.maxEqnIndex]);
            
            // Ties in absolute change keep the lowest index.
            this.IndexOfVariableWithMaxAbsoluteChange = GetVariableWithLargestAbsoluteChange(deltaVariables);
            this.MaxChangedVariableDelta = deltaVariables[this.IndexOfVariableWithMaxAbsoluteChange];

            // With one move to report this returns at most one index; otherwise it returns up to
            // variableResidualMovesToReport indexes picked by IndexesOfMaxNAbsoluteValues over the
            // statistics. An empty list leaves the relative-change fields at their defaults.
            var variableIndexes = GetNVariablesWithLargestRelativeChange(this.tolerance, deltaVariables, variables, this.variableResidualMovesToReport);

            if (variableIndexes.Count > 0)
            {
                this.indexOfVariableWithMaxRelativeChange = variableIndexes[0];
                this.valueOfVariableWithMaxRelativeChange = variables[this.indexOfVariableWithMaxRelativeChange];
                this.DeltaOfVariableWithMaxRelativeChange = deltaVariables[this.indexOfVariableWithMaxRelativeChange];
                // The statistic is recomputed for the chosen variable because the ranking helper
                // returns only indexes.
                this.maxVariableConvergenceStatistic = EquationSolver.VariableConvergenceStatistic(this.tolerance,
                    this.DeltaOfVariableWithMaxRelativeChange,
                    this.valueOfVariableWithMaxRelativeChange);
            }

            // The top-N lists are created only above one move; other members test for this with
            // their null checks.
            if (this.variableResidualMovesToReport > 1)
            {
                this.maxNEquationIndexes = new List<int>();
                this.NResidualMaxNorm = new List<double>();

                this.indexesOfTopNVariablesWithRelativeChange = new List<int>();
                this.valuesOfTopVariablesWithMaxRelativeChange = new List<double>();
                this.deltaOfTopNVariablesWithMaxRelativeChange = new List<double>();
                this.maxNVariablesConvergenceStatistic = new List<double>();

                // Equation indexes come from the largest absolute residuals, and NResidualMaxNorm
                // holds their absolute values in the same order, so entry i pairs with
                // maxNEquationIndexes[i].
                this.maxNEquationIndexes = residuals.ToList().IndexesOfMaxNAbsoluteValues(this.variableResidualMovesToReport);
                NResidualMaxNorm.AddRange(maxNEquationIndexes.Select(eqnIndex => System.Math.Abs(residuals[eqnIndex])));

                this.indexesOfTopNVariablesWithRelativeChange = variableIndexes;
                // Values, deltas and statistics are stored for each ranked index, so summary rows
                // can print them without keeping the full vectors.
                foreach (var item in this.indexesOfTopNVariablesWithRelativeChange)
                {
                    this.valuesOfTopVariablesWithMaxRelativeChange.Add(variables[item]);
                    this.deltaOfTopNVariablesWithMaxRelativeChange.Add(deltaVariables[item]);
                    this.maxNVariablesConvergenceStatistic.Add(EquationSolver.VariableConvergenceStatistic(this.tolerance, deltaVariables[item], variables[item]));
                }
            }
        }

        /// <summary>
        /// Keeps one digit after the point in scientific form; e.g. 0.000123 becomes 1.2E-04.
        /// </summary>
        private static string ResidualMaxAsString(double residualMaxNorm)
        {
            return StringUtilities.FormatWith("{0:0.0E+00}", residualMaxNorm);
        }

        /// <summary>
        /// Produces the single-line form for text logs. Iter is padded to two digits, and the norms
        /// use the same scientific format as ResidualMaxAsString.
        /// </summary>
        public string DataAsLogString
        {
            get
            {
                return StringUtilities.FormatWith(
                                        "Iter: {0:00}   fNormMax: {1:0.0E+00}   fNorm2: {2:0.0E+00}   fNorm1: {3:0.0E+00}   vNorm2: {4:0.0E+00}   vNorm1: {5:0.0E+00}   MaxErrorEqn: {6}   MaxVarDelta: {7}    MaxVarRelDelta: {8} ",
                                        this.IterationNumber,
                                        this.ResidualMaxNorm,
                                        this.ResidualL2Norm,
                                        this.ResidualL1Norm,
                                        this.VariableL2Norm,
                                        this.VariableL1Norm,
                                        this.equationWithMaxResidual,
                                        this.VariableWithMaxChange,
                                        this.VariableWithMaxRelativeChange);
            }
        }

        public List<double> NResidualMaxNorm { get; private set; }

        /// <summary>
        /// Column titles are laid out with FmtIterations so they match the rows from
        /// IterationSummary.
        /// </summary>
        public static string IterationHeader()
        {
            return StringUtilities.FormatWith(FmtIterations, "#", "ResidMax", "LS", "Bound%", "Notes", "Largest residual", "Most changed variable (value delta Converged)");
        }

        /// <summary>
        /// Writes one row per reported variable. The first row carries every column; later rows
        /// carry only the next-ranked residual, its equation and the next variable, with the other
        /// columns blank. Any bound rows from BoundInfo follow.
        /// </summary>
        public string IterationSummary()
        {
            var varsWithMaxRelativeChange = this.GetVariablesWithMaximumRelativeChangeAsString();
            string results;

            var sbSmart = PooledStringBuilder.GetInstance();
            var sb = sbSmart.Builder;
            if (varsWithMaxRelativeChange.Count > 0)
            {
                string iterationNumber = this.IterationNumber.ToString(CultureInfo.InvariantCulture);
                string residualMaxNormAsString = ResidualMaxAsString(this.ResidualMaxNorm);
                string equationNameWithMaxResidual = this.equationWithMaxResidual;
                string variableWithMaxRelativeChange = varsWithMaxRelativeChange[0];
                // A failed line search shows its cutback count negated; e.g. 3 cutbacks give -3.
                string lineSearchMsg = lineSearchFailed ? (-1 * this.NumberLineSearchCutbacks).ToString(CultureInfo.InvariantCulture) : this.NumberLineSearchCutbacks.ToString(CultureInfo.InvariantCulture);
                // BoundFraction is a fraction, and G3 keeps three significant digits; e.g. 0.12345
                // gives 12.3.
                string boundFracAsPercent = (this.BoundFraction * 100).ToString(@"G3", CultureInfo.InvariantCulture);
                string notes = Notes;

                for (int i = 0; i < varsWithMaxRelativeChange.Count; i++)
                {
                    if (i > 0)
                    {
                        this.GetAdditionalResidualVariableMove(varsWithMaxRelativeChange, out iterationNumber, out residualMaxNormAsString, out equationNameWithMaxResidual, out variableWithMaxRelativeChange, out lineSearchMsg, out boundFracAsPercent, out notes, i);
                    }

                    results = StringUtilities.FormatWith(FmtIterations, iterationNumber, residualMaxNormAsString, lineSearchMsg, boundFracAsPercent, notes, equationNameWithMaxResidual, variableWithMaxRelativeChange);
                    sb.AppendLine(results);
                }
            }

            if (this.BoundInfo.Count > 0)
            {
                this.BoundInfo.WriteIterationSummary(MaxBoundsToPrint, FmtIterations, sb);
            }

            // ToStringAndFree returns the builder to its pool, and TrimEnd drops the newline left
            // by the last AppendLine.
            return sbSmart.ToStringAndFree().TrimEnd();
        }

        /// <summary>
        /// Fills the columns of a follow-on row. Iteration, line search, bound and notes are left
        /// blank. The residual and equation at position index are used when the top-N residual list
        /// reaches that far, and blanks otherwise. It reads nEquationsWithMaxResidual, which
        /// AssignNames fills.
        /// </summary>
        private void GetAdditionalResidualVariableMove(List<string> varsWithMaxRelativeChange,
            out string iterationNumber,
            out string residualMaxNormAsString,
            out string equationNameWithMaxResidual,
            out string varibleWithMaxRelativeChange,
            out string lineSearchMsg,
            out string boundFracAsPercent,
            out string notes,
            int index)
        {
            iterationNumber = string.Empty;
            lineSearchMsg = string.Empty;
            boundFracAsPercent = string.Empty;
            notes = string.Empty;

            if (index < this.NResidualMaxNorm.Count)
            {
                residualMaxNormAsString = ResidualMaxAsString(NResidualMaxNorm[index]);
                equationNameWithMaxResidual = this.nEquationsWithMaxResidual[index];
            }
            else
            {
                residualMaxNormAsString = string.Empty;
                equationNameWithMaxResidual = string.Empty;
            }

            varibleWithMaxRelativeChange = varsWithMaxRelativeChange[index];
        }

        /// <summary>
        /// Header for the determinant table whose rows come from IterationSummaryForDetInfo.
        /// </summary>
        public static string IterationHeaderForDetInfo()
        {
            return StringUtilities.FormatWith("{0,3}  {1,3}  {2,-10}  {3,-10}  {4,-10} ",
                "#",
                "DetFactor",
                "DetMain",
                "minDiagAbs",
                "maxDiagAbs");
        }

        public DeterminantInfo DetInfoData;

        /// <summary>
        /// Reports determinant data for this iteration or, when iterationPrevious is true, for the
        /// previous one, labelled IterationNumber - 1. Non-negative numbers get a leading space in
        /// place of a sign so columns line up; e.g. 1500 prints as " 1.50E+03" and -1500 as
        /// "-1.50E+03".
        /// </summary>
        public string IterationSummaryForDetInfo(bool iterationPrevious)
        {
            int det_fact;
            int detFactor;
            double det_main;
            double minDiagAbs;
            double maxDiagAbs;

            if (iterationPrevious)
            {
                det_fact = this.IterationNumber - 1;
                detFactor = this.DetInfoData.DetFactorPrevious;
                det_main = this.DetInfoData.DetMainPrevious;
                minDiagAbs = DetInfoData.MinAbsoluteDiagonalPrevious;
                maxDiagAbs = DetInfoData.MaxAbsoluteDiagonalPrevious;
            }
            else
            {
                det_fact = this.IterationNumber;
                detFactor = this.DetInfoData.DetFactorCurrent;
                det_main = this.DetInfoData.DetMainCurrent;
                minDiagAbs = DetInfoData.MinAbsoluteDiagonalCurrent;
                maxDiagAbs = DetInfoData.MaxAbsoluteDiagonalCurrent;
            }

            return StringUtilities.FormatWith(
                "{0,3}  {1,7}  {2,10}   {3,10}  {4,10}",
                det_fact,
                detFactor,
                det_main >= 0 ? StringUtilities.FormatWith("{0: 0.00E+00}", det_main) : StringUtilities.FormatWith("{0:0.00E+00}", det_main),
                minDiagAbs >= 0 ? StringUtilities.FormatWith("{0: 0.00E+00}", minDiagAbs) : StringUtilities.FormatWith("{0:0.00E+00}", minDiagAbs),
                maxDiagAbs >= 0 ? StringUtilities.FormatWith("{0: 0.00E+00}", maxDiagAbs) : StringUtilities.FormatWith("{0:0.00E+00}", maxDiagAbs));
        }

        /// <summary>
        /// Replaces indexes with readable names through the caller's lookups, so it must run after
        /// the vector constructor has set the indexes. Top-N name lists are built only when more
        /// than one variable index was ranked. Equation names follow the order of
        /// maxNEquationIndexes.
        /// </summary>
        public void AssignNames(Func<int, string> getVariableName, Func<int, string> getEquationName)
        {
            this.equationWithMaxResidual = getEquationName(this.maxEqnIndex);
            this.VariableWithMaxChange = getVariableName(this.IndexOfVariableWithMaxAbsoluteChange);

            if (this.indexOfVariableWithMaxRelativeChange >= 0)
            {
                this.VariableWithMaxRelativeChange = getVariableName(this.indexOfVariableWithMaxRelativeChange);
            }

            if (indexesOfTopNVariablesWithRelativeChange != null
                && this.indexesOfTopNVariablesWithRelativeChange.Count > 1)
            {
                this.variablesWithMaxRelativeChange = new List<string>();
                this.nEquationsWithMaxResidual = new List<string>();
                
                foreach (var item in this.indexesOfTopNVariablesWithRelativeChange)
                {
                    this.variablesWithMaxRelativeChange.Add(getVariableName(item));
                }

                foreach (var item in maxNEquationIndexes)
                {
                    this.nEquationsWithMaxResidual.Add(getEquationName(item));
                }
            }
        }

        /// <summary>
        /// Returns four fixed-width flags: B when bounds are active, U for an uphill step, J when
        /// the Jacobian was not recalculated, S on linear algebra failure, and a space otherwise.
        /// E.g. active bounds with a reused Jacobian give "B J ".
        /// </summary>
        private string IterationNotes()
        {
            char[] chars = { boundsActive ? 'B' : ' ', Uphill ? 'U' : ' ', JacobianCalculated ? ' ' : 'J', LinearAlgebraFailure ? 'S' : ' ', };
            return new string(chars);
        }

        public bool Uphill { get; }
        
        public IReadOnlyList<double> VariableValues { get { return variableValues; } }

        public IReadOnlyList<double> ResidualValues { get { return residualValues; } }

        /// <summary>
        /// Formats each reported variable as name, value, signed step change and statistic. The
        /// change is StepFraction times delta; e.g. value 12.345678, delta -0.004 and StepFraction
        /// 0.5 give "x (12.346  -2.0E-03  …)". Without top-N lists one entry comes from the single
        /// fields; later entries come from the top-N lists, whose names need AssignNames.
        /// </summary>
        public List<string> GetVariablesWithMaximumRelativeChangeAsString(bool formatForTooltip = false)
        {
            var results = new List<string>();
            string name = this.VariableWithMaxRelativeChange;
            double value = this.valueOfVariableWithMaxRelativeChange;
            double delta = this.DeltaOfVariableWithMaxRelativeChange;
            double convStatisitic = this.maxVariableConvergenceStatistic;

            // count is fixed here, before the empty-list case below is handled.
            var count = this.indexesOfTopNVariablesWithRelativeChange == null ? 1 : this.indexesOfTopNVariablesWithRelativeChange.Count;

            if (this.indexesOfTopNVariablesWithRelativeChange != null
                && this.indexesOfTopNVariablesWithRelativeChange.Count < 1)
            {
                // When the top-N lists exist but are empty and no max index is set, a single empty
                // string is returned.
                if (indexOfVariableWithMaxRelativeChange > -1)
                {
                    this.indexesOfTopNVariablesWithRelativeChange.Add(indexOfVariableWithMaxRelativeChange);
                }
                else
                {
                    results.Add(string.Empty);
                    return results;
                }
            }

            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    name = this.variablesWithMaxRelativeChange[i];
                    value = this.valuesOfTopVariablesWithMaxRelativeChange[i];
                    delta = this.deltaOfTopNVariablesWithMaxRelativeChange[i];
                    convStatisitic = this.maxNVariablesConvergenceStatistic[i];
                }

                // Only non-negative changes get an explicit plus; the number format prints the
                // minus itself.
                var positiveSign = delta >= 0 ? "+" : string.Empty;
                var changeInVariableValue = this.StepFraction * delta;

                if (formatForTooltip)
                {
                    results.Add(StringUtilities.FormatWith("{0}    value = {1:G5}   change = {2}{3:0.0E+00}", name, value, positiveSign, changeInVariableValue));
                }

                results.Add(StringUtilities.FormatWith("{0} ({1:G5}  {2}{3:0.0E+00}  {4:G3})", name, value, positiveSign, changeInVariableValue, convStatisitic));
            }

            return results;
        }

        /// <summary>
        /// Identifies the variable with the largest relative change, or abs(delta)/abs(value)
        /// </summary>
        public static int GetVariableWithLargestRelativeChange(double tolerance, double[] delta, double[] value)
        {
            // Starting at -9999 means -1 comes back only when delta is empty or no statistic
            // exceeds that floor. Strict > keeps the first index on ties. value must be at least
            // as long as delta.
            int mostChangedVariableIndex = -1;
            double maxVarConvergenceStatistic = -9999.0;
            int length = delta.Length;

            for (int i = 0; i < length; ++i)
            {
                var relativeChange = EquationSolver.VariableConvergenceStatistic(tolerance, delta[i], value[i]);

                if (relativeChange > maxVarConvergenceStatistic)
                {
                    maxVarConvergenceStatistic = relativeChange;
                    mostChangedVariableIndex = i;
                }
            }

            return mostChangedVariableIndex;
        }

        /// <summary>
        /// Ranks variables by EquationSolver.VariableConvergenceStatistic. With
        /// variableResidualMovesToReport of 1 or less it scans for the single largest and returns
        /// zero or one index. Otherwise every statistic is collected, so list positions equal
        /// variable indexes, and IndexesOfMaxNAbsoluteValues picks the top entries.
        /// </summary>
        public static List<int> GetNVariablesWithLargestRelativeChange(double tolerance, double[] delta, double[] value, int variableResidualMovesToReport = 1)
        {
            var mostChangedVariableIndexes = new List<int>();
            var relativeChanges = new List<double>();

            var onlyOneMove = (variableResidualMovesToReport == 1 || variableResidualMovesToReport < 1);

            double maxVarConvergenceStatistic = -9999.0;
            int mostChangedVariableIndex = -1;
            int length = delta.Length;

            for (int i = 0; i < length; ++i)
            {
                var relativeChange = EquationSolver.VariableConvergenceStatistic(tolerance, delta[i], value[i]);

                if (onlyOneMove && relativeChange > maxVarConvergenceStatistic)
                {
                    maxVarConvergenceStatistic = relativeChange;
                    mostChangedVariableIndex = i;
                }
                else
                {
                    relativeChanges.Add(relativeChange);
                }
            }

            if (onlyOneMove)
            {
                if (mostChangedVariableIndex >= 0)
                {
                    mostChangedVariableIndexes.Add(mostChangedVariableIndex);
                }

                return mostChangedVariableIndexes;
            }

            mostChangedVariableIndexes = relativeChanges.IndexesOfMaxNAbsoluteValues(variableResidualMovesToReport);

            return mostChangedVariableIndexes;
        }

        /// <summary>
        /// Simply identifies the variable with the largest value of the delta, which is DeltaX in the Newton solver, and the step
        /// vector in the trust region solver.
        /// </summary>
        public static int GetVariableWithLargestAbsoluteChange(double[] delta)
        {
            // Needs a non-empty delta, since delta[0] seeds the search. Ties keep the lower index;
            // e.g. {2, -5, 5} gives 1.
            int indexOfVariableWithMaxAbsoluteChange = 0;
            if (delta.Length == 1)
            {
                return 0;
            }
            var largestAbsoluteChange = System.Math.Abs(delta[0]);

            for (int i = 1; i < delta.Length; ++i)
            {
                var currentAbsoluteChange = System.Math.Abs(delta[i]);

                if (currentAbsoluteChange > largestAbsoluteChange)
                {
                    indexOfVariableWithMaxAbsoluteChange = i;
                    largestAbsoluteChange = currentAbsoluteChange;
                }
            }

            return indexOfVariableWithMaxAbsoluteChange;
        }
    }
}
