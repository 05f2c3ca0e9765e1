/*
 * Builds the point data for a two-component vapor–liquid–liquid phase diagram at a fixed
 * temperature or pressure. For each point it sets feed composition and starting guesses on an
 * analyzable model, solves it with SystemSolver, and appends the solved values to ICurveResult
 * series. The constructor reads the diagram settings from XML.
 * CalculateBvlleDiagramHeterogeneousConditions sets state that the other calculations read: the
 * variable indices, the static isGamma flag, the first three curves and, when a three-phase point
 * is found, heteroConditions and hasHeteroAzeo. Curves are found partly by title and partly by
 * fixed list position, so the order in which curves are added matters. When the basis is Mass,
 * reported fractions are converted to mass fractions with the two molecular weights.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using SimCentral.Server.Solver.Interfaces;
using System.Xml.XPath;
using System.Linq;
using SolutionEngine.Solvers;
using Ixvoto.Math;
using static System.Environment;
using static System.Math;
using static SimCentral.Server.Solver.Interfaces.SolvedStatus;
using Basis = SolutionEngine.SolutionEngine.Basis;
using CalculateAtConstant = SolutionEngine.SolutionEngine.CalculateAtConstant;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Serves as both the diagram description and the calculation context; CalculateBvlleDiagram
    /// passes this same instance to BVLECalcEngine.CalculateBinaryAzeotropes.
    /// </summary>
    public class BvlleThermoDiagram : IBVLEThermoDiagram, IBVLECalcContext
    {
        #region Private Variables

        /// <summary>
        /// A single x = y reference line, built once in the static constructor.
        /// SetUpCurveResultsForReportVlle adds this same object to every diagram's curve list, at
        /// position 2.
        /// </summary>
        private static readonly ICurveResult XYIdentityCurve;

        /// <summary>
        /// Leading T and P columns of every curve. The report methods fill the first two series of
        /// a curve by looking up name + "." + each entry's name in order, so series 0 is always T
        /// and series 1 is always P.
        /// </summary>
        private readonly IReadOnlyList<(string name, string description, string varType, IReadOnlyCollection<string> titles)> defaultProperties =
            new List<(string name, string description, string varType, IReadOnlyCollection<string> titles)>(2)
            {
                ("T", "Temperature", "Temperature", null),
                ("P", "Pressure", "Pressure", null)
            };

        /// <summary>
        /// Columns of the Liquid1 curve after T and P: x1 and y of the first component. The titles
        /// become extra property keys through PopulateProperties.
        /// </summary>
        private readonly IReadOnlyList<(string name, string description, string varType, IReadOnlyCollection<string> titles)> bubblePointComponentFractionsVlle1;
        /// <summary>
        /// Same shape as the Liquid1 list but built on x2. It is used for the Liquid2 curve, which
        /// ReportVllePhaseL2 and CalculateBVLEDiagramHetero fill as T, P, x, y.
        /// </summary>
        private readonly IReadOnlyList<(string name, string description, string varType, IReadOnlyCollection<string> titles)> bubblePointComponentFractionsVlle2;
        /// <summary>
        /// The six composition columns of the Vapor-Liquid Equilibrium curve, placed after T and P:
        /// x1, x2 and y of the first component, then the same three for the second.
        /// ReportVllePhaseL1, ReportVllePhaseL2 and CalculateBVLEDiagramHetero write series 2 to 7
        /// in exactly this order.
        /// </summary>
        private readonly IReadOnlyList<(string name, string description, string varType, IReadOnlyCollection<string> titles)> dewPointComponentFractionsVlle;
        /// <summary>
        /// Columns of the Liquid-Liquid Equilibrium curve after T and P, in the order that
        /// AppendheteroAzetropeDataToLLE and ReportLLEProperties write them: x1 then x2 of the
        /// first component, then x1 then x2 of the second.
        /// </summary>
        private readonly IReadOnlyList<(string name, string description, string varType, IReadOnlyCollection<string> titles)> lleComponentFractions;
        /// <summary>
        /// The single composition column of the Azeotrope and Azeotrope Line curves.
        /// PopulateProperties takes the item name from the description field, so the item is
        /// labelled "x1[...]".
        /// </summary>
        private readonly IReadOnlyList<(string name, string description, string varType, IReadOnlyCollection<string> titles)> heteroAzetrope;
        /// <summary>
        /// Columns of the gamma-x and gamma-x1 curves after T and P: a coefficient followed by its
        /// liquid fraction, for each component in turn. The coefficient columns carry an empty
        /// VarType.
        /// </summary>
        private readonly IReadOnlyList<(string name, string description, string varType, IReadOnlyCollection<string> titles)> activityCoeffData1;
        /// <summary>
        /// Columns of the gamma-x2 curve, laid out the same way as the gamma-x1 list.
        /// </summary>
        private readonly IReadOnlyList<(string name, string description, string varType, IReadOnlyCollection<string> titles)> activityCoeffData2;

        /// <summary>
        /// Scratch buffers holding [first, second] fractions for liquid 1, liquid 2 and vapor.
        /// GetMassOrMoleFractions or GetMassOrMoleFractionsForHeteroConditions fills them, and the
        /// report methods read them straight after, so every report has to refill them before
        /// reading.
        /// </summary>
        private double[] x1frac = new double[2];
        private double[] x2frac = new double[2];
        private double[] yfrac = new double[2];

        /// <summary>
        /// Static, so one value is shared by all instances.
        /// CalculateBvlleDiagramHeterogeneousConditions sets it, and CalculateBvlleDiagram and the
        /// phase report methods read it to decide whether activity-coefficient curves are made and
        /// filled.
        /// </summary>
        private static bool isGamma;

        /// <summary>
        /// Three-phase state found by the azeotrope scan, stored in mole terms under the keys "T",
        /// "P", "z[first]", "x1[first]", "x2[first]" and "y[first]". "x1" always holds the smaller
        /// first-component liquid fraction. A non-zero Count switches CalculateBvlleDiagram and
        /// SetGammaCurveResults to the heterogeneous path. Dictionary.Add throws on a repeated key,
        /// and nothing in this class clears the dictionary.
        /// </summary>
        private readonly Dictionary<string, double> heteroConditions = new Dictionary<string, double>();

        /// <summary>
        /// Reset to false at the start of each CalculateBvlleDiagramHeterogeneousConditions call
        /// and set true only when the scan succeeds. The LLE sweeps choose their start value and
        /// step size from it.
        /// </summary>
        private bool hasHeteroAzeo;
        /// <summary>
        /// Molecular weights parsed from Input/MW. Index 0 is paired with the first component and
        /// index 1 with the second, so every mass conversion needs at least two values.
        /// </summary>
        private double[] mw;
        /// <summary>
        /// Solved value of the unfixed variable (pressure when temperature is fixed, temperature
        /// when pressure is fixed) near pure second component (z1 = 1e-5). limitValue2 holds the
        /// same near pure first component (z1 = 0.99999). Either keeps its previous value, 0 at
        /// first, if its solve fails.
        /// </summary>
        private double limitValue1;
        private double limitValue2;

        //Indices to variable to Constants
        private int indexFirstCompz = -1;
        /// <summary>
        /// Each index is -1 until GetVariableIndex finds the matching
        /// "&lt;name&gt;.&lt;variable&gt;" key in the caller's map.
        /// </summary>
        private int indexSecondCompz = -1;
        private int indexFirstCompx1 = -1;
        private int indexSecondCompx1 = -1;
        private int indexFirstCompx2 = -1;
        private int indexSecondCompx2 = -1;
        private int indexFirstCompy = -1;
        private int indexSecondCompy = -1;
        private int indexTemp = -1;
        private int indexPress = -1;
        private int indexVf = -1;
        private int indexL1F = -1;
        private int indexL2F = -1;
        private int indexFirstGammal1 = -1;
        private int indexSecondGammal1 = -1;
        private int indexFirstGammal2 = -1;
        private int indexSecondGammal2 = -1;
        /// <summary>
        /// indexT and indexP come from the same keys as indexTemp and indexPress.
        /// CheckAndSetErrorRange reads this pair, and the scans read the other pair.
        /// </summary>
        private int indexT = -1;
        private int indexP = -1;

        /// <summary>
        /// Replaced, not copied, by the caller's map on every GetVariableIndex call. The keys look
        /// like name + ".x1[" + FirstComponentStr + "]".
        /// </summary>
        private Dictionary<string, int> VariableNameToIndex = new Dictionary<string, int>();
        #endregion
        #region Public Members

        /// <summary>
        /// One PropertyData holding the points 0 and 1 is passed as both the X and the Y series, so
        /// the two series share a single point list and draw the line from (0,0) to (1,1). The
        /// SkipFromExcel flag is attached to the whole curve.
        /// </summary>
        static BvlleThermoDiagram()
        {
            var fractionType = new Dictionary<string, string> {{"VarType", "fraction"}};
            var identityPoints = new PropertyData();
            identityPoints.Points.Add(0);
            identityPoints.Points.Add(1);
            XYIdentityCurve = new CurveResult(new List<IPropertyItem>(2) {
                                                  new PropertyItem("$XY-X", fractionType),
                                                  new PropertyItem("$XY-Y", fractionType)
                                              },
                                              new List<IPropertyDataPoints>(2) { identityPoints, identityPoints },
                                              "x = y",
                                              new Dictionary<string, string> {{"SkipFromExcel", "SkipFromExcel"}});
        }

        /// <summary>
        /// The settings must be read first, because every column label below is built from
        /// FirstComponentStr and SecondComponentStr. Built earlier, the null names would
        /// concatenate to labels like "x1[]".
        /// </summary>
        public BvlleThermoDiagram(XElement xmlResultsData)
        {
            GenerateBVLEDiagramSpecifications(xmlResultsData);

            lleComponentFractions = new List<(string name, string description, string varType, IReadOnlyCollection<string> titles)>(4)
            {
                ("x1[" + FirstComponentStr + "]", "x1[" + FirstComponentStr + "]", "Fraction", new[] { "$TXX1-XProperty" }),
                ("x2[" + FirstComponentStr + "]", "x2[" + FirstComponentStr + "]", "Fraction",new[] { "$TXX2-XProperty" }),
                ("x1[" + SecondComponentStr + "]", "x1[" + SecondComponentStr + "]", "Fraction", null),
                ("x2[" + SecondComponentStr + "]", "x2[" + SecondComponentStr + "]", "Fraction", null)
            };

            bubblePointComponentFractionsVlle1 = new List<(string name, string description, string varType, IReadOnlyCollection<string> titles)>(2)
                                                {
                                                    ("x1[" + FirstComponentStr + "]", "x1[" + FirstComponentStr + "]", "Fraction", new[] {"$TXY-XProperty", "$XY-X"}),
                                                    ("y[" + FirstComponentStr + "]", "y[" + FirstComponentStr + "]", "Fraction", new[] {"$XY-Y"})
                                                };

            bubblePointComponentFractionsVlle2 = new List<(string name, string description, string varType, IReadOnlyCollection<string> titles)>(2)
                                                {
                                                    ("x2[" + FirstComponentStr + "]", "x2[" + FirstComponentStr + "]", "Fraction", new[] {"$TXY-XProperty", "$XY-X"}),
                                                    ("y[" + FirstComponentStr + "]", "y[" + FirstComponentStr + "]", "Fraction", new[] {"$XY-Y"})
                                                };

            dewPointComponentFractionsVlle = new List<(string name, string description, string varType, IReadOnlyCollection<string> titles)>(6)
                                      {
                                          ("x1[" + FirstComponentStr + "]", "x1[" + FirstComponentStr + "]", "Fraction", null),
                                          ("x2[" + FirstComponentStr + "]", "x2[" + FirstComponentStr + "]", "Fraction", null),
                                          ("y[" + FirstComponentStr + "]", "y[" + FirstComponentStr + "]", "Fraction", new[] {"$TXY-XProperty"}),
                                          ("x1[" + SecondComponentStr + "]", "x1[" + SecondComponentStr + "]", "Fraction", null),
                                          ("x2[" + SecondComponentStr + "]", "x2[" + SecondComponentStr + "]", "Fraction", null),
                                          ("y[" + SecondComponentStr + "]", "y[" + SecondComponentStr + "]", "Fraction", null)
                                      };

            heteroAzetrope = new List<(string name, string description, string varType, IReadOnlyCollection<string> titles)>(1)
                                      {
                                          ("x[" + FirstComponentStr + "]", "x1[" + FirstComponentStr + "]", "Fraction", new[] {"$TXY-XProperty"}),
                                      };

            activityCoeffData1 = new List<(string name, string description, string varType, IReadOnlyCollection<string> titles)>(8)
                                    {
                                       ("gammal1[" + FirstComponentStr + "]", "Gamma[" + FirstComponentStr + "]", "", new[] {"$Gamma-XYProperty11"}),
                                       ("x1[" + FirstComponentStr + "]", "x[" + FirstComponentStr + "]", "Fraction", new[] { "$Gamma-X1Property1" }),
                                       ("gammal1[" + SecondComponentStr + "]", "Gamma[" + SecondComponentStr + "]", "", new[] { "$Gamma-XYProperty12" }),
                                       ("x1[" + SecondComponentStr + "]", "x[" + SecondComponentStr + "]", "Fraction", new[] { "$Gamma-X2Property1" })
                                    };

            activityCoeffData2 = new List<(string name, string description, string varType, IReadOnlyCollection<string> titles)>(8)
                                    {
                                       ("gammal2[" + FirstComponentStr + "]", "Gamma[" + FirstComponentStr + "]", "", new[] {"$Gamma-XYProperty21"}),
                                       ("x2[" + FirstComponentStr + "]", "x[" + FirstComponentStr + "]", "Fraction", new[] { "$Gamma-X1Property2" }),
                                       ("gammal2[" + SecondComponentStr + "]", "Gamma[" + SecondComponentStr + "]", "", new[] { "$Gamma-XYProperty22" }),
                                       ("x2[" + SecondComponentStr + "]", "x[" + SecondComponentStr + "]", "Fraction", new[] { "$Gamma-X2Property2" })
                                    };
        }

        /// <summary>
        /// Read from Input/First. It is used both in the display labels and in the variable keys,
        /// so it must match the component name used in the model's variables.
        /// </summary>
        public string FirstComponentStr { get; set; }

        public string SecondComponentStr { get; set; }

        /// <summary>
        /// Number of composition steps in a sweep. CalculateBVLEDiagram and
        /// CalculateBVLEDiagramHetero each visit Intervals + 1 compositions, both ends included.
        /// </summary>
        public int Intervals { get; set; }

        public double ConstantTemperature { get; set; }

        public double ConstantPressure { get; set; }

        public CalculateAtConstant CalculateAt { get; set; }

        public Basis CompositionBasis { get; set; }

        /// <summary>
        /// Cleared at the start of each CalculateBVLEDiagram sweep. CheckAndSetErrorRange appends
        /// one line per failed point whose T or P reached a bound.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Exposes the parsed molecular weights as a read-only view of the same array.
        /// </summary>
        public IReadOnlyList<double> Mw
        {
            get { return mw; }
        }

        #endregion
        #region Generate Diagram Specification

        /// <summary>
        /// Every value comes from children of the Input element. An explicit (string) cast on a
        /// missing element gives null, while the (int) and (double) casts throw on a missing
        /// element.
        /// </summary>
        private void GenerateBVLEDiagramSpecifications(XElement xmlResultsData)
        {
            FirstComponentStr = (string)xmlResultsData.XPathSelectElement("Input/First");
            SecondComponentStr = (string)xmlResultsData.XPathSelectElement("Input/Second");
            var compositionBasis = (string)xmlResultsData.XPathSelectElement("Input/CompositionBasis");
            // Only the exact text "Mass" selects the mass basis; any other text, or a missing
            // element, gives Basis.Mole.
            CompositionBasis = (compositionBasis == "Mass") ? Basis.Mass : Basis.Mole;

            var mwStr = (string)xmlResultsData.XPathSelectElement("Input/MW");
            // Splits on spaces and parses each token, so "18.015 46.07" gives [18.015, 46.07].
            // double.Parse uses the current culture. A missing MW element leaves mwStr null, and
            // Split then throws.
            mw = mwStr.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();

            Intervals = (int)xmlResultsData.XPathSelectElement("Input/Intervals");
            var calculateAt = (string)xmlResultsData.XPathSelectElement("Input/Fixed");
            // Only the exact text "Pressure" fixes pressure; anything else fixes temperature.
            CalculateAt = (calculateAt == "Pressure") ? CalculateAtConstant.Pressure : CalculateAtConstant.Temperature;
            // Must run after CalculateAt is set, because it decides which constant receives
            // Input/Value.
            SetCalculateAt(xmlResultsData);
        }

        private void SetCalculateAt(XElement xmlResultsData)
        {
			// One value serves both cases: it goes to ConstantPressure or ConstantTemperature, and
			// the other constant stays at 0.
			var constantValue = (double)xmlResultsData.XPathSelectElement("Input/Value");
            if (CalculateAt == CalculateAtConstant.Pressure)
            {
                ConstantPressure = constantValue;
            }
            else
            {
                ConstantTemperature = constantValue;
            }
        }
        #endregion
        #region VLLE Calculation

        /// <summary>
        /// Searches for a three-phase (two liquids plus vapor) point and, on success, records it
        /// and adds the LLE and azeotrope curves. In all cases it first lays out curves 0 to 2:
        /// Vapor-Liquid Equilibrium, Liquid1 and the x = y line. It returns true only when the scan
        /// finds an acceptable point.
        /// </summary>
        public bool CalculateBvlleDiagramHeterogeneousConditions(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResults, Dictionary<string, int> variableMap)
        {
            // The indices must be resolved before isGamma is computed and before any variable is
            // written.
            GetVariableIndex(name, variableMap);

            hasHeteroAzeo = false;

            // Activity-coefficient curves are made only at fixed temperature, and only when all
            // four log-gamma variables exist in the map.
            isGamma = CalculateAt == CalculateAtConstant.Temperature && indexFirstGammal1 >= 0 && indexSecondGammal1 >= 0 && indexFirstGammal2 >= 0 && indexSecondGammal2 >= 0;

            var equationAnalyzer = new EquationAnalyzer(solnSimulation.Analyzable, false);
            var identifiedModel = equationAnalyzer.AnalyzerResults.Solvable;
            // The two lists come back as (bubble-point items, dew-point items). The callee names
            // them (Vle, Lle) by position, so curve 0 gets the eight dew-point columns and curve 1
            // gets the four bubble-point columns.
            var tpdReportCurves = SetUpPropertyItemsForReportVlle();
            SetUpCurveResultsForReportVlle(curveResults, tpdReportCurves);

            using (var systemSolver = new SystemSolver(identifiedModel, solnSimulation.Analyzable.Logger, solnSimulation.SolverFactoryUtils, solnSimulation.Analyzable.IsDiagnosticOptionAdded, solnSimulation.Analyzable))
            {
				// Marks every sub-block Unsolved and every parent equation set as not initialized,
				// so that the next Solve does not take over the flags left by an earlier solve.
				// The same reset is repeated before each point in the sweeps below.
				for (var i = 0; i < systemSolver.SubBlocksToSolve.Count; i++)
				{
					systemSolver.SubBlocksToSolve[i].SolvedState = Unsolved;

					foreach (var parentEquationSetIndex in systemSolver.SubBlocksToSolve[i].UniqueParentEquationSetIndexes) {
						systemSolver.SubBlocksToSolve[i].GetParentEquationSet(parentEquationSetIndex).AlreadyInitialized = false;
					}
				}
                // Taken before the limit and scan solves overwrite the variables. It is restored
                // after each failed scan point and when no three-phase point is found.
                var snapShotVariables = BVLECalcEngine.SaveSnapShotOfInterval(solnSimulation.Analyzable);

            
            // At fixed temperature the limits are pressures; at fixed pressure they are
            // temperatures.
            if (CalculateAt == CalculateAtConstant.Temperature)
            {
                CalculateLimitTempOrPress(solnSimulation.Analyzable, indexVf, systemSolver, indexPress);
            }
            else
            {
                CalculateLimitTempOrPress(solnSimulation.Analyzable, indexVf, systemSolver, indexTemp);
            }        

            // On success the solved three-phase values are left in the model, and the snapshot is
            // not restored.
            if (SolveForHeterogeneousAzeotrope(name, solnSimulation.Analyzable, curveResults, systemSolver, snapShotVariables))
            {
                hasHeteroAzeo = true;
                return true;
            }
                // Runs only when the scan finds nothing, returning the model to its state from
                // before the limit solves.
                RevertSnapShotOfInterval(solnSimulation.Analyzable, snapShotVariables);
            }

            return false;
        }

        /// <summary>
        /// Scans feed compositions with vapor fraction 0 and equal liquid-phase guesses. It stops
        /// at the first solved point that CheckAndAddHeterogenousConditions accepts as a real
        /// two-liquid split.
        /// </summary>
        private bool SolveForHeterogeneousAzeotrope(string name, IAnalyzable analyzable, List<ICurveResult> curveResults,
                                                    SystemSolver systemSolver, Dictionary<string, double> initialSnapShotVariables)
        {
            const double minComposition = 0.0001;
            const double maxComposition = 0.9999;
            const double stepSize = 0.01;
            // (0.9999 - 0.0001) / 0.01 = 99.98, which truncates to 99, so z[first] runs over 0.01,
            // 0.02, … 0.99.
            var totalPoints = (int)((maxComposition - minComposition)/stepSize);
            // Vapor fraction 0 is set once before the loop; the loop body never changes it again.
            analyzable.VariableValue[indexVf] = 0;
            for (var j = 1; j <= totalPoints; j++)
            {
				for (var i = 0; i < systemSolver.SubBlocksToSolve.Count; i++)
				{
					systemSolver.SubBlocksToSolve[i].SolvedState = Unsolved;

					foreach (var parentEquationSetIndex in systemSolver.SubBlocksToSolve[i].UniqueParentEquationSetIndexes) {
						systemSolver.SubBlocksToSolve[i].GetParentEquationSet(parentEquationSetIndex).AlreadyInitialized = false;
					}
				}
                analyzable.VariableValue[indexFirstCompz] = j*stepSize;
                analyzable.VariableValue[indexSecondCompz] = 1 - analyzable.VariableValue[indexFirstCompz];
                // Each point starts from an even split between the two liquids, whatever the
                // previous solve produced.
                analyzable.VariableValue[indexL1F] = 0.5;
                analyzable.VariableValue[indexL2F] = 0.5;
                // With the Mass basis, the z set just above is read as a mass fraction and turned
                // into mole fractions before the solve.
                if (CompositionBasis == Basis.Mass)
                {
                    ConvertCompositionToMoleBasis(analyzable);
                }

                const bool doNotCheckSVS = false;
                if (!systemSolver.Solve(doNotCheckSVS))
                {
                    // A failed solve can leave unusable values, so the snapshot is restored before
                    // the next composition is tried.
                    RevertSnapShotOfInterval(analyzable, initialSnapShotVariables);
                    continue;
                }

                // Threshold below which a solved liquid fraction is treated as zero in the
                // acceptance test.
                const double tolerance = 1e-12;
                if (CheckAndAddHeterogenousConditions(analyzable, curveResults, tolerance))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts the solved state only if all four liquid fractions are at least the tolerance,
        /// both liquid phase amounts exceed 1e-4, and the first-component fractions of the two
        /// liquids differ by more than 1e-5. That last test rejects solutions where both liquids
        /// came out identical. On acceptance it records the point and adds the LLE and azeotrope
        /// curves.
        /// </summary>
        private bool CheckAndAddHeterogenousConditions(IAnalyzable analyzable, List<ICurveResult> curveResults, Double tolerance)
        {
            if ((analyzable.VariableValue[indexFirstCompx1] < tolerance) ||
                (analyzable.VariableValue[indexFirstCompx2] < tolerance) ||
                (analyzable.VariableValue[indexSecondCompx1] < tolerance) ||
                (analyzable.VariableValue[indexSecondCompx2] < tolerance) ||
                analyzable.VariableValue[indexL1F] <= 0.0001 || analyzable.VariableValue[indexL2F] <= 0.0001 ||
                Abs(analyzable.VariableValue[indexFirstCompx1] - analyzable.VariableValue[indexFirstCompx2]) <= 1e-5)
            {
                return false;
            }
            
            // Values are stored in mole terms as solved. Conversion to mass happens only when they
            // are written out.
            heteroConditions.Add("T", analyzable.VariableValue[indexTemp]);
            heteroConditions.Add("P", analyzable.VariableValue[indexPress]);
            heteroConditions.Add("z[" + FirstComponentStr + "]", analyzable.VariableValue[indexFirstCompz]);

            // Orders the liquids so that the "x1" key always holds the smaller first-component
            // fraction. For example, solved x1 = 0.92 and x2 = 0.05 are stored as x1 = 0.05 and x2
            // = 0.92.
            if (analyzable.VariableValue[indexFirstCompx1] < analyzable.VariableValue[indexFirstCompx2])
            {
                heteroConditions.Add("x1[" + FirstComponentStr + "]", analyzable.VariableValue[indexFirstCompx1]);
                heteroConditions.Add("x2[" + FirstComponentStr + "]", analyzable.VariableValue[indexFirstCompx2]);
            }
            else
            {
                heteroConditions.Add("x1[" + FirstComponentStr + "]", analyzable.VariableValue[indexFirstCompx2]);
                heteroConditions.Add("x2[" + FirstComponentStr + "]", analyzable.VariableValue[indexFirstCompx1]);
            }

            heteroConditions.Add("y[" + FirstComponentStr + "]", analyzable.VariableValue[indexFirstCompy]);
            // Order matters. Called right after the three initial curves, this places Liquid2 at 3
            // and Liquid-Liquid Equilibrium at 4, and the azeotrope curves follow.
            // CalculateBVLEDiagramHetero and ReportVllePhaseL2 address Liquid2 by position 3.
            SetUpCurveResultsForLLE(curveResults);
            AddheterogeneousAzeotropeCurveData(curveResults);

            return true;
        }

        /// <summary>
        /// Adds empty activity-coefficient curves. With a recorded three-phase point it adds two
        /// (gamma-x1 for one liquid and gamma-x2 for the other); otherwise it adds the single
        /// gamma-x curve. ReportGammaResultsL1 and ReportGammaResultsL2 look these up by title.
        /// </summary>
        private void SetGammaCurveResults(List<ICurveResult> curveResults)
        {
            if(heteroConditions.Count > 0)
            {
                var propertyItems = new List<IPropertyItem>(defaultProperties.Count + activityCoeffData1.Count);
                PopulateProperties(defaultProperties, propertyItems);
                PopulateProperties(activityCoeffData1, propertyItems);
                var propertyDataValues = new List<IPropertyDataPoints>();
                for (var i = 0; i < propertyItems.Count; i++)
                {
                    propertyDataValues.Add(new PropertyData());
                }
                // The Title1/Title2 entries carry the component names under keys built from the
                // curve title.
                curveResults.Add(new CurveResult(propertyItems, propertyDataValues, "gamma-x1", new Dictionary<string, string>
                                                                                                        {
                                                                                                           {"Title1.gamma-x1", FirstComponentStr},
                                                                                                           {"Title2.gamma-x1", SecondComponentStr}
                                                                                                        }));

                var propertyItems2 = new List<IPropertyItem>(defaultProperties.Count + activityCoeffData2.Count);
                PopulateProperties(defaultProperties, propertyItems2);
                PopulateProperties(activityCoeffData2, propertyItems2);
                propertyDataValues = new List<IPropertyDataPoints>();
                for (var i = 0; i < propertyItems2.Count; i++)
                {
                    propertyDataValues.Add(new PropertyData());
                }
                curveResults.Add(new CurveResult(propertyItems2, propertyDataValues, "gamma-x2", new Dictionary<string, string>
                                                                                                        {
                                                                                                           {"Title1.gamma-x2", FirstComponentStr},
                                                                                                           {"Title2.gamma-x2", SecondComponentStr}
                                                                                                        }));
            }
            else
            {
                var propertyItems = new List<IPropertyItem>(defaultProperties.Count + activityCoeffData1.Count);
                PopulateProperties(defaultProperties, propertyItems);
                PopulateProperties(activityCoeffData1, propertyItems);
                var propertyDataValues = new List<IPropertyDataPoints>();
                for (var i = 0; i < propertyItems.Count; i++)
                {
                    propertyDataValues.Add(new PropertyData());
                }
                curveResults.Add(new CurveResult(propertyItems, propertyDataValues, "gamma-x", new Dictionary<string, string>
                                                                                                       {
                                                                                                          {"Title1.gamma-x", FirstComponentStr},
                                                                                                          {"Title2.gamma-x", SecondComponentStr}
                                                                                                       }));
            }
        }

        /// <summary>
        /// Adds two empty curves, Liquid2 (T, P, x2, y of the first component) and then
        /// Liquid-Liquid Equilibrium (T, P and four liquid fractions). Each data series starts
        /// empty, one per column.
        /// </summary>
        private void SetUpCurveResultsForLLE(List<ICurveResult> curveResults)
        {
            var propertyItems = new List<IPropertyItem>(defaultProperties.Count + bubblePointComponentFractionsVlle2.Count);
            PopulateProperties(defaultProperties, propertyItems);
            PopulateProperties(bubblePointComponentFractionsVlle2, propertyItems);

            var propertyDataValues = new List<IPropertyDataPoints>();
            for (var i = 0; i < propertyItems.Count; i++)
            {
                propertyDataValues.Add(new PropertyData());
            }
            curveResults.Add(new CurveResult(propertyItems, propertyDataValues, "Liquid2", new Dictionary<string, string> { { "SkipFromExcel", "SkipFromExcel" }}));

            var propertyItemsLle = new List<IPropertyItem>(defaultProperties.Count + lleComponentFractions.Count);
            PopulateProperties(defaultProperties, propertyItemsLle);
            PopulateProperties(lleComponentFractions, propertyItemsLle);

            propertyDataValues = new List<IPropertyDataPoints>();
            for (var i = 0; i < propertyItemsLle.Count; i++)
            {
                propertyDataValues.Add(new PropertyData());
            }

            // The Title entries label the two liquid branches for both T-x1-x2 and P-x1-x2 plots.
            curveResults.Add(new CurveResult(propertyItemsLle, propertyDataValues, "Liquid-Liquid Equilibrium", new Dictionary<string, string>
                                                                                                                 {
                                                                                                                     {"Title1.T-x1-x2", "Liquid1"},
                                                                                                                     {"Title1.P-x1-x2", "Liquid1"},
                                                                                                                     {"Title2.T-x1-x2", "Liquid2"},
                                                                                                                     {"Title2.P-x1-x2", "Liquid2"}
                                                                                                                 }));
        }

        /// <summary>
        /// Adds the three-phase markers as new curves at the end of the list. The optional
        /// Azeotrope curve gets one point (T, P, y), and the Azeotrope Line curve gets three points
        /// at the same T and P that span the liquid-liquid gap.
        /// </summary>
        private void AddheterogeneousAzeotropeCurveData(List<ICurveResult> curveResults)
        {
            var index = 0;
            // The current Count is the position the next added curve will take, so it indexes the
            // Azeotrope curve once that curve is added.
            var curveIndex = curveResults.Count;
            GetMassOrMoleFractionsForHeteroConditions();


            var propertyDataValuesForHeteroAzeoOnLLE = new List<IPropertyDataPoints>();

            // The single-point marker is added only when the vapor composition lies strictly
            // between the two liquid compositions. The test compares the stored mole values.
            if (heteroConditions[("y[" + FirstComponentStr + "]")] > heteroConditions[("x1[" + FirstComponentStr + "]")] && heteroConditions[("y[" + FirstComponentStr + "]")] < heteroConditions[("x2[" + FirstComponentStr + "]")])
            {
                var propertyItemsForHeteroMarker = new List<IPropertyItem>(defaultProperties.Count + heteroAzetrope.Count);
                PopulateProperties(defaultProperties, propertyItemsForHeteroMarker);
                PopulateProperties(heteroAzetrope, propertyItemsForHeteroMarker);

                for (var i = 0; i < propertyItemsForHeteroMarker.Count; i++)
                {
                    propertyDataValuesForHeteroAzeoOnLLE.Add(new PropertyData());
                }

                curveResults.Add(new CurveResult(propertyItemsForHeteroMarker, propertyDataValuesForHeteroAzeoOnLLE, "Azeotrope", new Dictionary<string, string> { { "SkipFromExcel", "SkipFromExcel" }}));

                GetMassOrMoleFractionsForHeteroConditions();
                curveResults[curveIndex].PropertiesData[index++].AddPoint(heteroConditions["T"]);
                curveResults[curveIndex].PropertiesData[index++].AddPoint(heteroConditions["P"]);
                curveResults[curveIndex].PropertiesData[index].AddPoint(yfrac[0]); //print y[first component] X
            }

            // The Azeotrope Line curve is added whether or not the marker was.
            var propertyItemsHetero = new List<IPropertyItem>(defaultProperties.Count + heteroAzetrope.Count);
            PopulateProperties(defaultProperties, propertyItemsHetero);
            PopulateProperties(heteroAzetrope, propertyItemsHetero);

            propertyDataValuesForHeteroAzeoOnLLE = new List<IPropertyDataPoints>();
            for (var i = 0; i < propertyItemsHetero.Count; i++)
            {
                propertyDataValuesForHeteroAzeoOnLLE.Add(new PropertyData());
            }
            curveIndex = curveResults.Count;

            curveResults.Add(new CurveResult(propertyItemsHetero, propertyDataValuesForHeteroAzeoOnLLE,
                                                            "Azeotrope Line", new Dictionary<string, string> {{"SkipFromExcel", "SkipFromExcel"}}));

            index = 0;
            // T and P each get three identical points, so the line is flat at the three-phase T
            // and P.
            curveResults[curveIndex].PropertiesData[index].AddPoint(heteroConditions["T"]);
            curveResults[curveIndex].PropertiesData[index].AddPoint(heteroConditions["T"]);
            curveResults[curveIndex].PropertiesData[index++].AddPoint(heteroConditions["T"]);

            curveResults[curveIndex].PropertiesData[index].AddPoint(heteroConditions["P"]);
            curveResults[curveIndex].PropertiesData[index].AddPoint(heteroConditions["P"]);
            curveResults[curveIndex].PropertiesData[index++].AddPoint(heteroConditions["P"]);

            // The x series runs liquid 1, middle point, liquid 2. The middle point is y when y
            // lies within the gap; otherwise it is the liquid endpoint nearer to y, which draws
            // the line straight from x1 to x2.
            curveResults[curveIndex].PropertiesData[index].AddPoint(x1frac[0]);
            if (heteroConditions[("y[" + FirstComponentStr + "]")] < heteroConditions[("x1[" + FirstComponentStr + "]")])
            {
                curveResults[curveIndex].PropertiesData[index].AddPoint(x1frac[0]); //print first component x
            }
            else if (heteroConditions[("y[" + FirstComponentStr + "]")] > heteroConditions[("x2[" + FirstComponentStr + "]")])
            {
                curveResults[curveIndex].PropertiesData[index].AddPoint(x2frac[0]); //print first component x
            }
            else
            {
                curveResults[curveIndex].PropertiesData[index].AddPoint(yfrac[0]); //print first component x
            }


            curveResults[curveIndex].PropertiesData[index].AddPoint(x2frac[0]);
        }

        /// <summary>
        /// Loads the recorded three-phase liquid and vapor compositions into the scratch buffers,
        /// with the second component as 1 minus the first. On the Mass basis each phase becomes w_i
        /// = x_i·mw_i / Σ x_k·mw_k. For example, x = 0.5 with mw = [18, 46] gives a sum of 32, w0 =
        /// 9/32 = 0.28125 and w1 = 0.71875.
        /// </summary>
        private void GetMassOrMoleFractionsForHeteroConditions()
        {
            x1frac[0] = heteroConditions[("x1[" + FirstComponentStr + "]")];
            x1frac[1] = 1 - heteroConditions[("x1[" + FirstComponentStr + "]")];

            x2frac[0] = heteroConditions[("x2[" + FirstComponentStr + "]")];
            x2frac[1] = 1 - heteroConditions[("x2[" + FirstComponentStr + "]")];

            yfrac[0] = heteroConditions[("y[" + FirstComponentStr + "]")];
            yfrac[1] = 1 - heteroConditions[("y[" + FirstComponentStr + "]")];

            if (CompositionBasis == Basis.Mass)
            {
                var x1Sum = x1frac[0] * mw[0] + x1frac[1] * mw[1];
                var x2Sum = x2frac[0] * mw[0] + x2frac[1] * mw[1];
                var ySum = yfrac[0] * mw[0] + yfrac[1] * mw[1];

                x1frac[0] = (x1frac[0] * mw[0]) / x1Sum;
                x1frac[1] = (x1frac[1] * mw[1]) / x1Sum;

                x2frac[0] = (x2frac[0] * mw[0]) / x2Sum;
                x2frac[1] = (x2frac[1] * mw[1]) / x2Sum;

                yfrac[0] = (yfrac[0] * mw[0]) / ySum;
                yfrac[1] = (yfrac[1] * mw[1]) / ySum;
            }
        }

        /// <summary>
        /// Solves near both pure ends with a vapor fraction near zero and stores the unfixed T or P
        /// at each end. The private CalculateBvlleDiagram later uses these as the far end of its
        /// LLE sweep. The indexVf parameter takes the place of the field of the same name.
        /// </summary>
        private void CalculateLimitTempOrPress(IAnalyzable analyzable, int indexVf, SystemSolver systemSolver, int indexValue)
        {
            analyzable.VariableValue[indexVf] = 0.00001;
            analyzable.VariableValue[indexFirstCompz] = 0.00001;
            analyzable.VariableValue[indexSecondCompz] = 0.99999;

            const bool doNotCheckSVS = false;

            if (systemSolver.Solve(doNotCheckSVS))
            {
                // Recorded only on success; otherwise limitValue1 keeps its earlier value.
                limitValue1 = analyzable.VariableValue[indexValue];
            }

            analyzable.VariableValue[indexFirstCompz] = 0.99999;
            // This evaluates to about 1e-5, the mirror image of the first end point.
            analyzable.VariableValue[indexSecondCompz] = 1 - 0.99999;

            if (systemSolver.Solve(doNotCheckSVS))
            {
                limitValue2 = analyzable.VariableValue[indexValue];
            }
        }
        #endregion

        #region Calculate LLE Diagram

        /// <summary>
        /// Fixed-pressure LLE sweep. Temperature is the variable that is stepped, starting from the
        /// three-phase temperature, or, without one, from the lowest temperature already on curve
        /// 0.
        /// </summary>
        public bool CalculateBvlleDiagramLleConstPress(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResults, Dictionary<string, int> variableMap)
        {
			GetVariableIndex(name, variableMap);

            var equationAnalyzer = new EquationAnalyzer(solnSimulation.Analyzable, false);
            var identifiedModel = equationAnalyzer.AnalyzerResults.Solvable;

            double heteroz, heteroValue;
            if (hasHeteroAzeo)
            {
                // Starts at the vapor composition when it lies inside the liquid gap, and
                // otherwise at the feed composition where the three-phase point was found.
                heteroz = heteroConditions[("y[" + FirstComponentStr + "]")];
                if ((heteroz < heteroConditions[("x1[" + FirstComponentStr + "]")]) || (heteroz > heteroConditions[("x2[" + FirstComponentStr + "]")]))
                {
                    heteroz = heteroConditions[("z[" + FirstComponentStr + "]")];
                }
                heteroValue = heteroConditions["T"];
            }
            else
            {
                heteroz = 0.5;
                // ToList copies the points, so sorting does not reorder the stored curve data.
                // After the ascending sort, element 0 is the lowest T.
                var tempList = curveResults[0].PropertiesData[0].Points.Select(point => point).ToList();
                if (tempList.Count == 0)
                {
                    // With no VLE points there is no start temperature, so the LLE sweep is
                    // skipped and false is returned.
                    return false;
                }
                tempList.Sort();
                heteroValue = tempList[0];
            }

            if (!LLECalculations(name, solnSimulation, curveResults, identifiedModel, heteroz, heteroValue, ".T")) return false;
            return true;
		}

        /// <summary>
        /// Fixed-temperature counterpart: pressure is stepped instead. The start is the three-phase
        /// pressure, or, without one, the highest pressure on curve 0 (series 1).
        /// </summary>
        public bool CalculateBvlleDiagramLleConstTemp(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResults, Dictionary<string, int> variableMap)
        {
			GetVariableIndex(name, variableMap);

            var equationAnalyzer = new EquationAnalyzer(solnSimulation.Analyzable, false);
            var identifiedModel = equationAnalyzer.AnalyzerResults.Solvable;

            double heteroz, heteroValue;
            if (hasHeteroAzeo)
            {
                heteroz = heteroConditions[("y[" + FirstComponentStr + "]")];
                if ((heteroz < heteroConditions[("x1[" + FirstComponentStr + "]")]) || (heteroz > heteroConditions[("x2[" + FirstComponentStr + "]")]))
                {
                    heteroz = heteroConditions[("z[" + FirstComponentStr + "]")];
                }
                heteroValue = heteroConditions["P"];
            }
            else
            {
                heteroz = 0.5;
                var tempList = curveResults[0].PropertiesData[1].Points.Select(point => point).ToList();
                if (tempList.Count == 0)
                {
                    return false;
                }
                tempList.Sort();
                // After the ascending sort, the last element is the highest pressure.
                heteroValue = tempList[tempList.Count - 1];
            }

            if (!LLECalculations(name, solnSimulation, curveResults, identifiedModel, heteroz, heteroValue, ".P")) return false;
            return true;
        }

        /// <summary>
        /// Creates its own SystemSolver for the sweep and disposes of it when the sweep ends. The
        /// value to step is looked up under name + ".T" or name + ".P", and the indexer throws if
        /// that key is missing.
        /// </summary>
        private bool LLECalculations(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResults, IModelBlockCollection model, double heteroz, double heteroValue, string property)
        {
            using (var systemSolver = new SystemSolver(model, solnSimulation.Analyzable.Logger, solnSimulation.SolverFactoryUtils, solnSimulation.Analyzable.IsDiagnosticOptionAdded, solnSimulation.Analyzable))
            {
                var indexValue = VariableNameToIndex[name + property];
                // Sets the solver's CheckResiduals parameter to 0 for every solve in this sweep.
                var solverParameter = new SolverParameters(new Dictionary<string, double> { { "CheckResiduals", 0 } });
                systemSolver.SetSolverParameters(solverParameter);
                if (!CalculateBvlleDiagram(name, solnSimulation.Analyzable, curveResults, heteroz, indexValue, heteroValue, systemSolver)) return false;
            }
            return true;
        }

        /// <summary>
        /// Steps the unfixed T or P away from heteroValue at a fixed feed composition. Every solved
        /// state with both liquid amounts above 1e-5 is a two-liquid point, and it is appended to
        /// the Liquid-Liquid Equilibrium curve. Returns false only when a three-phase point exists
        /// but that curve cannot be found.
        /// </summary>
        private bool CalculateBvlleDiagram(string name, IAnalyzable analyzable, List<ICurveResult> curveResults,
                                           double heteroz, int indexValue, double heteroValue, SystemSolver systemSolver)
        {
            // A start composition above 0.9 is replaced by 0.5. For example, heteroz 0.95 gives z
            // = 0.5/0.5, while 0.3 gives 0.3/0.7.
            var firstComponentZ = heteroz > 0.9 ? 0.5 : heteroz;
            var secondComponentZ = 1 - firstComponentZ;

            const double falseSetVariable = 1e-5;
            analyzable.VariableValue[indexFirstCompz] = firstComponentZ;
            analyzable.VariableValue[indexSecondCompz] = secondComponentZ;
            analyzable.VariableValue[indexValue] = heteroValue;

            double trueSetVarMinMaxValue, startingPoint;
            var interval = Intervals;
            if (hasHeteroAzeo)
            {
                // At fixed pressure the limit is the larger of the two end temperatures; at fixed
                // temperature it is the smaller of the two end pressures.
                trueSetVarMinMaxValue = CalculateAt == CalculateAtConstant.Pressure ? limitValue2 > limitValue1 ? limitValue2 : limitValue1 : limitValue2 < limitValue1 ? limitValue2 : limitValue1;
                // For example, T_het = 360 with limits 373 and 351 and Intervals = 10 gives a step
                // of (373 - 360)/10 = 1.3. The loop subtracts the step, so T moves below 360.
                startingPoint = (trueSetVarMinMaxValue - heteroValue)/interval;
            }
            else
            {
                // Without a three-phase point the sweep uses 50 steps toward a fixed end value:
                // 100 for temperature, or 20000 for pressure at fixed temperature. For example, a
                // start T of 350 gives a step of (350 - 100)/50 = 5.
                interval = 50;
                trueSetVarMinMaxValue = 100;
                if (CalculateAt == CalculateAtConstant.Temperature)
                {
                    trueSetVarMinMaxValue = 20000;
                }
                startingPoint = (heteroValue - trueSetVarMinMaxValue)/interval;
            }
            var index = GetCurveIndex(curveResults, "Liquid-Liquid Equilibrium");
			var hasSeenHeteroConditions = false;
            if (hasHeteroAzeo && index == -1)
            {
                return false;
            }
            if (hasHeteroAzeo)
            {
                // The three-phase liquids become the first point of the LLE curve, so the sweep
                // starts from the three-phase line.
                AppendheteroAzetropeDataToLLE(curveResults, index);
            }
            for (var i = 1; i <= interval; i++)
            {
				for (var j = 0; j < systemSolver.SubBlocksToSolve.Count; j++)
				{
					systemSolver.SubBlocksToSolve[j].SolvedState = Unsolved;

					foreach (var parentEquationSetIndex in systemSolver.SubBlocksToSolve[j].UniqueParentEquationSetIndexes) {
						systemSolver.SubBlocksToSolve[j].GetParentEquationSet(parentEquationSetIndex).AlreadyInitialized = false;
					}
				}
                // The step is subtracted here and again after a successful solve. Solved
                // iterations therefore advance two steps and failed ones only one, assuming the
                // solver leaves this specified value unchanged.
                analyzable.VariableValue[indexValue] = analyzable.VariableValue[indexValue]-startingPoint;

                const bool doNotCheckSVS = false;
                if (!systemSolver.Solve(doNotCheckSVS))
                {
                    continue;
                }
                // Both liquid phases must be present, with amounts above 1e-5, for the point to
                // count as liquid-liquid.
                if (analyzable.VariableValue[indexL1F] > falseSetVariable && analyzable.VariableValue[indexL2F] > falseSetVariable)
                {
                    // Without a three-phase point, the LLE and Liquid2 curves are created at the
                    // first two-liquid state. The step is then shrunk to 1 (temperature) or 10
                    // (pressure) in the same direction; for example, 1626.5 becomes 10.
                    if (index == -1 && !hasSeenHeteroConditions)
                    {
                        hasSeenHeteroConditions = true;
                        SetUpCurveResultsForLLE(curveResults);
                        index = GetCurveIndex(curveResults, "Liquid-Liquid Equilibrium");
                        startingPoint = Sign(startingPoint) * ((CalculateAt == CalculateAtConstant.Pressure) ? 1 : 10);
                    }
                    ReportLLEProperties(name, analyzable, curveResults[index]);
                }

                analyzable.VariableValue[indexValue] = analyzable.VariableValue[indexValue] - startingPoint;
            }
            return true;
        }
        #endregion
        
        /// <summary>
        /// Linear search by DefaultTitle, returning the first match or -1 when no curve has the
        /// title.
        /// </summary>
        private static int GetCurveIndex(List<ICurveResult> curveResults, string title)
        {
            var index = -1;
            for (var i = 0; i < curveResults.Count; i++)
            {
                if (curveResults[i].DefaultTitle != title)
                {
                    continue;
                }
                index = i;
                break;
            }
            return index;
        }

        /// <summary>
        /// Writes the three-phase liquid compositions as one point on the LLE curve, in its column
        /// order: T, P, x1 and x2 of the first component, then the same for the second component.
        /// </summary>
        private void AppendheteroAzetropeDataToLLE(List<ICurveResult> curveResults, int lleIndex)
        {
            GetMassOrMoleFractionsForHeteroConditions();
            var index = 0;
            curveResults[lleIndex].PropertiesData[index++].AddPoint(heteroConditions["T"]);
            curveResults[lleIndex].PropertiesData[index++].AddPoint(heteroConditions["P"]);
            curveResults[lleIndex].PropertiesData[index++].AddPoint(x1frac[0]);
            curveResults[lleIndex].PropertiesData[index++].AddPoint(x2frac[0]);
            curveResults[lleIndex].PropertiesData[index++].AddPoint(x1frac[1]);
            curveResults[lleIndex].PropertiesData[index].AddPoint(x2frac[1]);
        }

        /// <summary>
        /// Fills the VLE curves. Without a recorded three-phase point it runs a dew-point sweep,
        /// falls back to a bubble-point sweep if the dew sweep fails, then searches for binary
        /// azeotropes. With a three-phase point it runs the heterogeneous sweep. It always returns
        /// true.
        /// </summary>
        public bool CalculateBvlleDiagram(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResults, Dictionary<string, int> variableMap)
        {
			GetVariableIndex(name, variableMap);

            var equationAnalyzer = new EquationAnalyzer(solnSimulation.Analyzable, false);
            var identifiedModel = equationAnalyzer.AnalyzerResults.Solvable;
            // isGamma is the static value left by the most recent
            // CalculateBvlleDiagramHeterogeneousConditions call.
            if (isGamma)
            {
                SetGammaCurveResults(curveResults);
            }
            using (var systemSolver = new SystemSolver(identifiedModel, solnSimulation.Analyzable.Logger, solnSimulation.SolverFactoryUtils, solnSimulation.Analyzable.IsDiagnosticOptionAdded, solnSimulation.Analyzable))
            {
                // This solver also runs with the CheckResiduals parameter at 0.
                var solverParameter = new SolverParameters(new Dictionary<string, double> { { "CheckResiduals", 0.0} });
                systemSolver.SetSolverParameters(solverParameter);

                // Taken before any sweep, so that the bubble-point fallback starts from the same
                // values as the dew sweep.
                var snapShotVariables = BVLECalcEngine.SaveSnapShotOfInterval(solnSimulation.Analyzable);
                if (heteroConditions.Count == 0)
                {
                    // The dew sweep returns false at its first failed point, leaving partial data
                    // that is cleared below.
                    if (!CalculateBVLEDiagram(name, solnSimulation.Analyzable, curveResults, systemSolver, "Dew Point"))
                    {
                        // Curves 0 and 1 and the gamma-x curve, if there is one, are cleared. Index 2 is the shared
                        // x = y curve and must keep its points.
                        for (var i = 0; i <= 1; i++)
                        {
                            foreach (var dataPoints in curveResults[i].PropertiesData)
                            {
                                dataPoints.Points.Clear();
                            }
                        }
                        var gammaIndex = GetCurveIndex(curveResults, "gamma-x");
                        if (gammaIndex != -1)
                        {
                            foreach (var dataPoints in curveResults[gammaIndex].PropertiesData)
                            {
                                dataPoints.Points.Clear();
                            }
                        }
                        // Restores the pre-sweep values before the bubble sweep. The bubble
                        // sweep's own result is not checked, and its failed points are simply
                        // skipped.
                        RevertSnapShotOfInterval(solnSimulation.Analyzable, snapShotVariables);
                        CalculateBVLEDiagram(name, solnSimulation.Analyzable, curveResults, systemSolver, "Bubble Point");
                    }
                    BVLECalcEngine.CalculateBinaryAzeotropes(this, name, solnSimulation.Analyzable, curveResults, systemSolver, VariableNameToIndex);
                }
                else
                {
                    // Initial vapor fraction for the heterogeneous sweep. IsVFFlashRequired saves
                    // it at the first point and restores it after each successful point.
                    solnSimulation.Analyzable.VariableValue[indexVf] = 0.999;
                    CalculateBVLEDiagramHetero(name, solnSimulation.Analyzable, curveResults, systemSolver);
                }
            }
            return true;
        }

        #region Calculate VLE Diagram
        /// <summary>
        /// Sweeps z[first] from 0 to 1 in steps of 1/Intervals at a vapor fraction near 0 (bubble)
        /// or near 1 (dew), and reports each solved point. A dew sweep stops at its first failure;
        /// a bubble sweep skips failures.
        /// </summary>
        private bool CalculateBVLEDiagram(string name, IAnalyzable analyzable, List<ICurveResult> curveResults, SystemSolver systemSolver, string type)
        {
            ErrorMessage = string.Empty;
            // Intervals must be positive. With Intervals = 4, the compositions are 0, 0.25, 0.5,
            // 0.75 and 1, which is five points including the pure ends.
            var stepSize = 1.0 / Intervals;
            // Any type other than "Bubble Point" gets the dew-side vapor fraction.
            if (type == "Bubble Point")
            {
                analyzable.VariableValue[indexVf] = 0.00001;
            }
            else
            {
                analyzable.VariableValue[indexVf] = 0.99999;
            }

            for (var j = 0; j <= Intervals; j++)
            {
				for (var i = 0; i < systemSolver.SubBlocksToSolve.Count; i++)
				{
					systemSolver.SubBlocksToSolve[i].SolvedState = Unsolved;

					foreach (var parentEquationSetIndex in systemSolver.SubBlocksToSolve[i].UniqueParentEquationSetIndexes) {
						systemSolver.SubBlocksToSolve[i].GetParentEquationSet(parentEquationSetIndex).AlreadyInitialized = false;
					}
				}
                analyzable.VariableValue[indexFirstCompz] = j * stepSize;
                analyzable.VariableValue[indexSecondCompz] = 1 - analyzable.VariableValue[indexFirstCompz];

                if (CompositionBasis == Basis.Mass)
                {
                    // The loop's z is read as a mass fraction on the Mass basis and converted
                    // before the solve.
                    ConvertCompositionToMoleBasis(analyzable);
                }
                const bool doNotCheckSVS = false;

                if (!systemSolver.Solve(doNotCheckSVS))
                {
                    // Records a message only when the unfixed T or P ended at or beyond its bound.
                    // Other failures add nothing.
                    CheckAndSetErrorRange(analyzable);
                    if (type == "Dew Point") return false;
                    continue;
                }
                ReportVlleProperties(name, analyzable, curveResults, type);
            }
            return true;
        }

        /// <summary>
        /// After a failed solve, checks whether the unfixed variable (P at fixed temperature, T at
        /// fixed pressure) is at or outside its VariableMin/VariableMax bound. If so, it appends a
        /// message naming the current first-component mole fraction.
        /// </summary>
        private void CheckAndSetErrorRange(IAnalyzable analyzable)
        {
            
            var temErrorMessage = string.Empty;
            if (CalculateAt == CalculateAtConstant.Temperature && indexP != -1 && (analyzable.VariableValue[indexP] <= analyzable.VariableMin[indexP] || analyzable.VariableValue[indexP] >= analyzable.VariableMax[indexP]))
            {
                temErrorMessage = $"Calculations failed at composition of mole fraction {analyzable.VariableValue[indexFirstCompz]:F3} for component {FirstComponentStr}. Calculated pressure is beyond the fluid’s valid pressure limits. Please check the fluid’s starting minimum and maximum pressure values.";
            }
            else if (CalculateAt == CalculateAtConstant.Pressure && indexT != -1 && (analyzable.VariableValue[indexT] <= analyzable.VariableMin[indexT] || analyzable.VariableValue[indexT] >= analyzable.VariableMax[indexT]))
            {
                temErrorMessage = $"Calculations failed at composition of mole fraction {analyzable.VariableValue[indexFirstCompz]:F3} for component {FirstComponentStr}. Calculated temperature is beyond the fluid’s valid temperature limits. Please check the fluid’s starting minimum and maximum temperature values.";
            }

            // Messages accumulate, one per line, until the next sweep clears ErrorMessage.
            if (!string.IsNullOrEmpty(temErrorMessage))
            {
                if (string.IsNullOrEmpty(ErrorMessage))
                {
                    ErrorMessage = temErrorMessage;
                }
                else
                {
                    ErrorMessage = ErrorMessage + NewLine + temErrorMessage;
                }
            }
        }

        /// <summary>
        /// Turns mass fractions in z into mole fractions: x1 = (w1/mw1) / (w1/mw1 + w2/mw2), and x2
        /// = 1 - x1. For example, w = 0.5/0.5 with mw = [18, 46] gives 0.02778 / 0.03865 = 0.71875.
        /// </summary>
        private void ConvertCompositionToMoleBasis(IAnalyzable analyzable)
        {
            var firstcomp = (analyzable.VariableValue[indexFirstCompz] / mw[0]) + (analyzable.VariableValue[indexSecondCompz] / mw[1]);

            analyzable.VariableValue[indexFirstCompz] = analyzable.VariableValue[indexFirstCompz] / mw[0] / firstcomp;
            analyzable.VariableValue[indexSecondCompz] = 1 - analyzable.VariableValue[indexFirstCompz];
        }
        #endregion
        #region Calculate VLLE Diagram
        /// <summary>
        /// Heterogeneous VLE sweep. IsVFFlashRequired sets each composition and solves it; points
        /// below the three-phase line are rejected. When the vapor first passes the three-phase
        /// composition, the three-phase point itself is inserted into curves 0, 1 and 3. Each
        /// remaining point is reported against Liquid1 ("L1") or Liquid2 ("L2").
        /// </summary>
        private void CalculateBVLEDiagramHetero(string name, IAnalyzable analyzable, List<ICurveResult> curveResults, SystemSolver systemSolver)
        {
            var hetroz = heteroConditions[("y[" + FirstComponentStr + "]")];
            var vf = 0.0;
            // Counts rejected points. IsVFFlashRequired reads it to decide whether to restart from
            // a vapor fraction of 0.5.
            var fail = 0;
			var hasSeenHeteroConditions = false;

			// Reset once before the loop. IsVFFlashRequired repeats it before every later point.
			for (var i = 0; i < systemSolver.SubBlocksToSolve.Count; i++)
			{
				systemSolver.SubBlocksToSolve[i].SolvedState = Unsolved;

				foreach (var parentEquationSetIndex in systemSolver.SubBlocksToSolve[i].UniqueParentEquationSetIndexes) {
					systemSolver.SubBlocksToSolve[i].GetParentEquationSet(parentEquationSetIndex).AlreadyInitialized = false;
				}
			}

			// resetValue is the composition step counter that IsVFFlashRequired advances by
			// reference. resetErrors tells it whether the last point fell below the three-phase
			// line.
			var resetValue = 0;
			var resetErrors = false;
            for (var i = 0 ; i <= Intervals; i++)
            {
				bool solveStatus;
                // A true result means the counter has passed Intervals, which ends the sweep
                // early.
                if (IsVFFlashRequired(name, analyzable, systemSolver, i, resetErrors, ref vf, ref resetValue, ref fail, out solveStatus))
                    break;

                // A point is rejected when its pressure exceeds the three-phase pressure by more
                // than 1e-5, or its temperature is more than 1 below the three-phase temperature.
                // For example, with T_het = 350, a solved T of 348.5 is rejected.
                resetErrors = (analyzable.VariableValue[indexPress] - heteroConditions["P"] > 1e-5) ||
                              (heteroConditions["T"] - analyzable.VariableValue[indexTemp] > 1);

                if (!solveStatus || resetErrors)
                {
                    fail++; continue;
                }
                double lcomp;
                // lcomp is the first-component fraction of whichever liquid phase is more
                // abundant.
                if (analyzable.VariableValue[indexL1F] > analyzable.VariableValue[indexL2F])
                {
                    lcomp = analyzable.VariableValue[indexFirstCompx1];
                }
                else
                {
                    lcomp = analyzable.VariableValue[indexFirstCompx2];
                }

                // Triggers once, at the first accepted point whose vapor y[first] exceeds both the
                // three-phase y and the three-phase x1.
                if (!hasSeenHeteroConditions && analyzable.VariableValue[indexFirstCompy] > heteroConditions[("y[" + FirstComponentStr + "]")]
                    && analyzable.VariableValue[indexFirstCompy] > heteroConditions[("x1[" + FirstComponentStr + "]")])
                {
                    hasSeenHeteroConditions = true;
                    // The three-phase point is inserted only when its vapor lies above liquid 1.
                    // It goes into curve 0 as a full row, into curve 1 as (x1, y) and into curve 3
                    // as (x2, y), so both liquid branches meet at it. Curve 3 must be Liquid2.
                    if (heteroConditions[("y[" + FirstComponentStr + "]")] > heteroConditions[("x1[" + FirstComponentStr + "]")])
                    {
                        var index = 0;
                        curveResults[0].PropertiesData[index].AddPoint(heteroConditions["T"]);
                        curveResults[1].PropertiesData[index].AddPoint(heteroConditions["T"]);
                        curveResults[3].PropertiesData[index].AddPoint(heteroConditions["T"]);

                        index++;
                        curveResults[0].PropertiesData[index].AddPoint(heteroConditions["P"]);
                        curveResults[1].PropertiesData[index].AddPoint(heteroConditions["P"]);
                        curveResults[3].PropertiesData[index].AddPoint(heteroConditions["P"]);

                        index++;
                        var currentIndex = index;
                        GetMassOrMoleFractionsForHeteroConditions();

                        curveResults[0].PropertiesData[currentIndex++].AddPoint(x1frac[0]);
                        curveResults[0].PropertiesData[currentIndex++].AddPoint(x2frac[0]);
                        curveResults[0].PropertiesData[currentIndex++].AddPoint(yfrac[0]);
                        curveResults[0].PropertiesData[currentIndex++].AddPoint(x1frac[1]);
                        curveResults[0].PropertiesData[currentIndex++].AddPoint(x2frac[1]);
                        curveResults[0].PropertiesData[currentIndex].AddPoint(yfrac[1]);

                        curveResults[1].PropertiesData[index + 1].AddPoint(yfrac[0]);
                        curveResults[3].PropertiesData[index + 1].AddPoint(yfrac[0]);

                        curveResults[1].PropertiesData[index].AddPoint(x1frac[0]);
                        curveResults[3].PropertiesData[index].AddPoint(x2frac[0]);
                    }
                }

                // The three-phase y clamped into [x1, x2]. lcomp at or below it counts as the
                // Liquid1 branch, and lcomp above it as Liquid2.
                var hcomp = hetroz;
                if (heteroConditions["x1[" + FirstComponentStr + "]"] > hetroz)
                {
                    hcomp = heteroConditions["x1[" + FirstComponentStr + "]"];
                }
                else if (hetroz > heteroConditions["x2[" + FirstComponentStr + "]"])
                {
                    hcomp = heteroConditions["x2[" + FirstComponentStr + "]"];
                }

                // After the three-phase point has been inserted, points whose vapor does not
                // exceed the three-phase y by at least 1e-10 are not reported.
                if (!hasSeenHeteroConditions || (analyzable.VariableValue[indexFirstCompy] - heteroConditions["y[" + FirstComponentStr + "]"] >= 1e-10))
                {
                    ReportVlleProperties(name, analyzable, curveResults, lcomp <= hcomp ? "L1" : "L2");
                }
			}
		}

		/// <summary>
		/// Prepares and solves one point of the heterogeneous sweep and returns true only to stop
		/// the sweep. It advances the step counter j, restores the vapor-fraction guess, sets equal
		/// liquid guesses and the composition, then puts the solve result in status.
		/// </summary>
		private bool IsVFFlashRequired(string name, IAnalyzable analyzable, SystemSolver systemSolver, int i, bool aboveHetero, ref double vf, ref int j, 
			ref int fail, out bool status)
		{
			status = false;
			var hetroz = heteroConditions[("y[" + FirstComponentStr + "]")];
			var minChoice = 0.0001;
			var maxChoice = 0.9999;
			// Step width over [0.0001, 0.9999]. For example, Intervals = 20 gives 0.9998/20 =
			// 0.04999.
			var interval = (maxChoice - minChoice)/Intervals;
			// The first point saves the caller's vapor fraction in vf, starts from 0.5 and uses
			// the smallest composition, 0.0001.
			if (i == 0)
			{
				j = 0;
				vf = analyzable.VariableValue[indexVf];
				analyzable.VariableValue[indexVf] = 0.5;
			}
			else
			{
				if (j > Intervals)
				{
					return true;
				}
				// After a rejected point, j jumps to the step just below the three-phase y. For
				// example, y_het = 0.3 with a step of 0.04999 gives (int)6.0012 = 6, unless j is
				// already past it.
				if (aboveHetero)
				{
					var theIndexValue = (int)(hetroz/interval);
					if (j < theIndexValue)
					{
						j = (int)(hetroz / interval);
					}
					else
					{
						j++;
					}
				}
				else
				{
					j++;
				}
				for (var i0 = 0; i0 < systemSolver.SubBlocksToSolve.Count; i0++)
				{
					systemSolver.SubBlocksToSolve[i0].SolvedState = Unsolved;

					foreach (var parentEquationSetIndex in systemSolver.SubBlocksToSolve[i0].UniqueParentEquationSetIndexes) {
						systemSolver.SubBlocksToSolve[i0].GetParentEquationSet(parentEquationSetIndex).AlreadyInitialized = false;
					}
				}

				// A failed or rejected previous point restarts from a vapor fraction of 0.5;
				// otherwise the saved value is restored. The counter is cleared in both cases.
				if (fail > 0)
				{
					fail = 0;
					analyzable.VariableValue[indexVf] = 0.5;
				}
				else
				{
					fail = 0;
					analyzable.VariableValue[indexVf] = vf;
				}
			}

			analyzable.VariableValue[indexL1F] = 0.5;
			analyzable.VariableValue[indexL2F] = 0.5;

			// Both ends are pinned to 0.0001 and 0.9999. Inner steps use j·interval, so the
			// composition never lands exactly on 0 or 1.
			if (j == 0)
			{
				analyzable.VariableValue[indexFirstCompz] = minChoice;
			}
			else if (j == Intervals)
			{
				analyzable.VariableValue[indexFirstCompz] = maxChoice;
			}
			else
			{
				analyzable.VariableValue[indexFirstCompz] = j*interval;
			}
			analyzable.VariableValue[indexSecondCompz] = 1 - analyzable.VariableValue[indexFirstCompz];

			if (CompositionBasis == Basis.Mass)
			{
				ConvertCompositionToMoleBasis(analyzable);
			}

			const bool doNotCheckSVS = false;
			// The solve result is returned through status. The return value only signals whether
			// to stop.
			status = systemSolver.Solve(doNotCheckSVS);
			return false;
		}

        /// <summary>
        /// Public entry to ReportVlleProperties for callers outside this class, such as the
        /// azeotrope search that receives this instance.
        /// </summary>
        public void ReportProperties(string name, IAnalyzable analyzable, List<ICurveResult> curveResults, string type)
        {
            ReportVlleProperties(name, analyzable, curveResults, type);
        }

        /// <summary>
        /// Reads the solved fractions into the scratch buffers (mass or mole), writes T and P to
        /// curve 0, then hands off by type. "L1", "Dew Point" and "Bubble Point" go to the Liquid1
        /// reporter; "L2" goes to the Liquid2 reporter.
        /// </summary>
        private void ReportVlleProperties(string name, IAnalyzable analyzable, List<ICurveResult> curveResults, string type)
        {
            var index = 0;
            GetMassOrMoleFractions(name, analyzable);
            foreach (var info in defaultProperties)
            {
                var varName = info.name;
                curveResults[0].PropertiesData[index++]
                    .AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + varName]]);
            }
            if (type == "L1" || type == "Dew Point" || type == "Bubble Point")
            {
                ReportVllePhaseL1(name, analyzable, index, curveResults, type);
            }
            else if (type == "L2")
            {
                ReportVllePhaseL2(name, type, index, analyzable, curveResults);
            }
        }

        /// <summary>
        /// Copies the solved x1, x2 and y of both components into the scratch buffers. On the Mass
        /// basis each phase is rescaled to w_i = x_i·mw_i / Σ x_k·mw_k, so each phase's two entries
        /// sum to 1.
        /// </summary>
        private void GetMassOrMoleFractions(string name, IAnalyzable analyzable)
        {
            x1frac[0] = analyzable.VariableValue[indexFirstCompx1];
            x1frac[1] = analyzable.VariableValue[indexSecondCompx1];

            x2frac[0] = analyzable.VariableValue[indexFirstCompx2];
            x2frac[1] = analyzable.VariableValue[indexSecondCompx2];

            yfrac[0] = analyzable.VariableValue[indexFirstCompy];
            yfrac[1] = analyzable.VariableValue[indexSecondCompy];

            if (CompositionBasis == Basis.Mass)
            {
                var x1Sum = x1frac[0] * mw[0] + x1frac[1] * mw[1];
                var x2Sum = x2frac[0] * mw[0] + x2frac[1] * mw[1];
                var ySum = yfrac[0] * mw[0] + yfrac[1] * mw[1];

                x1frac[0] = (x1frac[0] * mw[0]) / x1Sum;
                x1frac[1] = (x1frac[1] * mw[1]) / x1Sum;

                x2frac[0] = (x2frac[0] * mw[0]) / x2Sum;
                x2frac[1] = (x2frac[1] * mw[1]) / x2Sum;

                yfrac[0] = (yfrac[0] * mw[0]) / ySum;
                yfrac[1] = (yfrac[1] * mw[1]) / ySum;
            }
        }

        /// <summary>
        /// Liquid2 branch. In curve 0 the x1 columns get 0 and the x2 columns get the more abundant
        /// liquid's fractions. In curve 3 (Liquid2) it writes T, P, that liquid's first-component
        /// fraction and y.
        /// </summary>
        private void ReportVllePhaseL2(string name, string type, int i, IAnalyzable analyzable, List<ICurveResult> curveResults)
        {
            // If liquid 1 is more abundant, its fractions are reported in the liquid-2 position of
            // this branch.
            if (analyzable.VariableValue[indexL1F] > analyzable.VariableValue[indexL2F])
            {
                curveResults[0].PropertiesData[i++].AddPoint(0.0);
                curveResults[0].PropertiesData[i++].AddPoint(x1frac[0]);
                curveResults[0].PropertiesData[i++].AddPoint(yfrac[0]);
                curveResults[0].PropertiesData[i++].AddPoint(0.0);
                curveResults[0].PropertiesData[i++].AddPoint(x1frac[1]);
                curveResults[0].PropertiesData[i++].AddPoint(yfrac[1]);
            }
            else
            {
                curveResults[0].PropertiesData[i++].AddPoint(0.0);
                curveResults[0].PropertiesData[i++].AddPoint(x2frac[0]);
                curveResults[0].PropertiesData[i++].AddPoint(yfrac[0]);
                curveResults[0].PropertiesData[i++].AddPoint(0.0);
                curveResults[0].PropertiesData[i++].AddPoint(x2frac[1]);
                curveResults[0].PropertiesData[i++].AddPoint(yfrac[1]);
            }

            // The index restarts at 0 because curve 3 has its own column layout.
            i = 0;
            foreach (var info in defaultProperties)
            {
                var varName = info.name;
                curveResults[3].PropertiesData[i++]
                    .AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + varName]]);
            }
            if (analyzable.VariableValue[indexL1F] > analyzable.VariableValue[indexL2F] && type == "L2")
            {
                curveResults[3].PropertiesData[i++].AddPoint(x1frac[0]);
                curveResults[3].PropertiesData[i++].AddPoint(yfrac[0]);
            }
            else
            {
                curveResults[3].PropertiesData[i++].AddPoint(x2frac[0]);
                curveResults[3].PropertiesData[i++].AddPoint(yfrac[0]);
            }

            if (isGamma)
            {
                ReportGammaResultsL2(name, type, analyzable, curveResults);
            }
        }

        /// <summary>
        /// Appends T, P and the activity coefficients of the more abundant liquid to gamma-x2, each
        /// paired with that liquid's fraction. It does nothing when no gamma-x2 curve exists.
        /// </summary>
        private void ReportGammaResultsL2(string name, string type, IAnalyzable analyzable, List<ICurveResult> curveResults)
        {
            var curveIndex = GetCurveIndex(curveResults, "gamma-x2");
			if (curveIndex == -1)
            {
                return;
            }
            var index = 0;
            foreach (var info in defaultProperties)
            {
                var varName = info.name;
                curveResults[curveIndex].PropertiesData[index++]
                    .AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + varName]]);
            }
            // The mapped variables are the lngammal1/lngammal2 entries, and Exp turns each
            // logarithm back into the coefficient; for example, a stored 0.693 gives about 2.0.
            var actCoff2Comp1 = Exp(analyzable.VariableValue[indexFirstGammal1]);
            var actCoff2Comp2 = Exp(analyzable.VariableValue[indexSecondGammal1]);
            var actCoff1Comp1 = Exp(analyzable.VariableValue[indexFirstGammal2]);
            var actCoff1Comp2 = Exp(analyzable.VariableValue[indexSecondGammal2]);

            if (analyzable.VariableValue[indexL1F] > analyzable.VariableValue[indexL2F] && type == "L2")
            {
                curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff2Comp1);
                curveResults[curveIndex].PropertiesData[index++].AddPoint(x1frac[0]);
                curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff2Comp2);
                curveResults[curveIndex].PropertiesData[index++].AddPoint(x1frac[1]);
            }
            else
            {
                curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff1Comp1);
                curveResults[curveIndex].PropertiesData[index++].AddPoint(x2frac[0]);
                curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff1Comp2);
                curveResults[curveIndex].PropertiesData[index++].AddPoint(x2frac[1]);
            }
        }

        /// <summary>
        /// Liquid1 branch. In curve 0 the x2 columns get 0 and the x1 columns get a liquid's
        /// fractions, plus y. In curve 1 (Liquid1) it writes T, P, x and y. For type "L1", liquid
        /// 2's fractions are used when liquid 2 is more abundant; bubble and dew types always use
        /// liquid 1.
        /// </summary>
        private void ReportVllePhaseL1(string name, IAnalyzable analyzable, int i, List<ICurveResult> curveResults, string type)
        {
            if (analyzable.VariableValue[indexL2F] > analyzable.VariableValue[indexL1F] && type == "L1")
            {
                curveResults[0].PropertiesData[i++].AddPoint(x2frac[0]);
                curveResults[0].PropertiesData[i++].AddPoint(0.0);
                curveResults[0].PropertiesData[i++].AddPoint(yfrac[0]);
                curveResults[0].PropertiesData[i++].AddPoint(x2frac[1]);
                curveResults[0].PropertiesData[i++].AddPoint(0.0);
                curveResults[0].PropertiesData[i++].AddPoint(yfrac[1]);
            }
            else
            {
                curveResults[0].PropertiesData[i++].AddPoint(x1frac[0]);
                curveResults[0].PropertiesData[i++].AddPoint(0.0);
                curveResults[0].PropertiesData[i++].AddPoint(yfrac[0]);
                curveResults[0].PropertiesData[i++].AddPoint(x1frac[1]);
                curveResults[0].PropertiesData[i++].AddPoint(0.0);
                curveResults[0].PropertiesData[i++].AddPoint(yfrac[1]);
            }

            i = 0;
            foreach (var info in defaultProperties)
            {
                var varName = info.name;
                curveResults[1].PropertiesData[i++]
                    .AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + varName]]);
            }
            if (analyzable.VariableValue[indexL2F] > analyzable.VariableValue[indexL1F] && type == "L1")
            {
                curveResults[1].PropertiesData[i++].AddPoint(x2frac[0]);
                curveResults[1].PropertiesData[i++].AddPoint(yfrac[0]);
            }
            else
            {
                curveResults[1].PropertiesData[i++].AddPoint(x1frac[0]);
                curveResults[1].PropertiesData[i++].AddPoint(yfrac[0]);
            }

            if (isGamma)
            {
                ReportGammaResultsL1(name, analyzable, curveResults, type, indexL2F, indexL1F);
            }
        }

        /// <summary>
        /// Without a three-phase point, fills gamma-x from liquid 1. With one, fills gamma-x1 using
        /// the same liquid choice as ReportVllePhaseL1. It returns silently if the curve is
        /// missing. The two index parameters take the place of the fields of the same names.
        /// </summary>
        private void ReportGammaResultsL1(string name, IAnalyzable analyzable, List<ICurveResult> curveResults,
                                           string type, int indexL2F, int indexL1F)
        {
			// heteroConditions decides the curve title, matching the set of curves that
			// SetGammaCurveResults created.
			if (heteroConditions.Count == 0)
			{
				var curveIndex = GetCurveIndex(curveResults, "gamma-x");
				if (curveIndex == -1)
				{
					return;
				}

				var index = 0;
				foreach (var info in defaultProperties)
				{
					var varName = info.name;
					curveResults[curveIndex].PropertiesData[index++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + varName]]);
				}
				var actCoff1Comp1 = Exp(analyzable.VariableValue[indexFirstGammal1]);
				var actCoff1Comp2 = Exp(analyzable.VariableValue[indexSecondGammal1]);

				curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff1Comp1);
				curveResults[curveIndex].PropertiesData[index++].AddPoint(x1frac[0]);
				curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff1Comp2);
				curveResults[curveIndex].PropertiesData[index++].AddPoint(x1frac[1]);
			}
			else
			{
				var curveIndex = GetCurveIndex(curveResults, "gamma-x1");
				if (curveIndex == -1)
				{
					return;
				}
				var index = 0;
				foreach (var info in defaultProperties)
				{
					var varName = info.name;
					curveResults[curveIndex].PropertiesData[index++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + varName]]);
				}
				var actCoff2Comp1 = Exp(analyzable.VariableValue[indexFirstGammal1]);
				var actCoff1Comp1 = Exp(analyzable.VariableValue[indexFirstGammal2]);
				var actCoff2Comp2 = Exp(analyzable.VariableValue[indexSecondGammal1]);
				var actCoff1Comp2 = Exp(analyzable.VariableValue[indexSecondGammal2]);

				if (analyzable.VariableValue[indexL2F] > analyzable.VariableValue[indexL1F] && type == "L1")
				{
					curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff1Comp1);
					curveResults[curveIndex].PropertiesData[index++].AddPoint(x2frac[0]);
					curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff1Comp2);
					curveResults[curveIndex].PropertiesData[index++].AddPoint(x2frac[1]);
				}
				else
				{
					curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff2Comp1);
					curveResults[curveIndex].PropertiesData[index++].AddPoint(x1frac[0]);
					curveResults[curveIndex].PropertiesData[index++].AddPoint(actCoff2Comp2);
					curveResults[curveIndex].PropertiesData[index++].AddPoint(x1frac[1]);
				}
			}
        }
        #endregion
        /// <summary>
        /// Appends one LLE point: T, P, then the two liquids' first-component fractions and their
        /// second-component fractions, in mass or mole terms.
        /// </summary>
        private void ReportLLEProperties(string name, IAnalyzable analyzable, ICurveResult curveResult)
        {
            GetMassOrMoleFractions(name, analyzable);

            var index = 0;
            foreach (var info in defaultProperties)
            {
                var varName = info.name;
                curveResult.PropertiesData[index++]
                    .AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + varName]]);
            }
            // With a three-phase point, the liquid richer in the first component always goes in
            // the second column, matching the x1 < x2 order in heteroConditions. Without one,
            // liquid 2 always comes first.
            if (hasHeteroAzeo && x1frac[0] < x2frac[0])
            {
                curveResult.PropertiesData[index++].AddPoint(x1frac[0]);
                curveResult.PropertiesData[index++].AddPoint(x2frac[0]);
                curveResult.PropertiesData[index++].AddPoint(x1frac[1]);
                curveResult.PropertiesData[index++].AddPoint(x2frac[1]);
            }
            else
            {
                curveResult.PropertiesData[index++].AddPoint(x2frac[0]);
                curveResult.PropertiesData[index++].AddPoint(x1frac[0]);
                curveResult.PropertiesData[index++].AddPoint(x2frac[1]);
                curveResult.PropertiesData[index++].AddPoint(x1frac[1]);
            }
        }

        /// <summary>
        /// Adds curves 0, 1 and 2 in that order: Vapor-Liquid Equilibrium (T, P and six fractions),
        /// Liquid1 (T, P, x, y) and the shared x = y line. Several methods rely on these positions.
        /// </summary>
        private static void SetUpCurveResultsForReportVlle(List<ICurveResult> curveResults, (List<IPropertyItem> propertyItemsVle, List<IPropertyItem> propertyItemsLle) items)
        {
            var propertyDataValues = new List<IPropertyDataPoints>(items.propertyItemsLle.Count);
            for (var i = 0; i < items.propertyItemsLle.Count; i++)
            {
                propertyDataValues.Add(new PropertyData());
            }
            curveResults.Add(new CurveResult(items.propertyItemsLle, propertyDataValues, "Vapor-Liquid Equilibrium", new Dictionary<string, string>
                                                                                                                     {
                                                                                                                         {"Title.T-x-y", "Vapor"},
                                                                                                                         {"Title.P-x-y", "Vapor"}
                                                                                                                     }));
            propertyDataValues = new List<IPropertyDataPoints>();
            for (var i = 0; i < items.propertyItemsVle.Count; i++)
            {
                propertyDataValues.Add(new PropertyData());
            }
            // SkipFromExcel is passed as curve metadata on Liquid1, as on the other helper curves.
            curveResults.Add(new CurveResult(items.propertyItemsVle, propertyDataValues, "Liquid1", new Dictionary<string, string> { { "SkipFromExcel", "SkipFromExcel" }}));
            // The same static curve object is added to every list. The existing comment in
            // CalculateBvlleDiagram explains why its points must not be cleared.
            curveResults.Add(XYIdentityCurve);
        }

        /// <summary>
        /// Builds two column lists that each start with T and P: the bubble-point list (x1 and y of
        /// the first component) and the dew-point list (x1, x2 and y for both components). They are
        /// returned as (bubble, dew).
        /// </summary>
        private (List<IPropertyItem> itemsToReportBubblePointTpd, List<IPropertyItem> itemsToReportDewPointTpd) SetUpPropertyItemsForReportVlle()
        {
            var itemsToReportDewPointTpd = new List<IPropertyItem>(defaultProperties.Count + dewPointComponentFractionsVlle.Count);
            var itemsToReportBubblePointTpd = new List<IPropertyItem>(defaultProperties.Count + bubblePointComponentFractionsVlle1.Count);

            PopulateProperties(defaultProperties, itemsToReportBubblePointTpd);
            PopulateProperties(bubblePointComponentFractionsVlle1, itemsToReportBubblePointTpd);

            PopulateProperties(defaultProperties, itemsToReportDewPointTpd);
            PopulateProperties(dewPointComponentFractionsVlle, itemsToReportDewPointTpd);

            return (itemsToReportBubblePointTpd, itemsToReportDewPointTpd);
        }

        /// <summary>
        /// Turns each descriptor into a PropertyItem named by its description, whose attribute
        /// dictionary holds "VarType" plus one entry per title mapped to itself. The tuple's name
        /// field is not used here.
        /// </summary>
        private static void PopulateProperties(IEnumerable<(string name, string description, string varType, IReadOnlyCollection<string> titles)> info,
                                               ICollection<IPropertyItem> propertyItems)
        {
            foreach (var data in info)
            {
                var description = data.description;
                var varType = data.varType;
                var titles = data.titles;
                var currentDictionaryForProperties = new Dictionary<string, string>
                                                     {
                                                         {"VarType", varType}
                                                     };
                if (titles != null)
                {
                    foreach (var title in titles)
                    {
                        // The indexer overwrites instead of throwing, so a repeated title leaves
                        // one entry.
                        currentDictionaryForProperties[title] = title;
                    }
                }
                propertyItems.Add(new PropertyItem(description, currentDictionaryForProperties));
            }
        }

        #region Util Methods
        /// <summary>
        /// Writes snapshot values back by name. Keys missing from VariableNameToIndex are skipped,
        /// so the snapshot may hold extra entries.
        /// </summary>
        private void RevertSnapShotOfInterval(IAnalyzable analyzable, Dictionary<string, double> variablesSnapshot)
        {
            foreach (var kv in variablesSnapshot)
            {
                int index;

                if (VariableNameToIndex.TryGetValue(kv.Key, out index))
                {
                    analyzable.VariableValue[index] = kv.Value;
                }
            }
        }

        /// <summary>
        /// Points VariableNameToIndex at the caller's map and resolves every index from keys
        /// "&lt;name&gt;.&lt;variable&gt;". A missing key gives -1, except for the vapor fraction.
        /// </summary>
        private void GetVariableIndex(string name, Dictionary<string, int> variableMap)
        {
            VariableNameToIndex = variableMap;
            indexTemp = VariableNameToIndex.ContainsKey((name + ".T")) ? VariableNameToIndex[(name + ".T")] : -1;
            indexPress = VariableNameToIndex.ContainsKey((name + ".P")) ? VariableNameToIndex[(name + ".P")] : -1;
            indexFirstCompz = VariableNameToIndex.ContainsKey((name + ".z[" + FirstComponentStr + "]")) ? VariableNameToIndex[(name + ".z[" + FirstComponentStr + "]")] : -1;
            indexSecondCompz = VariableNameToIndex.ContainsKey((name + ".z[" + SecondComponentStr + "]")) ? VariableNameToIndex[(name + ".z[" + SecondComponentStr + "]")] : -1;
            indexFirstCompx1 = VariableNameToIndex.ContainsKey((name + ".x1[" + FirstComponentStr + "]")) ? VariableNameToIndex[(name + ".x1[" + FirstComponentStr + "]")] : -1;
            indexSecondCompx1 = VariableNameToIndex.ContainsKey((name + ".x1[" + SecondComponentStr + "]")) ? VariableNameToIndex[(name + ".x1[" + SecondComponentStr + "]")] : -1;
            indexFirstCompx2 = VariableNameToIndex.ContainsKey((name + ".x2[" + FirstComponentStr + "]")) ? VariableNameToIndex[(name + ".x2[" + FirstComponentStr + "]")] : -1;
            indexSecondCompx2 = VariableNameToIndex.ContainsKey((name + ".x2[" + SecondComponentStr + "]")) ? VariableNameToIndex[(name + ".x2[" + SecondComponentStr + "]")] : -1;
            indexFirstCompy = VariableNameToIndex.ContainsKey((name + ".y[" + FirstComponentStr + "]")) ? VariableNameToIndex[(name + ".y[" + FirstComponentStr + "]")] : -1;
            indexSecondCompy = VariableNameToIndex.ContainsKey((name + ".y[" + SecondComponentStr + "]")) ? VariableNameToIndex[(name + ".y[" + SecondComponentStr + "]")] : -1;
            indexFirstGammal1 = VariableNameToIndex.ContainsKey((name + ".lngammal1[" + FirstComponentStr + "]")) ? VariableNameToIndex[(name + ".lngammal1[" + FirstComponentStr + "]")] : -1;
            indexSecondGammal1 = VariableNameToIndex.ContainsKey(name + ".lngammal1[" + SecondComponentStr + "]") ? VariableNameToIndex[(name + ".lngammal1[" + SecondComponentStr + "]")] : -1;
            indexFirstGammal2 = VariableNameToIndex.ContainsKey((name + ".lngammal2[" + FirstComponentStr + "]")) ? VariableNameToIndex[(name + ".lngammal2[" + FirstComponentStr + "]")] : -1;
            indexSecondGammal2 = VariableNameToIndex.ContainsKey((name + ".lngammal2[" + SecondComponentStr + "]")) ? VariableNameToIndex[(name + ".lngammal2[" + SecondComponentStr + "]")] : -1;
            indexL1F = VariableNameToIndex.ContainsKey((name + ".L1Fu")) ? VariableNameToIndex[(name + ".L1Fu")] : -1;
            indexL2F = VariableNameToIndex.ContainsKey((name + ".L2Fu")) ? VariableNameToIndex[(name + ".L2Fu")] : -1;
            // The vapor fraction prefers ".VFu", falls back to ".VF", and throws
            // KeyNotFoundException if neither key exists.
            indexVf = VariableNameToIndex.ContainsKey((name + ".VFu")) ? VariableNameToIndex[(name + ".VFu")] : VariableNameToIndex[(name + ".VF")];
            indexT = VariableNameToIndex.ContainsKey((name + ".T")) ? VariableNameToIndex[(name + ".T")] : -1;
            indexP = VariableNameToIndex.ContainsKey((name + ".P")) ? VariableNameToIndex[(name + ".P")] : -1;
        }
        #endregion
    }
}
