using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// One instance holds one fluid: the constructor fixes the component count and array sizes, and
    /// CalculatePhaseEnvelope reuses those arrays and scalar fields as state shared by all its
    /// helpers.
    /// </summary>
    public class PhaseEnvelopes : IPhaseEnvelopes
    {
        /// <summary>The high k-value.</summary>
        private const double Kvaluehigh = 50.0;
        private const double Tlow = 1.0;
        private const double Plow = 1.0;
        /// <summary>
        /// Ceilings that CalculateVariableVectorAndMoleFractions clamps temperature and pressure
        /// to, with a floor of 1 for both. Because pressure is clamped, the tracing loop in
        /// IterateToCalculatePhaseEnvelopePoints ends exactly when pressure lands on Phigh or on 1.
        /// </summary>
        private const double Thigh = 2000.0;
        private const double Phigh = 100000.0;
        /// <summary>
        /// Convergence limit for the sum of squared Newton corrections that
        /// SolveForIndependentVariablesAndSensitivities leaves in residual.
        /// </summary>
        private const double Tolerance = 1e-10;
        /// <summary>
        /// Smallest ratio of step to maxStep that SolveForSingleStep accepts after halving. For
        /// example, with maxStep 0.75 the point is abandoned once |step| drops below 0.00075.
        /// </summary>
        private const double StepTolerance = 1e-3;

        private string[] compName; // Component names.
        private double[] composition;  // Molar/mass compositions
        /// <summary>
        /// Newton unknowns, length compCount + 3: ln K of each component at 0..compCount-1, ln T at
        /// compCount, ln P at nc1 and vapour fraction at nc2. Every solve, prediction and
        /// polynomial in this class uses this layout.
        /// </summary>
        private double[] variableVector;
        /// <summary>
        /// Liquid and vapour mole fractions built from the K-values as z/(1 - vF + vF K) and K
        /// times that. They need not sum to one until convergence, so fugacity calls use normalized
        /// copies.
        /// </summary>
        private double[] x;
        private double[] y;
        /// <summary>
        /// K-values, set by CalculateWatsonK when a curve starts and afterwards by exponentiating
        /// the clamped ln K entries of variableVector.
        /// </summary>
        private double[] ki;
        /// <summary>
        /// Acentric factor, critical temperature and critical pressure per component, read from the
        /// native library in GetPutCompProperties and used by CalculateWatsonK.
        /// </summary>
        private double[] omega;
        private double[] tc;
        private double[] pc;
        /// <summary>
        /// Log fugacity coefficients of the vapour (V) and liquid (L) phases, with their
        /// temperature (dT), pressure (dP) and composition (dZ) derivatives, filled by CalcLnPhi.
        /// Each dZ array is a compCount by compCount matrix read as element i + compCount * j.
        /// </summary>
        private double[] phiV;
        private double[] phiL;
        private double[] phiVdT;
        private double[] phiLdT;
        private double[] phiVdP;
        private double[] phiLdP;
        private double[] phiVdZ;
        private double[] phiLdZ;
        /// <summary>
        /// Normalized feed mole fractions. Components with zero zi are left out of the residual, of
        /// the choice of specified unknown and of the K-value step checks.
        /// </summary>
        private double[] zi;
        /// <summary>
        /// Holds the Newton residuals while the matrix is built and, after a successful solve, the
        /// correction that was subtracted from variableVector.
        /// </summary>
        private double[] functionVector;
        /// <summary>
        /// Derivative of each unknown with respect to the specified one, from a back-solve with the
        /// factorized Jacobian. The critical-point and extremum checks also write interpolated
        /// vectors into it, overwriting it until the next solve.
        /// </summary>
        private double[] sensitivitiesVector;
        /// <summary>
        /// Derivatives of the unnormalized x and y with respect to vapour fraction (dXb, dYb) and
        /// with respect to each component's own ln K (dX, dY), built in
        /// SetUpTheFunctionAndJacobianMatrix.
        /// </summary>
        private double[] dXb;
        private double[] dYb;
        private double[] dX;
        private double[] dY;
        private double[] mw;

        /// <summary>
        /// Vapour fraction of the curve: 1 on dew and BubbleDew curves, 0 on bubble curves. Row nc2
        /// of the Jacobian keeps it fixed during each Newton solve.
        /// </summary>
        private double vF;
        /// <summary>
        /// Current pressure and temperature, recomputed from ln P and ln T by
        /// CalculateVariableVectorAndMoleFractions and passed to every fugacity call.
        /// </summary>
        private double press;
        private double temp;

        /// <summary>
        /// Cap, retry base and current value of the signed continuation step, measured in units of
        /// the specified unknown. Retries and curve switches reset step and maxStep.
        /// </summary>
        private double maxStep = 1.0;
        private double minStep = 0.001;
        private double step = 0.25;

        /// <summary>
        /// Sum of squared Newton corrections from the last linear solve, and its value at the last
        /// accepted iteration.
        /// </summary>
        private double residual;
        private double previousResidual;

        /// <summary>
        /// compCount is the number of components. nc1, nc2 and nc3 are compCount + 1, + 2 and + 3:
        /// the positions of ln P and vapour fraction, and the system size. itot counts points of
        /// the current curve attempt, so 1 means the first point.
        /// </summary>
        private int compCount;
        private int nc1;
        private int nc2;
        private int nc3;
        private int itot;

        /// <summary>
        /// The fluid definition in xml format.
        /// </summary>
        private readonly string fluidxml;
        /// <summary>
        /// Predictor store, 4 by nc3. Rows 0 and 1 hold the last point's unknowns and their
        /// sensitivities scaled to the specified unknown. Rows 2 and 3 first receive the point
        /// before that and are then rewritten as quadratic and cubic coefficients, so
        /// CalculateVectorThirdOrderPolynomial evaluates a cubic in the step.
        /// </summary>
        private double[,] storeVecValues;
        /// <summary>
        /// Jacobian of the nc3 equations: compCount fugacity equations, the balance sum(y - x) = 0,
        /// the specification row and the vapour-fraction row.
        /// </summary>
        private double[,] a;

        /// <summary>
        /// Set when a critical point or cricondenbar is accepted on the current curve. Both are
        /// cleared at the start of each attempt, and foundCritical also when the curve result is
        /// rebuilt.
        /// </summary>
        private bool foundCritical = false;
        private bool foundCricondenbar = false;

        /// <summary>
        /// Special points found by interpolation; each is the exponential of an interpolated ln T
        /// or ln P.
        /// </summary>
        private double criticalTemp;
        private double criticalPress;
        private double cricondenbarTemp;
        private double cricondenbarPress;
        private double cricondenthermTemp;
        private double cricondenthermPress;

        /// <summary>
        /// Outcome of the last curve attempt. AdjustStepForErrors reads it at the top of the next
        /// pass to choose between a retry, a curve switch or stopping.
        /// </summary>
        private Error error;

        /// <summary>
        /// The three report columns in order: temperature, dew pressure, bubble pressure. Every
        /// PropertiesData[0], [1] and [2] in this class relies on that order.
        /// </summary>
        private readonly IReadOnlyList<(string BasePropertyName, string DisplayName, string VarType, IReadOnlyCollection<string> OptionAttributes)> bubbledewproperties =
            new List<(string BasePropertyName, string DisplayName, string VarType, IReadOnlyCollection<string> OptionAttributes)>(capacity: 3)
            {
                ("T", "Temperature", "Temperature", null),
                ("P", "Dew Point Pressure", "Pressure", new[] {"$DP-Property"}),
                ("P", "Bubble Point Pressure", "Pressure", new[] {"$BP-Property"}),
            };

        /// <summary>
        /// The curve currently being traced.
        /// </summary>
        private enum CurveType
        {
            /// <summary>
            /// Ends the tracing loop. It is also passed when the operating point is added, which
            /// puts that point's pressure in the bubble column.
            /// </summary>
            None = 0,
            Bubble = 1,
            Dew = 2,
            /// <summary>
            /// A single trace at vapour fraction 1 that fills the dew column until a critical point
            /// is found and the bubble column after it. It is used when bubble-curve start-up keeps
            /// failing after a critical point was recorded.
            /// </summary>
            BubbleDew = 3
        }

        /// <summary>
        /// The various error codes we return
        /// </summary>
        private enum Error
        {
            /// <summary>
            /// InitialEstimates, StepLimit and SolverFailed lead to retries; DewLimit switches to
            /// the bubble curve; BubbleLimit ends tracing; Failed marks a fluid or constants that
            /// could not be loaded.
            /// </summary>
            NoError = 0,
            InitialEstimates = 1,
            StepLimit = 2,
            BubbleLimit = 3,
            DewLimit = 4,
            SolverFailed = 5,
            Failed = 6
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PhaseEnvelopes"/> class.
        /// </summary>
        /// <param name="xmlResultsData">The xml results data.</param>
        /// <param name="fluidString">The flashed fluid string in ThermoAccessNative format.</param>
        public PhaseEnvelopes(XElement xmlResultsData, string fluidString)
        {
            // Only the XML is parsed here; the fluid string is loaded into the native library when
            // CalculatePhaseEnvelope runs.
            this.fluidxml = fluidString;
            this.GeneratePhaseEnvelopeSpecifications(xmlResultsData);
        }

        /// <summary>
        /// Writes x and y divided by their own sums into xNorm and yNorm. The K-value based
        /// fractions only sum to one at convergence, and the fugacity calls need true mole
        /// fractions.
        /// </summary>
        private void NormalizedMolarCompositions(double[] xNorm, double[] yNorm)
        {
            double sumX = 0.0;
            double sumY = 0.0;

            for (int i = 0; i < compCount; i++)
            {
                sumX += this.x[i];
                sumY += this.y[i];
            }

            for (int i = 0; i < compCount; i++)
            {
                xNorm[i] = this.x[i] / sumX;
                yNorm[i] = this.y[i] / sumY;
            }
        }

        /// <summary>
        /// Estimates K_i = (Pc_i / P) exp(5.37 (1 + omega_i) (1 - Tc_i / T)). For example, Pc ten
        /// times P, omega 0 and T twice Tc give K = 10 exp(2.685), about 146.6.
        /// </summary>
        private void CalculateWatsonK()
        {
            double tempval = this.temp;
            // Temperature is floored at 50 for this estimate only; the stored temp is unchanged.
            if (tempval < Kvaluehigh)
            {
                tempval = Kvaluehigh;
            }

            for (long i = 0; i < this.compName.Length; i++)
            {
                this.ki[i] = (this.pc[i] / this.press) * Math.Exp(5.37 * (1.0 + this.omega[i]) * (1.0 - (this.tc[i] / tempval)));
            }
        }

        /// <summary>
        /// Loads the fluid, appends a curve result and traces curves until the loop ends. Returns
        /// false when the fluid or constants cannot be loaded or no point was found. Every return
        /// path after loading disposes the native scope.
        /// </summary>
        public bool CalculatePhaseEnvelope(List<ICurveResult> curveResults)
        {
            if (!this.LoadFluidAndCompProperties())
            {
                return false;
            }

            this.SetUpCurveResultsForReport(curveResults, this.SetUpPropertyItemsForReport());

            // Tracing starts on the dew curve, with 101.325 and 298.15 as starting pressure and
            // temperature for the saturation calculation. These counters are passed by reference
            // and shared across curves, so their counts carry over when the curve changes.
            CurveType ncurve = CurveType.Dew;
            int indexEstimate = 0;
            int stepLimitCount = 0;
            double initialPress = 101.325;
            double initialTemp = 298.15;
            int plimitCounter = 0;

            // CurveType.None, set on BubbleLimit, ends the loop; break ends it otherwise.
            while (ncurve == CurveType.Dew || ncurve == CurveType.Bubble || ncurve == CurveType.BubbleDew)
            {
                // Acts on the error left by the previous pass (nothing on the first). Returning
                // false ends tracing with whatever points exist.
                if (!this.AdjustStepForErrors(curveResults, ref indexEstimate, ref initialPress, ref initialTemp, ref ncurve, ref stepLimitCount))
                {
                    break;
                }

                // Bubble curves solve at vapour fraction 0; dew and BubbleDew curves at 1.
                this.vF = 1.0;
                if (ncurve == CurveType.Bubble)
                {
                    this.vF = 0.0;
                }

                this.error = Error.NoError;

                // Resetting itot makes the next point the first of the attempt, which changes
                // Newton limits and the error codes used on failure.
                this.itot = 0;
                this.foundCricondenbar = false;
                this.foundCritical = false;

                // A failed saturation calculation is recorded as InitialEstimates, so the next
                // pass raises the starting pressure and temperature.
                if (!this.InitializeIndependentVariables(initialTemp, initialPress, out double[] yNorm, out double[] xNorm))
                {
                    this.error = Error.InitialEstimates;
                    continue;
                }

                // Improves T and the K-values before Newton starts and clears the predictor store.
                this.GenerateInitialEstimatesForPhaseEnvelope(xNorm, yNorm);

                // True means tracing is finished. False means the pass ended with an error code to
                // handle or with a curve change.
                if (this.IterateToCalculatePhaseEnvelopePoints(curveResults, xNorm, yNorm, ref ncurve, ref plimitCounter, ref stepLimitCount))
                {
                    break;
                }
            }

            // Checks the temperature column, which gets a row for every added point.
            if (curveResults[0].PropertiesData[0].Points.Count == 0)
            {
                this.thermoAccess.Dispose();
                return false;
            }

            // BubbleDew results stay in trace order.
            if (ncurve != CurveType.BubbleDew)
            {
                SortCurveResults(curveResults);
            }

            // The operating point is added with CurveType.None, so its pressure lands in the
            // bubble column. Its label depends on the configuration basis read from the XML.
            if (this.configurationBasis == "Connection")
            {
                this.AddPointToCurveResults(curveResults, CurveType.None, this.operatingPress, this.operatingTemp, type: "Operating Point");
            }
            else
            {
                this.AddPointToCurveResults(curveResults, CurveType.None, this.operatingPress, this.operatingTemp, type: "Fluid Starting Value");
            }

            this.thermoAccess.Dispose();
            return true;
        }

        /// <summary>
        /// Traces one curve. For each point it solves the Newton system, refits the cubic predictor
        /// and picks the specified unknown, records the point, adapts the step and predicts the
        /// next point. Returns true only to stop all tracing; ncurve, plimitCounter and
        /// stepLimitCount are updated for the caller.
        /// </summary>
        private bool IterateToCalculatePhaseEnvelopePoints(List<ICurveResult> curveResults, double[] xNorm, double[] yNorm, ref CurveType ncurve, ref int plimitCounter, ref int stepLimitCount)
        {
            int specIndex;
            int iter;
            double xx;
            // The first point is solved at fixed ln P (index nc1); afterwards
            // CalculateTemperaturePressurePoints picks the unknown that changes fastest.
            specIndex = this.compCount + 1;
            do
            {
                iter = 0;

                // Starting previousResidual at 1 means that, after the first point, an iteration
                // is accepted only if its residual is below 0.01.
                this.previousResidual = 1.0;
                this.itot++;

                if (!this.SolveForSingleStep(xNorm, yNorm, specIndex, out iter))
                {
                    break;
                }

                // Fails on a vanishing step, the 200-point cap or a curve limit set by the
                // critical-point or extremum checks; error tells which.
                if (!this.CalculateTemperaturePressurePoints(ref specIndex,curveResults, ncurve))
                {
                    break;
                }

                // Each converged point is recorded before the step is changed.
                this.AddPointToCurveResults(curveResults, ncurve, this.press, this.temp);

                // The first point's iteration count reflects solving from the initial estimates,
                // so it does not drive the step size.
                if (this.itot > 1)
                {
                    this.UpdateStepSize(iter, specIndex);
                }

                // Predicts every unknown at the new step from the cubic in storeVecValues.
                this.CalculateVectorThirdOrderPolynomial(this.step, this.variableVector);

                // Only a specified K-value needs this check, which stops its ln K from shrinking
                // toward zero too fast.
                if (specIndex < this.compCount)
                {
                    this.UpdateVariableVectorForKvalueVariations(specIndex);
                }

                // Turns the prediction into T, P, K, x and y, so the next Newton solve starts from
                // it.
                this.CalculateVariableVectorAndMoleFractions();

                // Pressure is clamped to [1, Phigh], so the loop ends only when a clamp is hit or
                // on a break.
                xx = this.press;
            }
            while (xx > 1.0 && xx < Phigh);

            // Reached when pressure sits on a bound, either through the loop condition or at the
            // point where a break happened.
            if (this.press >= Phigh || this.press <= 1.0)
            {
                // The first three bound hits across dew and bubble curves are treated as step
                // limits, which restarts the curve with a smaller step. Because of the
                // short-circuit, plimitCounter is incremented only on those curves.
                if (ncurve != CurveType.BubbleDew && plimitCounter++ < 3)
                {
                    this.error = Error.StepLimit;
                }
                else if (ncurve == CurveType.Dew)
                {
                    // After that, a dew curve that reaches a bound hands over to the bubble curve
                    // with the default step limits.
                    ncurve = CurveType.Bubble;
                    stepLimitCount = 0;
                    this.step = 0.25;
                    this.maxStep = 1.0;
                }
                else
                {
                    // A bubble or BubbleDew curve at a bound ends tracing.
                    return true;
                }
            }

            // BubbleLimit, set on the bubble curve by the critical-point or cricondenbar checks,
            // ends the outer loop through CurveType.None.
            if (this.error == Error.BubbleLimit)
            {
                ncurve = CurveType.None;
            }

            return false;
        }

        /// <summary>
        /// Loads the fluid XML and the critical constants. On either failure it marks Failed and
        /// disposes the native scope.
        /// </summary>
        private bool LoadFluidAndCompProperties()
        {
            if (!this.LoadFluid())
            {
                this.thermoAccess.Dispose();
                this.error = Error.Failed;
                return false;
            }

            if (!this.GetPutCompProperties())
            {
                this.error = Error.Failed;
                this.thermoAccess.Dispose();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the error of the last attempt before the next one: it retries with higher
        /// starting conditions, switches curve or shrinks the step. Returns false when retries are
        /// exhausted; other codes change nothing here.
        /// </summary>
        private bool AdjustStepForErrors(List<ICurveResult> curveResults, ref int estimateCounter, ref double initialPress, ref double initialTemp, ref CurveType ncurve, ref int stepLimitCount)
        {
            switch (this.error)
            {
                case Error.InitialEstimates:
                {
                    // After ten failed starts, a bubble curve is restarted as a single BubbleDew
                    // trace if a critical point was already recorded; otherwise tracing stops.
                    if (estimateCounter >= 10)
                    {
                        if (ncurve == CurveType.Bubble && curveResults[0].PropertyItems[0].Attributes.ContainsKey("SinglePoint.Critical Point"))
                        {
                            this.InitializeToDewCurve(curveResults, out estimateCounter, out initialPress, out initialTemp, out ncurve);
                            break;
                        }

                        return false;
                    }

                    // Each retry scales both starting values by 1.2. After three retries from the
                    // defaults they are about 175.09 and 515.20. estimateCounter is not reset when
                    // the curve changes.
                    initialPress = 1.2 * initialPress;
                    initialTemp = 1.2 * initialTemp;
                    estimateCounter = estimateCounter + 1;
					break;
				}

				case Error.DewLimit:
				{
					// The dew curve ended at a limit: trace the bubble curve with default step
					// limits, keeping the dew points.
					ncurve = CurveType.Bubble;
					stepLimitCount = 0;
					this.step = 0.25;
					this.maxStep = 1.0;
					break;
				}

				case Error.StepLimit:
				case Error.SolverFailed:
					// Step exhaustion and solver failure share the smaller-step retry.
					if (!this.UpdateStepSizeForStepLimit(curveResults, ref ncurve, ref stepLimitCount))
                    {
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Starts over with default starting conditions, the counter reset and a fresh curve
        /// result, discarding every point traced so far.
        /// </summary>
        private void InitializeToDewCurve(List<ICurveResult> curveResults, out int estimateCounter, out double initialPress, out double initialTemp, out CurveType ncurve)
        {
            ncurve = CurveType.BubbleDew;
            initialPress = 101.325;
            initialTemp = 298.15;
            estimateCounter = 0;
            curveResults.Clear();
            SetUpCurveResultsForReport(curveResults, this.SetUpPropertyItemsForReport());
        }

        /// <summary>
        /// Retry number n uses step = minStep / n with maxStep 0.75; for example, the second retry
        /// uses 0.0005. Dew and BubbleDew retries discard all points, while bubble retries drop
        /// only the bubble points. After ten retries a dew curve moves on to the bubble curve and
        /// any other curve stops.
        /// </summary>
        private bool UpdateStepSizeForStepLimit(List<ICurveResult> curveResults, ref CurveType ncurve, ref int stepLimitCount)
        {
            stepLimitCount = stepLimitCount + 1;
            if (stepLimitCount <= 10)
            {
                this.step = this.minStep / stepLimitCount;
                this.maxStep = 0.75;

                if (ncurve == CurveType.Dew || ncurve == CurveType.BubbleDew)
                {
                    curveResults.Clear();
                    SetUpCurveResultsForReport(curveResults, this.SetUpPropertyItemsForReport());
                    return true;
                }

                DeleteBubblePointsFromCurveResults(curveResults);
                return true;
            }

            // Change from Dew curve to Bubble Curve.
            if (ncurve == CurveType.Dew)
            {
                ncurve = CurveType.Bubble;
                stepLimitCount = 0;
                this.step = 0.25;
                this.maxStep = 1.0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Truncates all three columns from the first row whose bubble pressure is set, so the dew
        /// rows stay. Single-point keys whose row was removed are dropped.
        /// </summary>
        private static void DeleteBubblePointsFromCurveResults(List<ICurveResult> curveResults)
        {
            int count = curveResults[0].PropertiesData[0].Points.Count;
            int indexCritical = -1;
            int indexCricondentherm = -1;
            int indexCricondenbar = -1;
            string str;
            if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Critical Point", out str))
            {
                indexCritical = int.Parse(str, CultureInfo.InvariantCulture);
            }

            if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Cricondentherm", out str))
            {
                indexCricondentherm = int.Parse(str, CultureInfo.InvariantCulture);
            }

            if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Cricondenbar", out str))
            {
                indexCricondenbar = int.Parse(str, CultureInfo.InvariantCulture);
            }

            int firstBubblePointIndex = -1;
            for (int i = 0; i < count; i++)
            {
                // Dew rows carry NaN in the bubble column, so the first non-NaN value marks the
                // start of the bubble rows.
                if (!double.IsNaN(curveResults[0].PropertiesData[2].Points[i]))
                {
                    firstBubblePointIndex = i;
                    break;
                }
            }

            if (firstBubblePointIndex >= 0)
            {
                //// Delete all the bubble points.
                curveResults[0].PropertiesData[0].Points.RemoveRange(firstBubblePointIndex, count - firstBubblePointIndex);
                curveResults[0].PropertiesData[1].Points.RemoveRange(firstBubblePointIndex, count - firstBubblePointIndex);
                curveResults[0].PropertiesData[2].Points.RemoveRange(firstBubblePointIndex, count - firstBubblePointIndex);

                // Each single point that falls in the removed range has its key dropped.
                if (indexCritical >= firstBubblePointIndex)
                {
                    curveResults[0].PropertyItems[0].Attributes.Remove("SinglePoint.Critical Point");
                }

                if (indexCricondentherm >= firstBubblePointIndex)
                {
                    curveResults[0].PropertyItems[0].Attributes.Remove("SinglePoint.Cricondentherm");
                }

                if (indexCricondenbar >= firstBubblePointIndex)
                {
                    curveResults[0].PropertyItems[0].Attributes.Remove("SinglePoint.Cricondenbar");
                }
            }
        }

        /// <summary>
        /// When a ln K is specified, v0 is its value before the step and vv1 its prediction. A
        /// prediction whose size is at most 0.33 of v0's, on either side of zero, is pulled back so
        /// ln K does not approach zero too fast. The loop then re-predicts with the new step.
        /// </summary>
        private void UpdateVariableVectorForKvalueVariations(int specIndex)
        {
            double vv1 = this.variableVector[specIndex];
            double v0 = this.variableVector[specIndex] - this.step;

            // Check step size for large variations in K-values.
            while (Math.Abs(vv1 / v0) <= 0.33)
            {
                vv1 = this.AdjustStepForMaxVariationInKvalues(vv1, v0);
                this.CalculateVectorThirdOrderPolynomial(this.step, this.variableVector);
            }
        }

        /// <summary>
        /// Moves the target to 0.34 v0 on the same side of zero, or to -0.34 v0 across it, and sets
        /// step to target minus v0. For a nonzero v0 the ratio is then 0.34, so the caller's loop
        /// ends. Example: v0 = 0.5 and vv1 = 0.1 give target 0.17 and step -0.33; v0 = 0.5 and vv1
        /// = -0.1 give target -0.17 and step -0.67.
        /// </summary>
        private double AdjustStepForMaxVariationInKvalues(double vv1, double v0)
        {
            // A prediction within 1% of zero relative to v0 is treated as lying on v0's side.
            if (Math.Abs(vv1 / v0) <= 0.01)
            {
                vv1 = 0.01 * v0;
            }

            if (vv1 * v0 > 0.0)
            {
                vv1 = 0.34 * v0;
            }

            if (vv1 * v0 < 0.0)
            {
                vv1 = -0.34 * v0;
            }

            this.step = vv1 - v0;
            // Same-side steps shorter than 0.02 jump across zero to -v0 instead. This happens for
            // |v0| below about 0.0303; for example, v0 = 0.02 gives step -0.04.
            if ((vv1 * v0 > 0.0) && (Math.Abs(this.step) < 0.02))
            {
                this.step = -2.0 * v0;
            }

            return vv1;
        }

        /// <summary>
        /// Newton loop for one point with the specified unknown held fixed; it stops when residual
        /// &lt;= Tolerance. Returns false with InitialEstimates if the first point needs more than
        /// 10 iterations, with StepLimit if halving shrinks the step too far, or with the linear
        /// solver's error. iter returns the iteration count of the last, successful run.
        /// </summary>
        private bool SolveForSingleStep(double[] xNorm, double[] yNorm, int specIndex,  out int iter)
        {
            iter = 0;
            do
            {
                iter = iter + 1;
                if (this.itot == 1 && iter > 10)
                {
                    this.error = Error.InitialEstimates;
                    return false;
                }

                // Fugacities and the Jacobian are refreshed on the first point or in the first six
                // iterations. Later iterations reuse the last residual, which cannot be smaller
                // than previousResidual, so they force a step halving.
                if (this.itot == 1 || iter <= 6)
                {
                    this.NormalizedMolarCompositions(xNorm, yNorm);

                    ThermoAccessNativeWrapper.SetNoPseudoRoot();

                    ThermoAccessNativeWrapper.CalcLnPhi(this.press, this.temp, yNorm, 0, 1, this.phiV, this.phiVdT, this.phiVdP, this.phiVdZ);
                    ThermoAccessNativeWrapper.CalcLnPhi(this.press, this.temp, xNorm, 1, 1, this.phiL, this.phiLdT, this.phiLdP, this.phiLdZ);

                    ThermoAccessNativeWrapper.SetPseudoRoot();

                    this.SetUpTheFunctionAndJacobianMatrix(specIndex);
                    if (!this.SolveForIndependentVariablesAndSensitivities())
                    {
                        return false;
                    }
                }

                // On the first point every update is taken. Later, an update is kept only while
                // the residual is under 0.01 and falling.
                if (this.itot == 1 || (this.residual < 0.01 && this.residual < this.previousResidual))
                {
                    this.CalculateVariableVectorAndMoleFractions();
                    this.previousResidual = this.residual;
                    continue;
                }

                // Otherwise the step is halved, the point is re-predicted from the cubic and the
                // Newton count restarts.
                this.step = this.step / 2.0;
                if (Math.Abs(this.step / this.maxStep) < StepTolerance)
                {
                    this.error = Error.StepLimit;
                    return false;
                }

                this.CalculateVectorThirdOrderPolynomial(this.step, this.variableVector);
                this.CalculateVariableVectorAndMoleFractions();
                iter = 0;
            }
            while (this.residual > Tolerance);

            return true;
        }

        /// <summary>
        /// Adapts the step to how hard the last point was: 1 iteration doubles it, 2 multiplies it
        /// by 1.5, 3 by 1.2, 4 keeps it and more halve it. When T or P is specified the cap is
        /// effectively maxStep / 2.5. For example, with T specified, step 0.3 and 1 iteration give
        /// 0.6, scaled to 1.5, capped at 1.0, and back to 0.4.
        /// </summary>
        private void UpdateStepSize(int iter, int specIndex)
        {
            double newStepValue;
            switch (iter)
            {
                case 1:
                    newStepValue = 2.0 * this.step;
                    break;

                case 2:
                    newStepValue = 1.5 * this.step;
                    break;

                case 3:
                    newStepValue = 1.2 * this.step;
                    break;

                default:
                    newStepValue = (iter <= 4) ? this.step : 0.5 * this.step;
                    break;
            }

            this.step = newStepValue;
            if (specIndex == this.compCount || specIndex == this.nc1)
            {
                this.step *= 2.5;
            }

            if (Math.Abs(this.step) > this.maxStep)
            {
                this.step = (Math.Sign(this.step) * this.maxStep);
            }

            if (specIndex == this.compCount || specIndex == this.nc1)
            {
                this.step = this.step / 2.5;
            }
        }

        /// <summary>
        /// Updates the predictor after a converged point. It picks as new specification the unknown
        /// with the largest sensitivity (T and P weighted by 2.5) and rescales the sensitivities so
        /// that unknown's slope is 1. It then fits a cubic through this and the previous point and
        /// checks for a critical point, cricondentherm and cricondenbar between them. specIndex
        /// returns the chosen unknown; false means an error code is set.
        /// </summary>
        private bool CalculateTemperaturePressurePoints(ref int specIndex, List<ICurveResult> curveResults, CurveType ncurve)
        {
            // Saves the previous point's values and slopes into rows 2 and 3 before rows 0 and 1
            // are overwritten.
            for (int i = 0; i < this.nc3; i++)
            {
                this.storeVecValues[2, i] = this.storeVecValues[0, i];
                this.storeVecValues[3, i] = this.storeVecValues[1, i];
            }

            double largestScaledSensitivity = 0.0;
            int i0 = 0;
            // GenerateInitialEstimatesForPhaseEnvelope zeroes the store, so row 2 starting at zero
            // marks the first point of a curve.
            bool isFirstPoint = !(Math.Abs(this.storeVecValues[2, 0]) > 0.0);
            for (int index = 0; index < this.nc2; index++)
            {
                // Only the K-values of present components, ln T and ln P compete; the loop bound
                // excludes the vapour fraction at nc2.
                if (index >= this.compCount || this.zi[index] != 0.0)
                {
                    double scaledSensitivity = Math.Abs(this.sensitivitiesVector[index]);
                    if (index >= this.compCount)
                    {
                        scaledSensitivity *= 2.5;
                    }

                    if (scaledSensitivity > largestScaledSensitivity)
                    {
                        i0 = index;
                        largestScaledSensitivity = scaledSensitivity;
                    }
                }
            }

            if (i0 >= this.compCount)
            {
                largestScaledSensitivity /= 2.5;
            }

            // After the first point the signed sensitivity is used, so the chosen unknown's scaled
            // slope is exactly 1 and the direction comes from the sign of step. On the first point
            // the scale is positive, so that slope is ±1.
            if (!isFirstPoint)
            {
                largestScaledSensitivity = this.sensitivitiesVector[i0];
            }

            // The previous slopes are divided by the old slope of the newly chosen unknown, so
            // both points' derivatives are taken with respect to the same unknown.
            double previousScale = this.storeVecValues[3, i0];
            for (int index = 0; index < this.nc3; index++)
            {
                this.storeVecValues[1, index] = this.sensitivitiesVector[index] / largestScaledSensitivity;
                this.storeVecValues[0, index] = this.variableVector[index];
            }

            if (!isFirstPoint)
            {
                for (int i = 0; i < this.nc3; i++)
                {
                    this.storeVecValues[3, i] = this.storeVecValues[3, i] / previousScale;
                }
            }

            // With no previous point there is nothing to fit. Rows 2 and 3 stay zero, so the next
            // prediction is linear.
            if (isFirstPoint)
            {
                specIndex = i0;
                return true;
            }

            // The step actually taken is the change in the chosen unknown between the two points.
            this.step = this.storeVecValues[0, i0] - this.storeVecValues[2, i0];
            // A vanishing step, or 200 points in one attempt, is reported as StepLimit, which the
            // outer loop handles by retrying with a smaller step.
            if (Math.Abs(this.step / this.maxStep) < 1e-8 || this.itot >= 200)
            {
                this.error = Error.StepLimit;
                return false;
            }

            // The current point sits at h = 0 on the cubic and the previous point at xx = -step.
            double xx = -this.step;
            double previousSpecValue = this.storeVecValues[2, i0];
            double previousTempSlope = this.storeVecValues[3, this.compCount];
            double d3 = this.storeVecValues[3, this.nc1];
            // Hermite fit: c0 and c1 are the current values and slopes, and c2 = 3d + d2 and c3 =
            // (2d + d2)/step, where d and d2 come from the previous value and slope. This makes
            // the cubic reproduce both the previous value and the previous slope at -step.
            for (int index = 0; index < this.nc3; index++)
            {
                double d = (this.storeVecValues[2, index] - this.storeVecValues[0, index] + this.step * this.storeVecValues[1, index]) / (this.step * this.step);
                double d2 = (this.storeVecValues[3, index] - this.storeVecValues[1, index]) / this.step;
                this.storeVecValues[2, index] = 3.0 * d + d2;
                this.storeVecValues[3, index] = (2.0 * d + d2) / this.step;
            }

            // The critical check gets the previous value of the chosen unknown; the extremum
            // checks get the previous ln T and ln P slopes. Each may add a point or set an error.
            if (!this.CheckAndAddCriticalPoint(curveResults, ncurve, i0, previousSpecValue))
            {
                return false;
            }

            if (!this.CheckAndAddCricondenthermPoint(curveResults, ncurve, previousTempSlope, xx))
            {
                return false;
            }

            if (!this.CheckAndAddCricondenbarPoint(curveResults, ncurve, d3, xx))
            {
                return false;
            }

            // When a K-value is specified, each present component whose predicted ln K would
            // change faster than 1.1 times the step cuts the step by a third; two such components
            // leave 4/9 of it.
            specIndex = i0;
            if (i0 < this.compCount)
            {
                this.CalculateVectorThirdOrderPolynomial(this.step, this.sensitivitiesVector);
                for (int i = 0; i < this.compCount; i++)
                {
                    if (this.zi[i] > 0.0)
                    {
                        if (Math.Abs((this.sensitivitiesVector[i] - this.storeVecValues[0, i]) / this.step) >= 1.1)
                        {
                            this.step = (2.0 * this.step) / 3.0;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A cricondenbar lies between the points when the ln P slope changes sign. The cubic's
        /// derivative c1 + 2 c2 h + 3 c3 h^2 = 0 is solved for h. If the first root is not between
        /// 0 and xx, the other root c1 / (3 c3 h) is used, and the cubic is evaluated there for P
        /// and T.
        /// </summary>
        private bool CheckAndAddCricondenbarPoint(List<ICurveResult> curveResults, CurveType ncurve, double d3, double xx)
        {
            if (this.storeVecValues[1, this.nc1] * d3 <= 0.0)
            {
                this.foundCricondenbar = true;
                // With q1 = -c2 / (3 c3), q1 (1 + sqrt(1 - 3 c1 c3 / c2^2)) is one root of that
                // quadratic.
                double quadraticcTemp1 = (-this.storeVecValues[2, this.nc1] / this.storeVecValues[3, this.nc1]) / 3.0;
                double quadraticTemp2 = quadraticcTemp1 * (1.0 + Math.Sqrt(1.0 + (((this.storeVecValues[1, this.nc1] / this.storeVecValues[2, this.nc1]) / quadraticcTemp1))));
                // A positive product means the root lies outside the interval from 0 to xx.
                if (quadraticTemp2 * (quadraticTemp2 - xx) > 0.0)
                {
                    quadraticTemp2 = ((this.storeVecValues[1, this.nc1] / this.storeVecValues[3, this.nc1]) / quadraticTemp2) / 3.0;
                }

                this.CalculateVectorThirdOrderPolynomial(quadraticTemp2, this.sensitivitiesVector);

                this.cricondenbarPress = Math.Exp(this.sensitivitiesVector[this.nc1]);
                this.cricondenbarTemp = Math.Exp(this.sensitivitiesVector[this.compCount]);

                // On the bubble curve, acceptance depends on the recorded points. On other curves,
                // a recorded cricondenbar is superseded only by a pressure above its dew pressure.
                if (ncurve == CurveType.Bubble)
                {
                    this.AddCriCondenbarPoint(curveResults, ncurve);
                }
                else
                {
                    string str;
                    if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Cricondenbar", out str))
                    {
                        int indexCricondenbar;
                        if (int.TryParse(str, out indexCricondenbar) && this.cricondenbarPress > curveResults[0].PropertiesData[1].Points[indexCricondenbar])
                        {
                            this.AddPointToCurveResults(curveResults, ncurve, this.cricondenbarPress, this.cricondenbarTemp, "Cricondenbar");
                        }
                    }
                    else
                    {
                        this.AddPointToCurveResults(curveResults, ncurve, this.cricondenbarPress, this.cricondenbarTemp, "Cricondenbar");
                    }
                }

                // A cricondenbar after the critical point ends the curve: BubbleLimit stops
                // tracing and DewLimit switches to the bubble curve; a BubbleDew trace continues.
                if (this.foundCritical && ncurve == CurveType.Bubble)
                {
                    this.error = Error.BubbleLimit;
                    return false;
                }

                if (this.foundCritical && ncurve == CurveType.Dew)
                {
                    this.error = Error.DewLimit;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Bubble-curve cricondenbar. It is added when none is recorded. With both a cricondenbar
        /// and a critical point recorded, it is added if its temperature is within 1 of the
        /// recorded cricondenbar's, or below the critical temperature with a pressure above the
        /// recorded dew pressure; otherwise foundCricondenbar is cleared. With a cricondenbar but
        /// no parsable critical point, nothing is added.
        /// </summary>
        private void AddCriCondenbarPoint(List<ICurveResult> curveResults, CurveType ncurve)
        {
            string str;
            if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Cricondenbar", out str))
            {
                string indexCriticalString;
                int indexCritical;
                if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Critical Point", out indexCriticalString) && int.TryParse(indexCriticalString, out indexCritical))
                {
                    int indexCricondenbar;
                    int.TryParse(str, out indexCricondenbar);
                    if (Math.Abs(curveResults[0].PropertiesData[0].Points[indexCricondenbar] - this.cricondenbarTemp) <= 1
                        || (this.cricondenbarTemp < curveResults[0].PropertiesData[0].Points[indexCritical] && this.cricondenbarPress > curveResults[0].PropertiesData[1].Points[indexCricondenbar]))
                    {
                        this.AddPointToCurveResults(curveResults, ncurve, this.cricondenbarPress, this.cricondenbarTemp, "Cricondenbar");
                        return;
                    }

                    this.foundCricondenbar = false;
                }
            }
            else
            {
                this.AddPointToCurveResults(curveResults, ncurve, this.cricondenbarPress, this.cricondenbarTemp, "Cricondenbar");
            }
        }

        /// <summary>
        /// A cricondentherm lies between the points when the ln T slope changes sign, d2 being the
        /// previous slope. It is added only while none is recorded, with h found from the cubic's
        /// derivative as for the cricondenbar. On a dew curve that already passed its critical
        /// point, this ends the dew curve.
        /// </summary>
        private bool CheckAndAddCricondenthermPoint(List<ICurveResult> curveResults, CurveType ncurve, double d2, double xx)
        {
            string str;
            if (this.storeVecValues[1, this.compCount] * d2 <= 0.0 && !curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Cricondentherm", out str))
            {
                double tempQuadratic1 = (-this.storeVecValues[2, this.compCount] / this.storeVecValues[3, this.compCount]) / 3.0;
                double tempQuadratic2 = tempQuadratic1 * (1.0 + Math.Sqrt(1.0 + (((this.storeVecValues[1, this.compCount] / this.storeVecValues[2, this.compCount]) / tempQuadratic1))));
                if (tempQuadratic2 * (tempQuadratic2 - xx) > 0.0)
                {
                    tempQuadratic2 = ((this.storeVecValues[1, this.compCount] / this.storeVecValues[3, this.compCount]) / tempQuadratic2) / 3.0;
                }

                this.CalculateVectorThirdOrderPolynomial(tempQuadratic2, this.sensitivitiesVector);
                this.cricondenthermPress = Math.Exp(this.sensitivitiesVector[this.nc1]);
                this.cricondenthermTemp = Math.Exp(this.sensitivitiesVector[this.compCount]);
                this.AddPointToCurveResults(curveResults, ncurve, this.cricondenthermPress, this.cricondenthermTemp, "Cricondentherm");

                if (this.foundCritical && ncurve == CurveType.Dew)
                {
                    this.error = Error.DewLimit;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A critical point lies between the points when the specified ln K changes sign, meaning K
        /// passes 1. The cubic is evaluated at h = -ln K of that component; for example, ln K of
        /// 0.08 then -0.05 gives h = 0.05. On a dew curve the point is rejected if any present
        /// component's interpolated ln K exceeds 0.1 of |step|.
        /// </summary>
        private bool CheckAndAddCriticalPoint(List<ICurveResult> curveResults, CurveType ncurve, int imax, double d1)
        {
            if (imax < this.compCount && d1 * this.storeVecValues[0, imax] <= 0.0)
            {
                this.foundCritical = true;
                this.CalculateVectorThirdOrderPolynomial(-this.storeVecValues[0, imax], this.sensitivitiesVector);
                for (int i = 0; i < this.compCount; i++)
                {
                    if ((this.zi[i] > 0.0) && ((Math.Abs(this.sensitivitiesVector[i] / this.step) > 0.1) && (ncurve == CurveType.Dew)))
                    {
                        this.foundCritical = false;
                        break;
                    }
                }

                if (this.foundCritical)
                {
                    int indexCricondenbar = -1;
                    string cricondenbarString;
                    if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Cricondenbar", out cricondenbarString))
                    {
                        indexCricondenbar = int.Parse(cricondenbarString, CultureInfo.InvariantCulture);
                    }

                    this.CalculateVectorThirdOrderPolynomial(-this.storeVecValues[0, imax], this.sensitivitiesVector);
                    this.criticalPress = Math.Exp(this.sensitivitiesVector[this.nc1]);
                    this.criticalTemp = Math.Exp(this.sensitivitiesVector[this.compCount]);
                    // Bubble curves record the point through AddCriticalPoint, which may end
                    // tracing.
                    if (ncurve == CurveType.Bubble)
                    {
                        return this.AddCriticalPoint(curveResults, ncurve, indexCricondenbar);
                    }

                    this.AddPointToCurveResults(curveResults, ncurve, this.criticalPress, this.criticalTemp, "Critical Point");
                    // A dew curve that already has both a cricondentherm and a cricondenbar ends
                    // here and hands over to the bubble curve.
                    if (ncurve == CurveType.Dew && curveResults[0].PropertyItems[0].Attributes.ContainsKey(
                        "SinglePoint.Cricondentherm") && curveResults[0].PropertyItems[0].Attributes.ContainsKey("SinglePoint.Cricondenbar"))
                    {
                        this.error = Error.DewLimit;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Records the bubble-curve critical point, labelled only if none is recorded yet. It then
        /// sets BubbleLimit when a cricondenbar was found on this curve, or when the recorded
        /// cricondenbar's temperature is at least the critical temperature minus 1.
        /// </summary>
        private bool AddCriticalPoint(List<ICurveResult> curveResults, CurveType ncurve, int indexCricondenbar)
        {
            if (curveResults[0].PropertyItems[0].Attributes.ContainsKey("SinglePoint.Critical Point"))
            {
                this.AddPointToCurveResults(curveResults, ncurve, this.criticalPress, this.criticalTemp);
            }
            else
            {
                this.AddPointToCurveResults(curveResults, ncurve, this.criticalPress, this.criticalTemp, "Critical Point");
            }

            if ((this.foundCricondenbar) ||
                (indexCricondenbar > -1 && (
                        Math.Abs(curveResults[0].PropertiesData[0].Points[indexCricondenbar] - this.criticalTemp) <= 1
                        || curveResults[0].PropertiesData[0].Points[indexCricondenbar] > this.criticalTemp)))
            {
                this.error = Error.BubbleLimit;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Evaluates c0 + c1 h + c2 h^2 + c3 h^3 for each unknown by Horner's rule from rows 0 to
        /// 3. For example, coefficients 1, 2, 0, 0 and h = 0.25 give 1.5.
        /// </summary>
        private void CalculateVectorThirdOrderPolynomial(double stepVal, double[] vector)
        {
            for (int index = 0; index < this.nc3; index++)
            {
                double value = this.storeVecValues[3, index];
                for (int i = 0; i < 3; i++)
                {
                    value = (value * stepVal) + this.storeVecValues[2 - i, index];
                }

                vector[index] = value;
            }
        }

        /// <summary>
        /// Reads the acentric factor, Pc and Tc for each named component; the first failure stops
        /// the loop and returns false.
        /// </summary>
        private bool GetPutCompProperties()
        {
            for (long i = 0; i < this.compName.Length; i++)
            {
                if (ThermoAccessNativeWrapper.GetPureConstantValue("ACENTRIC", this.compName[i], ref this.omega[i]) == Status.Failed)
                {
                    return false;
                }

                if (ThermoAccessNativeWrapper.GetPureConstantValue("PC", this.compName[i], ref this.pc[i]) == Status.Failed)
                {
                    return false;
                }

                if (ThermoAccessNativeWrapper.GetPureConstantValue("TC", this.compName[i], ref this.tc[i]) == Status.Failed)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Solves J dx = f with a new linear solver, subtracts dx from the unknowns and sums dx^2
        /// into residual, skipping K-values of absent components. It then back-solves with the unit
        /// vector at the specification row nc1 to get the sensitivities.
        /// </summary>
        private bool SolveForIndependentVariablesAndSensitivities()
        {
            using (SimCentral.Server.Solver.Interfaces.ILinearSolver linearSolver = SolverFactory.ThermoDiagramLinearSolverFactory.CreateLinearSolver(this.nc3))
            {
                for (int i = 0; i < this.nc3; i++)
                {
                    for (int j = 0; j < this.nc3; j++)
                    {
                        linearSolver.SetA(i, j, this.a[i, j]);
                    }

                    linearSolver.SetB(i, this.functionVector[i]);
                }

                if (linearSolver.Solve())
                {
                    double[] lsolution = linearSolver.GetXVector();
                    this.residual = 0.0;
                    for (int i = 0; i < this.nc3; i++)
                    {
                        this.functionVector[i] = lsolution[i];
                        this.variableVector[i] = this.variableVector[i] - this.functionVector[i];
                        if (i < this.compCount)
                        {
                            if (this.zi[i] > 0.0)
                            {
                                this.residual += this.functionVector[i] * this.functionVector[i];
                            }
                        }
                        else
                        {
                            this.residual += this.functionVector[i] * this.functionVector[i];
                        }

                        this.sensitivitiesVector[i] = 0.0;
                    }

                    // Only the specification equation's right side is 1, so the solution is the
                    // derivative of each unknown with respect to the specified value.
                    this.sensitivitiesVector[this.nc1] = 1.0;
                    for (int i = 0; i < this.nc3; i++)
                    {
                        linearSolver.SetB(i, this.sensitivitiesVector[i]);
                    }

                    linearSolver.BackSolve();

                    lsolution = linearSolver.GetXVector();
                    for (int i = 0; i < this.nc3; i++)
                    {
                        this.sensitivitiesVector[i] = lsolution[i];
                    }

                    return true;
                }

                // A solver failure on the first point counts as bad initial estimates; later
                // failures count as SolverFailed.
                if (this.itot == 1)
                {
                    this.error = Error.InitialEstimates;
                }
                else
                {
                    this.error = Error.SolverFailed;
                }

                return false;
            }
        }

        /// <summary>
        /// Builds residuals and the Jacobian. Rows 0..compCount-1 hold ln phiV - ln phiL + ln K =
        /// 0; row compCount holds sum(y - x) = 0; row nc1 keeps the specified unknown at its
        /// current value; row nc2 keeps the vapour fraction fixed. Columns are the K-values, ln T,
        /// ln P and vapour fraction.
        /// </summary>
        private void SetUpTheFunctionAndJacobianMatrix(int specIndex)
        {
            this.functionVector[this.compCount] = 0.0;
            this.functionVector[this.nc1] = 0.0;
            this.sensitivitiesVector[this.nc1] = 1.0;
            double sumVaporFractionDerivative = 0.0;
            // The last three rows are cleared because only a few entries in them are set below.
            for (int i = 0; i < this.nc3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    this.a[this.compCount + j, i] = 0.0;
                }
            }

            for (int i = 0; i < this.compCount; i++)
            {
                double xi = this.x[i];
                double yi = this.y[i];
                double denominator = 1.0 - this.vF + (this.ki[i] * this.vF);
                double difference = yi - xi;
                this.functionVector[this.compCount] = this.functionVector[this.compCount] + difference;
                // With D = 1 - vF + vF K, dx/dvF = -(y - x)/D and dy/dvF = K dx/dvF.
                double dxb = (-difference) / denominator;
                this.dXb[i] = dxb;
                double dyb = this.ki[i] * dxb;
                this.dYb[i] = dyb;
                // D is reused as z K / D^2, the derivative of y - x with respect to ln K; x gets
                // -vF times it and y gets 1 - vF times it.
                denominator = ((this.zi[i] * this.ki[i]) / denominator) / denominator;
                this.a[this.compCount, i] = denominator;
                sumVaporFractionDerivative = ((sumVaporFractionDerivative + dyb) - dxb);
                double dxi = -this.vF * denominator;
                this.dX[i] = dxi;
                double dyi = (1.0 - this.vF) * denominator;
                this.dY[i] = dyi;
            }

            for (int i = 0; i < this.compCount; i++)
            {
                double fugacityResidual = (this.phiV[i] - this.phiL[i]) + this.variableVector[i];
                this.functionVector[i] = fugacityResidual;
                // Derivatives are multiplied by T and P because the unknowns are ln T and ln P.
                double temperatureDerivative = this.temp * (this.phiVdT[i] - this.phiLdT[i]);
                this.a[i, this.compCount] = temperatureDerivative;
                double pressureDerivative = this.press * (this.phiVdP[i] - this.phiLdP[i]);
                this.a[i, this.nc1] = pressureDerivative;
                double vaporFractionDerivative = 10.0;
                for (int j = 0; j < this.compCount; j++)
                {
                    // Chain rule through x and y: d ln phi_i / d x_j times d x_j / d ln K_j, for
                    // each phase.
                    vaporFractionDerivative = (vaporFractionDerivative + (this.phiVdZ[i + (this.compCount * j)] * this.dYb[j])) - (this.phiLdZ[i + (this.compCount * j)] * this.dXb[j]);
                    this.a[i, j] = (this.phiVdZ[i + (this.compCount * j)] * this.dY[j]) - (this.phiLdZ[i + (this.compCount * j)] * this.dX[j]);
                }

                // Row nc2 forces the vapour-fraction correction to zero, so this column does not
                // change the solved corrections or sensitivities.
                this.a[i, this.nc2] = vaporFractionDerivative;
                this.a[this.nc1, i] = 0.0;
                // The + ln K term of each fugacity equation contributes 1 on the diagonal.
                this.a[i, i] = this.a[i, i] + 1.0;
            }

            this.a[this.compCount, this.nc2] = sumVaporFractionDerivative;
            // Specification row: a 1 at the chosen unknown and zero residual, so the Newton step
            // leaves that unknown at its predicted value.
            this.a[this.nc1, specIndex] = 1.0;
            this.functionVector[this.nc2] = 0.0;
            this.functionVector[this.nc1] = 0.0;
            this.a[this.nc2, this.nc2] = 1.0;
        }

        /// <summary>
        /// Maps the unknowns back to physical values. T and P are exponentials of the logs, held
        /// within [1, Thigh] and [1, Phigh]; K is the exponential of ln K clamped to ±50; x and y
        /// follow from z, K and vF.
        /// </summary>
        private void CalculateVariableVectorAndMoleFractions()
        {
            // Only the upper end of ln T and ln P is clamped here; small values are caught by the
            // floor of 1.
            double exponent = this.variableVector[this.compCount];
            if (exponent > Kvaluehigh)
            {
                exponent = Math.Sign(exponent) * Kvaluehigh;
            }

            this.temp = Math.Exp(exponent);

            double tempPressure = this.variableVector[this.nc1];
            if (tempPressure > Kvaluehigh)
            {
                tempPressure = Math.Sign(tempPressure) * Kvaluehigh;
            }

            this.press = Math.Exp(tempPressure);

            if (this.temp < 1.0)
            {
                this.temp = 1.0;
            }

            if (this.temp > Thigh)
            {
                this.temp = Thigh;
            }

            if (this.press < 1.0)
            {
                this.press = 1.0;
            }

            if (this.press > Phigh)
            {
                this.press = Phigh;
            }

            this.vF = this.variableVector[this.nc2];
            for (int i = 0; i < this.compCount; i++)
            {
                double kvalTemp = this.variableVector[i];
                if (Math.Abs(this.variableVector[i]) > Kvaluehigh)
                {
                    kvalTemp = Math.Sign(kvalTemp) * Kvaluehigh;
                }

                double kval = Math.Exp(kvalTemp);
                this.ki[i] = kval;
                // Example: z 0.4, K 3 and vF 1 give x = 0.4 / 3 = 0.1333 and y = 0.4.
                double tempFV = 1.0 - this.vF + (this.vF * kval);
                this.x[i] = this.zi[i] / tempFV;
                this.y[i] = kval * this.x[i];
            }
        }

        /// <summary>
        /// When a critical point was recorded, reorders the traced points: dew rows, then bubble
        /// rows, then the cricondenbar position. The single-point keys follow every moved row.
        /// </summary>
        private static void SortCurveResults(List<ICurveResult> curveResults)
        {
            int indexDew = 1;
            int indexBubble = 2;

            int indexCritical = GetSinglePoints(curveResults, out int indexCricondentherm, out int indexCricondenbar);

            if (indexCritical != -1)
            {
                indexCritical = SortDewPoints(curveResults, indexBubble, indexDew, indexCritical, ref indexCricondentherm, ref indexCricondenbar);
                SortBubblePoints(curveResults, indexCricondenbar, indexDew, indexBubble, indexCritical, indexCricondentherm);

                SortMaxPressurePoint(curveResults, indexDew, indexCritical, indexCricondenbar);
            }
        }

        /// <summary>
        /// Finds the highest pressure among dew rows up to the last dew point and bubble rows after
        /// it, and records that row as the cricondenbar. If the maximum is on the bubble part but
        /// hotter than a critical point on the dew part, the row is moved to just before the
        /// critical point as a dew row.
        /// </summary>
        private static void SortMaxPressurePoint(List<ICurveResult> curveResults, int indexDew, int indexCritical, int indexCricondenbar)
        {
            // Find the last dew point.
            int count = curveResults[0].PropertiesData[0].Points.Count;
            int indexLastDewPoint = 0;

            // indexLastDewPoint ends one before the first row with NaN dew pressure.
            for (int i = 0; i < count; i++)
            {
                indexLastDewPoint = i - 1;
                if (double.IsNaN(curveResults[0].PropertiesData[indexDew].Points[i]))
                {
                    break;
                }
            }

            // First point that is a bubble point.
            int firstBubblePointIndex = indexLastDewPoint + 1;

            // Find max pressure point on the dew point curve.
            double maxPressure = curveResults[0].PropertiesData[1].Points[0];
            int cricondenbarIndex = 0;
            for (int i = 1; i <= indexLastDewPoint; i++)
            {
                if (curveResults[0].PropertiesData[1].Points[i] > maxPressure)
                {
                    cricondenbarIndex = i;
                    maxPressure = curveResults[0].PropertiesData[1].Points[i];
                }
            }

            // Find max pressure point on the bubble point curve.
            for (int i = firstBubblePointIndex; i < count; i++)
            {
                if (curveResults[0].PropertiesData[2].Points[i] > maxPressure)
                {
                    cricondenbarIndex = i;
                    maxPressure = curveResults[0].PropertiesData[2].Points[i];
                }
            }

            // The move applies only when the maximum lies past the dew rows, the critical point is
            // among them and the maximum is hotter.
            if (indexCritical > -1
                && cricondenbarIndex > indexLastDewPoint
                && indexCritical <= indexLastDewPoint
                && curveResults[0].PropertiesData[0].Points[indexCritical] < curveResults[0].PropertiesData[0].Points[cricondenbarIndex])
            {
                // Inserting at indexCritical shifts the old row to cricondenbarIndex + 1, which is
                // then removed, and moves the critical point up by one.
                curveResults[0].PropertiesData[0].Points.Insert(indexCritical, curveResults[0].PropertiesData[0].Points[cricondenbarIndex]);
                curveResults[0].PropertiesData[1].Points.Insert(indexCritical, maxPressure);
                curveResults[0].PropertiesData[2].Points.Insert(indexCritical, double.NaN);

                curveResults[0].PropertiesData[0].Points.RemoveAt(cricondenbarIndex + 1);
                curveResults[0].PropertiesData[1].Points.RemoveAt(cricondenbarIndex + 1);
                curveResults[0].PropertiesData[2].Points.RemoveAt(cricondenbarIndex + 1);
                curveResults[0].PropertyItems[0].Attributes["SinglePoint.Cricondenbar"] = indexCritical.ToString(CultureInfo.InvariantCulture);
                curveResults[0].PropertyItems[0].Attributes["SinglePoint.Critical Point"] = (indexCritical + 1).ToString(CultureInfo.InvariantCulture);
                return;
            }

            // Otherwise only the cricondenbar key is repointed, and only when the maximum row
            // differs.
            if (indexCricondenbar != cricondenbarIndex)
            {
                curveResults[0].PropertyItems[0].Attributes["SinglePoint.Cricondenbar"] = cricondenbarIndex.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Reads the three single-point row indexes, -1 where a key is absent, and returns the
        /// critical one.
        /// </summary>
        private static int GetSinglePoints(List<ICurveResult> curveResults, out int indexCricondentherm, out int indexCricondenbar)
        {
            int indexCritical = -1;
            indexCricondentherm = -1;
            indexCricondenbar = -1;
            string str;
            if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Critical Point", out str))
            {
                indexCritical = int.Parse(str, CultureInfo.InvariantCulture);
            }

            if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Cricondentherm", out str))
            {
                indexCricondentherm = int.Parse(str, CultureInfo.InvariantCulture);
            }

            if (curveResults[0].PropertyItems[0].Attributes.TryGetValue("SinglePoint.Cricondenbar", out str))
            {
                indexCricondenbar = int.Parse(str, CultureInfo.InvariantCulture);
            }

            return indexCritical;
        }

        /// <summary>
        /// Counts the leading rows with a dew pressure and sorts them. When the cricondenbar lies
        /// in the bubble rows while the critical point is among the dew rows, it removes the dew
        /// rows after the critical point and shifts the cricondenbar index. Example: 20 dew rows,
        /// critical at 15 and cricondenbar at 25 remove rows 16 to 19, and the cricondenbar becomes
        /// 21.
        /// </summary>
        private static int SortDewPoints(List<ICurveResult> curveResults, int indexBubble, int indexDew, int indexCritical, ref int indexCricondentherm, ref int indexCricondenbar)
        {
            int numOfDewPoints = 0;
            foreach (double d in curveResults[0].PropertiesData[indexDew].Points)
            {
                if (double.IsNaN(d))
                {
                    break;
                }

                numOfDewPoints++;
            }

            indexCritical = SortDewResults(curveResults, indexBubble, indexDew, indexCritical, ref indexCricondentherm, ref indexCricondenbar, numOfDewPoints);

            if (indexCricondenbar > numOfDewPoints && indexCritical < numOfDewPoints)
            {
                curveResults[0].PropertiesData[0].Points.RemoveRange(indexCritical + 1, numOfDewPoints - indexCritical - 1);
                curveResults[0].PropertiesData[1].Points.RemoveRange(indexCritical + 1, numOfDewPoints - indexCritical - 1);
                curveResults[0].PropertiesData[2].Points.RemoveRange(indexCritical + 1, numOfDewPoints - indexCritical - 1);
                indexCricondenbar = indexCricondenbar - (numOfDewPoints - indexCritical - 1);
                curveResults[0].PropertyItems[0].Attributes["SinglePoint.Cricondenbar"] = indexCricondenbar.ToString(CultureInfo.InvariantCulture);
            }

            return indexCritical;
        }

        /// <summary>
        /// Exchange sort over dew rows. Up to the cricondentherm, rows with no bubble pressure go
        /// in increasing dew pressure; after it, rows go in decreasing temperature. Swaps move only
        /// temperature and dew pressure.
        /// </summary>
        private static int SortDewResults(List<ICurveResult> curveResults, int indexBubble, int indexDew, int indexCritical, ref int indexCricondentherm, ref int indexCricondenbar, int numOfDewPoints)
        {
            int dewSpot = indexCricondentherm;
            // dewSpot is fixed here even though swaps can change indexCricondentherm.
            for (int k = 0; k < dewSpot; k++)
            {
                for (int l = k + 1; l <= dewSpot; l++)
                {
                    if (curveResults[0].PropertiesData[1].Points[k] > curveResults[0].PropertiesData[1].Points[l])
                    {
                        if (double.IsNaN(curveResults[0].PropertiesData[indexBubble].Points[k])
                            && double.IsNaN(curveResults[0].PropertiesData[indexBubble].Points[l]))
                        {
                            SortCurveResults(curveResults, k, indexDew, l, ref indexCritical, ref indexCricondentherm, ref indexCricondenbar);
                        }
                    }
                }
            }

            for (int k = indexCricondentherm + 1; k < numOfDewPoints - 1; k++)
            {
                for (int l = k + 1; l < numOfDewPoints; l++)
                {
                    if (curveResults[0].PropertiesData[0].Points[k] < curveResults[0].PropertiesData[0].Points[l])
                    {
                        SortCurveResults(curveResults, k, indexDew, l, ref indexCritical, ref indexCricondentherm, ref indexCricondenbar);
                    }
                }
            }
            return indexCritical;
        }

        /// <summary>
        /// Exchange sort of rows 0 to the cricondenbar that have no dew pressure into increasing
        /// temperature; it does nothing when there is no cricondenbar (-1). The updated indexes are
        /// local, but the swap rewrites the attribute strings.
        /// </summary>
        private static void SortBubblePoints(List<ICurveResult> curveResults, int indexCricondenbar, int indexDew, int indexBubble, int indexCritical, int indexCricondentherm)
        {
            for (int bspot = indexCricondenbar, m = 0; m < bspot; m++)
            {
                for (int n = m + 1; n <= bspot; n++)
                {
                    if (curveResults[0].PropertiesData[0].Points[m] > curveResults[0].PropertiesData[0].Points[n])
                    {
                        if (double.IsNaN(curveResults[0].PropertiesData[indexDew].Points[m]) && double.IsNaN(curveResults[0].PropertiesData[indexDew].Points[n]))
                        {
                            SortCurveResults(curveResults, m, indexBubble, n, ref indexCritical, ref indexCricondentherm, ref indexCricondenbar);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the two points and updates the saved single point indexes.
        /// </summary>
        private static void SortCurveResults(List<ICurveResult> curveResults, int i, int index, int j, ref int indexCritical, ref int indexCricondentherm, ref int indexCricondenbar)
        {
            // Swap the two points.
            double tempP = curveResults[0].PropertiesData[0].Points[i];
            double tempAlternate = curveResults[0].PropertiesData[index].Points[i];

            curveResults[0].PropertiesData[0].Points[i] = curveResults[0].PropertiesData[0].Points[j];
            curveResults[0].PropertiesData[index].Points[i] = curveResults[0].PropertiesData[index].Points[j];

            curveResults[0].PropertiesData[0].Points[j] = tempP;
            curveResults[0].PropertiesData[index].Points[j] = tempAlternate;

            // Single points at -1 are absent and need no update.
            if (indexCritical != -1)
            {
                indexCritical = UpdateSinglePointIndex(curveResults, indexCritical, i, j, "SinglePoint.Critical Point");
            }

            if (indexCricondentherm != -1)
            {
                indexCricondentherm = UpdateSinglePointIndex(curveResults, indexCricondentherm, i, j, "SinglePoint.Cricondentherm");
            }

            if (indexCricondenbar != -1)
            {
                indexCricondenbar = UpdateSinglePointIndex(curveResults, indexCricondenbar, i, j, "SinglePoint.Cricondenbar");
            }
        }

        /// <summary>
        /// Returns the index after a swap of rows i and j, rewriting the attribute when the index
        /// moves.
        /// </summary>
        private static int UpdateSinglePointIndex(List<ICurveResult> curveResults, int index, int i, int j, string point)
        {
            // Update saved point indexes if their index was just swapped.
            if (index == i)
            {
                index = j;
                curveResults[0].PropertyItems[0].Attributes[point] = j.ToString(CultureInfo.InvariantCulture);
            }
            else if (index == j)
            {
                index = i;
                curveResults[0].PropertyItems[0].Attributes[point] = i.ToString(CultureInfo.InvariantCulture);
            }

            return index;
        }

        /// <summary>
        /// Refines the saturation temperature and K-values in three passes. Each pass computes
        /// fugacities and a ln T correction: the mismatch sum(y - x) minus the fugacity residuals
        /// weighted by y/D, divided by their weighted T-derivatives, capped at ±0.1 (about a factor
        /// 1.105 on T). Each ln K is then corrected by its residual plus the correction times its
        /// T-derivative.
        /// </summary>
        private void GenerateInitialEstimatesForPhaseEnvelope(double[] xNorm, double[] yNorm)
        {
            double[] tempPhiLdT = new double[this.compCount];
            double[] tempPhiVdT = new double[this.compCount];

            for (int index = 0; index < 3; index++)
            {
                double sumDifference = 0.0;
                double sumWeightedResidual = 0.0;
                double sumWeightedDerivative = 0.0;
                this.NormalizedMolarCompositions(xNorm, yNorm);
                ThermoAccessNativeWrapper.CalcLnPhi(this.press, this.temp, yNorm, 0, 1, this.phiV, this.phiVdT, this.phiVdP, this.phiVdZ);
                ThermoAccessNativeWrapper.CalcLnPhi(this.press, this.temp, xNorm, 1, 1, this.phiL, this.phiLdT, this.phiLdP, this.phiLdZ);

                for (int i = 0; i < this.compCount; i++)
                {
                    if (this.zi[i] > 0.0)
                    {
                        this.ki[i] = Math.Exp(this.variableVector[i]);
                        double denominator = 1.0 - this.vF + (this.vF * this.ki[i]);
                        double zKi = this.zi[i] / denominator;
                        double yi = this.ki[i] * zKi;
                        // tempPhiLdT holds T times the temperature derivative of the fugacity
                        // difference; tempPhiVdT holds the residual ln phiV - ln phiL + ln K.
                        sumDifference += this.y[i] - this.x[i];
                        tempPhiLdT[i] = this.temp * (this.phiVdT[i] - this.phiLdT[i]);
                        double weight = yi / denominator;
                        tempPhiVdT[i] = (this.phiV[i] - this.phiL[i]) + this.variableVector[i];
                        sumWeightedResidual += weight * tempPhiVdT[i];
                        sumWeightedDerivative += weight * tempPhiLdT[i];
                        continue;
                    }

                    // Absent components get zero entries, so their ln K is left unchanged.
                    tempPhiLdT[i] = 0.0;
                    tempPhiVdT[i] = 0.0;
                }

                double deltaLnT = (sumDifference - sumWeightedResidual) / sumWeightedDerivative;
                if (Math.Abs(deltaLnT) > 0.1)
                {
                    deltaLnT = Math.Sign(deltaLnT) * 0.1;
                }

                this.variableVector[this.compCount] = this.variableVector[this.compCount] + deltaLnT;

                for (int i = 0; i < this.compCount; i++)
                {
                    this.variableVector[i] = (this.variableVector[i] - tempPhiVdT[i]) - (deltaLnT * tempPhiLdT[i]);
                    if (Math.Abs(this.variableVector[i]) > Kvaluehigh)
                    {
                        this.variableVector[i] = Math.Sign(deltaLnT) * Kvaluehigh;
                    }
                }

                this.CalculateVariableVectorAndMoleFractions();
            }

            // Zeroing the store makes CalculateTemperaturePressurePoints treat the next point as
            // the first of the curve.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < this.nc3; j++)
                {
                    this.storeVecValues[i, j] = 0.0;
                }
            }
        }

        /// <summary>
        /// Starts a curve from the feed at initialPress: the native library gives the dew
        /// temperature when vF is 1, otherwise the bubble temperature. K-values, x, y and the
        /// unknowns then follow from that temperature. Returns false if the saturation calculation
        /// fails.
        /// </summary>
        private bool InitializeIndependentVariables(double initialTemp, double initialPress, out double[] yNorm, out double[] xNorm)
        {
            yNorm = new double[this.compCount];
            xNorm = new double[this.compCount];

            this.press = initialPress;
            for (int i = 0; i < this.compCount; i++)
            {
                this.y[i] = this.zi[i];
                this.x[i] = this.zi[i];
            }

            //// Dew or bubble temperature, then Wilson K-values.
            this.temp = initialTemp;
            if (this.vF == 1.0)
            {
                if (ThermoAccessNativeWrapper.CalcVleDewT(initialPress, this.y, ref this.temp, this.x) == Status.Failed)
                {
                    return false;
                }
            }
            else
            {
                if (ThermoAccessNativeWrapper.CalcVleBubbleT(initialPress, this.x, ref this.temp, this.y) == Status.Failed)
                {
                    return false;
                }
            }

            // x and y are rebuilt from these K-values, replacing whatever the saturation call left
            // in them.
            this.CalculateWatsonK();
            for (int i = 0; i < this.compCount; i++)
            {
                this.x[i] = this.zi[i] / (1.0 - this.vF + (this.vF * this.ki[i]));
                this.y[i] = this.ki[i] * this.x[i];
                this.variableVector[i] = Math.Log(this.ki[i]);
            }

            this.variableVector[this.compCount] = Math.Log(this.temp);
            this.variableVector[this.nc1] = Math.Log(this.press);
            this.variableVector[this.nc2] = this.vF;
            return true;
        }

        /// <summary>
        /// Reads names, composition, molecular weights, basis, operating point and configuration
        /// basis from the Input element, the lists as space-separated values. It then sizes all
        /// arrays and normalizes the feed.
        /// </summary>
        private void GeneratePhaseEnvelopeSpecifications(XElement xmlResultsData)
        {
            this.compName = ((string)xmlResultsData.XPathSelectElement("Input/CompNames")).Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).ToArray();

            string compStr = (string)xmlResultsData.XPathSelectElement("Input/Composition");
            this.composition = compStr.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();

            string mwStr = (string)xmlResultsData.XPathSelectElement("Input/MW");
            this.mw = mwStr.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();

            string basisStr = (string)xmlResultsData.XPathSelectElement("Input/CompositionBasis");
            // Any basis other than Mass is treated as molar.
            this.CompositionBasis = basisStr == "Mass" ? Basis.Mass : Basis.Molar;

            this.operatingTemp = (double)xmlResultsData.XPathSelectElement("Input/OperatingTemperature");
            this.operatingPress = (double)xmlResultsData.XPathSelectElement("Input/OperatingPressure");

            this.configurationBasis = (string)xmlResultsData.XPathSelectElement("Input/ConfigurationBasis");

            // Array sizes follow the composition count, not the number of names.
            this.compCount = this.Composition.Count;
            this.nc1 = this.Composition.Count + 1;
            this.nc2 = this.Composition.Count + 2;
            this.nc3 = this.Composition.Count + 3;

            this.SizeArrayVariables();
            this.SetNormalizedMolarCompositions();
        }

        /// <summary>
        /// Per-component arrays have compCount entries, the Newton vectors and storeVecValues
        /// columns nc3, and the two dZ matrices compCount squared.
        /// </summary>
        private void SizeArrayVariables()
        {
            this.zi = new double[this.compCount];
            this.y = new double[this.compCount];
            this.x = new double[this.compCount];
            this.ki = new double[this.compCount];
            this.omega = new double[this.compCount];
            this.pc = new double[this.compCount];
            this.tc = new double[this.compCount];
            this.dX = new double[this.compCount];
            this.dY = new double[this.compCount];
            this.dXb = new double[this.compCount];
            this.dYb = new double[this.compCount];
            this.variableVector = new double[this.nc3];
            this.functionVector = new double[this.nc3];
            this.sensitivitiesVector = new double[this.nc3];
            this.phiV = new double[this.compCount];
            this.phiVdP = new double[this.compCount];
            this.phiVdT = new double[this.compCount];
            this.phiVdZ = new double[this.compCount * this.compCount];
            this.phiL = new double[this.compCount];
            this.phiLdP = new double[this.compCount];
            this.phiLdT = new double[this.compCount];
            this.phiLdZ = new double[this.compCount * this.compCount];
            this.storeVecValues = new double[4, this.nc3];
            this.a = new double[this.nc3, this.nc3];
        }

        /// <summary>
        /// Mass fractions are converted through molecular weights before normalizing. Example: 0.5
        /// and 0.5 by mass with weights 16 and 44 give 0.03125 and 0.01136 moles, so z = 0.733 and
        /// 0.267.
        /// </summary>
        private void SetNormalizedMolarCompositions()
        {
            double sum = 0.0;
            for (int i = 0; i < this.compCount; i++)
            {
                double des = this.Composition[i];
                if (this.CompositionBasis == Basis.Mass)
                {
                    des = this.Composition[i] / this.Mw[i];
                }

                sum += des;
            }

            for (int i = 0; i < this.compCount; i++)
            {
                if (this.CompositionBasis == Basis.Mass)
                {
                    this.zi[i] = this.Composition[i] / (this.Mw[i] * sum);
                }
                else
                {
                    this.zi[i] = this.Composition[i] / sum;
                }
            }
        }

        /// <summary>
        /// Operating point and configuration basis from the XML, used only when the final point is
        /// added.
        /// </summary>
        private double operatingTemp;
        private double operatingPress;
        private string configurationBasis;

        /// <summary>
        /// Opens the native thermodynamics scope that the fugacity and saturation calls run in,
        /// then loads the fluid string; returns false on either failure.
        /// </summary>
        private bool LoadFluid()
        {
            // Start up our interface to the Thermo Access Native code.
            Status status = Status.Solved;
            this.thermoAccess = new ThermoAccessNative.ThermoAccessNativeScope(ref status);
            if (status == Status.Failed)
            {
                return false;
            }

            // Load the fluid.
            if (ThermoAccessNativeWrapper.LoadFluidXml(this.fluidxml) == Status.Failed)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Created by LoadFluid and disposed by CalculatePhaseEnvelope or
        /// LoadFluidAndCompProperties.
        /// </summary>
        private ThermoAccessNative.ThermoAccessNativeScope thermoAccess;

        /// <summary>
        /// Appends a curve result with one empty data series per property item and clears
        /// foundCritical. All other code uses curveResults[0], so restarts clear the list before
        /// calling this.
        /// </summary>
        private void SetUpCurveResultsForReport(List<ICurveResult> curveResults, List<IPropertyItem> items)
        {
            this.foundCritical = false;
            var calculatedProperties = new List<IPropertyDataPoints>();
            for (int i = 0; i < items.Count; i++)
            {
                calculatedProperties.Add(new PropertyData());
            }

            curveResults.Add(new CurveResult(items, calculatedProperties, "Phase Envelope", new Dictionary<string, string> { { "Title1.P-T", "Dew Point Curve" }, { "Title2.P-T", "Bubble Point Curve" } }));
        }

        /// <summary>
        /// Builds fresh property items each time, so a rebuilt curve result starts with no
        /// single-point keys.
        /// </summary>
        private List<IPropertyItem> SetUpPropertyItemsForReport()
        {
            var items = new List<IPropertyItem>(this.bubbledewproperties.Count);
            DescribeBubbleDewProperty(this.bubbledewproperties, items);
            return items;
        }

        /// <summary>
        /// Adds one row across the three columns: temperature, then pressure in the dew or bubble
        /// column with NaN in the other. Rows go to the dew column on dew curves and on BubbleDew
        /// curves before the critical point, otherwise to the bubble column. Any type other than a
        /// single space records the row's index under SinglePoint. plus the type.
        /// </summary>
        private void AddPointToCurveResults(List<ICurveResult> curveResults, CurveType ncurve, double P, double T, string type = " ")
        {
            // On a BubbleDew curve the critical point first gets an extra dew-column row, so it
            // ends the dew part; the recorded index is the bubble-column row added after it.
            if (ncurve == CurveType.BubbleDew && type == "Critical Point")
            {
                curveResults[0].PropertiesData[0].AddPoint(T);
                curveResults[0].PropertiesData[1].AddPoint(P);
                curveResults[0].PropertiesData[2].AddPoint(double.NaN);
            }

            if (ncurve == CurveType.Dew || (ncurve == CurveType.BubbleDew && !foundCritical))
            {
                curveResults[0].PropertiesData[0].AddPoint(T);
                curveResults[0].PropertiesData[1].AddPoint(P);
                curveResults[0].PropertiesData[2].AddPoint(double.NaN);
            }
            else
            {
                curveResults[0].PropertiesData[0].AddPoint(T);
                curveResults[0].PropertiesData[1].AddPoint(double.NaN);
                curveResults[0].PropertiesData[2].AddPoint(P);
            }

            if (type != " ")
            {
                AddSinglePoint(curveResults, type);
            }
        }

        /// <summary>
        /// Stores the last row's index as a string in the temperature item's attributes; a later
        /// point of the same type overwrites it.
        /// </summary>
        private static void AddSinglePoint(List<ICurveResult> curveResults, string type)
        {
            curveResults[0].PropertyItems[0].Attributes["SinglePoint." + type] = (curveResults[0].PropertiesData[0].Points.Count - 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns each tuple into a PropertyItem whose attributes hold its VarType, plus each option
        /// attribute as a key mapping to itself.
        /// </summary>
        internal static void DescribeBubbleDewProperty(IReadOnlyList<(string BasePropertyName, string DisplayName, string VarType, IReadOnlyCollection<string> OptionAttributes)> info, List<IPropertyItem> propertyItems)
        {
            foreach (var (_, displayName, varType, optionAttributes) in info)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>
                {
                    {
                        "VarType",
                        varType
                    }
                };
                if (optionAttributes != null)
                {
                    foreach (string item in optionAttributes)
                    {
                        attributes[item] = item;
                    }
                }

                propertyItems.Add(new PropertyItem(displayName, attributes));
            }
        }

        /// <summary>
        /// Basis of Composition, set from the XML; Mass makes SetNormalizedMolarCompositions divide
        /// by Mw.
        /// </summary>
        public Basis CompositionBasis { get; set; }

        public IReadOnlyList<double> Composition => this.composition;

        public IReadOnlyList<double> Mw => this.mw;
    }
}
