/*
 * Builds bubble-point and dew-point curve data for two named components by stepping the first
 * component's overall fraction from 0 to 1 and solving the simulation at each step. The
 * constructor reads the diagram inputs from an XML element and prepares the column definitions.
 * The public CalculateBVLEDiagram then finds the needed variable indexes, registers empty bubble,
 * dew, optional gamma-x and identity curves, and runs a bubble-point sweep followed by a dew-point
 * sweep. Between the sweeps it calls the azeotrope search and restores a saved snapshot, so both
 * sweeps start from the same state. Each solved point is appended to the curves by
 * ReportProperties, and failures add messages to ErrorMessage.
 */
namespace SolutionEngine.SolutionEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// Palatable script of content from BVLEthermodiagram.xlsm.
    /// </summary>
    public class BVLEThermoDiagram : IBVLEThermoDiagram, IBVLECalcContext
    {
        /// <summary>
        /// Identity line from (0,0) to (1,1), built once for the type and appended as the last
        /// curve of every result set; both series reuse one PropertyData holding 0 and 1, so X and
        /// Y share the same points.
        /// </summary>
        private static readonly ICurveResult XYIdentityCurve;

        static BVLEThermoDiagram()
        {
            var fractionAttributes = new Dictionary<string, string> { { "VarType", "fraction" } };
            var identityPoints = new PropertyData();
            identityPoints.Points.Add(0.0);
            identityPoints.Points.Add(1.0);
            XYIdentityCurve = new CurveResult(
                new List<IPropertyItem>(2) { new PropertyItem("$XY-X", fractionAttributes), new PropertyItem("$XY-Y", fractionAttributes) },
                new List<IPropertyDataPoints>(2) { identityPoints, identityPoints },
                "x = y",
                attributes: new Dictionary<string, string>
                { { "SkipFromExcel", "SkipFromExcel" } });
        }

        // ID properties - here for bindings, should be verified in constructor and not changed
        /// <summary>Gets or sets a value indicating the first component in the specification.</summary>
        public string FirstComponentStr { get; set; }

        /// <summary>Gets or sets a value indicating the second component in the specification.</summary>
        public string SecondComponentStr { get; set; }

        /// <summary>
        /// Number of composition steps per sweep: a sweep visits Intervals + 1 points with step 1.0
        /// / Intervals, so 10 gives first-component fractions 0, 0.1, …, 1.0.
        /// </summary>
        public int Intervals { get; set; }

        /// <summary>
        /// Only one of ConstantTemperature and ConstantPressure is filled from the input, chosen by
        /// CalculateAt; the other keeps its default of 0.
        /// </summary>
        public double ConstantTemperature { get; set; }

        public double ConstantPressure { get; set; }

        /// <summary>
        /// Decides which variable CheckAndSetErrorRange checks against its limits and whether P or
        /// T is stored for the sweep's stop test; constant temperature is also required for the
        /// gamma-x curve.
        /// </summary>
        public CalculateAtConstant CalculateAt { get; set; }

        public Basis CompositionBasis { get; set; }

        /// <summary>
        /// Molecular weights from the input, index 0 for the first component and 1 for the second;
        /// the mass-basis conversions read both entries, so the input needs at least two numbers.
        /// </summary>
        private double[] mw;

        public IReadOnlyList<double> Mw => mw;

        /// <summary>
        /// Collects one message per out-of-range failure found by CheckAndSetErrorRange; reset to
        /// empty at the start of each public CalculateBVLEDiagram run.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Specifications are parsed first because every column name built below embeds
        /// FirstComponentStr or SecondComponentStr.
        /// </summary>
        public BVLEThermoDiagram(XElement xmlResultsData)
        {
            this.GenerateBVLEDiagramSpecifications(xmlResultsData);

            // Column order x1, y1, x2, y2 must match the order in which ReportProperties adds
            // points; the attribute strings become attribute keys on the property items through
            // AddProperties.
            var bubblePointProperties = new List<(string VariableName, string DisplayName, string Unit, IReadOnlyCollection<string> Attributes)>(4)
            {
                ("x[" + FirstComponentStr + "]", "x[" + FirstComponentStr + "]", "Fraction", new[] { "$TXY-XProperty", "$XY-X" }),
                ("y[" + FirstComponentStr + "]", "y[" + FirstComponentStr + "]", "Fraction", new[] { "$XY-Y" }),
                ("x[" + SecondComponentStr + "]", "x[" + SecondComponentStr + "]", "Fraction", null),
                ("y[" + SecondComponentStr + "]", "y[" + SecondComponentStr + "]", "Fraction", null),
            };
            this.bubblePointComponentFractions = bubblePointProperties;
            // Same columns as the bubble list, but here only y of the first component carries
            // $TXY-XProperty, where the bubble list tags x of the first component.
            var dewPointProperties = new List<(string VariableName, string DisplayName, string Unit, IReadOnlyCollection<string> Attributes)>(4)
            {
                ("x[" + FirstComponentStr + "]", "x[" + FirstComponentStr + "]", "Fraction", null),
                ("y[" + FirstComponentStr + "]", "y[" + FirstComponentStr + "]", "Fraction", new[] { "$TXY-XProperty" }),
                ("x[" + SecondComponentStr + "]", "x[" + SecondComponentStr + "]", "Fraction", null),
                ("y[" + SecondComponentStr + "]", "y[" + SecondComponentStr + "]", "Fraction", null),
            };
            this.dewPointComponentFractions = dewPointProperties;

            // Columns for the gamma-x curve in the order gammal1, x1, gammal2, x2, matching
            // ReportProperties; the empty unit gives the gammal columns an empty VarType.
            var activityCoefficientProperties = new List<(string VariableName, string DisplayName, string Unit, IReadOnlyCollection<string> Attributes)>(4)
            {
                ("gammal[" + FirstComponentStr + "]", "Gamma[" + FirstComponentStr + "]", string.Empty, new[] { "$Gamma-XYProperty1" }),
                ("x[" + FirstComponentStr + "]", "x[" + FirstComponentStr + "]", "Fraction", new[] { "$Gamma-X1Property" }),
                ("gammal[" + SecondComponentStr + "]", "Gamma[" + SecondComponentStr + "]", string.Empty, new[] { "$Gamma-XYProperty2" }),
                ("x[" + SecondComponentStr + "]", "x[" + SecondComponentStr + "]", "Fraction", new[] { "$Gamma-X2Property" }),
            };
            this.activityCoeffData = activityCoefficientProperties;
        }

        /// <summary>
        /// Temperature and pressure head every curve's columns; ReportProperties resolves their
        /// values as name + "." + VariableName, so name.T and name.P must both be in the variable
        /// map.
        /// </summary>
        private readonly IReadOnlyList<(string VariableName, string DisplayName, string Unit, IReadOnlyCollection<string> Attributes)> defaultProperties = new List<(string VariableName, string DisplayName, string Unit, IReadOnlyCollection<string> Attributes)>(2)
        {
            ("T", "Temperature", "Temperature", null),
            ("P", "Pressure", "Pressure", null),
        };

        private readonly IReadOnlyList<(string VariableName, string DisplayName, string Unit, IReadOnlyCollection<string> Attributes)> bubblePointComponentFractions;
        private readonly IReadOnlyList<(string VariableName, string DisplayName, string Unit, IReadOnlyCollection<string> Attributes)> dewPointComponentFractions;
        private readonly IReadOnlyList<(string VariableName, string DisplayName, string Unit, IReadOnlyCollection<string> Attributes)> activityCoeffData;

        /// <summary>
        /// Buffers filled by GetMassOrMoleFractions for the current point, index 0 for the first
        /// component and 1 for the second.
        /// </summary>
        private double[] xfrac = new double[2];
        private double[] yfrac = new double[2];
        /// <summary>
        /// Indexes into analyzable.VariableValue set by GetVariableIndex; -1 means the variable was
        /// not found in the map.
        /// </summary>
        private int indexFirstCompz = -1;
        private int indexSecondCompz = -1;
        private int indexFirstCompx = -1;
        private int indexSecondCompx = -1;
        private int indexFirstCompy = -1;
        private int indexSecondCompy = -1;
        private int indexVf = -1;
        private int indexFirstGammal = -1;
        private int indexSecondGammal = -1;
        private int indexT = -1;
        private int indexP = -1;
        /// <summary>
        /// Static, so one value is shared by every instance; each public CalculateBVLEDiagram call
        /// recomputes it, and the report set-up and ReportProperties read it afterwards.
        /// </summary>
        private static bool isGamma = false;

        /// <summary>
        /// Replaced by the caller's map in GetVariableIndex; the same reference is passed to the
        /// snapshot and azeotrope helpers.
        /// </summary>
        private Dictionary<string, int> VariableNameToIndex = new Dictionary<string, int>();

        private void GenerateBVLEDiagramSpecifications(XElement xmlResultsData)
        {
            //// valid values for CompositionBasis are "Mass" and "Mole"
            string compositionBasisValue = (string)xmlResultsData.XPathSelectElement("Input/CompositionBasis");
            // Any value other than "Mass", including a missing element, selects the mole basis.
            this.CompositionBasis = (compositionBasisValue == "Mass") ? Basis.Mass : Basis.Mole;

            //// valid values for mw are a space separated list of 2 numbers like "58.1234 44.2341"
            string mwValue = (string)xmlResultsData.XPathSelectElement("Input/MW");
            // Splits on spaces and parses each entry with double.Parse, so "58.1234 44.2341"
            // yields { 58.1234, 44.2341 }; a missing MW element makes Split throw on a null
            // string, and a non-numeric entry throws in Parse.
            this.mw = mwValue.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();

            //// valid values for First and Second are component names (can't verify)
            this.FirstComponentStr = (string)xmlResultsData.XPathSelectElement("Input/First");
            this.SecondComponentStr = (string)xmlResultsData.XPathSelectElement("Input/Second");

            //// intervals
            this.Intervals = (int)xmlResultsData.XPathSelectElement("Input/Intervals");

            //// the fixed value is the constant pressure or the constant temperature, depending on the fixed property
            string fixedValue = (string)xmlResultsData.XPathSelectElement("Input/Fixed");
            // Only "Pressure" selects constant pressure; any other value, including a missing
            // element, selects constant temperature.
            this.CalculateAt = (fixedValue == "Pressure") ? CalculateAtConstant.Pressure : CalculateAtConstant.Temperature;
            // The explicit XElement-to-double conversion throws if Input/Value is missing, because
            // double is not nullable.
            var constValue = (double)(double)xmlResultsData.XPathSelectElement("Input/Value");
            if (this.CalculateAt == CalculateAtConstant.Pressure)
            {
                this.ConstantPressure = constValue;
            }
            else
            {
                this.ConstantTemperature = constValue;
            }
        }

        /// <summary>
        /// Returns false when either sweep fails; the dew sweep runs even after a failed bubble
        /// sweep, so both curves still receive whatever points solved.
        /// </summary>
        public bool CalculateBVLEDiagram(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResults, Dictionary<string, int> variableMap)
        {
            this.GetVariableIndex(name, variableMap);
            bool isBubblePtCalculationFailed = false;
            bool isDewPtCalculationFailed = false;
            // Reset before the check so a value from an earlier run cannot carry over; it must be
            // set before SetUpPropertyItemsForReport and SetUpCurveResultsForReport run, because
            // they use it to decide whether a gamma-x curve exists.
            isGamma = false;

            if (this.indexFirstGammal >= 0 && this.indexSecondGammal >= 0 && this.CalculateAt == CalculateAtConstant.Temperature)
            {
                isGamma = true;
            }

            var applHelper = new EquationAnalyzer(solnSimulation.Analyzable, false);
            using (var systemSolver = new SystemSolver(
                applHelper.AnalyzerResults.Solvable,
                solnSimulation.Analyzable.Logger,
                solnSimulation.SolverFactoryUtils,
                solnSimulation.Analyzable.IsDiagnosticOptionAdded,
                solnSimulation.Analyzable))
            {
                double deltaComp = 1.0 / this.Intervals;
                // Taken before any sweep so that the dew sweep can start from the same variable
                // values as the bubble sweep.
                var snapshotOfInterval = BVLECalcEngine.SaveSnapShotOfInterval(solnSimulation.Analyzable);
                // Curves are appended in the order bubble, dew, optional gamma-x, identity;
                // ReportProperties addresses them by positions 0, 1 and 2, so curveResults must be
                // empty on entry for points to land on these curves.
                this.SetUpCurveResultsForReport(curveResults, this.SetUpPropertyItemsForReport());
                solnSimulation.Analyzable.VariableValue[this.indexVf] = 1E-5; //// Setting the value of vf as 1E-5 instead of zero to avoid azeotropes
                this.ErrorMessage = string.Empty;
                // Messages recorded during this sweep stay in ErrorMessage, and the dew sweep
                // appends its own after them.
                if (!this.CalculateBVLEDiagram(name, solnSimulation.Analyzable, curveResults, deltaComp, systemSolver, "Bubble Point"))
                {
                    isBubblePtCalculationFailed = true;
                }

                // Runs on the solver state left by the bubble sweep, before the snapshot is
                // restored.
                BVLECalcEngine.CalculateBinaryAzeotropes(this, name, solnSimulation.Analyzable, curveResults, systemSolver, this.VariableNameToIndex);
                BVLECalcEngine.RevertSnapShotOfInterval(solnSimulation.Analyzable, snapshotOfInterval, this.VariableNameToIndex);
                // The dew sweep starts from the restored state with this variable at 0.99999, the
                // counterpart of the 1E-5 used for the bubble sweep.
                solnSimulation.Analyzable.VariableValue[this.indexVf] = 0.99999;
                if (!this.CalculateBVLEDiagram(name, solnSimulation.Analyzable, curveResults, deltaComp, systemSolver, "Dew Point"))
                {
                    isDewPtCalculationFailed = true;
                }

                if (isBubblePtCalculationFailed || isDewPtCalculationFailed)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds each key as name + ".z[", ".x[", ".y[" or ".gammal[" + component + "]"; for
        /// example, name "S1" with first component "A" gives "S1.z[A]". Missing keys leave -1.
        /// </summary>
        private void GetVariableIndex(string name, Dictionary<string, int> variableMap)
        {
            this.VariableNameToIndex = variableMap;
            this.indexFirstCompz = this.VariableNameToIndex.ContainsKey(name + ".z[" + this.FirstComponentStr + "]") ? this.VariableNameToIndex[name + ".z[" + this.FirstComponentStr + "]"] : -1;
            this.indexSecondCompz = this.VariableNameToIndex.ContainsKey(name + ".z[" + this.SecondComponentStr + "]") ? this.VariableNameToIndex[name + ".z[" + this.SecondComponentStr + "]"] : -1;

            //// First component x and y values
            this.indexFirstCompx = this.VariableNameToIndex.ContainsKey(name + ".x[" + this.FirstComponentStr + "]") ? this.VariableNameToIndex[name + ".x[" + this.FirstComponentStr + "]"] : -1;
            this.indexSecondCompx = this.VariableNameToIndex.ContainsKey(name + ".x[" + this.SecondComponentStr + "]") ? this.VariableNameToIndex[name + ".x[" + this.SecondComponentStr + "]"] : -1;
            this.indexFirstCompy = this.VariableNameToIndex.ContainsKey(name + ".y[" + this.FirstComponentStr + "]") ? this.VariableNameToIndex[name + ".y[" + this.FirstComponentStr + "]"] : -1;
            this.indexSecondCompy = this.VariableNameToIndex.ContainsKey(name + ".y[" + this.SecondComponentStr + "]") ? this.VariableNameToIndex[name + ".y[" + this.SecondComponentStr + "]"] : -1;
            this.indexFirstGammal = this.VariableNameToIndex.ContainsKey(name + ".gammal[" + this.FirstComponentStr + "]") ? this.VariableNameToIndex[name + ".gammal[" + this.FirstComponentStr + "]"] : -1;
            this.indexSecondGammal = this.VariableNameToIndex.ContainsKey(name + ".gammal[" + this.SecondComponentStr + "]") ? this.VariableNameToIndex[name + ".gammal[" + this.SecondComponentStr + "]"] : -1;

            // Prefers name.VFu and falls back to name.VF through the indexer, so the map must hold
            // one of the two or a KeyNotFoundException is thrown.
            this.indexVf = this.VariableNameToIndex.ContainsKey(name + ".VFu") ? this.VariableNameToIndex[name + ".VFu"] : this.VariableNameToIndex[name + ".VF"];
            this.indexT = this.VariableNameToIndex.ContainsKey(name + ".T") ? this.VariableNameToIndex[name + ".T"] : -1;
            this.indexP = this.VariableNameToIndex.ContainsKey(name + ".P") ? this.VariableNameToIndex[name + ".P"] : -1;
        }

        /// <summary>
        /// Steps i from 0 to Intervals, solving each composition and reporting each success to the
        /// curve selected by type. The last three solved points are kept as (composition, reported
        /// T or P), so that after a failed retry the code can decide whether to skip the point or
        /// end the sweep.
        /// </summary>
        private bool CalculateBVLEDiagram(string name, IAnalyzable analyzable, List<ICurveResult> curveResults, double deltaComp, SystemSolver systemSolver, string type)
        {
            int countSlopeToggle = 0;
            var dequeue = new Queue<(double IntervalNumber, double ReportedPoint)>();
            // Each failed solve restores this snapshot, taken before the first point, before the
            // point is retried.
            var snapshotOfInterval = BVLECalcEngine.SaveSnapShotOfInterval(analyzable);
            int retryCounter = 0;
            for (int i = 0; i <= this.Intervals; i++)
            {
                if (!this.SolveForInterval(analyzable, deltaComp, systemSolver, i))
                {
                    countSlopeToggle++;
                    // A failure at the first point (z1 = 0) restores the snapshot and switches to
                    // a reverse sweep from z1 = 1 down to 0; its points are reported in descending
                    // order, and the forward loop ends after it.
                    if (i == 0)
                    {
                        BVLECalcEngine.RevertSnapShotOfInterval(analyzable, snapshotOfInterval, this.VariableNameToIndex);
                        for (int j = this.Intervals; j >= 0; j--)
                        {
                            if (this.SolveForInterval(analyzable, deltaComp, systemSolver, j))
                            {
                                this.ReportProperties(name, analyzable, curveResults, type);
                            }
                            else
                            {
                                // Counts failed reverse points. The method returns false only when
                                // all Intervals + 1 reverse points fail, for example 11 failures
                                // with Intervals = 10; otherwise it breaks out and returns true.
                                retryCounter++;
                                this.CheckAndSetErrorRange(analyzable);
                                if (retryCounter == this.Intervals + 1)
                                {
                                    return false;
                                }
                            }
                        }

                        break;
                    }
                    else
                    {
                        // One retry from the snapshot state for a point after the first that
                        // failed.
                        BVLECalcEngine.RevertSnapShotOfInterval(analyzable, snapshotOfInterval, this.VariableNameToIndex);
                        if (this.SolveForInterval(analyzable, deltaComp, systemSolver, i))
                        {
                            countSlopeToggle = 0;
                            // Dequeuing before enqueuing caps the queue at three entries, the
                            // newest three solved points.
                            if (dequeue.Count > 2)
                            {
                                dequeue.Dequeue();
                            }

                            // Under constant temperature with a known P index, pressure is stored;
                            // otherwise temperature is stored, which needs indexT to have been
                            // found.
                            if (this.CalculateAt == CalculateAtConstant.Temperature && this.indexP != -1)
                            {
                                dequeue.Enqueue((i * deltaComp, analyzable.VariableValue[this.indexP]));
                            }
                            else
                            {
                                dequeue.Enqueue((i * deltaComp, analyzable.VariableValue[this.indexT]));
                            }

                            this.ReportProperties(name, analyzable, curveResults, type);
                            continue;
                        }
                        else
                        {
                            // After a second failure, a limit message is recorded if the reported
                            // variable sits at or beyond its bounds.
                            this.CheckAndSetErrorRange(analyzable);
                            // With fewer than three stored points, the failed point is skipped and
                            // the sweep continues.
                            if (dequeue.Count == 3)
                            {
                                double x1 = dequeue.ElementAt(0).ReportedPoint;
                                double x2 = dequeue.ElementAt(1).ReportedPoint;
                                double x3 = dequeue.ElementAt(2).ReportedPoint;
                                double y1 = dequeue.ElementAt(0).IntervalNumber;
                                double y2 = dequeue.ElementAt(1).IntervalNumber;
                                double y3 = dequeue.ElementAt(2).IntervalNumber;

                                // Fits composition y as a quadratic in the reported value x
                                // through the three stored points, y = y1 + (x - x1)(a + b(x -
                                // x1)), where z is the shared determinant of the two linear
                                // equations for a and b.
                                double z = (x2 - x1) * (x3 - x1) * (x3 - x2);
                                double a = ((x3 - x1) * (x3 - x1) * (y2 - y1) - (x2 - x1) * (x2 - x1) * (y3 - y1)) / z;
                                double b = (-((x3 - x1) * (y2 - y1) - (x2 - x1) * (y3 - y1))) / z;
                                double u = 0.0;
                                // When b < 0 the parabola has a maximum at x1 - a/(2b), and u is
                                // the fitted composition there. For points (1, 0.1), (2, 0.2), (3,
                                // 0.25): z = 2, a = 0.125, b = -0.025, max = 3.5 and u = 0.25625.
                                if (b < 0)
                                {
                                    double max = x1 - a / (2.0 * b);
                                    u = y1 + (max - x1) * (a + b * (max - x1));

                                    // The sweep continues past the failed point only if the fitted
                                    // peak composition is at least 0.999999; otherwise, as in the
                                    // example above or when b >= 0, the loop ends and the method
                                    // returns true.
                                    if (u < 0.999999)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }

                // Path for a point that solved on the first try; it stores the point and reports
                // it the same way as a successful retry.
                countSlopeToggle = 0;
                if (dequeue.Count > 2)
                {
                    dequeue.Dequeue();
                }

                if (this.CalculateAt == CalculateAtConstant.Temperature && this.indexP != -1)
                {
                    dequeue.Enqueue((i * deltaComp, analyzable.VariableValue[this.indexP]));
                }
                else
                {
                    dequeue.Enqueue((i * deltaComp, analyzable.VariableValue[this.indexT]));
                }

                this.ReportProperties(name, analyzable, curveResults, type);
            }

            return true;
        }

        /// <summary>
        /// Adds a message only when the reported variable lies at or outside its
        /// VariableMin/VariableMax bounds: pressure under constant temperature and temperature
        /// under constant pressure, each only when its index was found.
        /// </summary>
        private void CheckAndSetErrorRange(IAnalyzable analyzable)
        {
            string showError = string.Empty;
            if (this.CalculateAt == CalculateAtConstant.Temperature && this.indexP != -1 && (analyzable.VariableValue[this.indexP] <= analyzable.VariableMin[this.indexP] || analyzable.VariableValue[this.indexP] >= analyzable.VariableMax[this.indexP]))
            {
                // {0:F3} prints the first component's z with three decimals, so 0.3 becomes 0.300;
                // on the mass basis, SolveForInterval has already converted this z to a mole
                // fraction.
                showError = string.Format("Calculations failed at composition of mole fraction {0:F3} for component {1}. Calculated pressure is beyond the fluid’s valid pressure limits. Please check the fluid’s starting minimum and maximum pressure values.", analyzable.VariableValue[this.indexFirstCompz], this.FirstComponentStr);
            }
            else if (this.CalculateAt == CalculateAtConstant.Pressure && this.indexT != -1 && (analyzable.VariableValue[this.indexT] <= analyzable.VariableMin[this.indexT] || analyzable.VariableValue[this.indexT] >= analyzable.VariableMax[this.indexT]))
            {
                showError = string.Format("Calculations failed at composition of mole fraction {0:F3} for component {1}. Calculated temperature is beyond the fluid’s valid temperature limits. Please check the fluid’s starting minimum and maximum temperature values.", analyzable.VariableValue[this.indexFirstCompz], this.FirstComponentStr);
            }

            if (!string.IsNullOrEmpty(showError))
            {
                // Messages from several failed points are joined with Environment.NewLine.
                if (string.IsNullOrEmpty(this.ErrorMessage))
                {
                    this.ErrorMessage = showError;
                }
                else
                {
                    this.ErrorMessage += Environment.NewLine + showError;
                }
            }
        }

        /// <summary>
        /// Sets the overall composition for point i, solves the system and returns the solver's
        /// success flag.
        /// </summary>
        private bool SolveForInterval(IAnalyzable analyzable, double deltaComp, SystemSolver systemSolver, int i)
        {
            // Each sub-block is set back to StartOfSim and its parent equation sets are marked not
            // initialized, so these flags do not carry over from the previous point's solve.
            foreach (var subBlock in systemSolver.SubBlocksToSolve)
            {
                subBlock.SolvedState = SolvedStatus.StartOfSim;
                foreach (var eqSetIndex in subBlock.UniqueParentEquationSetIndexes)
                {
                    subBlock.GetParentEquationSet(eqSetIndex).AlreadyInitialized = false;
                }
            }

            // Both y values are seeded with 1E-5 before every solve.
            analyzable.VariableValue[this.indexFirstCompy] = 1E-5;
            analyzable.VariableValue[this.indexSecondCompy] = 1E-5;
            // z1 = i * deltaComp and z2 = 1 - z1, so the two sum to 1; with deltaComp 0.1 and i =
            // 3, z1 = 0.3 and z2 = 0.7.
            analyzable.VariableValue[this.indexFirstCompz] = i * deltaComp;
            analyzable.VariableValue[this.indexSecondCompz] = 1 - analyzable.VariableValue[this.indexFirstCompz];

            // On the mass basis, z1 is read as a mass fraction and converted to a mole fraction.
            // With mw { 20, 40 } and z1 = 0.5, totalMass = 0.025 + 0.0125 = 0.0375, so z1 becomes
            // 0.025 / 0.0375 ≈ 0.6667 and z2 ≈ 0.3333.
            if (this.CompositionBasis == Basis.Mass)
            {
                double totalMass = (analyzable.VariableValue[this.indexFirstCompz] / this.mw[0]) + (analyzable.VariableValue[this.indexSecondCompz] / this.mw[1]);
                analyzable.VariableValue[this.indexFirstCompz] = analyzable.VariableValue[this.indexFirstCompz] / this.mw[0] / totalMass;
                analyzable.VariableValue[this.indexSecondCompz] = 1 - analyzable.VariableValue[this.indexFirstCompz];
            }

            return systemSolver.Solve(false);
        }

        /// <summary>
        /// Appends one point per column to the curve chosen by type: position 0 for "Bubble Point"
        /// and "Azeotrope", position 1 for any other type. Column order is T, P, x1, y1, x2, y2,
        /// matching SetUpPropertyItemsForReport.
        /// </summary>
        public void ReportProperties(string name, IAnalyzable analyzable, List<ICurveResult> curveResults, string type)
        {
            this.GetMassOrMoleFractions(name, analyzable);

            int indexCurveResult = 1;
            if (type == "Bubble Point" || type == "Azeotrope")
            {
                indexCurveResult = 0;
            }

            int i = 0;
            // T and P are looked up by name on every call, so name.T and name.P must be present in
            // the map.
            foreach (var (variableName, _, _, _) in this.defaultProperties)
            {
                int indexT = this.VariableNameToIndex[name + "." + variableName];
                curveResults[indexCurveResult].PropertiesData[i++].AddPoint(analyzable.VariableValue[indexT]);
            }

            curveResults[indexCurveResult].PropertiesData[i++].AddPoint(this.xfrac[0]);
            curveResults[indexCurveResult].PropertiesData[i++].AddPoint(this.yfrac[0]);
            curveResults[indexCurveResult].PropertiesData[i++].AddPoint(this.xfrac[1]);
            curveResults[indexCurveResult].PropertiesData[i++].AddPoint(this.yfrac[1]);

            // Marks the azeotrope by storing, on curve 0's first property item, the index of the
            // point just added; with 12 points on curve 0 the stored value is "11".
            if (type == "Azeotrope")
            {
                curveResults[indexCurveResult].PropertyItems[0].Attributes["SinglePoint.Azeotrope"] = (curveResults[0].PropertiesData[0].Points.Count - 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            // Bubble points also feed the gamma-x curve at position 2 when isGamma is set, in the
            // order T, P, gammal1, x1, gammal2, x2; gammal values are taken raw, while x values
            // follow the chosen basis.
            if (isGamma && type == "Bubble Point")
            {
                i = 0;
                foreach (var (variableName, _, _, _) in this.defaultProperties)
                {
                    int indexT = this.VariableNameToIndex[name + "." + variableName];
                    curveResults[2].PropertiesData[i++].AddPoint(analyzable.VariableValue[indexT]);
                }

                curveResults[2].PropertiesData[i++].AddPoint(analyzable.VariableValue[this.indexFirstGammal]);
                curveResults[2].PropertiesData[i++].AddPoint(this.xfrac[0]);
                curveResults[2].PropertiesData[i++].AddPoint(analyzable.VariableValue[this.indexSecondGammal]);
                curveResults[2].PropertiesData[i++].AddPoint(this.xfrac[1]);
            }
        }

        private void GetMassOrMoleFractions(string name, IAnalyzable analyzable)
        {
            ////getting mole fractions for component1 and component2, useful because when calculated at const P, T is always calculated
            this.xfrac[0] = analyzable.VariableValue[this.indexFirstCompx];
            this.xfrac[1] = analyzable.VariableValue[this.indexSecondCompx];
            this.yfrac[0] = analyzable.VariableValue[this.indexFirstCompy];
            this.yfrac[1] = analyzable.VariableValue[this.indexSecondCompy];

            // On the mass basis, each fraction is weighted by its mw and normalised. With x = {
            // 0.6667, 0.3333 } and mw { 20, 40 }, both products are about 13.33, so xfrac becomes
            // { 0.5, 0.5 }, the inverse of the conversion in SolveForInterval.
            if (this.CompositionBasis == Basis.Mass)
            {
                double wsumx = (this.xfrac[0] * this.mw[0]) + (this.xfrac[1] * this.mw[1]);
                double wsumy = (this.yfrac[0] * this.mw[0]) + (this.yfrac[1] * this.mw[1]);
                this.xfrac[0] = (this.xfrac[0] * this.mw[0]) / wsumx;
                this.xfrac[1] = (this.xfrac[1] * this.mw[1]) / wsumx;
                this.yfrac[0] = (this.yfrac[0] * this.mw[0]) / wsumy;
                this.yfrac[1] = (this.yfrac[1] * this.mw[1]) / wsumy;
            }
        }

        /// <summary>
        /// Appends empty curves whose PropertyData lists have one entry per property item, so
        /// PropertiesData[i] in ReportProperties lines up with PropertyItems[i].
        /// </summary>
        private void SetUpCurveResultsForReport(List<ICurveResult> curveResults, (List<IPropertyItem> BubblePoint, List<IPropertyItem> DewPoint, List<IPropertyItem> GammaX) propertyItems)
        {
            var listOfPropertyData = new List<IPropertyDataPoints>();
            for (int i = 0; i < propertyItems.BubblePoint.Count; i++)
            {
                listOfPropertyData.Add(new PropertyData());
            }

            curveResults.Add(
                new CurveResult(
                    propertyItems.BubblePoint,
                    listOfPropertyData,
                    "Bubble Point",
                    attributes: new Dictionary<string, string>
                    { { "Title.x-y", "Equilibrium Curve" } }));

            listOfPropertyData = new List<IPropertyDataPoints>(propertyItems.DewPoint.Count);
            for (int i = 0; i < propertyItems.DewPoint.Count; i++)
            {
                listOfPropertyData.Add(new PropertyData());
            }

            curveResults.Add(
                new CurveResult(
                    propertyItems.DewPoint,
                    listOfPropertyData,
                    "Dew Point",
                    attributes: null));

            // Added only when isGamma is set, giving three or four curves in total;
            // ReportProperties writes to position 2 only under the same flag.
            if (isGamma)
            {
                listOfPropertyData = new List<IPropertyDataPoints>(propertyItems.GammaX.Count);
                for (int i = 0; i < propertyItems.GammaX.Count; i++)
                {
                    listOfPropertyData.Add(new PropertyData());
                }

                curveResults.Add(
                    new CurveResult(
                        propertyItems.GammaX,
                        listOfPropertyData,
                        "gamma-x",
                        attributes: new Dictionary<string, string>
                            {
                                { "Title1.gamma-x", this.FirstComponentStr },
                                { "Title2.gamma-x", this.SecondComponentStr },
                            }));
            }

            // The identity curve is the same static instance on every run and always comes last,
            // after the gamma-x curve when that curve exists.
            curveResults.Add(XYIdentityCurve);
        }

        /// <summary>
        /// Each list holds six columns: T and P followed by the four fraction or gamma columns.
        /// GammaX is null unless isGamma is set, and SetUpCurveResultsForReport reads it only under
        /// that flag.
        /// </summary>
        private (List<IPropertyItem> BubblePoint, List<IPropertyItem> DewPoint, List<IPropertyItem> GammaX) SetUpPropertyItemsForReport()
        {
            var bubblePoint = new List<IPropertyItem>(this.defaultProperties.Count + this.bubblePointComponentFractions.Count);
            var dewPoint = new List<IPropertyItem>(this.defaultProperties.Count + this.dewPointComponentFractions.Count);
            AddProperties(this.defaultProperties, bubblePoint);
            AddProperties(this.bubblePointComponentFractions, bubblePoint);
            AddProperties(this.defaultProperties, dewPoint);
            AddProperties(this.dewPointComponentFractions, dewPoint);

            if (isGamma)
            {
                var gammaX = new List<IPropertyItem>(this.defaultProperties.Count + this.activityCoeffData.Count);
                AddProperties(this.defaultProperties, gammaX);
                AddProperties(this.activityCoeffData, gammaX);
                return (bubblePoint, dewPoint, gammaX);
            }
            else
            {
                return (bubblePoint, dewPoint, null);
            }
        }

        /// <summary>
        /// Each item is named by DisplayName and gets VarType set to Unit; every attribute string
        /// becomes both a key and its value, and a repeated string overwrites the same key.
        /// VariableName is not used here.
        /// </summary>
        internal static void AddProperties(IReadOnlyList<(string VariableName, string DisplayName, string Unit, IReadOnlyCollection<string> Attributes)> info, List<IPropertyItem> propertyItems)
        {
            foreach (var (variableName, displayName, unit, attributes) in info)
            {
                var attr = new Dictionary<string, string>()
                {
                    { "VarType", unit },
                };

                if (attributes != null)
                {
                    foreach (var item in attributes)
                    {
                        attr[item] = item;
                    }
                }

                propertyItems.Add(
                    new PropertyItem(
                        displayName,
                        attr));
            }
        }
    }
}
