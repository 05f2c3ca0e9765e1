/*
 * Computes ternary phase diagram data by repeatedly solving the equation system held in the
 * simulation's analyzable object: binary and ternary azeotropes, and liquid-liquid tie lines, each
 * written as points into two curve results. The constructor reads the diagram specification from
 * an XML element. Each public calculation then resolves variable indexes from a name-to-index map,
 * builds a SystemSolver over the solvable part of the analyzed system, and writes feed
 * compositions, temperature, pressure or phase-fraction guesses into the shared VariableValue
 * array before each solve. Heterogeneous binary azeotropes found during an azeotrope run are kept
 * in an instance list, and the bubble-point tie-line method starts from them, so it depends on an
 * earlier azeotrope run on the same instance. Azeotrope points go to curveResults[0] and tie-line
 * points to curveResults[1].
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Math;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Holds the parsed specification, the report column layouts and the variable indexes as
    /// instance state, so one instance serves one diagram; the index fields stay -1 until a public
    /// calculation calls GetVariableIndex.
    /// </summary>
    public class TernaryPhaseThermoDiagram : ITernaryPhaseThermoDiagram
    {
        /// <summary>
        /// The specification must be parsed first, because the component names and the isVLLE flag
        /// it sets are used to build the azeotrope and tie-line column lists that follow.
        /// </summary>
        public TernaryPhaseThermoDiagram(XElement xmlResultsData)
        {
            GenerateTernaryPhaseDiagramSpecifications(xmlResultsData);
            if (this.isVLLE)
            {
                // Six azeotrope report columns: three liquid, then three vapor, in the order
                // ReportProperties writes them. AddPropertyItemForReport names each column after
                // the tuple's second element, so in both branches the columns are named x[first],
                // x[second], x[third], y[first], y[second], y[third].
                this.azeotropes = new List<(string y, string x, string dataType, IReadOnlyCollection<string> additionalInfoToAdd)>(6)
                {
                    ("y[" + this.FirstComponentStr + "]", "x[" + this.FirstComponentStr + "]", "Fraction", null),
                    ("y[" + this.SecondComponentStr + "]", "x[" + this.SecondComponentStr + "]", "Fraction", null),
                    ("y[" + this.ThirdComponentStr + "]", "x[" + this.ThirdComponentStr + "]", "Fraction", null),
                    ("y[" + this.FirstComponentStr + "]", "y[" + this.FirstComponentStr + "]", "Fraction", null),
                    ("y[" + this.SecondComponentStr + "]", "y[" + this.SecondComponentStr + "]", "Fraction", null),
                    ("y[" + this.ThirdComponentStr + "]", "y[" + this.ThirdComponentStr + "]", "Fraction", null),
                };
            }
            else
            {
                this.azeotropes = new (string y, string x, string dataType, IReadOnlyCollection<string> additionalInfoToAdd)[6]
                {
                    ("x[" + this.FirstComponentStr + "]", "x[" + this.FirstComponentStr + "]", "Fraction", null),
                    ("x[" + this.SecondComponentStr + "]", "x[" + this.SecondComponentStr + "]", "Fraction", null),
                    ("x[" + this.ThirdComponentStr + "]", "x[" + this.ThirdComponentStr + "]", "Fraction", null),
                    ("y[" + this.FirstComponentStr + "]", "y[" + this.FirstComponentStr + "]", "Fraction", null),
                    ("y[" + this.SecondComponentStr + "]", "y[" + this.SecondComponentStr + "]", "Fraction", null),
                    ("y[" + this.ThirdComponentStr + "]", "y[" + this.ThirdComponentStr + "]", "Fraction", null),
                };
            }
            // Tie-line report columns: the three first-liquid fractions, then the three
            // second-liquid fractions, matching the x1-then-x2 order of the six AddPoint calls in
            // the LLETieLines branch of ReportProperties.
            this.tieLines = new (string y, string x, string dataType, IReadOnlyCollection<string> additionalInfoToAdd)[6]
            {
                ("x1[" + this.FirstComponentStr + "]", "x1[" + this.FirstComponentStr + "]", "Fraction", null),
                ("x1[" + this.SecondComponentStr + "]", "x1[" + this.SecondComponentStr + "]", "Fraction", null),
                ("x1[" + this.ThirdComponentStr + "]", "x1[" + this.ThirdComponentStr + "]", "Fraction", null),
                ("x2[" + this.FirstComponentStr + "]", "x2[" + this.FirstComponentStr + "]", "Fraction", null),
                ("x2[" + this.SecondComponentStr + "]", "x2[" + this.SecondComponentStr + "]", "Fraction", null),
                ("x2[" + this.ThirdComponentStr + "]", "x2[" + this.ThirdComponentStr + "]", "Fraction", null),
            };
        }

        public string FirstComponentStr { get; set; }
        public string SecondComponentStr { get; set; }
        public string ThirdComponentStr { get; set; }
        /// <summary>
        /// Only read from the XML when CalculateAt is Temperature; in bubble-point mode it keeps
        /// its default of 0.
        /// </summary>
        public double ConstantTemperature { get; set; }
        public double ConstantPressure { get; set; }
        public TernaryCalculateAt CalculateAt { get; set; }
        /// <summary>
        /// Flag set built only from which option elements are present; when neither Azeotropes nor
        /// LLETielines exists it keeps its default value, and no HasFlag test below matches.
        /// </summary>
        public TernaryDiagramCalculationOptions CalculationOptions { get; set; }
        public Basis CompositionBasis { get; set; }
        /// <summary>
        /// Molecular weights in the order given in Input/MW; the mass-basis conversion in
        /// ReportProperties reads entries 0 to 2, so at least three values are needed when the
        /// basis is Mass.
        /// </summary>
        public IReadOnlyList<double> Mw => this.mw;
        /// <summary>
        /// Temperature and pressure columns that lead both curve results. The first element is the
        /// variable suffix ReportProperties looks up as name + ".T" or name + ".P". The second
        /// element becomes the column name ("Temperature", "Pressure").
        /// </summary>
        private readonly IReadOnlyList<(string y, string x, string dataType, IReadOnlyCollection<string> additionalInfoToAdd)> defaultProperties = 
            new List<(string y, string x, string dataType, IReadOnlyCollection<string> additionalInfoToAdd)>(2)
            {
                ("T", "Temperature", "Temperature",null),
                ("P", "Pressure", "Pressure",null)
            };

        /// <summary>
        /// Fills the public specification properties, the mw array and isVLLE from fixed XPath
        /// locations under the Input and CalculationOptions elements.
        /// </summary>
        private void GenerateTernaryPhaseDiagramSpecifications(XElement xmlResultsData)
        {
            // Casting a missing element to string yields null, so absent component names flow on
            // as null into the variable-name keys built later.
            this.FirstComponentStr = (string)xmlResultsData.XPathSelectElement("Input/First");
            this.SecondComponentStr = (string)xmlResultsData.XPathSelectElement("Input/Second");
            this.ThirdComponentStr = (string)xmlResultsData.XPathSelectElement("Input/Third");
            string compositionBasis = (string)xmlResultsData.XPathSelectElement("Input/CompositionBasis");
            // Any value other than exactly "Mass", including a missing element, selects mole
            // basis.
            this.CompositionBasis = compositionBasis == "Mass" ? Basis.Mass : Basis.Mole;
            string mwStrs = (string)xmlResultsData.XPathSelectElement("Input/MW");
            // Values are split on single spaces with empty entries dropped, so "18.015  46.07
            // 92.14" still gives three numbers. A missing MW element leaves mwStrs null and Split
            // throws.
            string[] mwStrArray = mwStrs.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            // double.Parse uses the current culture, so the decimal separator in the XML must
            // match it.
            this.mw = mwStrArray.Select(double.Parse).ToArray();
            string fixedStr = (string)xmlResultsData.XPathSelectElement("CalculationOptions/Fixed");
            // Only the exact text "BubblePointT" selects bubble-point mode; anything else, or no
            // element, means fixed temperature.
            this.CalculateAt = fixedStr == "BubblePointT" ? TernaryCalculateAt.BubblePointT : TernaryCalculateAt.Temperature;
            // The explicit double conversion of XElement throws when the element is missing, so a
            // Pressure element is required in both modes.
            this.ConstantPressure = (double)xmlResultsData.XPathSelectElement("CalculationOptions/Pressure");
            if (this.CalculateAt == TernaryCalculateAt.Temperature)
                this.ConstantTemperature = (double)xmlResultsData.XPathSelectElement("CalculationOptions/Temperature");
            // Only the presence of these elements matters; their content is never read.
            var calculationOptionsAzeotropes = xmlResultsData.XPathSelectElement("CalculationOptions/Azeotropes");
            var calculationOptionsLLETielines = xmlResultsData.XPathSelectElement("CalculationOptions/LLETielines");
            if (calculationOptionsAzeotropes != null && calculationOptionsLLETielines != null)
            {
                this.CalculationOptions = TernaryDiagramCalculationOptions.Azeotropes | TernaryDiagramCalculationOptions.LLETielines;
            }
            else if (calculationOptionsAzeotropes != null)
            {
                this.CalculationOptions = TernaryDiagramCalculationOptions.Azeotropes;
            }
            else if (calculationOptionsLLETielines != null)
            {
                this.CalculationOptions = TernaryDiagramCalculationOptions.LLETielines;
            }

            // Any Input/Phase element, whatever its text, switches the calculation into the
            // vapor-liquid-liquid mode that enables the heterogeneous azeotrope search.
            string compositionPhase = (string)xmlResultsData.XPathSelectElement("Input/Phase");
            if (compositionPhase != null)
                this.isVLLE = true;
        }

        /// <summary>
        /// Entry point for the azeotrope and LLE stages. It resolves indexes and appends the two
        /// curve results every time it runs, then runs either the full azeotrope search or, when
        /// only tie lines are requested, just the binary search. The second case fills
        /// binaryHeteroAzeotropes for CalculateLLETielinesBubblePoint without reporting azeotrope
        /// points.
        /// </summary>
        public void CalculateTernaryPhaseDiagramAzeotropes(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResults, Dictionary<string, int> variableMap)
        {
            GetVariableIndex(name, solnSimulation, variableMap);
            // The analyzer's Solvable result is the system that the SystemSolver below works on;
            // all later solves read and write solnSimulation.Analyzable.VariableValue.
            var analyzer = new EquationAnalyzer(solnSimulation.Analyzable, false);
            var systemToSolve = analyzer.AnalyzerResults.Solvable;
            // Appends the Azeotropes and LLETieLines curve results unconditionally.
            // ReportProperties writes to positions 0 and 1, so these must be the list's first two
            // entries.
            SetUpCurveResultsForReport(curveResults, SetUpPropertyItemsForReport());

            // The solver is disposed when the search ends, so it is created per call and passed
            // down to the private search methods.
            using (var systemSolver = new SystemSolver(systemToSolve, solnSimulation.Analyzable.Logger, solnSimulation.SolverFactoryUtils,
                solnSimulation.Analyzable.IsDiagnosticOptionAdded, solnSimulation.Analyzable))
            {
                // Sets the VF variable (found under .VFu or .VF) to 1e-5 before any search;
                // CalculateBinaryAzeotropes and CalculateTernaryAzeotrope set it again themselves.
                solnSimulation.Analyzable.VariableValue[this.indexVf] = 0.00001;
                // Azeotropes takes precedence: when both flags are set, the else branch is
                // skipped, and the full search already includes the binary pass that stores
                // heterogeneous azeotropes.
                if (this.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.Azeotropes))
                {
                    this.CalculateTernaryPhaseDiagramAzeotropes(name, solnSimulation.Analyzable, curveResults, systemSolver, variableMap);
                }
                else if (this.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.LLETielines))
                {
                    this.CalculateBinaryAzeotropes(name, solnSimulation.Analyzable, curveResults, systemSolver, variableMap);
                }
            }
        }

        /// <summary>
        /// Binary pairs are searched first, then the three-component Newton search. Both share the
        /// solver and the variable array, and CalculateBinaryAzeotropes restores the saved variable
        /// values after each reported binary result.
        /// </summary>
        private void CalculateTernaryPhaseDiagramAzeotropes(string name, IAnalyzable analyzable, 
            List<ICurveResult> curveResults, SystemSolver systemSolver, Dictionary<string, int> variableMap)
        {
            this.CalculateBinaryAzeotropes(name, analyzable, curveResults, systemSolver, variableMap);
            this.CalculateTernaryAzeotrope(name, analyzable, curveResults, systemSolver, variableMap);
        }

        /// <summary>
        /// For each of the three component pairs (0,1), (1,2) and (2,0), searches for a binary
        /// azeotrope. In VLLE mode it first tries a heterogeneous scan; if that fails, or VLLE is
        /// off, it runs a one-variable Newton search for a homogeneous azeotrope.
        /// </summary>
        private void CalculateBinaryAzeotropes(string name, IAnalyzable analyzable, 
            List<ICurveResult> curveResults, SystemSolver systemSolver, Dictionary<string, int> variableMap)
        {
            analyzable.VariableValue[this.indexVf] = 0.00001;
            // Snapshot taken after VF is set, so each revert restores this starting state,
            // including VF = 1e-5, before the next pair is searched.
            var initialSnapShotVariables = SaveSnapShotOfInterval(analyzable);
            // z variable indexes in component order; the pair for pass p is compIndex[p] and the
            // next entry, wrapping from 2 back to 0.
            int[] compIndex = { this.indexFirstCompz, this.indexSecondCompz, this.indexThirdCompz };
            // Scans binary feeds of the pair for a point that splits into two distinct liquid
            // phases. Returns true after storing, optionally reporting, and restoring the snapshot
            // at the first acceptable point. Returns false when all 99 steps fail.
            bool CalculateHeterogeneousAzeotrope(int index1, int index2, int indexV1, int iPass, Dictionary<string, int> map)
            {
                // stepCount = (int)(0.9998 / 0.01) = 99, so the feed fraction of index1 runs 0.01,
                // 0.02, ... 0.99.
                double startFraction = 0.0001; double endFraction = 0.9999; double stepFraction = 0.01; int stepCount = (int)((endFraction - startFraction) / stepFraction);
                int[] x1Indexes = { this.indexFirstCompx1, this.indexSecondCompx1, this.indexThirdCompx1 };
                int[] x2Indexes = { this.indexFirstCompx2, this.indexSecondCompx2, this.indexThirdCompx2 };
                // The x1 and x2 indexes of the pair's two components, with the same wrap from
                // component 2 back to component 0 as compIndex.
                int firstX1 = x1Indexes[iPass]; int firstX2 = x2Indexes[iPass]; int nextX1 = iPass == 2 ? x1Indexes[0] : x1Indexes[iPass + 1];
                // VF is set to 0 for the heterogeneous scan, in place of the 1e-5 used elsewhere.
                int nextX2 = iPass == 2 ? x2Indexes[0] : x2Indexes[iPass + 1]; analyzable.VariableValue[this.indexVf] = 0.0;
                for (int step = 1; step <= stepCount; step++)
                {
                    // Marks every sub-block unsolved and its parent equation sets uninitialized,
                    // so each Solve starts over instead of treating blocks as already solved from
                    // the previous step.
                    foreach (var block in systemSolver.SubBlocksToSolve)
                    {
                        block.SolvedState = SolvedStatus.Unsolved;
                        foreach (var unq in block.UniqueParentEquationSetIndexes)
                            block.GetParentEquationSet(unq).AlreadyInitialized = false;
                    }

                    // The pair's feed fractions always sum to 1 (the third component's z was
                    // zeroed by the caller), and both liquid-phase fractions restart at 0.5 as the
                    // initial guess.
                    analyzable.VariableValue[index1] = step * stepFraction; analyzable.VariableValue[index2] =
                        1.0 - analyzable.VariableValue[index1]; analyzable.VariableValue[this.indexL1f] = 0.5;
                    analyzable.VariableValue[this.indexL2f] = 0.5;
                    // Accepted only if the solve succeeds, the pair's fractions in both liquids
                    // are at least 1e-12, both liquid fractions exceed 1e-4, and the two liquids
                    // differ by more than 1e-5 in the first component, so the two liquid phases
                    // are distinct.
                    if (systemSolver.Solve(false) && !(analyzable.VariableValue[firstX1] < 1e-12)
                                                  &&
                                                  !(analyzable.VariableValue[firstX2] < 1e-12) &&
                                                  !(analyzable.VariableValue[nextX1] < 1e-12) &&
                                                  !(analyzable.VariableValue[nextX2] < 1e-12)
                                                  && analyzable.VariableValue[this.indexL1f] > 0.0001 &&
                                                  analyzable.VariableValue[this.indexL2f] > 0.0001 &&
                                                  Math.Abs(analyzable.VariableValue[firstX1] - analyzable.VariableValue[firstX2]) >
                                                  0.00001)
                    {
                        // Saves the point for the bubble-point tie-line search even when
                        // azeotropes are not reported.
                        this.StoreBinaryHeteroAzeotropeData(analyzable, iPass, 2, index2, index1, indexV1, this.indexT, this.indexP);
                        if (this.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.Azeotropes))
                        {
                            ReportProperties(name, analyzable, curveResults, "BinaryAzeotrope", map);
                        }
                        // Restores the snapshot so the next pair starts from the same variable
                        // values.
                        RevertSnapShotOfInterval(analyzable, initialSnapShotVariables, map);

                        return true;
                    }
                }
                return false;
            }
            // Newton search on the residual x1 - y1 for the pair, with a forward-difference slope
            // from a 1e-5 perturbation. It runs for up to 51 iterations and stops early on
            // convergence or on a failed solve.
            void CalculateHomogeneousAzeotrope(int iPass, int index2, int index1, int indexV1, Dictionary<string, int> map)
            {
                // Only SolvedState is reset, once before the iterations; parent equation sets are
                // not reset here, unlike in the heterogeneous scan.
                foreach (var block in systemSolver.SubBlocksToSolve)
                {
                    block.SolvedState = SolvedStatus.Unsolved;
                }

                // Leaves only the pair's first component at 0.5; the loop's first line then sets
                // the partner to 0.5, giving a 50/50 starting feed.
                analyzable.VariableValue[this.indexFirstCompz] = 0; analyzable.VariableValue[this.indexSecondCompz] = 0;
                analyzable.VariableValue[this.indexThirdCompz] = 0; analyzable.VariableValue[compIndex[iPass]] = 0.5;
                // liquid[1] and vapor[1] are filled by closure but only index 0 enters the
                // residuals and the update.
                var liquid = new double[2]; var vapor = new double[2]; var perturbedLiquid = new double[2]; var perturbedVapor = new double[2];
                for (var iteration = 0; iteration <= 50; iteration++)
                {
                    // Re-derives the partner fraction each pass, because the Newton update and
                    // clamping below change only index1.
                    analyzable.VariableValue[index2] = 1.0 - analyzable.VariableValue[index1];
                    // On a failed solve the snapshot is restored and the search for this pair ends
                    // without a result.
                    if (!systemSolver.Solve(false)) { RevertSnapShotOfInterval(analyzable, initialSnapShotVariables, map); break; }
                    liquid[0] = analyzable.VariableValue[index1]; liquid[1] = 1.0 - liquid[0]; vapor[0] = analyzable.VariableValue[indexV1]; vapor[1] = 1.0 - vapor[0];
                    // Residual at the current feed; the feed is then moved by +1e-5 to get the
                    // second point for the slope.
                    double residual = liquid[0] - vapor[0]; perturbedLiquid[0] = liquid[0] + 0.00001; perturbedLiquid[1] = 1.0 - perturbedLiquid[0];
                    analyzable.VariableValue[index1] = perturbedLiquid[0]; analyzable.VariableValue[index2] = perturbedLiquid[1];
                    if (!systemSolver.Solve(false)) { RevertSnapShotOfInterval(analyzable, initialSnapShotVariables, map); break; }
                    perturbedVapor[0] = analyzable.VariableValue[indexV1]; perturbedVapor[1] = 1.0 - perturbedVapor[0]; double perturbedResidual = perturbedLiquid[0] - perturbedVapor[0];
                    // Convergence is tested at the perturbed feed and also requires both fractions
                    // above 1e-6, so a pure-component end point is not reported as an azeotrope.
                    if (Math.Abs(perturbedResidual) < 0.0001 && perturbedLiquid[0] > 1e-6 && perturbedLiquid[1] > 1e-6)
                    {
                        if (this.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.Azeotropes))
                        {
                            this.ReportProperties(name, analyzable, curveResults, "BinaryAzeotrope", map);
                        }

                        RevertSnapShotOfInterval(analyzable, initialSnapShotVariables, map);
                        break;
                    }
                    // Newton step taken from the perturbed point. Example: residual 0.020 at x =
                    // 0.40 and 0.019999 at 0.40001 give slope -0.1 and correction 0.19999, so the
                    // next x is about 0.60001.
                    double slope = (perturbedResidual - residual) / 0.00001; double correction = -perturbedResidual / slope; analyzable.VariableValue[index1] += correction;
                    // Clamping keeps the next feed inside (0, 1), so the partner 1 - x never goes
                    // negative.
                    if (analyzable.VariableValue[index1] > 0.9999) { analyzable.VariableValue[index1] = 0.9999; }
                    if (analyzable.VariableValue[index1] < 0.0001) { analyzable.VariableValue[index1] = 0.0001; }
                }
                // Runs after every exit from the loop, including the already-reverted break paths
                // and exhaustion of all 51 iterations.
                RevertSnapShotOfInterval(analyzable, initialSnapShotVariables, map);
            }
            int[] compYIndex = { this.indexFirstCompy, this.indexSecondCompy, this.indexThirdCompy };
            // pass 0 pairs components 0 and 1, pass 1 pairs 1 and 2, and pass 2 pairs 2 and 0;
            // vaporIndex is the y of the pair's first component.
            for (int pass = 0; pass <= 2; pass++)
            {
                analyzable.VariableValue[this.indexFirstCompz] = 0; analyzable.VariableValue[this.indexSecondCompz] = 0;
                analyzable.VariableValue[this.indexThirdCompz] = 0; analyzable.VariableValue[compIndex[pass]] = 0.5;
                int firstIndex = compIndex[pass]; int vaporIndex = compYIndex[pass]; int secondIndex = pass == 2 ? compIndex[0] : compIndex[pass + 1];
                // The homogeneous search runs only when the heterogeneous scan is skipped (not
                // VLLE) or finds nothing.
                if (this.isVLLE && CalculateHeterogeneousAzeotrope(firstIndex, secondIndex, vaporIndex, pass, variableMap)) continue;
                CalculateHomogeneousAzeotrope(pass, secondIndex, firstIndex, vaporIndex, variableMap);
            }
        }
        
        /// <summary>
        /// Records a heterogeneous binary azeotrope as starting data for
        /// CalculateLLETielinesBubblePoint. Index1, Index2 and Index3 are component positions 0 to
        /// 2, with Index3 the third component. FirstComp and SecondComp are z variable indexes, and
        /// X1 and X2 are the values written to them.
        /// </summary>
        private void StoreBinaryHeteroAzeotropeData(IAnalyzable analyzable, int iPass, int last, int index2, int index1, int indexV1, int indexT, int indexP)
        {
            Azeotropes bstv;
            bstv = new Azeotropes();
            // For the wrapped pair (pass 2 = components 2 and 0), the order is flipped so that
            // component 0 comes first. Its fractions come from the vapor y of component 2: X1 = 1
            // - y, X2 = y.
            if (iPass == last)
            {
                bstv.Index1 = 0; bstv.Index2 = iPass; bstv.Index3 = iPass - 1; bstv.FirstComp = index2;
                bstv.SecondComp = index1; bstv.X1 = 1.0 - analyzable.VariableValue[indexV1];
                bstv.X2 = analyzable.VariableValue[indexV1];
            }
            else
            {
                // For passes 0 and 1 the pair stays in order and the third position is 2 or 0
                // respectively; X1 and X2 are the feed fractions at the accepted scan point.
                bstv.Index1 = iPass; bstv.Index2 = iPass + 1; bstv.Index3 = 0;
                if (iPass == 0) bstv.Index3 = 2;
                bstv.FirstComp = index1; bstv.SecondComp = index2; bstv.X1 = analyzable.VariableValue[index1];
                bstv.X2 = analyzable.VariableValue[index2];
            }
            // Temperature and pressure are taken from the solved state so the tie-line search can
            // start at the same conditions.
            bstv.Temp = analyzable.VariableValue[indexT]; bstv.Press = analyzable.VariableValue[indexP]; this.binaryHeteroAzeotropes.Add(bstv);
        }

        /// <summary>
        /// Two-variable Newton search for a ternary azeotrope on F = feed - vapor in the first two
        /// components, starting from feed (0.3, 0.3, 0.4). It uses forward-difference Jacobians and
        /// the damped update in SolveAndUpdateCompositionValues, and runs at most 50 iterations
        /// until the step norm reaches 1e-10 or below. Any failed solve abandons the search without
        /// reporting.
        /// </summary>
        private void CalculateTernaryAzeotrope(string name, IAnalyzable analyzable, 
            List<ICurveResult> curveResults, SystemSolver systemSolver, Dictionary<string, int> variableMap)
        {
            analyzable.VariableValue[this.indexVf] = 0.00001;
            // Resets all blocks and parent equation sets once, so the first solve does not reuse
            // state left by the binary searches.
            foreach (var block in systemSolver.SubBlocksToSolve)
            {
                block.SolvedState = SolvedStatus.Unsolved;

                foreach (var unq in block.UniqueParentEquationSetIndexes)
                {
                    block.GetParentEquationSet(unq).AlreadyInitialized = false;
                }
            }
            var feed = new double[3]; var vapor = new double[3]; var perturbedFeed = new double[3];
            var perturbedVapor = new double[3]; var residual = new double[2]; var estimate = new double[2]; var jacobian = new double[2, 2];
            // norm starts at 1.0 so the loop condition holds after a first iteration in which the
            // linear solve fails and the norm is passed back unchanged.
            int iteration = 0; double norm = 1.0; estimate[0] = 0.3; estimate[1] = 0.3;
            do
            {
                // The third fraction comes from closure, so the feed always sums to 1.
                feed[0] = estimate[0]; feed[1] = estimate[1]; feed[2] = 1.0 - feed[0] - feed[1];
                // UpdateCompositionsAndSolve returns true on failure, hence the early return.
                if (UpdateCompositionsAndSolve(feed)) { return; }
                vapor[0] = analyzable.VariableValue[this.indexFirstCompy]; vapor[1] = analyzable.VariableValue[this.indexSecondCompy];
                // Perturbs only the first fraction by 1e-5 and lets the third absorb the change,
                // to get the Jacobian column for x1.
                vapor[2] = 1.0 - vapor[0] - vapor[1]; perturbedFeed[0] = feed[0] + 0.00001; perturbedFeed[1] = feed[1]; perturbedFeed[2] = 1 - perturbedFeed[0] - perturbedFeed[1];
                if (UpdateCompositionsAndSolve(perturbedFeed)) { return; }
                perturbedVapor[0] = analyzable.VariableValue[this.indexFirstCompy]; perturbedVapor[1] = analyzable.VariableValue[this.indexSecondCompy];
                // Each derivative is (F at the perturbed feed - F at the base feed) / 1e-5 for one
                // residual component.
                perturbedVapor[2] = 1.0 - perturbedVapor[0] - perturbedVapor[1]; double dF1dx1 = (perturbedFeed[0] - perturbedVapor[0] - (feed[0] - vapor[0])) / 0.00001;
                // Restores the first fraction and perturbs the second, for the Jacobian column for
                // x2.
                double dF2dx1 = (perturbedFeed[1] - perturbedVapor[1] - (feed[1] - vapor[1])) / 0.00001; perturbedFeed[0] = feed[0]; perturbedFeed[1] = feed[1] + 0.00001;
                perturbedFeed[2] = 1 - perturbedFeed[0] - perturbedFeed[1];
                if (UpdateCompositionsAndSolve(perturbedFeed)) { return; }
                perturbedVapor[0] = analyzable.VariableValue[this.indexFirstCompy]; perturbedVapor[1] = analyzable.VariableValue[this.indexSecondCompy];
                perturbedVapor[2] = 1.0 - perturbedVapor[0] - perturbedVapor[1]; double dF1dx2 = (perturbedFeed[0] - perturbedVapor[0] - (feed[0] - vapor[0])) / 0.00001;
                // The residual passed to the linear solve is taken at the second perturbed feed
                // (second fraction + 1e-5), the last point solved.
                double dF2dx2 = (perturbedFeed[1] - perturbedVapor[1] - (feed[1] - vapor[1])) / 0.00001; residual[0] = perturbedFeed[0] - perturbedVapor[0]; residual[1] = perturbedFeed[1] - perturbedVapor[1];
                // Row i holds the derivatives of residual i, and column j the derivatives with
                // respect to feed fraction j.
                jacobian[0, 0] = dF1dx1; jacobian[0, 1] = dF1dx2; jacobian[1, 0] = dF2dx1; jacobian[1, 1] = dF2dx2;
                // Updates estimate in place; the returned norm is that of the full Newton step,
                // measured before its halving.
                norm = SolveAndUpdateCompositionValues(jacobian, residual, estimate, norm); iteration++;
            } while (norm > 1e-10 && iteration < 50);
            // Reported only when both residuals are under 1e-4 and the loop stopped on the norm
            // test rather than on the 50-iteration limit.
            if (Math.Abs(residual[0]) < 0.0001 && Math.Abs(residual[1]) < 0.0001 && norm <= 1e-10)
            {
                // Rejects a result in which any fraction of the last solved feed is below 1e-4, so
                // points on an edge or vertex are not reported as ternary.
                if (perturbedFeed.Any(xi => xi < 0.0001))
                    return;
                ReportProperties(name, analyzable, curveResults, "TernaryAzeotrope", variableMap);
            }

            // Writes a full feed vector into the three z variables and solves; returns true when
            // the solve fails.
            bool UpdateCompositionsAndSolve(double[] source)
            {
                // Zeroes three consecutive slots from indexFirstCompz, which assumes the z
                // variables are adjacent in the array; the three explicit writes below then set
                // them by their own indexes.
                for (int y = 0; y < 3; y++)
                {
                    analyzable.VariableValue[this.indexFirstCompz + y] = 0.0;
                }
                analyzable.VariableValue[this.indexFirstCompz] = source[0];
                analyzable.VariableValue[this.indexSecondCompz] = source[1];
                analyzable.VariableValue[this.indexThirdCompz] = source[2];
                return !systemSolver.Solve(false);
            }
        }

        /// <summary>
        /// Traces LLE tie lines at bubble-point conditions from the stored heterogeneous binary
        /// azeotropes. It tries them from the last stored to the first and stops after the first
        /// one that yields at least one tie line. An empty list produces no points.
        /// </summary>
        public void CalculateLLETielinesBubblePoint(string name, SolnSimulation solnSimulation, 
            List<ICurveResult> curveResult, 
            Dictionary<string, int> variableMap)
        {
            // Places the feed at the stored binary azeotrope: third fraction 0, temperature and
            // pressure from that azeotrope, and both liquid fractions guessed at 0.5.
            void InitializeBeforeSolve(int index)
            {
                solnSimulation.Analyzable.VariableValue[this.indexFirstCompz] = 0.0;
                solnSimulation.Analyzable.VariableValue[this.indexSecondCompz] = 0.0;
                solnSimulation.Analyzable.VariableValue[this.indexThirdCompz] = 0.0;
                solnSimulation.Analyzable.VariableValue[this.indexL1f] = 0.5;
                solnSimulation.Analyzable.VariableValue[this.indexL2f] = 0.5;
                solnSimulation.Analyzable.VariableValue[this.indexT] = this.binaryHeteroAzeotropes[index].Temp;
                solnSimulation.Analyzable.VariableValue[this.indexP] = this.binaryHeteroAzeotropes[index].Press;
                int firstComp = this.binaryHeteroAzeotropes[index].FirstComp; int secondComp = this.binaryHeteroAzeotropes[index].SecondComp;
                solnSimulation.Analyzable.VariableValue[firstComp] = this.binaryHeteroAzeotropes[index].X1;
                solnSimulation.Analyzable.VariableValue[secondComp] = this.binaryHeteroAzeotropes[index].X2;
            }

            this.GetVariableIndex(name, solnSimulation, variableMap);
            var analyzer = new EquationAnalyzer(solnSimulation.Analyzable, false);

            var systemToSolve = analyzer.AnalyzerResults.Solvable;
            // Curve results are added only to an empty list, so a list already filled by the
            // azeotrope run is reused at positions 0 and 1.
            if (curveResult.Count == 0)
                SetUpCurveResultsForReport(curveResult, SetUpPropertyItemsForReport());

            using (var systemSolver = new SystemSolver(systemToSolve, solnSimulation.Analyzable.Logger, solnSimulation.SolverFactoryUtils,
                solnSimulation.Analyzable.IsDiagnosticOptionAdded, solnSimulation.Analyzable))
            {
                var x1i = new double[3]; var x2i = new double[3]; var zzi = new double[3];
                // Dividing by sqrt(2) scales the two-component distance so that the largest
                // possible difference, (1, -1), has length 1.
                var lengthNorm = Math.Sqrt(2.0);
                // From the last solve's two liquid compositions, it computes the tie-line midpoint
                // in components index1 and index2, sets the next feed a small step from that
                // midpoint perpendicular to the tie line, writes it into z, and returns the scaled
                // tie-line length.
                double CalculateTieLines(int index1, int index2, int index3)
                {
                    x1i[0] = solnSimulation.Analyzable.VariableValue[this.indexFirstCompx1];
                    x1i[1] = solnSimulation.Analyzable.VariableValue[this.indexSecondCompx1];
                    x1i[2] = solnSimulation.Analyzable.VariableValue[this.indexThirdCompx1];
                    x2i[0] = solnSimulation.Analyzable.VariableValue[this.indexFirstCompx2];
                    x2i[1] = solnSimulation.Analyzable.VariableValue[this.indexSecondCompx2];
                    x2i[2] = solnSimulation.Analyzable.VariableValue[this.indexThirdCompx2];
                    var delComp = new double[3]; var normalStep = new double[3]; var midPoint = new double[3];
                    // Only the two pair components are differenced; the third follows from
                    // closure.
                    delComp[index1] = x1i[index1] - x2i[index1]; delComp[index2] = x1i[index2] - x2i[index2];
                    midPoint[index1] = x1i[index1] - delComp[index1] / 2.0; midPoint[index2] = x1i[index2] - delComp[index2] / 2.0;
                    midPoint[index3] = 1.0 - midPoint[index1] - midPoint[index2];
                    // Example: x1 = (0.8, 0.1, 0.1), x2 = (0.1, 0.8, 0.1) with index1 = 0, index2
                    // = 1 give delComp (0.7, -0.7), midpoint (0.45, 0.45, 0.1), and length
                    // sqrt(0.98) / 1.4142 = 0.7.
                    var delCompNorm = Math.Sqrt(delComp[index1] * delComp[index1] + delComp[index2] * delComp[index2]) / lengthNorm;
                    // The step is 3% of the length along index1, and the index2 part makes it
                    // orthogonal to delComp. In the example: 0.021 and -0.021 * 0.7 / -0.7 =
                    // 0.021.
                    var delNormal = delCompNorm * 0.03; normalStep[index1] = delNormal; normalStep[index2] = -normalStep[index1] * delComp[index1] / delComp[index2];
                    // The feed is the midpoint minus the step; in the example (0.429, 0.429,
                    // 0.142), so it moves toward the third component as the tie lines shorten.
                    normalStep[index3] = 1.0 - normalStep[index1] - normalStep[index2]; zzi[index1] = midPoint[index1] - normalStep[index1]; zzi[index2] = midPoint[index2] - normalStep[index2];
                    zzi[index3] = 1.0 - zzi[index1] - zzi[index2];
                    solnSimulation.Analyzable.VariableValue[this.indexFirstCompz] = zzi[0];
                    solnSimulation.Analyzable.VariableValue[this.indexSecondCompz] = zzi[1];
                    solnSimulation.Analyzable.VariableValue[this.indexThirdCompz] = zzi[2];
                    return delCompNorm;
                }
                if (this.binaryHeteroAzeotropes != null)
                {
                    // Walks the list backwards, so the azeotrope found in the latest pass is tried
                    // first.
                    for (int azeotrope = this.binaryHeteroAzeotropes.Count - 1; azeotrope >= 0; azeotrope--)
                    {
                        InitializeBeforeSolve(azeotrope);
                        // Positions 0 to 2 from the stored azeotrope, used as array indexes inside
                        // CalculateTieLines.
                        int comp1 = this.binaryHeteroAzeotropes[azeotrope].Index1; int comp2 = this.binaryHeteroAzeotropes[azeotrope].Index2;
                        int comp3 = this.binaryHeteroAzeotropes[azeotrope].Index3; double tieLineLength;
                        int tieLineCount = 0;
                        do
                        {
                            foreach (var block in systemSolver.SubBlocksToSolve)
                            {
                                block.SolvedState = SolvedStatus.Unsolved;
                                foreach (var unq in block.UniqueParentEquationSetIndexes)
                                    block.GetParentEquationSet(unq).AlreadyInitialized = false;
                            }

                            // A failed solve before any tie line moves on to the next azeotrope;
                            // after at least one tie line it ends the whole calculation.
                            if (!systemSolver.Solve(false)) { if (tieLineCount == 0) break; return; }
                            // A tie line counts only when both liquid fractions exceed 1e-4, i.e.
                            // two liquid phases really exist at this feed.
                            if (solnSimulation.Analyzable.VariableValue[this.indexL1f] > 0.0001 &&
                                solnSimulation.Analyzable.VariableValue[this.indexL2f] > 0.0001)
                            {
                                // The point is reported before CalculateTieLines overwrites z; the
                                // report reads T, P, x1 and x2, which the new feed does not
                                // change.
                                tieLineCount++; ReportProperties(name, solnSimulation.Analyzable, curveResult, "LLETieLines", variableMap);
                                tieLineLength = CalculateTieLines(comp1, comp2, comp3);
                                continue;
                            }

                            // Losing the two-phase split ends the trace the same way as a failed
                            // solve.
                            if (tieLineCount == 0) break;
                            return;
                        } while (tieLineLength > 0.02 && tieLineCount < 30);
                        if (tieLineCount > 0) return;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up variable indexes by names of the form name + ".T", name + ".z[component]", and
        /// so on; a name absent from the map leaves its index at -1.
        /// </summary>
        private void GetVariableIndex(string name, SolnSimulation solnSimulation, Dictionary<string, int> variableMap)
        {
            this.indexP = variableMap.ContainsKey(name + ".P") ? variableMap[name + ".P"] : -1;
            this.indexT = variableMap.ContainsKey(name + ".T") ? variableMap[name + ".T"] : -1;
            this.indexVf = variableMap.ContainsKey(name + ".VFu") ? variableMap[name + ".VFu"] : -1;
            // Prefers the ".VFu" variable and falls back to ".VF" only when that is absent.
            this.indexVf = (this.indexVf == -1) ? (variableMap.ContainsKey(name + ".VF") ? variableMap[name + ".VF"] : -1) : this.indexVf;
            this.indexL1f = variableMap.ContainsKey(name + ".L1Fu") ? variableMap[name + ".L1Fu"] : -1;
            this.indexL2f = variableMap.ContainsKey(name + ".L2Fu") ? variableMap[name + ".L2Fu"] : -1;
            // The keys use the component names read from the XML, so they must match the component
            // labels in the variable map exactly.
            this.indexFirstCompz = variableMap.ContainsKey(name + ".z[" + this.FirstComponentStr + "]") ? variableMap[name + ".z[" + this.FirstComponentStr + "]"] : -1;
            this.indexSecondCompz = variableMap.ContainsKey(name + ".z[" + this.SecondComponentStr + "]") ? variableMap[name + ".z[" + this.SecondComponentStr + "]"] : -1;
            this.indexThirdCompz = variableMap.ContainsKey(name + ".z[" + this.ThirdComponentStr + "]") ? variableMap[name + ".z[" + this.ThirdComponentStr + "]"] : -1;
            this.indexFirstCompx = variableMap.ContainsKey(name + ".x[" + this.FirstComponentStr + "]") ? variableMap[name + ".x[" + this.FirstComponentStr + "]"] : -1;
            this.indexSecondCompx = variableMap.ContainsKey(name + ".x[" + this.SecondComponentStr + "]") ? variableMap[name + ".x[" + this.SecondComponentStr + "]"] : -1;
            this.indexThirdCompx = variableMap.ContainsKey(name + ".x[" + this.ThirdComponentStr + "]") ? variableMap[name + ".x[" + this.ThirdComponentStr + "]"] : -1;
            this.indexFirstCompx1 = variableMap.ContainsKey(name + ".x1[" + this.FirstComponentStr + "]") ? variableMap[name + ".x1[" + this.FirstComponentStr + "]"] : -1;
            this.indexSecondCompx1 = variableMap.ContainsKey(name + ".x1[" + this.SecondComponentStr + "]") ? variableMap[name + ".x1[" + this.SecondComponentStr + "]"] : -1;
            this.indexThirdCompx1 = variableMap.ContainsKey(name + ".x1[" + this.ThirdComponentStr + "]") ? variableMap[name + ".x1[" + this.ThirdComponentStr + "]"] : -1;
            this.indexFirstCompx2 = variableMap.ContainsKey(name + ".x2[" + this.FirstComponentStr + "]") ? variableMap[name + ".x2[" + this.FirstComponentStr + "]"] : -1;
            this.indexSecondCompx2 = variableMap.ContainsKey(name + ".x2[" + this.SecondComponentStr + "]") ? variableMap[name + ".x2[" + this.SecondComponentStr + "]"] : -1;
            this.indexThirdCompx2 = variableMap.ContainsKey(name + ".x2[" + this.ThirdComponentStr + "]") ? variableMap[name + ".x2[" + this.ThirdComponentStr + "]"] : -1;
            this.indexFirstCompy = variableMap.ContainsKey(name + ".y[" + this.FirstComponentStr + "]") ? variableMap[name + ".y[" + this.FirstComponentStr + "]"] : -1;
            this.indexSecondCompy = variableMap.ContainsKey(name + ".y[" + this.SecondComponentStr + "]") ? variableMap[name + ".y[" + this.SecondComponentStr + "]"] : -1;
            this.indexThirdCompy = variableMap.ContainsKey(name + ".y[" + this.ThirdComponentStr + "]") ? variableMap[name + ".y[" + this.ThirdComponentStr + "]"] : -1;
        }

        /// <summary>
        /// Traces LLE tie lines at the fixed ConstantTemperature and ConstantPressure. For each
        /// binary edge, taken in the order (2,0), (1,2), (0,1), it scans binary feeds for the first
        /// two-liquid split. From there it steps inward, reporting tie lines until they become
        /// short, a feed leaves the triangle, or a count limit is reached.
        /// </summary>
        public void CalculateLLETieLinesFromTP(string name, SolnSimulation solnSimulation, 
            List<ICurveResult> curveResult, Dictionary<string, int> variableMap)
        {
            this.GetVariableIndex(name, solnSimulation, variableMap);
            var analyzer = new EquationAnalyzer(solnSimulation.Analyzable, false);
            var systemToSolve = analyzer.AnalyzerResults.Solvable;
            if (curveResult.Count == 0)
                SetUpCurveResultsForReport(curveResult, SetUpPropertyItemsForReport());

            using (var systemSolver = new SystemSolver(systemToSolve, solnSimulation.Analyzable.Logger, solnSimulation.SolverFactoryUtils,
                solnSimulation.Analyzable.IsDiagnosticOptionAdded, solnSimulation.Analyzable))
            {
                // Temperature and pressure are set once for the whole trace; later solves are
                // expected to leave them at these values.
                solnSimulation.Analyzable.VariableValue[this.indexT] = this.ConstantTemperature;
                solnSimulation.Analyzable.VariableValue[this.indexP] = this.ConstantPressure;
                var x1i = new double[3]; var x2i = new double[3]; var zzi = new double[3];
                var lengthNorm = Math.Sqrt(2.0);
                // Maps component position to z variable index; CalculateTieLines reverses this
                // with Array.IndexOf, so it takes z indexes rather than the positions used by the
                // bubble-point version.
                int[] compIndex = new int[] { this.indexFirstCompz, this.indexSecondCompz, this.indexThirdCompz };
                double CalculateTieLines(int indexComp1, int indexComp2, int indexComp3)
                {
                    x1i[0] = solnSimulation.Analyzable.VariableValue[this.indexFirstCompx1];
                    x1i[1] = solnSimulation.Analyzable.VariableValue[this.indexSecondCompx1];
                    x1i[2] = solnSimulation.Analyzable.VariableValue[this.indexThirdCompx1];
                    x2i[0] = solnSimulation.Analyzable.VariableValue[this.indexFirstCompx2];
                    x2i[1] = solnSimulation.Analyzable.VariableValue[this.indexSecondCompx2];
                    x2i[2] = solnSimulation.Analyzable.VariableValue[this.indexThirdCompx2];
                    var delComp = new double[3];
                    var normalStep = new double[3];
                    var midPoint = new double[3];
                    var i1 = Array.IndexOf(compIndex, indexComp1);
                    var i2 = Array.IndexOf(compIndex, indexComp2);
                    var i3 = Array.IndexOf(compIndex, indexComp3);
                    delComp[i1] = x1i[i1] - x2i[i1];
                    delComp[i2] = x1i[i2] - x2i[i2];
                    midPoint[i1] = x1i[i1] - delComp[i1] / 2.0;
                    midPoint[i2] = x1i[i2] - delComp[i2] / 2.0;
                    midPoint[i3] = 1.0 - midPoint[i1] - midPoint[i2];
                    var delCompNorm = Math.Sqrt(delComp[i1] * delComp[i1] + delComp[i2] * delComp[i2]) / lengthNorm;
                    var delNormal = delCompNorm * 0.03; normalStep[i1] = delNormal; normalStep[i2] = -normalStep[i1] * delComp[i1] / delComp[i2];
                    normalStep[i3] = 1.0 - normalStep[i1] - normalStep[i2]; zzi[i1] = midPoint[i1] - normalStep[i1]; zzi[i2] = midPoint[i2] - normalStep[i2]; zzi[i3] = 1.0 - zzi[i1] - zzi[i2];
                    solnSimulation.Analyzable.VariableValue[this.indexFirstCompz] = zzi[0];
                    solnSimulation.Analyzable.VariableValue[this.indexSecondCompz] = zzi[1];
                    solnSimulation.Analyzable.VariableValue[this.indexThirdCompz] = zzi[2];

                    return delCompNorm;
                }
                for (int pass = 2; pass >= 0; pass--)
                {
                    solnSimulation.Analyzable.VariableValue[this.indexFirstCompz] = 0.0;
                    solnSimulation.Analyzable.VariableValue[this.indexSecondCompz] = 0.0;
                    solnSimulation.Analyzable.VariableValue[this.indexThirdCompz] = 0.0;
                    solnSimulation.Analyzable.VariableValue[compIndex[pass]] = 0.5;
                    solnSimulation.Analyzable.VariableValue[this.indexL1f] = 0.5;
                    solnSimulation.Analyzable.VariableValue[this.indexL2f] = 0.5;
                    // comp3 is the component not in the pair: pass 2 gives (2,0,1), pass 1 gives
                    // (1,2,0), pass 0 gives (0,1,2), as positions in compIndex.
                    int comp1 = compIndex[pass]; int comp2 = pass == 2 ? compIndex[0] : compIndex[pass + 1]; int comp3 = compIndex[2];
                    if (pass == 2) { comp3 = compIndex[1]; }
                    else if (pass == 1) { comp3 = compIndex[0]; }
                    // VF is held at 0 for the fixed temperature and pressure scan.
                    solnSimulation.Analyzable.VariableValue[this.indexVf] = 0.0;
                    // Binary feed fractions 0.01 to 0.99 in steps of 0.01 along the edge between
                    // comp1 and comp2.
                    for (int step = 1; step <= 99; step++)
                    {
                        foreach (var block in systemSolver.SubBlocksToSolve)
                        {
                            block.SolvedState = SolvedStatus.Unsolved;
                            foreach (var unq in block.UniqueParentEquationSetIndexes)
                                block.GetParentEquationSet(unq).AlreadyInitialized = false;
                        }

                        solnSimulation.Analyzable.VariableValue[comp1] = step * 0.01;
                        solnSimulation.Analyzable.VariableValue[comp2] = 1.0 - solnSimulation.Analyzable.VariableValue[comp1];
                        solnSimulation.Analyzable.VariableValue[this.indexL1f] = 0.5;
                        solnSimulation.Analyzable.VariableValue[this.indexL2f] = 0.5;
                        var flag = systemSolver.Solve(false);
                        // Steps that fail to solve or give one liquid phase are skipped, and the
                        // scan moves on along the edge.
                        if (!flag || solnSimulation.Analyzable.VariableValue[this.indexL1f] <= 0.0001 ||
                            solnSimulation.Analyzable.VariableValue[this.indexL2f] <= 0.0001)
                        {
                            continue;
                        }
                        int tieLineCount = 0;
                        int failedCount = 0;
                        // Computes the first tie line's length and already moves the feed inside
                        // the triangle for the next solve.
                        var tieLineLength = CalculateTieLines(comp1, comp2, comp3);
                        // A first tie line of length 0.02 or less ends the scan of this edge
                        // without reporting.
                        if (tieLineLength <= 0.02) break;
                        tieLineCount++; ReportProperties(name, solnSimulation.Analyzable, curveResult, "LLETieLines", variableMap);
                        // Inward trace: each solve restarts from a fresh solver state with both
                        // liquid fractions guessed at 0.5.
                        do
                        {
                            foreach (var block in systemSolver.SubBlocksToSolve)
                            {
                                block.SolvedState = SolvedStatus.Unsolved;
                                foreach (var unq in block.UniqueParentEquationSetIndexes)
                                    block.GetParentEquationSet(unq).AlreadyInitialized = false;
                            }

                            solnSimulation.Analyzable.VariableValue[this.indexL1f] = 0.5;
                            solnSimulation.Analyzable.VariableValue[this.indexL2f] = 0.5;
                            // A failed solve still goes through the two-phase test below; it then
                            // only moves the feed and is not reported.
                            flag = systemSolver.Solve(false);
                            if (solnSimulation.Analyzable.VariableValue[this.indexL1f] > 0.0001 &&
                                solnSimulation.Analyzable.VariableValue[this.indexL2f] > 0.0001)
                            {
                                if (flag) { tieLineCount++; ReportProperties(name, solnSimulation.Analyzable, curveResult, "LLETieLines", variableMap); }
                                tieLineLength = CalculateTieLines(comp1, comp2, comp3);
                                // Stops once the next feed has a negative fraction in any
                                // component, i.e. lies outside the composition triangle.
                                if (zzi[0] < 0.0 || zzi[1] < 0.0) break;
                                if (!(zzi[2] < 0.0)) continue;
                                break;
                            }
                            // One-phase results leave the feed unchanged and count toward the
                            // limit of 20 such results.
                            failedCount++;
                        } while (tieLineLength > 0.02 && tieLineCount < 30 && failedCount < 20);
                        // Once an edge yields any tie line, the scan of that edge ends and the
                        // next pass begins.
                        if (tieLineCount > 0) { break; }
                    }
                }
            }
        }

        /// <summary>
        /// Solves jacobian * delta = f with a two-unknown linear solver from the factory and
        /// applies a half step x -= 0.5 * delta. It returns the L2 norm of delta, or the incoming
        /// norm when the linear solve fails, in which case x is left unchanged.
        /// </summary>
        private static double SolveAndUpdateCompositionValues(double[,] jacobian, double[] f, double[] x, double norm)
        {
            // Entries are given row by row: (0,0), (0,1), (1,0), (1,1).
            var matrix = new DenseMatrix(2, 2).Fill(new[] { jacobian[0, 0], jacobian[0, 1], jacobian[1, 0], jacobian[1, 1] });
            matrix.ToSparseMatrix();
            using (var thermoDiagramLinearSolver = SolverFactory.ThermoDiagramLinearSolverFactory.CreateLinearSolver(2))
            {
                for (int row = 0; row < 2; row++)
                {
                    for (int column = 0; column < 2; column++) { thermoDiagramLinearSolver.SetA(row, column, matrix[row, column]); }
                }
                for (int index = 0; index < 2; index++) { thermoDiagramLinearSolver.SetB(index, f[index]); }

                if (thermoDiagramLinearSolver.Solve())
                {
                    var delta = thermoDiagramLinearSolver.GetXVector();
                    // Halving the step damps the Newton update. Example: delta (0.02, -0.04) moves
                    // estimate (0.3, 0.3) to (0.29, 0.32), and the norm returned is sqrt(0.0004 +
                    // 0.0016) = about 0.0447.
                    for (int i = 0; i < 2; i++) { x[i] -= 0.5 * delta[i]; }
                    norm = SimSciMath.L2Norm(delta);
                }

                return norm;
            }
        }

        /// <summary>
        /// Captures every variable value keyed by its name. If two indexes share a name, the later
        /// value is the one kept.
        /// </summary>
        private static Dictionary<string, double> SaveSnapShotOfInterval(IAnalyzable analyzable)
        {
            var dataSnapshot = new Dictionary<string, double>(analyzable.VariableCount);
            for (var i = 0; i < analyzable.VariableCount; i++)
            {
                string name = analyzable.GetVariableName(i);
                dataSnapshot[name] = analyzable.VariableValue[i];
            }

            return dataSnapshot;
        }
        /// <summary>
        /// Writes snapshot values back by name through variableMap; names the map does not contain
        /// are skipped, so only mapped variables are restored.
        /// </summary>
        private static void RevertSnapShotOfInterval(IAnalyzable analyzable, Dictionary<string, double> variablesSnapshot,
            Dictionary<string, int> variableMap)
        {
            foreach (var item in variablesSnapshot)
            {
                int index = variableMap.ContainsKey(item.Key) ? variableMap[item.Key] : -1;
                if (index >= 0)
                    analyzable.VariableValue[index] = item.Value;
            }
        }

        /// <summary>
        /// Builds the column definitions for both curve results: temperature and pressure first,
        /// then the six azeotrope columns or the six tie-line columns, so each list holds eight
        /// items.
        /// </summary>
        private (List<IPropertyItem> azeotropePropertyItem, List<IPropertyItem> tieLinesPropertyItem) SetUpPropertyItemsForReport()
        {
            var azeotropePropertyItem = new List<IPropertyItem>(defaultProperties.Count + azeotropes.Count);
            var tieLinesPropertyItem = new List<IPropertyItem>(defaultProperties.Count + tieLines.Count);

            AddPropertyItemForReport(defaultProperties, azeotropePropertyItem);
            AddPropertyItemForReport(azeotropes, azeotropePropertyItem);

            AddPropertyItemForReport(defaultProperties, tieLinesPropertyItem);
            AddPropertyItemForReport(tieLines, tieLinesPropertyItem);

            return (azeotropePropertyItem, tieLinesPropertyItem);
        }

        /// <summary>
        /// Appends one empty data series per column. The azeotrope result is added first and the
        /// tie-line result second, which is the 0/1 order ReportProperties writes to.
        /// </summary>
        private static void SetUpCurveResultsForReport(List<ICurveResult> curveResults,
            (List<IPropertyItem> azeotropePropertyItem, List<IPropertyItem> tieLinesPropertyItem) items)
        {
            var curveResultProperties = new List<IPropertyDataPoints>();
            for (int j = 0; j < items.azeotropePropertyItem.Count; j++)
                curveResultProperties.Add(new PropertyData());
            curveResults.Add(new CurveResult(items.azeotropePropertyItem, curveResultProperties, "Azeotropes",
                new Dictionary<string, string> { { "TernaryDiagramCalculationOptions", "Azeotropes" } }));

            curveResultProperties = new List<IPropertyDataPoints>();
            for (int j = 0; j < items.tieLinesPropertyItem.Count; j++)
                curveResultProperties.Add(new PropertyData());
            curveResults.Add(new CurveResult(items.tieLinesPropertyItem, curveResultProperties, "LLETieLines",
                new Dictionary<string, string> { { "TernaryDiagramCalculationOptions", "LLETielines" } }));
        }

        /// <summary>
        /// Appends one row of points to the matching curve result. Columns 0 and 1 hold T and P,
        /// and columns 2 to 7 hold the compositions in the column order set by the constructor.
        /// Compositions are converted to mass fractions first when the basis is Mass.
        /// </summary>
        private void ReportProperties(string name, IAnalyzable analyzable, IReadOnlyList<ICurveResult> curveResults,
            string type, Dictionary<string, int> variableMap)
        {
            // Both azeotrope kinds share curveResults[0]; a ternary point is also marked by its
            // row number.
            if (type == "TernaryAzeotrope" || type == "BinaryAzeotrope")
            {
                var liquid = new double[3];
                var vapor = new double[3];
                vapor[0] = analyzable.VariableValue[this.indexFirstCompy];
                vapor[1] = analyzable.VariableValue[this.indexSecondCompy];
                vapor[2] = analyzable.VariableValue[this.indexThirdCompy];
                if (this.isVLLE)
                {
                    liquid[0] = analyzable.VariableValue[this.indexFirstCompy];
                    liquid[1] = analyzable.VariableValue[this.indexSecondCompy];
                    liquid[2] = analyzable.VariableValue[this.indexThirdCompy];
                }
                else
                {
                    liquid[0] = analyzable.VariableValue[this.indexFirstCompx];
                    liquid[1] = analyzable.VariableValue[this.indexSecondCompx];
                    liquid[2] = analyzable.VariableValue[this.indexThirdCompx];
                }
                // Mass fraction w_i = x_i * Mw_i / sum(x_j * Mw_j). Example: x = (0.5, 0.5, 0), Mw
                // = (18, 46, 1) give a mixture weight of 32 and w = (0.28125, 0.71875, 0).
                if (this.CompositionBasis == Basis.Mass)
                {
                    double vaporMw = vapor[0] * this.mw[0] + vapor[1] * this.mw[1] + vapor[2] * this.mw[2];
                    double liquidMw = liquid[0] * this.mw[0] + liquid[1] * this.mw[1] + liquid[2] * this.mw[2];
                    liquid[0] = liquid[0] * this.mw[0] / liquidMw;
                    liquid[1] = liquid[1] * this.mw[1] / liquidMw;
                    liquid[2] = liquid[2] * this.mw[2] / liquidMw;
                    vapor[0] = vapor[0] * this.mw[0] / vaporMw;
                    vapor[1] = vapor[1] * this.mw[1] / vaporMw;
                    vapor[2] = vapor[2] * this.mw[2] / vaporMw;
                }
                int index = 0;
                foreach (var property in this.defaultProperties)
                {
                    // The dictionary indexer throws if name + ".T" or name + ".P" is not in the
                    // map, so both must exist before any point is reported.
                    curveResults[0].PropertiesData[index++].AddPoint(analyzable.VariableValue[variableMap[name + "." + property.y]]);
                }
                curveResults[0].PropertiesData[index++].AddPoint(liquid[0]);
                curveResults[0].PropertiesData[index++].AddPoint(liquid[1]);
                curveResults[0].PropertiesData[index++].AddPoint(liquid[2]);
                curveResults[0].PropertiesData[index++].AddPoint(vapor[0]);
                curveResults[0].PropertiesData[index++].AddPoint(vapor[1]);
                curveResults[0].PropertiesData[index++].AddPoint(vapor[2]);
                if (type == "TernaryAzeotrope")
                {
                    // Stores, on the temperature column's attributes, the row index of the point
                    // just added (T-column point count minus one), so the ternary azeotrope row
                    // can be found among the binary rows.
                    curveResults[0].PropertyItems[0].Attributes["SinglePoint.Ternary Azeotrope"] =
                        (curveResults[0].PropertiesData[0].Points.Count - 1).ToString(CultureInfo.InvariantCulture);
                }
            }
            // Tie-line rows go to curveResults[1]. The phases are ordered so that the liquid
            // listed first keeps the same relation in component 0 as in the first recorded row.
            if (type == "LLETieLines")
            {
                var x1 = new double[3];
                var x2 = new double[3];
                x1[0] = analyzable.VariableValue[this.indexFirstCompx1];
                x1[1] = analyzable.VariableValue[this.indexSecondCompx1];
                x1[2] = analyzable.VariableValue[this.indexThirdCompx1];
                x2[0] = analyzable.VariableValue[this.indexFirstCompx2];
                x2[1] = analyzable.VariableValue[this.indexSecondCompx2];
                x2[2] = analyzable.VariableValue[this.indexThirdCompx2];
                if (this.CompositionBasis == Basis.Mass)
                {
                    double x1Mw = x1[0] * this.mw[0] + x1[1] * this.mw[1] + x1[2] * this.mw[2];
                    double x2Mw = x2[0] * this.mw[0] + x2[1] * this.mw[1] + x2[2] * this.mw[2];
                    x1[0] = x1[0] * this.mw[0] / x1Mw;
                    x1[1] = x1[1] * this.mw[1] / x1Mw;
                    x1[2] = x1[2] * this.mw[2] / x1Mw;
                    x2[0] = x2[0] * this.mw[0] / x2Mw;
                    x2[1] = x2[1] * this.mw[1] / x2Mw;
                    x2[2] = x2[2] * this.mw[2] / x2Mw;
                }
                int index = 0;
                foreach (var property in this.defaultProperties)
                {
                    curveResults[1].PropertiesData[index++].AddPoint(analyzable.VariableValue[variableMap[name + "." + property.y]]);
                }
                // Compares the first recorded row's first-phase component 0 (column 2) with its
                // second-phase component 0 (column 5). It is false when nothing is recorded yet,
                // and the Count == 0 test below then takes x1 first.
                bool firstPhaseLower = curveResults[1].PropertiesData[index].Points.Count >= 1 &&
                    curveResults[1].PropertiesData[index].Points[0] < curveResults[1].PropertiesData[index + 3].Points[0];
                // Example: if the first row had 0.1 in column 2 and 0.7 in column 5, a later x1[0]
                // = 0.6 with x2[0] = 0.2 is written swapped, so column 2 again holds the lower
                // value.
                if (curveResults[1].PropertiesData[index].Points.Count == 0 ||
                    (firstPhaseLower && x1[0] < x2[0]) || (!firstPhaseLower && x1[0] > x2[0]))
                {
                    curveResults[1].PropertiesData[index++].AddPoint(x1[0]);
                    curveResults[1].PropertiesData[index++].AddPoint(x1[1]);
                    curveResults[1].PropertiesData[index++].AddPoint(x1[2]);
                    curveResults[1].PropertiesData[index++].AddPoint(x2[0]);
                    curveResults[1].PropertiesData[index++].AddPoint(x2[1]);
                    curveResults[1].PropertiesData[index++].AddPoint(x2[2]);
                    return;
                }
                curveResults[1].PropertiesData[index++].AddPoint(x2[0]);
                curveResults[1].PropertiesData[index++].AddPoint(x2[1]);
                curveResults[1].PropertiesData[index++].AddPoint(x2[2]);
                curveResults[1].PropertiesData[index++].AddPoint(x1[0]);
                curveResults[1].PropertiesData[index++].AddPoint(x1[1]);
                curveResults[1].PropertiesData[index++].AddPoint(x1[2]);
            }
        }

        /// <summary>
        /// Azeotrope and tie-line column definitions fixed in the constructor and read only by
        /// SetUpPropertyItemsForReport.
        /// </summary>
        private readonly IReadOnlyList<(string y, string x, string dataType, IReadOnlyCollection<string> additionalInfoToAdd)> azeotropes;
        private readonly IReadOnlyList<(string y, string x, string dataType, IReadOnlyCollection<string> additionalInfoToAdd)> tieLines;
        /// <summary>
        /// Filled by StoreBinaryHeteroAzeotropeData and read by CalculateLLETielinesBubblePoint.
        /// The shown code never clears it, so repeated azeotrope runs on one instance append to it.
        /// </summary>
        private readonly IList<Azeotropes> binaryHeteroAzeotropes = new List<Azeotropes>();
        private double[] mw;
        /// <summary>
        /// Set when the XML has an Input/Phase element. It enables the heterogeneous scan and
        /// selects the VLLE column names and the liquid source in ReportProperties.
        /// </summary>
        private bool isVLLE;
        /// <summary>
        /// Indexes into VariableValue resolved by GetVariableIndex; -1 means not found or not yet
        /// resolved.
        /// </summary>
        private int indexT = -1;
        private int indexP = -1;
        private int indexFirstCompz = -1;
        private int indexSecondCompz = -1;
        private int indexThirdCompz = -1;
        private int indexFirstCompx = -1;
        private int indexSecondCompx = -1;
        private int indexThirdCompx = -1;
        private int indexFirstCompy = -1;
        private int indexSecondCompy = -1;
        private int indexThirdCompy = -1;
        private int indexVf = -1;
        private int indexFirstCompx1 = -1;
        private int indexSecondCompx1 = -1;
        private int indexThirdCompx1 = -1;
        private int indexFirstCompx2 = -1;
        private int indexSecondCompx2 = -1;
        private int indexThirdCompx2 = -1;
        private int indexL1f = -1;
        private int indexL2f = -1;

        /// <summary>
        /// Converts column tuples into property items carrying a VarType attribute, plus one
        /// attribute per extra-info string whose key and value are both that string.
        /// </summary>
        internal static void AddPropertyItemForReport(IReadOnlyList<(string y, string x, string dataType, IReadOnlyCollection<string> additionalInfoToAdd)> info,
            List<IPropertyItem> propertyItems)
        {
            // The deconstruction names swap the first two tuple fields, so y here holds each
            // tuple's second element, and that element becomes the column name.
            foreach (var (x, y, dataType, additionalInfoToAdd) in info)
            {
                string name = y;
                string dataTypeStrValue = dataType;
                IReadOnlyCollection<string> extraInfoToBeAdded = additionalInfoToAdd;
                var propertyAttributes = new Dictionary<string, string> { { "VarType", dataTypeStrValue } };
                // A null extra-info collection adds nothing beyond VarType; a repeated string
                // overwrites its own entry, so duplicates collapse to one attribute.
                if (extraInfoToBeAdded != null)
                {
                    foreach (var s in extraInfoToBeAdded)
                    {
                        propertyAttributes[s] = s;
                    }
                }
                propertyItems.Add(new PropertyItem(name, propertyAttributes));
            }
        }
    }
}
