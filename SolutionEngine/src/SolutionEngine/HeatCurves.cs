/*
 * Builds heat-curve tables for one stream. For each point it sets a temperature or enthalpy
 * specification and a pressure on a solvable model, solves the model, and appends the solved
 * properties as one row to two curve results: one in the composition basis and one in the other
 * basis. The constructor reads the run settings from an XML results element. CalculateHeatCurve
 * fills the rows and records a snapshot of each interval where the vapor fraction reaches or
 * leaves 0 or 1. CalculateBubbleDewPoints must follow on the same instance: it replays those
 * snapshots, solves each bubble or dew point, and inserts it as an extra row. Data columns are
 * addressed by a running index, so the order in which values are added or inserted must match the
 * order in which the property items were set up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
   /// <summary>
   /// The class keeps per-call state in fields: the variable map, the phase-change list, the
   /// filtered property lists, the index fields and the molecular weights. Each call to
   /// CalculateHeatCurve or CalculateBubbleDewPoints overwrites that state.
   /// </summary>
   public class HeatCurves: IHeatCurves
   {
      #region Private members

      /// <summary>
      /// This unit lookup is handed unchanged to HeatCurveResult when multiple isobaric curves are
      /// reported, together with GetDisplayUnits.
      /// </summary>
      private readonly Func<string, string> getInternalUnits;
      /// <summary>
      /// Vapor fractions of the previously solved interval and the current one.
      /// BracketIntervalForDewBubble compares the two to decide whether a phase boundary lies
      /// between them.
      /// </summary>
      private double previousVf;
      private double currentVf;
      /// <summary>
      /// These are component arrays parsed from space-separated XML text. Pc and Tc are paired by
      /// position with the mole-fraction variables enumerated from the variable map during the
      /// critical-property mixing.
      /// </summary>
      private double[] composition;
      private double[] mw;
      private double[] Pc;
      private double[] Tc;
      /// <summary>
      /// Molecular weights are refreshed by GetMolecularWeights from the solver variables. They are
      /// the divisors that turn per-mole values into per-mass values and the weights in the vapor
      /// and liquid weight-fraction formulas. Any weight whose variable is absent keeps its
      /// previous value.
      /// </summary>
      private double mwt;
      private double mwv;
      private double mwl;
      private double mwl1;
      private double mwl2;
      /// <summary>
      /// This is the basis opposite CompositionBasis. The second curve result and slot 1 of every
      /// per-basis array belong to it.
      /// </summary>
      private Basis compBasisOtherReport;
      /// <summary>
      /// A phase fraction greater than this value counts the phase as present. At or below it, the
      /// phase's columns get NaN for that row.
      /// </summary>
      private const double tolerance = 1.0e-8;
      /// <summary>
      /// Slot 0 holds the CompositionBasis list and slot 1 the other basis. A slot stays null until
      /// FillTransportPropertiesToReport fills it, and only the Vapor and Liquid phases fill it.
      /// </summary>
      private IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[] availableTransportPropsV = new IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[2];
      private IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[] availableTransportPropsL = new IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[2];
      /// <summary>
      /// Each entry holds the interval index, the text "Dew Point" or "Bubble Point", and a
      /// name-to-value snapshot of every model variable. CalculateHeatCurve clears the list and
      /// fills it, and CalculateBubbleDewPoints reads it in the order the entries were added.
      /// </summary>
      private readonly IList<(int plotInterval, string type, Dictionary<string, double> variableSnap)> phaseChangeIntervals = new List<(int plotInterval, string type, Dictionary<string, double> variableSnap)>();

      /* available property items after filtering the variables for current summary */
      private IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[] availableVaporPhaseProperties =
      new IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[2];
      /// <summary>
      /// These lists are indexed by basis like the vapor list. The phase-property setup and the row
      /// writers skip any slot that is null, so a null slot contributes no columns.
      /// </summary>
      private IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[] availableLiquidPhaseProperties =
         new IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[2];
      private IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[] availableLiquid1PhaseProperties =
         new IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[2];
      private IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[] availableLiquid2PhaseProperties =
         new IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)>[2];

      /// <summary>
      /// Holds the Input/Phase text: "Vapor", "Liquid", "VLE", "VLLE" or "VLWE" select which column
      /// groups exist. Casting a missing XML element to string gives null, and null is treated like
      /// the two-liquid phases.
      /// </summary>
      private string fluidPhase = string.Empty;

      /// <summary>
      /// A two-liquid phase (VLLE, VLWE) or none given: the liquid1 and liquid2 critical columns exist.
      /// </summary>
      private bool MayHaveTwoLiquids => fluidPhase == null || fluidPhase.Equals("VLLE", StringComparison.Ordinal) || fluidPhase.Equals("VLWE", StringComparison.Ordinal);

      /// <summary>
      /// There are two flow-rate slots, written by casting Basis values to array indexes, so those
      /// values must fall in 0..1.
      /// </summary>
      private readonly double[] totalFlowRate = new double[2];

      /* index data for the available properties */
      private int indexH = -1; //bulk
      /// <summary>
      /// Every index field starts at -1, meaning the variable is not in the map. GetVariableIndex
      /// reassigns all of them from the current map on each call.
      /// </summary>
      private int indexHv = -1;
      private int indexHl = -1;
      private int indexHl1 = -1;
      private int indexHl2 = -1;
      private int indexP = -1;
      private int indexT = -1;
      private int indexVf = -1;
      private int indexLf = -1;
      private int indexL1f = -1;
      private int indexL2f = -1;
      private int indexRhov = -1;
      private int indexRhol = -1;
      private int indexRhol1 = -1;
      private int indexRhol2 = -1;
      private int indexRho = -1;
      private int indexCP = -1; //bulk
      private int indexCPv = -1;
      private int indexCPl = -1;
      private int indexCPl1 = -1;
      private int indexCPl2 = -1;
      private int indexMW = -1; //bulk
      private int indexMWv = -1;
      private int indexMWl = -1;
      private int indexMWl1 = -1;
      private int indexMWl2 = -1;
      /// <summary>
      /// These four are looked up without the stream-name prefix. They receive the pressures and
      /// enthalpies at both ends of a bracketed interval before a bubble or dew solve.
      /// </summary>
      private int indexP1 = -1;
      private int indexP2 = -1;
      private int indexH1 = -1;
      private int indexH2 = -1;

      /// <summary>
      /// The numeric values 1 and 2 are passed as L1orL2 to CalculateL1L2PhaseCriticalProperties,
      /// which selects the "x1[" variables for 1 and the "x2[" variables otherwise.
      /// </summary>
      private enum LiquidPhaseType { Liquid1 = 1, Liquid2 = 2, BulkLiquid = 3 }
      #endregion

      /// <summary>
      /// Parses the whole specification at once. Composition, MW, PC, TC, Points and every
      /// double-valued input element must exist, because the string Split and the explicit int and
      /// double conversions do not accept a missing element.
      /// </summary>
      public HeatCurves(Func<string, string> getInternalUnits, XElement xmlResultsData)
      {
         this.getInternalUnits = getInternalUnits;
         GenerateHeatCurveSpecifications(xmlResultsData);
      }

      public CardinalityType Cardinality { get; set; }
      public int Intervals { get; set; }
      public IntervalSpecificationType IntervalSpec { get; set; }
      public int NumberOfIsobaricCurves { get; set; }
      public double StartTemperature { get; set; }
      public double EndTemperature { get; set; }
      public double StartPressure { get; set; }
      public double EndPressure { get; set; }
      /// <summary>
      /// The enthalpy range is not read from the XML. Unless a caller sets it, both ends stay 0 and
      /// the EqualEnthalpy step computed in CalculateHeatCurve is 0.
      /// </summary>
      public double StartEnthalpy { get; set; }
      public double EndEnthalpy { get; set; }
      public Basis CompositionBasis { get; set; }
      public double MarginPercentage { get; set; }
      /// <summary>
      /// Exposes the parsed arrays as read-only lists over the same array instances.
      /// </summary>
      public IReadOnlyList<double> Composition => composition;
      public IReadOnlyList<double> Mw => mw;
      public ReportOptions ReportOption { get; set; }

      private void GenerateHeatCurveSpecifications(XElement xmlResultsData)
      {
         /* calc spec data*/
         string composition1 = (string)xmlResultsData.XPathSelectElement("Input/Composition");
         // RemoveEmptyEntries drops the empty pieces caused by repeated spaces, so "0.2  0.8"
         // parses to two values, 0.2 and 0.8.
         composition = composition1.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();

         string mw1 = (string)xmlResultsData.XPathSelectElement("Input/MW");
         mw = mw1.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();

         string pc = (string)xmlResultsData.XPathSelectElement("Input/PC");
         Pc = pc.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();

         string tc = (string)xmlResultsData.XPathSelectElement("Input/TC");
         Tc = tc.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();

         // Points is the number of intervals. CalculateHeatCurve solves Intervals + 1 points, from
         // index 0 through Intervals.
         Intervals = (int)xmlResultsData.XPathSelectElement("Input/Points");

         string compBasisCriteria = (string)xmlResultsData.XPathSelectElement("Input/CompositionBasis");
         // Only text exactly equal to the name of Basis.Mass selects the mass basis. Any other
         // text, or a missing element, selects the mole basis.
         CompositionBasis = compBasisCriteria == Basis.Mass.ToString() ? Basis.Mass : Basis.Mole;
         compBasisOtherReport = CompositionBasis == Basis.Mass ? Basis.Mole : Basis.Mass;

         var totalMassFlowRate = (double)(double)xmlResultsData.XPathSelectElement("Input/TotalMassFlowRate");
         var totalMolarFlowRate = (double)(double)xmlResultsData.XPathSelectElement("Input/TotalMolarFlowRate");
         // Repeats the basis choice from the lines above and also fills the two totalFlowRate
         // slots.
         if (compBasisCriteria == Basis.Mass.ToString())
         {
            CompositionBasis = Basis.Mass;
            compBasisOtherReport = Basis.Mole;
            totalFlowRate[(int)Basis.Mass] = totalMassFlowRate;
            totalFlowRate[(int)Basis.Mole] = totalMolarFlowRate;
         }
         else
         {
            CompositionBasis = Basis.Mole;
            compBasisOtherReport = Basis.Mass;
            totalFlowRate[(int)Basis.Mole] = totalMassFlowRate;
            totalFlowRate[(int)Basis.Mass] = totalMolarFlowRate;
         }

         // These unit strings are returned by GetDisplayUnits for "Temperature" and "Pressure".
         TemperatureUom = (string)xmlResultsData.XPathSelectElement("Input/TemperatureUom");
         PressureUom = (string)xmlResultsData.XPathSelectElement("Input/PressureUom");
         StartTemperature = (double)(double)xmlResultsData.XPathSelectElement("Input/StartTemp");
         EndTemperature = (double)(double)xmlResultsData.XPathSelectElement("Input/EndTemp");
         StartPressure = (double)(double)xmlResultsData.XPathSelectElement("Input/StartPres");
         EndPressure = (double)(double)xmlResultsData.XPathSelectElement("Input/EndPres");

         string intervalSpacing = (string)xmlResultsData.XPathSelectElement("Input/IntervalSpacing");
         // Any value other than exactly "EqualEnthalpies", including a missing element, gives
         // equal temperature steps.
         IntervalSpec = intervalSpacing == "EqualEnthalpies" ? IntervalSpecificationType.EqualEnthalpy : IntervalSpecificationType.EqualTemperature;

         string cardinality = (string)xmlResultsData.XPathSelectElement("Input/Cardinality");
         // Any value other than "Single" gives multiple isobaric curves. That choice then requires
         // the Curves element, because the int conversion rejects a missing element.
         Cardinality = cardinality == "Single" ? CardinalityType.Single : CardinalityType.MultipleIsobaric;
         if (Cardinality == CardinalityType.MultipleIsobaric)
            NumberOfIsobaricCurves = (int)xmlResultsData.XPathSelectElement("Input/Curves");

         MarginPercentage = (double)(double)xmlResultsData.XPathSelectElement("Input/MarginPercentage");
         fluidPhase = (string)xmlResultsData.XPathSelectElement("Input/Phase");

         // The report flags depend only on whether the Phase and Transport elements exist, not on
         // their content. If neither exists, ReportOption keeps its current value, which is the
         // enum default on a new instance.
         XElement phaseOptionElement = xmlResultsData.XPathSelectElement("ReportOptions/Phase");
         XElement transportOptionElement = xmlResultsData.XPathSelectElement("ReportOptions/Transport");
         if (phaseOptionElement != null && transportOptionElement != null)
            ReportOption = ReportOptions.Transport | ReportOptions.Phase;
         else if (phaseOptionElement != null)
            ReportOption = ReportOptions.Phase;
         else if (transportOptionElement != null)
            ReportOption = ReportOptions.Transport;
      }

      public string PressureUom { get; set; }
      public string TemperatureUom { get; set; }

      /// <summary>
      /// To generate individual heat curves
      /// </summary>
      public bool CalculateHeatCurve(string name, SolnSimulation solnSimulation, double startPressure, Dictionary<string, int> variableMap,
                                     out List<ICurveResult> curveResult, out bool foundBubbleDew)
      {
         /* Step 0  : Get Variable Index for currently needed properties */
         GetVariableIndex(name, variableMap);

         // Result 0 uses CompositionBasis and result 1 uses the other basis. The two are created
         // together on the first solved point and then grow by one row per point.
         curveResult = new List<ICurveResult>(2);
         // Clearing the list ensures that CalculateBubbleDewPoints replays only the crossings
         // found on this curve.
         phaseChangeIntervals.Clear();
         foundBubbleDew = false;
         // With previousVf reset, point 0 starts cleanly. The bracket test is skipped for j == 0
         // anyway, so the first comparison is between points 0 and 1.
         previousVf = 0.0;

         /* Step 1  :Create new equation analyzer for every isobaric step */
         var equationAnalyzer = new EquationAnalyzer(solnSimulation.Analyzable, false);
         // The solver is built once per curve from a fresh equation analysis and disposed when the
         // loop ends or when the method returns early.
         using (var solver = new SystemSolver(equationAnalyzer.AnalyzerResults.Solvable, solnSimulation.Analyzable.Logger,
                                              solnSimulation.SolverFactoryUtils, solnSimulation.Analyzable.IsDiagnosticOptionAdded,
                                              solnSimulation.Analyzable))
         {
            List<IPropertyItem> curveResults = new List<IPropertyItem>();
            List<IPropertyItem> curveResultsOther = new List<IPropertyItem>();

            /* Step 2: Find properties for each composition basis that were displayed */
            TransportPropertiesToReport(name, solnSimulation.Analyzable);
            // Both filters must run before the column setup at j == 0, because the property items
            // and the number of data columns are built from the filtered lists.
            PhasePropertiesToReport(name, solnSimulation.Analyzable);
            double deltaH = 0.0;
            double deltaP = 0.0;
            double deltaT = 0.0;
            // Only a single curve steps the pressure. For multiple isobaric curves deltaP stays 0,
            // so every point uses startPressure. Example: StartPressure 100, EndPressure 200,
            // Intervals 4 gives deltaP 25 and pressures 100, 125, 150, 175, 200.
            if (Cardinality == CardinalityType.Single)
            {
               deltaP = (EndPressure - StartPressure) / Intervals;
            }

            // One step size is chosen according to IntervalSpec. Example: StartTemperature 300,
            // EndTemperature 400, Intervals 4 gives deltaT 25 and temperatures 300, 325, 350, 375,
            // 400.
            if (IntervalSpec == IntervalSpecificationType.EqualEnthalpy)
            {
               deltaH = (EndEnthalpy - StartEnthalpy) / Intervals;
            }
            else
            {
               deltaT = (EndTemperature - StartTemperature) / Intervals;
            }

            /* Step 3: Perform Analysis and Store Individual Vap*/
            for (int j = 0; j <= Intervals; j++)
            {
               // Shifts the vapor fraction of the last solved point into previousVf before the new
               // point is solved and currentVf is overwritten.
               if (j > 0)
               {
                  previousVf = currentVf;
               }

               /* Step 4 : Set C specification for current interval*/
               SetSpecificationValues(solnSimulation.Analyzable, j, deltaH, deltaP, startPressure, deltaT);

               /* Step 5 : Solve all the sub-blocks of the top-level solvable block */
               foreach (IModelBlock block in solver.SubBlocksToSolve)
               {
                  // Each sub-block is marked unsolved and its parent equation sets uninitialized,
                  // so that Solve recomputes every block from the newly written specification
                  // instead of keeping the previous point's solution.
                  block.SolvedState = SolvedStatus.NotSolved;
                  foreach (int parentEquationSetIndex in ((IModelBlockDataForEqnSystem)block).UniqueParentEquationSetIndexes)
                  {
                     block.GetParentEquationSet(parentEquationSetIndex).AlreadyInitialized = false;
                  }
               }

               // If any point fails, the whole curve returns false. Rows already appended stay in
               // curveResult, and crossings recorded so far stay in phaseChangeIntervals.
               bool solveSuccess = solver.Solve(false);
               if (!solveSuccess)
               {
                  return false;
               }

               // Reads the vapor fraction through the "name.VF" key, which must exist in the map,
               // otherwise the dictionary lookup throws.
               currentVf = solnSimulation.Analyzable.VariableValue[variableMap[name + ".VF"]];

               /* Step 6: Determine if interval contains bubble or dew points */
               if (j > 0)
               {
                  // The check runs after the solve, so a recorded snapshot holds the solved state
                  // at the upper end of the bracketed interval j-1..j.
                  BracketIntervalForDewBubble(ref foundBubbleDew, j, solnSimulation.Analyzable);
               }

               /* Step 7: Insert all the properties to the result to generate the column result to be displayed */
               if (j == 0)
               {
                  SetUpPropertyItemsForReport(curveResults, startPressure, CompositionBasis);
                  SetUpPropertyItemsForReport(curveResultsOther, startPressure, compBasisOtherReport);
                  curveResult.Add(SetUpCurveResultsForReport(curveResults, CompositionBasis));
                  // The second result is built with the skip flags, so its data is marked to be
                  // left out of plotting and dat output.
                  curveResult.Add(SetUpCurveResultsForReport(curveResultsOther, compBasisOtherReport, true));
                  if (Cardinality == CardinalityType.MultipleIsobaric)
                  {
                     // Stores the curve's pressure on the first property item of both results,
                     // using invariant culture so that the decimal separator is always a point.
                     curveResult[0].PropertyItems[0].Attributes["Isobaric"] = startPressure.ToString(CultureInfo.InvariantCulture);
                     curveResult[1].PropertyItems[0].Attributes["Isobaric"] = startPressure.ToString(CultureInfo.InvariantCulture);
                  }
               }

               // Appends the current point as a new row to both results.
               ReportProperties(name, solnSimulation.Analyzable, curveResult);
            }
         }

         return true;
      }

      /// <summary>
      /// Records a "Dew Point" when exactly one of the two vapor fractions is within 1e-12 of 1.
      /// Otherwise it records a "Bubble Point" when exactly one is within 1e-12 of 0. Example:
      /// previousVf 0.4 and currentVf 1.0 give a dew point at i; 0.0 and 0.3 give a bubble point. A
      /// jump from 0 to 1 within one interval matches the dew test first, so only a dew point is
      /// recorded.
      /// </summary>
      private void BracketIntervalForDewBubble(ref bool foundBubbleDew, int i, IAnalyzable analyzable)
      {
         if ((Math.Abs(currentVf - 1) < 1.0e-12 && Math.Abs(previousVf - 1) > 1.0e-12) ||
             (Math.Abs(previousVf - 1) < 1.0e-12 && Math.Abs(currentVf - 1) > 1.0e-12))
         {
            /* if the phase fraction goes to 1 */
            Dictionary<string, double> variableSnap = SaveSnapShotOfInterval(analyzable);
            var phaseChangeInterval = (i, "Dew Point", variableSnap);
            phaseChangeIntervals.Add(phaseChangeInterval);
            foundBubbleDew = true;
         }
         else if ((Math.Abs(currentVf - 0) < 1.0e-12 && Math.Abs(previousVf - 0) > 1.0e-12) ||
                  (Math.Abs(previousVf - 0) < 1.0e-12 && Math.Abs(currentVf - 0) > 1.0e-12))
         {
            /* if the phase fraction goes to 0 */
            Dictionary<string, double> variableSnap = SaveSnapShotOfInterval(analyzable);
            var phaseChangeInterval = (i, "Bubble Point", variableSnap);
            phaseChangeIntervals.Add(phaseChangeInterval);
            foundBubbleDew = true;
         }
      }

      /// <summary>
      /// Copies every model variable value under its name from the name table. The analyzable must
      /// also implement IModelNameTable for the cast to work. If two variables share a name, the
      /// later index wins.
      /// </summary>
      private static Dictionary<string, double> SaveSnapShotOfInterval(IAnalyzable analyzable)
      {
         var variableSnap = new Dictionary<string, double>();
         for (int a = 0; a < analyzable.VariableCount; a++)
         {
            string var = ((IModelNameTable)analyzable).GetVariableName(a);
            variableSnap[var] = analyzable.VariableValue[a];
         }

         return variableSnap;
      }

      /// <summary>
      /// Writes the interval's specification straight into the variable vector at the indexes found
      /// by GetVariableIndex. Example: i = 2, StartTemperature 300, deltaT 25 and deltaP 0 give T =
      /// 350 and P = startPressure. An IntervalSpec value outside the two handled cases throws.
      /// </summary>
      private void SetSpecificationValues(IAnalyzable analyzable, int i, double deltaH, double deltaP, double startPressure,
                                          double deltaT)
      {
         switch (IntervalSpec)
         {
            case IntervalSpecificationType.EqualEnthalpy:
               double h = StartEnthalpy + i * deltaH;
               double p = startPressure + i * deltaP;
               analyzable.VariableValue[indexH] = h;
               analyzable.VariableValue[indexP] = p;
               break;
            case IntervalSpecificationType.EqualTemperature:
               double t = StartTemperature + i * deltaT;
               p = startPressure + i * deltaP;
               analyzable.VariableValue[indexT] = t;
               analyzable.VariableValue[indexP] = p;
               break;
            default:
               throw new System.ArgumentOutOfRangeException();
         }
      }

      /// <summary>
      /// Must run after CalculateHeatCurve on the same instance, with that call's curve results. It
      /// reads the recorded crossings in ascending interval order and inserts one extra row per
      /// successful solve.
      /// </summary>
      public void CalculateBubbleDewPoints(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResult,
                                           Dictionary<string, int> variableMap)
      {
         /* Step 0  : Get Variable Index for currently needed properties */
         GetVariableIndex(name, variableMap);

         /* Step 8: Insert Bubble-Dew Point calculations for bracketed intervals */
         int phaseChangeCounter = 0;
         string propertyItem = "Enthalpy";
         // Column positions are found by property-item name. If a name is missing, the returned
         // position is one past the last column.
         int indexIndicesEnthalpy = GetPropertyItemIndex(curveResult[0], propertyItem);
         propertyItem = "Pressure";
         int indexIndicesPressure = GetPropertyItemIndex(curveResult[0], propertyItem);
         foreach ((int plotInterval, string type, Dictionary<string, double> variableSnap) entry in phaseChangeIntervals)
         {
            /* Step 8a: Revert Variables to the state of the interval where phase change occurs */
            int i = entry.plotInterval;
            string type = entry.type;
            Dictionary<string, double> variableSnap = entry.variableSnap;

            // Restores the variables to the solved state saved when the crossing was detected, so
            // the bubble or dew solve starts from the upper end of the bracket.
            RevertSnapShotOfInterval(solnSimulation.Analyzable, variableSnap);

            /* Step 8b: Set Vf estimate to either 0 or 1, set bounds on Pressure and Enthalpy and
                        say C specs for Pressure to be Enthalpy*/

            solnSimulation.Analyzable.VariableValue[indexP1] = curveResult[0].PropertiesData[indexIndicesPressure].Points[(i - 1) + phaseChangeCounter];
            // The row indexes are shifted by the number of points already inserted. Example: after
            // one insertion, a crossing at interval 7 reads rows 7 and 8, which hold the original
            // points 6 and 7.
            solnSimulation.Analyzable.VariableValue[indexP2] = curveResult[0].PropertiesData[indexIndicesPressure].Points[i + phaseChangeCounter];

            // Index 0 is chosen when CompositionBasis is Mole and index 1 otherwise. Both choices
            // select the mole-basis result, because result 0 always uses CompositionBasis.
            int compositionBasisIndex = CompositionBasis == Basis.Mole ? 0 : 1;
            solnSimulation.Analyzable.VariableValue[indexH1] = curveResult[compositionBasisIndex].PropertiesData[indexIndicesEnthalpy].Points[(i - 1) + phaseChangeCounter];
            solnSimulation.Analyzable.VariableValue[indexH2] = curveResult[compositionBasisIndex].PropertiesData[indexIndicesEnthalpy].Points[i + phaseChangeCounter];

            // Seeds the vapor fraction with the value at the phase boundary: 0 at a bubble point
            // and 1 at a dew point.
            double vf = type == "Bubble Point" ? 0 : 1;
            solnSimulation.Analyzable.VariableValue[indexVf] = vf;

            /* Step 8c: Solve the flash and insert the result along with variable bounds */
            // The counter goes up once per inserted point, which keeps later row indices aligned
            // with the rows already inserted.
            phaseChangeCounter = SolveAndInsertBubbleDewPoint(name, solnSimulation, curveResult, type, i, phaseChangeCounter);
         }
      }

      /// <summary>
      /// Builds a new analysis and solver from the current variable state, resets every sub-block
      /// as CalculateHeatCurve does, and solves. If the solve fails, nothing is inserted and the
      /// counter is returned unchanged, so later insert positions still line up.
      /// </summary>
      private int SolveAndInsertBubbleDewPoint(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResult,
                                                      string type, int interval, int phaseChangeCounter)
      {
         var equationAnalyzer = new EquationAnalyzer(solnSimulation.Analyzable, false);
         using (var solver = new SystemSolver(equationAnalyzer.AnalyzerResults.Solvable, solnSimulation.Analyzable.Logger,
                                              solnSimulation.SolverFactoryUtils, solnSimulation.Analyzable.IsDiagnosticOptionAdded,
                                              solnSimulation.Analyzable))
         {
            foreach (IModelBlock block in solver.SubBlocksToSolve)
            {
               block.SolvedState = SolvedStatus.NotSolved;
               foreach (int parentEquationSetIndex in ((IModelBlockDataForEqnSystem)block).UniqueParentEquationSetIndexes)
               {
                  block.GetParentEquationSet(parentEquationSetIndex).AlreadyInitialized = false;
               }
            }

            if (solver.Solve(false))
            {
               /* Update the Plot Interval for the point where bubble/dew point was found */
               foreach (ICurveResult result in curveResult)
               {
                  // Records the row of the new point on the Temperature item of both results,
                  // under the key "SinglePoint." plus the type. Example: interval 5 with counter 1
                  // stores "6" under "SinglePoint.Dew Point".
                  result.PropertyItems.FirstOrDefault(a => a.Name == "Temperature").Attributes["SinglePoint." + type]
                     = (interval + phaseChangeCounter).ToString(CultureInfo.InvariantCulture);
               }

               // Inserts the row at interval + counter, which places it just before the bracket's
               // upper row. The counter then goes up by one so later insertions account for it.
               InsertBubbleDewPointDataInCurveResults(name, solnSimulation.Analyzable, curveResult, interval, ref phaseChangeCounter);
               phaseChangeCounter++;
            }
         }

         return phaseChangeCounter;
      }

      /// <summary>
      /// Counts the items before the first one with the given name, which gives that item's column
      /// index. If no item matches, the result equals the number of items.
      /// </summary>
      private static int GetPropertyItemIndex(ICurveResult curveResult, string itemName)
      {
         return curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != itemName).Count();
      }

      /// <summary>
      /// Only names present in the current variable map are written back. Snapshot entries with no
      /// match are ignored.
      /// </summary>
      private void RevertSnapShotOfInterval(IAnalyzable analyzable, Dictionary<string, double> variableSnap)
      {
         /* to revert the values of the determined variables, the savesnapshot is made for variables */
         foreach (string var in variableSnap.Keys)
         {
            if (VariableNameToIndex.TryGetValue(var, out int varIndex))
               analyzable.VariableValue[varIndex] = variableSnap[var];
         }
      }

      /// <summary>
      /// Each default item carries its VarType. For multiple isobaric curves it also gets an
      /// attribute whose key and value are both the display name followed by the pressure,
      /// formatted with the current culture.
      /// </summary>
      private void AddDefaultPropertyItems(List<IPropertyItem> propertyItems, double startPressure, string varType, string name)
      {
         Dictionary<string, string> propertyItem1 = new Dictionary<string, string> { { "VarType", varType } };
         if (Cardinality == CardinalityType.MultipleIsobaric)
         {
            propertyItem1.Add(name + startPressure.ToString(), name + startPressure.ToString());
         }

         var propertyItem = new PropertyItem(name, propertyItem1);
         propertyItems.Add(propertyItem);
      }

      /// <summary>
      /// This field is replaced by the caller's map on each GetVariableIndex call rather than
      /// copied, so changes the caller makes to that map are visible here.
      /// </summary>
      private Dictionary<string, int> VariableNameToIndex = new Dictionary<string, int>();

      /// <summary>
      /// Stream variables are looked up as "name.P", "name.T" and so on. The interval bounds P1,
      /// H1, P2 and H2 are looked up without a prefix. A key that is not found gives -1.
      /// </summary>
      private void GetVariableIndex(string name, Dictionary<string, int> variableMap)
      {
         VariableNameToIndex = variableMap;
         indexP = VariableNameToIndex.ContainsKey(name + ".P") ? VariableNameToIndex[name + ".P"] : -1;
         indexT = VariableNameToIndex.ContainsKey(name + ".T") ? VariableNameToIndex[name + ".T"] : -1;
         indexP1 = VariableNameToIndex.ContainsKey("P1") ? VariableNameToIndex["P1"] : -1;
         indexH1 = VariableNameToIndex.ContainsKey("H1") ? VariableNameToIndex["H1"] : -1;
         indexP2 = VariableNameToIndex.ContainsKey("P2") ? VariableNameToIndex["P2"] : -1;
         indexH2 = VariableNameToIndex.ContainsKey("H2") ? VariableNameToIndex["H2"] : -1;
         indexH = VariableNameToIndex.ContainsKey(name + ".H") ? VariableNameToIndex[name + ".H"] : -1;
         // The "VFu" variable is preferred, and "VF" is used only when "VFu" is absent. The result
         // is the slot CalculateBubbleDewPoints seeds with 0 or 1.
         indexVf = VariableNameToIndex.ContainsKey(name + ".VFu") ? VariableNameToIndex[name + ".VFu"] : -1;
         if (indexVf == -1)
         {
            indexVf = VariableNameToIndex.ContainsKey(name + ".VF") ? VariableNameToIndex[name + ".VF"] : -1;
         }

         indexLf = VariableNameToIndex.ContainsKey(name + ".LF") ? VariableNameToIndex[name + ".LF"] : -1;
         indexL1f = VariableNameToIndex.ContainsKey(name + ".L1Fu") ? VariableNameToIndex[name + ".L1Fu"] : -1;
         indexL2f = VariableNameToIndex.ContainsKey(name + ".L2Fu") ? VariableNameToIndex[name + ".L2Fu"] : -1;

         indexHv = VariableNameToIndex.ContainsKey(name + ".Hv") ? VariableNameToIndex[name + ".Hv"] : -1;
         indexHl = VariableNameToIndex.ContainsKey(name + ".Hl") ? VariableNameToIndex[name + ".Hl"] : -1;
         indexHv = VariableNameToIndex.ContainsKey(name + ".Hv") ? VariableNameToIndex[name + ".Hv"] : -1;
         indexHl1 = VariableNameToIndex.ContainsKey(name + ".Hl1") ? VariableNameToIndex[name + ".Hl1"] : -1;
         indexHl2 = VariableNameToIndex.ContainsKey(name + ".Hl2") ? VariableNameToIndex[name + ".Hl2"] : -1;

         indexMW = VariableNameToIndex.ContainsKey(name + ".MW") ? VariableNameToIndex[name + ".MW"] : -1;
         indexMWv = VariableNameToIndex.ContainsKey(name + ".MWv") ? VariableNameToIndex[name + ".MWv"] : -1;
         indexMWl = VariableNameToIndex.ContainsKey(name + ".MWl") ? VariableNameToIndex[name + ".MWl"] : -1;
         indexMWl1 = VariableNameToIndex.ContainsKey(name + ".MWl1") ? VariableNameToIndex[name + ".MWl1"] : -1;
         indexMWl2 = VariableNameToIndex.ContainsKey(name + ".MWl2") ? VariableNameToIndex[name + ".MWl2"] : -1;

         indexCP = VariableNameToIndex.ContainsKey(name + ".CP") ? VariableNameToIndex[name + ".CP"] : -1;
         indexCPv = VariableNameToIndex.ContainsKey(name + ".CPv") ? VariableNameToIndex[name + ".CPv"] : -1;
         indexCPl = VariableNameToIndex.ContainsKey(name + ".CPl") ? VariableNameToIndex[name + ".CPl"] : -1;
         indexCPl1 = VariableNameToIndex.ContainsKey(name + ".CPl1") ? VariableNameToIndex[name + ".CPl1"] : -1;
         indexCPl2 = VariableNameToIndex.ContainsKey(name + ".CPl2") ? VariableNameToIndex[name + ".CPl2"] : -1;

         indexRho = VariableNameToIndex.ContainsKey(name + ".Rho") ? VariableNameToIndex[name + ".Rho"] : -1;
         indexRhov = VariableNameToIndex.ContainsKey(name + ".Rhov") ? VariableNameToIndex[name + ".Rhov"] : -1;
         indexRhol = VariableNameToIndex.ContainsKey(name + ".Rhol") ? VariableNameToIndex[name + ".Rhol"] : -1;
         indexRhol1 = VariableNameToIndex.ContainsKey(name + ".Rhol1") ? VariableNameToIndex[name + ".Rhol1"] : -1;
         indexRhol2 = VariableNameToIndex.ContainsKey(name + ".Rhol2") ? VariableNameToIndex[name + ".Rhol2"] : -1;
      }

      /// <summary>
      /// Fills slot 0 for CompositionBasis first and then slot 1 for the other basis.
      /// </summary>
      private void TransportPropertiesToReport(string name, IAnalyzable analyzable)
      {
         FillTransportPropertiesToReport(CompositionBasis, name, analyzable);
         FillTransportPropertiesToReport(compBasisOtherReport, name, analyzable);
      }

      /// <summary>
      /// Keeps only the catalogue entries whose "name.id" variable exists. Phases other than
      /// "Vapor" and "Liquid" leave both transport slots as they were.
      /// </summary>
      private void FillTransportPropertiesToReport(Basis basis, string name, IAnalyzable analyzable)
      {
         int basisIndex = basis == CompositionBasis ? 0 : 1;

         if (ReportOption.HasFlag(ReportOptions.Transport))
         {
            switch (fluidPhase)
            {
               case "Vapor":
                  availableTransportPropsV[basisIndex] = HeatCurvePropertiesDefinition.TransportPropsSinglePhaseVapor.Where
                  (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();
                  break;
               case "Liquid":
                  availableTransportPropsL[basisIndex] = HeatCurvePropertiesDefinition.TransportPropsSinglePhaseLiquid.Where
                  (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();
                  break;
            }
         }
      }

      /// <summary>
      /// Runs the phase-property filter for both bases, in the same slot order as the transport
      /// filter.
      /// </summary>
      private void PhasePropertiesToReport(string name, IAnalyzable analyzable)
      {
         FillPhasePropertiesToReport(CompositionBasis, name, analyzable);
         FillPhasePropertiesToReport(compBasisOtherReport, name, analyzable);
      }

      /// <summary>
      /// Runs only when the Transport report flag is set. If it is not set, the phase lists stay
      /// null and contribute no columns.
      /// </summary>
      private void FillPhasePropertiesToReport(Basis basis, string name, IAnalyzable analyzable)
      {
         if (!ReportOption.HasFlag(ReportOptions.Transport))
            return;

         if (basis == Basis.Mass)
            PhasePropertiesMass(basis, name, analyzable);
         else
            PhasePropertiesMole(basis, name, analyzable);
      }

      /// <summary>
      /// A single phase fills only its own slot from the single-phase catalogue. VLE fills vapor
      /// and bulk liquid. "VLLE", "VLWE", null and any other text also fill liquid1 and liquid2.
      /// Entries whose id contains "LH" stay in the liquid list even without a model variable,
      /// because the latent heat is computed rather than read.
      /// </summary>
      private void PhasePropertiesMole(Basis basis, string name, IAnalyzable analyzable)
      {
         int basisIndex = basis == CompositionBasis ? 0 : 1;

         switch (fluidPhase)
         {
            case "Vapor":
               availableVaporPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.SinglePhasePropertiesMole.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();
               break;
            case "Liquid":
               availableLiquidPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.SinglePhasePropertiesMole.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();
               break;
            case "VLE":
               availableVaporPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.VaporPhasePropertiesMole.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();
               availableLiquidPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.LiquidPhasePropertiesMole.Where
               (property => VariableNameToIndex.ContainsKey(name + "." + property.id) || property.id.Contains("LH")).ToArray();
               break;
            case "VLLE":
            case "VLWE":
            default:
               availableVaporPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.VaporPhasePropertiesMole.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();

               availableLiquidPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.LiquidPhasePropertiesMole.Where
               (property => VariableNameToIndex.ContainsKey(name + "." + property.id) || property.id.Contains("LH")).ToArray();

               availableLiquid1PhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.Liquid1PhasePropertiesMole.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();

               availableLiquid2PhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.Liquid2PhasePropertiesMole.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();

               break;
         }
      }

      /// <summary>
      /// Uses the same phase rules as PhasePropertiesMole but draws from the mass-basis catalogues,
      /// so the mass result can have a different column list from the mole result.
      /// </summary>
      private void PhasePropertiesMass(Basis basis, string name, IAnalyzable analyzable)
      {
         int basisIndex = basis == CompositionBasis ? 0 : 1;

         switch (fluidPhase)
         {
            case "Vapor":
               availableVaporPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.SinglePhasePropertiesMass.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();
               break;
            case "Liquid":
               availableLiquidPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.SinglePhasePropertiesMass.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();
               break;
            case "VLE":
               availableVaporPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.VaporPhasePropertiesMass.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();
               availableLiquidPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.LiquidPhasePropertiesMass.Where
               (property => VariableNameToIndex.ContainsKey(name + "." + property.id) || property.id.Contains("LH")).ToArray();
               break;
            case "VLLE":
            case "VLWE":
            default:
               availableVaporPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.VaporPhasePropertiesMass.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();
               availableLiquidPhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.LiquidPhasePropertiesMass.Where
               (property => VariableNameToIndex.ContainsKey(name + "." + property.id) || property.id.Contains("LH")).ToArray();

               availableLiquid1PhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.Liquid1PhasePropertiesMass.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();

               availableLiquid2PhaseProperties[basisIndex] = HeatCurvePropertiesDefinition.Liquid2PhasePropertiesMass.Where
               (a => VariableNameToIndex.ContainsKey(name + "." + a.id)).ToArray();

               break;
         }
      }

      /// <summary>
      /// Writes one value per listed property, starting at column i and advancing i past the list.
      /// An absent phase gets NaN in every column, so column lengths stay equal. With insertData,
      /// values go into row phaseChangeInterval + phaseChangeCounter instead of being appended.
      /// </summary>
      private void SetPropertyData(ref int i, string name, IAnalyzable analyzable, ICurveResult curveResult,
                                   IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availableProps,
                                   double phaseFraction, bool insertData = false, int phaseChangeInterval = 0, int phaseChangeCounter = 0)
      {
         bool phaseExists = phaseFraction > tolerance;
         if (!insertData)
         {
            if (!phaseExists)
            {
               i = AddEmptyData(i, curveResult, availableProps.Count);
            }
            else
            {
               foreach ((string id, _, _) in availableProps)
               {
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
               }
            }
         }
         else
         {
            if (!phaseExists)
            {
               i = InsertEmptyData(i, phaseChangeInterval + phaseChangeCounter, curveResult, availableProps.Count);
            }
            else
            {
               foreach ((string id, _, _) in availableProps)
               {
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
               }
            }
         }
      }

      /// <summary>
      /// Returns [VF, LF, L1F, L2F] read through the unsuffixed keys. A missing variable leaves its
      /// slot at 0, which later code treats as an absent phase.
      /// </summary>
      private void GetPhaseFractions(string name, IAnalyzable analyzable, out List<double> phaseFractions)
      {
         phaseFractions = new List<double> { 0.0, 0.0, 0.0, 0.0 };
         if (VariableNameToIndex.TryGetValue(name + ".VF", out var indexVF))
            phaseFractions[0] = analyzable.VariableValue[indexVF];
         if (VariableNameToIndex.TryGetValue(name + ".LF", out var indexLF))
            phaseFractions[1] = analyzable.VariableValue[indexLF];
         if (VariableNameToIndex.TryGetValue(name + ".L1F", out var indexL1F))
            phaseFractions[2] = analyzable.VariableValue[indexL1F];
         if (VariableNameToIndex.TryGetValue(name + ".L2F", out var indexL2F))
            phaseFractions[3] = analyzable.VariableValue[indexL2F];
      }

      /// <summary>
      /// Appends one row to each result, passing the first totalFlowRate slot with result 0 and the
      /// second slot with result 1.
      /// </summary>
      private void ReportProperties(string name, IAnalyzable analyzable, List<ICurveResult> curveResult)
      {
         FillProperties(CompositionBasis, name, analyzable, curveResult[0], totalFlowRate[0]);
         FillProperties(compBasisOtherReport, name, analyzable, curveResult[1], totalFlowRate[1]);
      }

      /// <summary>
      /// The blocks must write in the same order as SetUpPropertyItemsForReport creates columns:
      /// default, transport, phase, critical, then flow and heat. Molecular weights are refreshed
      /// first because the mass conversions and weight fractions in every block divide by them.
      /// </summary>
      private void FillProperties(Basis basis, string name, IAnalyzable analyzable, ICurveResult curveResult, double totFlow)
      {
         int basisIndex = basis == CompositionBasis ? 0 : 1;
         GetPhaseFractions(name, analyzable, out List<double> phaseFractions);
         GetMolecularWeights(name, analyzable);

         #region default properties
         // The default properties start at column 0 and return the next free column. Their
         // Temperature and Enthalpy points are written before anything else, which is why the
         // latent-heat code can find the previous row at Count - 2.
         int i = AddDefaultPropertiesToCurveResults(basis, name, analyzable, curveResult);
         #endregion

         #region transport properties
         if (ReportOption.HasFlag(ReportOptions.Transport))
         {
            // The transport columns were created from slot 0 only. Both slots are filtered from
            // the same catalogue against the same map, so their lengths match those columns.
            if (availableTransportPropsV[basisIndex] != null)
            {
               SetPropertyData(ref i, name, analyzable, curveResult, availableTransportPropsV[basisIndex], phaseFractions[0]);
            }

            if (availableTransportPropsL[basisIndex] != null)
            {
               SetPropertyData(ref i, name, analyzable, curveResult, availableTransportPropsL[basisIndex], phaseFractions[1]);
            }
         }
         #endregion

         #region phase properties
         if (ReportOption.HasFlag(ReportOptions.Transport))
         {
            if (availableVaporPhaseProperties[basisIndex] != null)
            {
               i = AddPhasePropertiesToCurveResults(basis, name, analyzable, curveResult, i, availableVaporPhaseProperties[basisIndex],
                                                    phaseFractions[0]);
            }

            if (availableLiquidPhaseProperties[basisIndex] != null)
            {
               i = AddPhasePropertiesToCurveResults(basis, name, analyzable, curveResult, i, availableLiquidPhaseProperties[basisIndex],
                                                    phaseFractions[1]);
            }

            if (availableLiquid1PhaseProperties[basisIndex] != null)
            {
               i = AddPhasePropertiesToCurveResults(basis, name, analyzable, curveResult, i, availableLiquid1PhaseProperties[basisIndex],
                                                    phaseFractions[2]);
            }

            if (availableLiquid2PhaseProperties[basisIndex] != null)
            {
               i = AddPhasePropertiesToCurveResults(basis, name, analyzable, curveResult, i, availableLiquid2PhaseProperties[basisIndex],
                                                    phaseFractions[3]);
            }
         }
         #endregion

         #region critical properties
         // Writes a pair of critical-property columns for each liquid that is present. When a
         // liquid is absent but its columns exist, the pair is skipped without a point.
         // AddCriticalPropertiesToReport pads the earlier rows with NaN when the column is first
         // written.
         double liqFrac = GetLiquidFraction(name, analyzable);
         // The condition is true when the phase is not "Vapor" or is missing, which is the same
         // condition under which the bulk-liquid critical columns are created.
         bool skipLiqPhase = fluidPhase == null || !fluidPhase.Equals("Vapor", StringComparison.Ordinal);
         int numCratProps = HeatCurvePropertiesDefinition.CriticalProperties.Count;

         if (liqFrac > tolerance)
         {
            i = AddCriticalPropertiesToReport(name, analyzable, curveResult, i, LiquidPhaseType.BulkLiquid, liqFrac);
         }
         else if (skipLiqPhase)
         {
            i += numCratProps;
         }

         if (phaseFractions[2] > tolerance)
         {
            i = AddCriticalPropertiesToReport(name, analyzable, curveResult, i, LiquidPhaseType.Liquid1, phaseFractions[2]);
         }
         else if (MayHaveTwoLiquids)
         {
            i += numCratProps;
         }

         if (phaseFractions[3] > tolerance)
         {
            i = AddCriticalPropertiesToReport(name, analyzable, curveResult, i, LiquidPhaseType.Liquid2, phaseFractions[3]);
         }
         else if (MayHaveTwoLiquids)
         {
            i += numCratProps;
         }
         #endregion

         // Uses the same condition as the column setup, so the flow and heat columns are written
         // only if they were created.
         if (ReportOption.HasFlag(ReportOptions.Phase) && !double.IsNaN(totalFlowRate[(int)Basis.Mass]))
         {
            #region Total flow rate and psd heat flow

            i = AddTotalFlowRate(curveResult, basis, phaseFractions[1], totFlow, i);
            AddHeatFlowRate(curveResult, basis, HeatCurvePropertiesDefinition.TotalHeatFlow, name, analyzable, phaseFractions[1], totFlow, i);
            #endregion
         }
      }

      /// <summary>
      /// Writes the vapor flow and then the liquid flow. Mole basis example: totFlow 100 and
      /// molLiqFrac 0.25 give 75 and 25. Mass basis example with mwv 20 and mwl 60: the vapor
      /// weight fraction is 0.75·20 / (0.75·20 + 0.25·60) = 0.5, giving 50 and 50.
      /// </summary>
      private int AddTotalFlowRate(ICurveResult curveResult, Basis basis, double molLiqFrac, double totFlow, int i)
      {
         if (basis == Basis.Mass)
         {
            double vaporWtFrac = GetVaporWeightFrac(molLiqFrac);
            curveResult.PropertiesData[i++].AddPoint(totFlow * vaporWtFrac);
            curveResult.PropertiesData[i++].AddPoint(totFlow * (1 - vaporWtFrac));
         }
         else
         {
            curveResult.PropertiesData[i++].AddPoint(totFlow * (1 - molLiqFrac));
            curveResult.PropertiesData[i++].AddPoint(totFlow * molLiqFrac);
         }

         return i;
      }

      /// <summary>
      /// Appends the three heat-flow values from GetHeatFlow to consecutive columns starting at i.
      /// </summary>
      private void AddHeatFlowRate(ICurveResult curveResult, Basis basis, IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availableHeatFlowProperties,
                                   string name, IAnalyzable analyzable, double molLiqFrac, double totFlow, int i)
      {
         double[] values = GetHeatFlow(curveResult, availableHeatFlowProperties, name, analyzable, molLiqFrac);

         curveResult.PropertiesData[i++].AddPoint(values[0]);
         curveResult.PropertiesData[i++].AddPoint(values[1]);
         curveResult.PropertiesData[i++].AddPoint(values[2]);
      }

      /// <summary>
      /// Like AddHeatFlowRate, but inserts the three values into the bubble or dew row position
      /// instead of appending them.
      /// </summary>
      private void InsertHeatFlowRate(ICurveResult curveResult, Basis basis,
                                      IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availableHeatFlowProperties,
                                      string name, IAnalyzable analyzable, double molLiqFrac, double totFlow, int i,
                                      int phaseChangeInterval, int phaseChangeCounter)
      {
         double[] values = GetHeatFlow(curveResult, availableHeatFlowProperties, name, analyzable, molLiqFrac);

         curveResult.PropertiesData[i++].Points.Insert(phaseChangeCounter + phaseChangeInterval, values[0]);
         curveResult.PropertiesData[i++].Points.Insert(phaseChangeCounter + phaseChangeInterval, values[1]);
         curveResult.PropertiesData[i++].Points.Insert(phaseChangeCounter + phaseChangeInterval, values[2]);
      }

      /// <summary>
      /// Only "Hv" and "H" entries contribute. Vapor heat is flow · (1 − LF) · Hv, total heat is
      /// flow · H, and the second value is their difference. For a Vapor phase the vapor value is
      /// set to the total. Example: flow 10, LF 0.4, Hv 50, H 40 give 300, 100 and 400.
      /// </summary>
      private double[] GetHeatFlow(ICurveResult curveResult, IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availableHeatFlowProperties,
                                   string name, IAnalyzable analyzable, double molLiqFrac)
      {
         var heatFlow = new double[] { 0, 0, 0 }; /* vapHeatFlow, basedOnPhaseEnthalpyFlow, totalHeatFlow */
         bool skipLiqPhase = fluidPhase != null && fluidPhase.Equals("Vapor", StringComparison.Ordinal);
         // The flow slot is chosen by CompositionBasis, not by the basis of the result being
         // written.
         int basisIndex = Basis.Mole == CompositionBasis ? 0 : 1;
         double totFlow = totalFlowRate[basisIndex];

         foreach ((string id, string _, string _) in availableHeatFlowProperties)
         {
            switch (id)
            {
               case "Hv":

                  if (1 - molLiqFrac > tolerance && !skipLiqPhase)
                  {
                     heatFlow[0] = totFlow * (1 - molLiqFrac) * analyzable.VariableValue[VariableNameToIndex[name + "." + id]];
                  }

                  break;
               case "H":
                  heatFlow[2] = totFlow * analyzable.VariableValue[VariableNameToIndex[name + "." + id]];
                  break;
            }
         }

         if (skipLiqPhase)
         {
            heatFlow[0] = heatFlow[2];
         }

         heatFlow[1] = heatFlow[2] - heatFlow[0];
         return heatFlow;
      }

      /// <summary>
      /// Like AddTotalFlowRate, but inserts the vapor and liquid flows at the bubble or dew row
      /// position instead of appending them.
      /// </summary>
      private int InsertTotalFlowRate(ICurveResult curveResult, Basis basis, double molLiqFrac, double totFlow, int i, int phaseChangeInterval, int phaseChangeCounter)
      {
         if (basis == Basis.Mass)
         {
            double vaporWtFrac = GetVaporWeightFrac(molLiqFrac);
            curveResult.PropertiesData[i++].Points.Insert(phaseChangeCounter + phaseChangeInterval, totFlow * vaporWtFrac);
            curveResult.PropertiesData[i++].Points.Insert(phaseChangeCounter + phaseChangeInterval, totFlow * (1 - vaporWtFrac));
         }
         else
         {
            curveResult.PropertiesData[i++].Points.Insert(phaseChangeCounter + phaseChangeInterval, totFlow * (1 - molLiqFrac));
            curveResult.PropertiesData[i++].Points.Insert(phaseChangeCounter + phaseChangeInterval, totFlow * molLiqFrac);
         }

         return i;
      }

      /// <summary>
      /// Prefers "VF" and falls back to "VFu", so at least one must exist or the lookup throws. The
      /// value is clamped to 0..1 before subtracting from 1. Examples: 1.02 gives 0, −0.01 gives 1,
      /// and 0.3 gives 0.7.
      /// </summary>
      private double GetLiquidFraction(string name, IAnalyzable analyzable)
      {
         double vf = VariableNameToIndex.TryGetValue(name + ".VF", out var indexVf)
                      ? analyzable.VariableValue[indexVf]
                      : analyzable.VariableValue[VariableNameToIndex[name + ".VFu"]];

         /* if vapor fraction is 1, return liquid frac-0
             if vapor fraction is 0, return liquid frac-1
             else return 1-vf  */

         if (vf <= 0.0)
         {
            vf = 0.0;
         }
         else if (vf >= 1.0)
         {
            vf = 1.0;
         }

         return 1.0 - vf;
      }

      private int AddCriticalPropertiesToReport(string name, IAnalyzable analyzable, ICurveResult curveResult, int i, LiquidPhaseType liqPhaseType, 
                                                double liqPhaseFrac)
      {
         // Column 0 already holds the current row, so numPoints counts all rows including this
         // one.
         int numPoints = curveResult.PropertiesData[0].Points.Count;

         if (liqPhaseFrac < tolerance)
         {
            if (curveResult.PropertiesData[i].Points.Count == 0 && numPoints > 1)
            {
               for (int j = 0; j < numPoints; j++)
               {
                  curveResult.PropertiesData[i].AddPoint(double.NaN);
                  curveResult.PropertiesData[i + 1].AddPoint(double.NaN);
               }
            }
            curveResult.PropertiesData[i].AddPoint(double.NaN);
            curveResult.PropertiesData[i + 1].AddPoint(double.NaN);
         }
         else
         {
            bool readProperties = false;
            double tc = 0.0, pc = 0.0;

            switch (liqPhaseType)
            {
               case LiquidPhaseType.Liquid1:
               case LiquidPhaseType.Liquid2:
                  readProperties = CalculateL1L2PhaseCriticalProperties(name, analyzable, (int)liqPhaseType, out pc, out tc);
                  break;
               case LiquidPhaseType.BulkLiquid:
                  readProperties = CalculateCriticalProperties(name, analyzable, out pc, out tc);
                  break;
            }

            // When a critical column is written for the first time, numPoints − 1 NaN values fill
            // the earlier rows first. Example: if liquid first appears on row 4, three NaN values
            // precede pc, and the same three precede tc. If no composition variables match,
            // nothing is written for this row.
            if (readProperties)
            {
               if (curveResult.PropertiesData[i].Points.Count == 0 && numPoints > 1)
               {
                  for (int j = 0; j < numPoints - 1; j++)
                  {
                     curveResult.PropertiesData[i].AddPoint(double.NaN);
                     curveResult.PropertiesData[i + 1].AddPoint(double.NaN);
                  }
               }

               curveResult.PropertiesData[i].AddPoint(pc);
               curveResult.PropertiesData[i + 1].AddPoint(tc);
            }
         }

         // The position advances by exactly two, the pc and tc columns, whether or not values were
         // written.
         return i + 2;
      }

      /// <summary>
      /// Mixes critical constants linearly by mole fraction: tc = Σ Tc[j]·x[j] and pc = Σ
      /// Pc[j]·x[j] over the variables whose name contains "x1[" or "x2[". Matching uses the
      /// substring alone, in map enumeration order. Example: Tc [300, 500] and x1 [0.4, 0.6] give
      /// 420. Returns false when no variable matches.
      /// </summary>
      private bool CalculateL1L2PhaseCriticalProperties(string name, IAnalyzable analyzable, int L1orL2, out double pc, out double tc)
      {
         string phase = L1orL2 == 1 ? "x1[" : "x2[";
         tc = 0.0;
         pc = 0.0;
         int j = 0;
         foreach (int i in VariableNameToIndex.Where(x => x.Key.Contains(phase)).Select(x => x.Value))
         {
            tc += Tc[j] * analyzable.VariableValue[i];
            pc += Pc[j] * analyzable.VariableValue[i];
            j++;
         }

         return j > 0;
      }

      /// <summary>
      /// With both L1F and L2F present, it uses the combined two-liquid composition. With only L1F
      /// present, nothing is summed and the result is false. Otherwise it sums over names
      /// containing "x[", which does not match "x1[" or "x2[".
      /// </summary>
      private bool CalculateCriticalProperties(string name, IAnalyzable analyzable, out double pc, out double tc)
      {
         tc = 0.0;
         pc = 0.0;
         int jj = 0;

         if (VariableNameToIndex.TryGetValue(name + ".L1F", out var lf1))
         {
            if (VariableNameToIndex.TryGetValue(name + ".L2F", out var lf2))
            {
               tc = CalculateCriticalPropertiesLLE(analyzable, ref pc, lf1, lf2, tc, ref jj);
            }
         }
         else
         {
            foreach (int i in VariableNameToIndex.Where(x => x.Key.Contains("x[")).Select(x => x.Value))
            {
               tc += Tc[jj] * analyzable.VariableValue[i];
               pc += Pc[jj] * analyzable.VariableValue[i];
               jj++;
            }
         }

         return jj > 0;
      }

      /// <summary>
      /// Combines the two liquids into z_i = L1F·x1_i + L2F·x2_i and then normalizes by Σz, which
      /// is held temporarily in tc1. Example: L1F 0.3, L2F 0.2, x1 [1, 0], x2 [0, 1] give raw [0.3,
      /// 0.2], sum 0.5, and normalized [0.6, 0.4]. The x1 and x2 lists are paired by position.
      /// </summary>
      private double CalculateCriticalPropertiesLLE(IAnalyzable analyzable, ref double pc, int lf1, int lf2, double tc, ref int ii)
      {
         double tc1 = 0.0;
         int[] xIndex = VariableNameToIndex.Where(x => x.Key.Contains("x1[")).Select(x => x.Value).ToArray();
         int[] xIndex2 = VariableNameToIndex.Where(x => x.Key.Contains("x2[")).Select(x => x.Value).ToArray();
         for (int i = 0; i < xIndex.Length; i++)
         {
            tc1 += analyzable.VariableValue[lf1] * analyzable.VariableValue[xIndex[i]] + analyzable.VariableValue[lf2] * analyzable.VariableValue[xIndex2[i]];
         }

         double[] normalizedX = new double[xIndex.Length];
         for (int i = 0; i < xIndex.Length; i++)
         {
            normalizedX[i] = (analyzable.VariableValue[lf1] * analyzable.VariableValue[xIndex[i]] +
                              analyzable.VariableValue[lf2] * analyzable.VariableValue[xIndex2[i]]) / tc1;
         }

         for (int i = 0; i < xIndex.Length; i++)
         {
            // The normalized fractions weight Tc and Pc. Each component increments ii, so the
            // caller sees a nonzero count and treats the result as valid.
            tc += Tc[i] * normalizedX[i];
            pc += Pc[i] * normalizedX[i];
            ii++;
         }

         return tc;
      }

      /// <summary>
      /// An absent phase gets one NaN per listed property. Otherwise the mass or mole writer is
      /// chosen by the basis of the result being written.
      /// </summary>
      private int AddPhasePropertiesToCurveResults(Basis basis, string name, IAnalyzable analyzable, ICurveResult curveResult,
                                                   int i, IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availablePhaseProperties,
                                                   double phaseFraction)
      {
         if (phaseFraction < tolerance)
         {
            return AddEmptyData(i, curveResult, availablePhaseProperties.Count);
         }

         i = basis == Basis.Mass ? AddPhasePropsForMassBasis(name, analyzable, curveResult, i, availablePhaseProperties)
                                 : AddPhasePropsForMoleBasis(name, analyzable, curveResult, i, availablePhaseProperties);

         return i;
      }

      /// <summary>
      /// Density ids are divided by the matching phase molecular weight, and every other id is
      /// copied as read. The write order follows the filtered list, which matches the phase columns
      /// created from the same list.
      /// </summary>
      private int AddPhasePropsForMoleBasis(string name, IAnalyzable analyzable, ICurveResult curveResult, int i,
                                            IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availablePhaseProperties)
      {
         foreach ((string id, _, _) in availablePhaseProperties)
         {
            switch (id)
            {
               case "rhov":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwv);
                  break;
               case "rhol":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl);
                  break;
               case "rhol1":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl1);
                  break;
               case "rhol2":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl2);
                  break;
               case "rho":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwt);
                  break;
               case "LH":
                  // Despite its name, this variable holds the clamped vapor fraction. Latent heat
                  // is computed only when the column already has a previous row and the point is
                  // two-phase, strictly between 0 and 1. Otherwise NaN is written, which includes
                  // the first row.
                  double liqFrac = 1.0 - GetLiquidFraction(name, analyzable);
                  if (curveResult.PropertiesData[i].Points.Count > 0 && liqFrac != 0 && liqFrac != 1)
                  {
                     double lh = CalculateMolarLatentHeat(name, analyzable, curveResult, liqFrac);
                     curveResult.PropertiesData[i++].AddPoint(lh);
                  }
                  else
                  {
                     curveResult.PropertiesData[i++].AddPoint(double.NaN);
                  }

                  break;
               default:
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
                  break;
            }
         }

         return i;
      }

      /// <summary>
      /// Refreshes the phase fractions and molecular weights itself and then converts per-mole
      /// values to per-mass values by dividing by the matching weight. Liquid1 and liquid2
      /// fractions are reported as weight fractions, derived from the bulk liquid weight fraction.
      /// </summary>
      private int AddPhasePropsForMassBasis(string name, IAnalyzable analyzable, ICurveResult curveResult, int i, IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availablePhaseProperties)
      {
         GetPhaseFractions(name, analyzable, out List<double> phaseFractions);
         GetMolecularWeights(name, analyzable);
         double liqFrac = GetLiquidFraction(name, analyzable);
         double vaporWtFrac = GetVaporWeightFrac(liqFrac);
         double liqWtFrac = 1 - vaporWtFrac;

         foreach ((string id, _, _) in availablePhaseProperties)
         {
            switch (id)
            {
               case "Hv":
               case "CPv":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwv);
                  break;
               case "Hl":
               // Values in the mass columns come out as per-mass numbers. Example: Hl 3600 with
               // mwl 18 gives 200.
               case "Cpl":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl);
                  break;
               case "Hl1":
               case "Cpl1":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl1);
                  break;
               case "Hl2":
               case "Cpl2":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl2);
                  break;
               case "CP":
               case "H":
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwt);
                  break;
               case "L1F":
                  curveResult.PropertiesData[i++].AddPoint(GetLiquidWeightFrac(liqWtFrac, phaseFractions[2], phaseFractions[3],
                                                           LiquidPhaseType.Liquid1));                  
                  break;
               case "L2F":
                  curveResult.PropertiesData[i++].AddPoint(GetLiquidWeightFrac(liqWtFrac, phaseFractions[2], phaseFractions[3],
                                                           LiquidPhaseType.Liquid2));
                  break;
               case "LH":
                  // The guard mirrors the molar case: a previous row must exist, and the vapor
                  // weight fraction must be strictly between 0 and 1. Otherwise NaN is written.
                  if (curveResult.PropertiesData[i].Points.Count > 0 && vaporWtFrac != 0 && vaporWtFrac != 1)
                  {
                     double lh = CalculateMassLatentHeat(name, analyzable, curveResult, vaporWtFrac);
                     curveResult.PropertiesData[i++].AddPoint(lh);
                  }
                  else
                  {
                     curveResult.PropertiesData[i++].AddPoint(double.NaN);
                  }

                  break;
               default:
                  curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
                  break;
            }
         }

         return i;
      }

      /// <summary>
      /// Column 0 onward holds the default catalogue. On the mass basis, H is divided by the bulk
      /// molecular weight and VF is replaced by the vapor weight fraction. Example: H 2000 with mwt
      /// 40 gives 50. On the mole basis every value is copied as read.
      /// </summary>
      private int AddDefaultPropertiesToCurveResults(Basis basis, string name, IAnalyzable analyzable, ICurveResult curveResult)
      {
         int i = 0;

         if (basis == Basis.Mass)
         {
            foreach ((string id, _, _) in HeatCurvePropertiesDefinition.DefaultPropertiesMass)
            {
               switch (id)
               {
                  case "H":
                     curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwt);
                     break;
                  case "VF":
                     double liqFrac = GetLiquidFraction(name, analyzable);
                     double vaporWtFrac = GetVaporWeightFrac(liqFrac);
                     curveResult.PropertiesData[i++].AddPoint(vaporWtFrac);
                     break;
                  default:
                     curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
                     break;
               }
            }

            return i;
         }

         foreach ((string id, _, _) in HeatCurvePropertiesDefinition.DefaultPropertiesMole)
         {
            curveResult.PropertiesData[i++].AddPoint(analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
         }
         return i;
      }

      /// <summary>
      /// Requires T, H and Cpv variables, otherwise the result is NaN. Current-point values are
      /// converted to per-mass. The VLE path is used when Cpl exists. The two-liquid path is used
      /// for VLLE or VLWE when Cpl1, Cpl2, L1F and L2F all exist.
      /// </summary>
      private double CalculateMassLatentHeat(string name, IAnalyzable analyzable, ICurveResult curveResult, double vf1)
      {
         double vapLatentHeat = double.NaN;

         if (VariableNameToIndex.TryGetValue(name + ".T", out var indexT) &&
            VariableNameToIndex.TryGetValue(name + ".H", out var indexH) &&
            VariableNameToIndex.TryGetValue(name + ".Cpv", out var indexCpv))
         {
            double vaporWtFrac = vf1;
            // The same 273.0 is subtracted from the previous row's temperature, so the offset
            // cancels in the temperature difference B.
            double T1 = analyzable.VariableValue[indexT] - 273.0;
            double h1 = analyzable.VariableValue[indexH] / mwt;
            double Cpv1 = analyzable.VariableValue[indexCpv] / mwv;
            double bulkLiqWtFrac = 1 - vf1;
            Cpv1 = double.IsNaN(Cpv1) ? 0 : Cpv1;

            /* VLE case*/
            if (VariableNameToIndex.TryGetValue(name + ".Cpl", out var indexCpl))
            {
               vapLatentHeat = MassLatentHeatForVLE(analyzable, curveResult, vaporWtFrac, T1, h1, Cpv1, indexCpl);
            }
            else if (fluidPhase.Equals("VLLE", StringComparison.Ordinal) || fluidPhase.Equals("VLWE", StringComparison.Ordinal))
            {
               /* VLLE case*/

               if (VariableNameToIndex.TryGetValue(name + ".Cpl1", out var indexCpl1) &&
                  VariableNameToIndex.TryGetValue(name + ".Cpl2", out var indexCpl2) &&
                  VariableNameToIndex.TryGetValue(name + ".L1F", out var indexL1F) &&
                  VariableNameToIndex.TryGetValue(name + ".L2F", out var indexL2F))
               {
                  vapLatentHeat = MassLatentHeatForVLLE(analyzable, curveResult, vaporWtFrac, T1, h1, Cpv1, 
                                                        bulkLiqWtFrac, indexCpl1, indexCpl2, indexL1F, indexL2F);
               }
            }
         }

         return vapLatentHeat;
      }

      /// <summary>
      /// Estimates latent heat between the previous row (2) and the current state (1) as (Δh −
      /// Cp_avg·ΔT) / Δvf. The sensible-heat Cp averages the vapor part (vf·Cpv) and the liquid
      /// part ((1 − vf)·Cpl) at both points. Liquid Cp is blended from liquid1 and liquid2 by their
      /// weight share.
      /// </summary>
      private double MassLatentHeatForVLLE(IAnalyzable analyzable, ICurveResult curveResult,
                                           double vf1, double T1, double h1, double Cpv1, double bulkLiqWtFrac, int indexCpl1, int indexCpl2, int indexL1F, int indexL2F)
      {
         double L1 = GetLiquidWeightFrac(bulkLiqWtFrac, analyzable.VariableValue[indexL1F], analyzable.VariableValue[indexL2F],
                                         LiquidPhaseType.Liquid1);

         // A liquid below tolerance gets no weight in the current liquid Cp blend. This keeps
         // GetLiquidWeightFrac from giving it the whole bulk fraction.
         if (analyzable.VariableValue[indexL1F] < tolerance)
            L1 = 0.0;

         double L2 = GetLiquidWeightFrac(bulkLiqWtFrac, analyzable.VariableValue[indexL1F], analyzable.VariableValue[indexL2F],
                                         LiquidPhaseType.Liquid2);

         if (analyzable.VariableValue[indexL2F] < tolerance)
            L2 = 0.0;

         double Cpl1 = analyzable.VariableValue[indexCpl1] / mwl1;
         Cpl1 = double.IsNaN(Cpl1) ? 0 : Cpl1;
         double Cpl2 = analyzable.VariableValue[indexCpl2] / mwl2;
         Cpl2 = double.IsNaN(Cpl2) ? 0 : Cpl2;

         int indexTemperature = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Temperature").Count();
         // The current row's temperature was already appended by the default properties, so Count
         // − 2 is the previous row, the other end of the finite difference.
         int indexT2 = curveResult.PropertiesData[indexTemperature].Points.Count - 2;
         double T2 = curveResult.PropertiesData[indexTemperature].Points[indexT2] - 273.0;

         // Columns are located by name together with their VarType and Group attributes, so the
         // property-item setup must use these exact texts.
         int indexEnthalpy = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index })
                                         .FirstOrDefault(item => item.propertyItem.Name == "Enthalpy" &&
                                                                 item.propertyItem.Attributes["VarType"] == "Mass_Enthalpy")?.index ?? -1;
         double h2 = curveResult.PropertiesData[indexEnthalpy].Points[indexT2];

         int indexCpv = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index })
                                        .FirstOrDefault(item => item.propertyItem.Name == "Specific Heat"
                                                             && item.propertyItem.Attributes["VarType"] == "Mass_Heat_Capacity"
                                                             && item.propertyItem.Attributes["Group"] == "Vapor Properties")?.index ?? -1;
         double Cpv2 = curveResult.PropertiesData[indexCpv].Points[indexT2];
         Cpv2 = double.IsNaN(Cpv2) ? 0 : Cpv2;

         int indexCpl1WtFrac = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index })
                                            .FirstOrDefault(item => item.propertyItem.Name == "Specific Heat"
                                                                 && item.propertyItem.Attributes["VarType"] == "Mass_Heat_Capacity"
                                                                 && item.propertyItem.Attributes["Group"] == "Liquid1 Properties")?.index ?? -1;
         double Cpl1WtFrac = curveResult.PropertiesData[indexCpl1WtFrac].Points[indexT2];
         Cpl1WtFrac = double.IsNaN(Cpl1WtFrac) ? 0 : Cpl1WtFrac;

         int indexCpl2WtFrac = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index })
                                            .FirstOrDefault(item => item.propertyItem.Name == "Specific Heat"
                                                                 && item.propertyItem.Attributes["VarType"] == "Mass_Heat_Capacity"
                                                                 && item.propertyItem.Attributes["Group"] == "Liquid2 Properties")?.index ?? -1;
         double Cpl2WtFrac = curveResult.PropertiesData[indexCpl2WtFrac].Points[indexT2];
         Cpl2WtFrac = double.IsNaN(Cpl2WtFrac) ? 0 : Cpl2WtFrac;

         int index1 = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Vapor Weight Fraction").Count();
         double vf2 = curveResult.PropertiesData[index1].Points[indexT2];

         int index2 = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Liquid1 Weight Fraction").Count();
         double L12 = curveResult.PropertiesData[index2].Points[indexT2];
         L12 = double.IsNaN(L12) ? 0 : L12;

         // The previous row's liquid2 share is taken as whatever is not vapor or liquid1.
         double L22 = 1 - L12 - vf2;

         // Each liquid Cp blend is weighted by the two liquids' share of the liquid. If both
         // shares are 0, the blend is NaN and is replaced by 0 below.
         double CplWtFrac = (L1 / (L1 + L2)) * Cpl1 + (L2 / (L1 + L2)) * Cpl2;
         double CplWtFrac1 = (L12 / (L12 + L22)) * Cpl1WtFrac + (L22 / (L12 + L22)) * Cpl2WtFrac;
         CplWtFrac = double.IsNaN(CplWtFrac) ? 0 : CplWtFrac;
         CplWtFrac1 = double.IsNaN(CplWtFrac1) ? 0 : CplWtFrac1;

         // Worked example: h1 500, h2 300, T1 100, T2 90, vf1 0.6, vf2 0.4, all Cp 2 for vapor and
         // 4 for liquid. Then D = 1, E = 2, and the result is (−200 − 3·(−10)) / (−0.2) = 850.
         double A = h2 - h1;
         double B = T2 - T1;
         double C = vf2 - vf1;
         double D = (vf1 * Cpv1 + vf2 * Cpv2) / 2;
         double E = ((1 - vf1) * CplWtFrac + (1 - vf2) * CplWtFrac1) / 2;

         return (A - (D + E) * B) / C;
      }

      /// <summary>
      /// Same finite-difference formula as the two-liquid case, with one liquid Cp. The current
      /// liquid Cp is the Cpl variable divided by mwl, and the previous one is read from the
      /// "Liquid Properties" Specific Heat column.
      /// </summary>
      private double MassLatentHeatForVLE(IAnalyzable analyzable, ICurveResult curveResult, double vf1, double T1, double h1,
                                          double Cpv1, int indexCpl)
      {
         double Cpl1 = analyzable.VariableValue[indexCpl] / mwl;
         Cpl1 = double.IsNaN(Cpl1) ? 0 : Cpl1;
         int indexTemperature = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Temperature").Count();

         int indexT2 = curveResult.PropertiesData[indexTemperature].Points.Count - 2;
         double T2 = curveResult.PropertiesData[indexTemperature].Points[indexT2] - 273.0;

         int indexEnthalpy = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index })
                                         .FirstOrDefault(item => item.propertyItem.Name == "Enthalpy" && 
                                                                 item.propertyItem.Attributes["VarType"] == "Mass_Enthalpy")?.index ?? -1;
         double h2 = curveResult.PropertiesData[indexEnthalpy].Points[indexT2];

         int indexCpv = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index })
                                        .FirstOrDefault(item => item.propertyItem.Name == "Specific Heat"
                                                             && item.propertyItem.Attributes["VarType"] == "Mass_Heat_Capacity"
                                                             && item.propertyItem.Attributes["Group"] == "Vapor Properties")?.index ?? -1;
         double Cpv2 = curveResult.PropertiesData[indexCpv].Points[indexT2];
         Cpv2 = double.IsNaN(Cpv2) ? 0 : Cpv2;

         int indexCplWtFrac = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index })
                                            .FirstOrDefault(item => item.propertyItem.Name == "Specific Heat"
                                                                 && item.propertyItem.Attributes["VarType"] == "Mass_Heat_Capacity"
                                                                 && item.propertyItem.Attributes["Group"] == "Liquid Properties")?.index ?? -1;
         double CplWtFrac = curveResult.PropertiesData[indexCplWtFrac].Points[indexT2];
         CplWtFrac = double.IsNaN(CplWtFrac) ? 0 : CplWtFrac;

         int index1 = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Vapor Weight Fraction").Count();
         double vf2 = curveResult.PropertiesData[index1].Points[indexT2];

         double A = h2 - h1;
         double B = T2 - T1;
         double C = vf2 - vf1;
         double D = (vf1 * Cpv1 + vf2 * Cpv2) / 2;
         double E = ((1 - vf1) * Cpl1 + (1 - vf2) * CplWtFrac) / 2;

         return (A - (D + E) * B) / C;
      }

      /// <summary>
      /// The molar counterpart of CalculateMassLatentHeat. Values are used as read, without
      /// conversion and without the 273.0 offset, and the same T, H and Cpv keys are required.
      /// </summary>
      private double CalculateMolarLatentHeat(string name, IAnalyzable analyzable, ICurveResult curveResult, double vf1)
      {
         double vapLatentHeat = double.NaN;

         if (VariableNameToIndex.TryGetValue(name + ".T", out var indexT) &&
            VariableNameToIndex.TryGetValue(name + ".H", out var indexH) &&
            VariableNameToIndex.TryGetValue(name + ".Cpv", out var indexCpv))
         {
            double vaporMolFrac = vf1;
            double T1 = analyzable.VariableValue[indexT];
            double h1 = analyzable.VariableValue[indexH];
            double Cpv1 = analyzable.VariableValue[indexCpv];
            Cpv1 = double.IsNaN(Cpv1) ? 0 : Cpv1;

            /* VLE case*/
            if (VariableNameToIndex.TryGetValue(name + ".Cpl", out var indexCpl))
            {
               vapLatentHeat = MoleLatentHeatForVLE(analyzable, curveResult, vaporMolFrac, T1, h1, Cpv1, indexCpl);
            }
            else if (fluidPhase.Equals("VLLE", StringComparison.Ordinal) || fluidPhase.Equals("VLWE", StringComparison.Ordinal))
            {
               /* VLLE case*/

               if (VariableNameToIndex.TryGetValue(name + ".Cpl1", out var indexCpl1) &&
                  VariableNameToIndex.TryGetValue(name + ".Cpl2", out var indexCpl2) &&
                  VariableNameToIndex.TryGetValue(name + ".L1F", out var indexL1F) &&
                  VariableNameToIndex.TryGetValue(name + ".L2F", out var indexL2F))
               {
                  vapLatentHeat = MoleLatentHeatForVLLE(analyzable, curveResult, vaporMolFrac, T1, h1, Cpv1, indexCpl1, indexCpl2, indexL1F, indexL2F);
               }
            }
         }

         return vapLatentHeat;
      }

      /// <summary>
      /// L1 and L2 are the raw mole fractions of the two liquids, with NaN read as 0. The previous
      /// row's vapor and liquid1 values come from the "Vapor Fraction" and "Liquid1 Fraction"
      /// columns.
      /// </summary>
      private static double MoleLatentHeatForVLLE(IAnalyzable analyzable, ICurveResult curveResult, double vf1, double T1,
                                                  double h1, double Cpv1, int indexCpl1, int indexCpl2, int indexL1F, int indexL2F)
      {
         double L1 = analyzable.VariableValue[indexL1F];
         L1 = double.IsNaN(L1) ? 0 : L1;

         double L2 = analyzable.VariableValue[indexL2F];
         L2 = double.IsNaN(L2) ? 0 : L2;

         double Cpl1 = analyzable.VariableValue[indexCpl1];
         Cpl1 = double.IsNaN(Cpl1) ? 0 : Cpl1;
         double Cpl2 = analyzable.VariableValue[indexCpl2];
         Cpl2 = double.IsNaN(Cpl2) ? 0 : Cpl2;

         int indexTemperature = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Temperature").Count();
         int indexT2 = curveResult.PropertiesData[indexTemperature].Points.Count - 2;
         double T2 = curveResult.PropertiesData[indexTemperature].Points[indexT2];

         int indexEnthalpy = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index }).FirstOrDefault(item => 
                                                              item.propertyItem.Name == "Enthalpy" && 
                                                              item.propertyItem.Attributes["VarType"] == "Mole_Enthalpy")?.index ?? -1;
         double h2 = curveResult.PropertiesData[indexEnthalpy].Points[indexT2];

         int indexCpv = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index }).FirstOrDefault(item => 
                                                         item.propertyItem.Name == "Specific Heat" &&
                                                         item.propertyItem.Attributes["VarType"] == "Mole_Heat_Capacity"
                                                         && item.propertyItem.Attributes["Group"] == "Vapor Properties")?.index ?? -1;
         double Cpv2 = curveResult.PropertiesData[indexCpv].Points[indexT2];
         Cpv2 = double.IsNaN(Cpv2) ? 0 : Cpv2;

         int indexCpl1Mole = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index }).FirstOrDefault(item => 
                                                              item.propertyItem.Name == "Specific Heat" &&
                                                              item.propertyItem.Attributes["VarType"] == "Mole_Heat_Capacity"
                                                              && item.propertyItem.Attributes["Group"] == "Liquid1 Properties")?.index ?? -1;
         double Cpl1Mole = curveResult.PropertiesData[indexCpl1Mole].Points[indexT2];
         Cpl1Mole = double.IsNaN(Cpl1Mole) ? 0 : Cpl1Mole;

         int indexCpl2Mole = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index }).FirstOrDefault(item => 
                                                              item.propertyItem.Name == "Specific Heat" &&
                                                              item.propertyItem.Attributes["VarType"] == "Mole_Heat_Capacity"
                                                              && item.propertyItem.Attributes["Group"] == "Liquid2 Properties")?.index ?? -1;
         double Cpl2Mole = curveResult.PropertiesData[indexCpl2Mole].Points[indexT2];
         Cpl2Mole = double.IsNaN(Cpl2Mole) ? 0 : Cpl2Mole;

         int index1 = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Vapor Fraction").Count();
         double vf2 = curveResult.PropertiesData[index1].Points[indexT2];

         int index2 = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Liquid1 Fraction").Count();
         double L12 = curveResult.PropertiesData[index2].Points[indexT2];
         L12 = double.IsNaN(L12) ? 0 : L12;

         double L22 = 1 - L12 - vf2;

         // Blends the two liquid Cp values by mole share. The previous row's blend uses L12 and
         // L22 = 1 − L12 − vf2.
         double CplMole = (L1 / (L1 + L2)) * Cpl1 + (L2 / (L1 + L2)) * Cpl2;
         double CplMole1 = (L12 / (L12 + L22)) * Cpl1Mole + (L22 / (L12 + L22)) * Cpl2Mole;
         CplMole = double.IsNaN(CplMole) ? 0 : CplMole;
         CplMole1 = double.IsNaN(CplMole1) ? 0 : CplMole1;

         double A = h2 - h1;
         double B = T2 - T1;
         double C = vf2 - vf1;
         double D = (vf1 * Cpv1 + vf2 * Cpv2) / 2;
         double E = ((1 - vf1) * CplMole + (1 - vf2) * CplMole1) / 2;

         return (A - (D + E) * B) / C;
      }

      /// <summary>
      /// The single-liquid molar form: liquid Cp comes from the Cpl variable now and from the
      /// "Liquid Properties" Specific Heat column at the previous row.
      /// </summary>
      private static double MoleLatentHeatForVLE(IAnalyzable analyzable, ICurveResult curveResult, double vf1, double T1, double h1,
                                                 double Cpv1, int indexCpl)
      {
         double Cpl1 = analyzable.VariableValue[indexCpl];
         Cpl1 = double.IsNaN(Cpl1) ? 0 : Cpl1;
         int indexTemperature = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Temperature").Count();

         int indexT2 = curveResult.PropertiesData[indexTemperature].Points.Count - 2;
         double T2 = curveResult.PropertiesData[indexTemperature].Points[indexT2];

         int indexEnthalpy = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index }).FirstOrDefault(item => 
                                                              item.propertyItem.Name == "Enthalpy" && 
                                                              item.propertyItem.Attributes["VarType"] == "Mole_Enthalpy")?.index ?? -1;
         double h2 = curveResult.PropertiesData[indexEnthalpy].Points[indexT2];

         int indexCpv = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index }).FirstOrDefault(item => 
                                                         item.propertyItem.Name == "Specific Heat" &&
                                                         item.propertyItem.Attributes["VarType"] == "Mole_Heat_Capacity"
                                                         && item.propertyItem.Attributes["Group"] == "Vapor Properties")?.index ?? -1;
         double Cpv2 = curveResult.PropertiesData[indexCpv].Points[indexT2];
         Cpv2 = double.IsNaN(Cpv2) ? 0 : Cpv2;

         int indexCplMole = curveResult.PropertyItems.Select((propertyItem, index) => new { propertyItem, index }).FirstOrDefault(item => 
                                                             item.propertyItem.Name == "Specific Heat" &&
                                                             item.propertyItem.Attributes["VarType"] == "Mole_Heat_Capacity"
                                                             && item.propertyItem.Attributes["Group"] == "Liquid Properties")?.index ?? -1;
         double CplMole = curveResult.PropertiesData[indexCplMole].Points[indexT2];
         CplMole = double.IsNaN(CplMole) ? 0 : CplMole;

         int index1 = curveResult.PropertyItems.TakeWhile(propertyItem => propertyItem.Name != "Vapor Fraction").Count();
         double vf2 = curveResult.PropertiesData[index1].Points[indexT2];

         double A = h2 - h1;
         double B = T2 - T1;
         double C = vf2 - vf1;
         double D = (vf1 * Cpv1 + vf2 * Cpv2) / 2;
         double E = ((1 - vf1) * Cpl1 + (1 - vf2) * CplMole) / 2;

         return (A - (D + E) * B) / C;
      }

      /// <summary>
      /// For two-phase fluids, vw = (1 − lf)·mwv / ((1 − lf)·mwv + lf·mwl). Example: lf 0.25, mwv
      /// 20, mwl 60 give 15 / 30 = 0.5. "Vapor" fixes the value at 1 and "Liquid" at 0.
      /// </summary>
      private double GetVaporWeightFrac(double lf)
      {
         double vw;

         switch (fluidPhase)
         {
            case "Vapor":
               vw = 1;
               break;
            case "Liquid":
               vw = 0;
               break;
            default:
               vw = ((1 - lf) * mwv) / ((1 - lf) * mwv + lf * mwl);
               break;
         }

         return vw;
      }

      /// <summary>
      /// When both liquids exceed tolerance, the bulk liquid weight fraction is split by
      /// GetRelativeWtFracIndividualLiqphase. Otherwise the whole bulk fraction is returned for
      /// whichever liquid is asked for.
      /// </summary>
      private double GetLiquidWeightFrac(double bulkLiqWtFrac, double liq1MoleFrac, double liq2MoleFrac, LiquidPhaseType liqPhaseType)
      {
         double liqWeightFrac = 0.0;

         bool L1 = liq1MoleFrac > tolerance;
         bool L2 = liq2MoleFrac > tolerance;
         bool L1_L2 = L1 && L2;

         /* LLE is present */
         if (liqPhaseType == LiquidPhaseType.Liquid1)
         {
            liqWeightFrac = L1_L2 ? bulkLiqWtFrac * GetRelativeWtFracIndividualLiqphase(mwl1, mwl2, mwl) : bulkLiqWtFrac;
         }
         else if (liqPhaseType == LiquidPhaseType.Liquid2)
         {
            liqWeightFrac = L1_L2 ? bulkLiqWtFrac * GetRelativeWtFracIndividualLiqphase(mwl2, mwl1, mwl) : bulkLiqWtFrac;
         }

         return liqWeightFrac;
      }

      private double GetRelativeWtFracIndividualLiqphase(double molWt1, double molWt2, double molWtBulk)
      {
         // Solves 1/MWbulk = w/MW1 + (1 − w)/MW2 for w. Example: MW1 18, MW2 100 and MWbulk ≈
         // 30.51 give w ≈ 0.5. Swapping the first two arguments gives the other liquid's share, 1
         // − w.
         return (1 / molWtBulk - 1 / molWt2) / ((1 / molWt1) - (1 / molWt2));
      }

      /// <summary>
      /// Inserts the solved bubble or dew state into both results at the same row position. The
      /// counter is passed by reference but is only read by the fill routine; the caller increments
      /// it.
      /// </summary>
      private void InsertBubbleDewPointDataInCurveResults(string name, IAnalyzable analyzable, List<ICurveResult> curveResult, int phaseChangeInterval, ref int phaseChangeCounter)
      {
         FillBubbleDewPointDataInCurveResults(CompositionBasis, name, analyzable, curveResult[0], phaseChangeInterval, ref phaseChangeCounter,
                                              totalFlowRate[(int)Basis.Mass]);
         FillBubbleDewPointDataInCurveResults(compBasisOtherReport, name, analyzable, curveResult[1], phaseChangeInterval, ref phaseChangeCounter,
                                              totalFlowRate[(int)Basis.Mole]);
      }

      /// <summary>
      /// Mirrors FillProperties block by block and in the same column order, but every write goes
      /// into row phaseChangeInterval + phaseChangeCounter. That keeps the inserted point between
      /// the two bracketing rows in every column.
      /// </summary>
      private void FillBubbleDewPointDataInCurveResults(Basis basis, string name, IAnalyzable analyzable, ICurveResult curveResult, int phaseChangeInterval, ref int phaseChangeCounter, 
                                                        double totFlow)
      {
         int basisIndex = basis == CompositionBasis ? 0 : 1;

         /* default properties */
         GetMolecularWeights(name, analyzable);
         int i = InsertDefaultPropertiesToCurveResults(basis, name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter);

         GetPhaseFractions(name, analyzable, out List<double> phaseFractions);
         #region property items

         #region transport properties

         if (ReportOption.HasFlag(ReportOptions.Transport))
         {
            if (availableTransportPropsV[basisIndex] != null)
            {
               SetPropertyData(ref i, name, analyzable, curveResult, availableTransportPropsV[basisIndex], phaseFractions[0], 
                               insertData: true, phaseChangeInterval, phaseChangeCounter);
            }

            if (availableTransportPropsL[basisIndex] != null)
            {
               SetPropertyData(ref i, name, analyzable, curveResult, availableTransportPropsL[basisIndex], phaseFractions[1], 
                               insertData: true, phaseChangeInterval, phaseChangeCounter);
            }
         }
         #endregion

         #region phase properties
         if (ReportOption.HasFlag(ReportOptions.Transport))
         {
            // Null phase lists are skipped inside the insert routine, matching the setup, which
            // creates no columns for them.
            i = InsertPhasePropertiesToCurveResults(basis, name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter, i, 
                                                    availableVaporPhaseProperties[basisIndex], phaseFractions[0]);
            i = InsertPhasePropertiesToCurveResults(basis, name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter, i, 
                                                    availableLiquidPhaseProperties[basisIndex], phaseFractions[1]);
            i = InsertPhasePropertiesToCurveResults(basis, name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter, i, 
                                                    availableLiquid1PhaseProperties[basisIndex], phaseFractions[2]);
            i = InsertPhasePropertiesToCurveResults(basis, name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter, i, 
                                                    availableLiquid2PhaseProperties[basisIndex], phaseFractions[3]);
         }
         #endregion

         #region critical properties
         double liqFrac = GetLiquidFraction(name, analyzable);
         // Critical columns may be shorter than the other columns because rows were skipped on
         // absent liquids. The insert routines therefore append when the target row is past a
         // column's end.
         i = InsertCriticalPropertiesToCurveResults(name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter, i, 
                                                    liqFrac);
         i = InsertL1L2PhaseCriticalPropertiesToCurveResults(name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter, 1, i,
                                                             phaseFractions[2]);
         i = InsertL1L2PhaseCriticalPropertiesToCurveResults(name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter, 2, i,
                                                             phaseFractions[3]);
         #endregion

         if (ReportOption.HasFlag(ReportOptions.Phase) && !double.IsNaN(totalFlowRate[(int)Basis.Mass]))
         {
            #region Total flow rate and psd heat flow
            i = InsertTotalFlowRate(curveResult, basis, phaseFractions[1], totFlow, i, phaseChangeInterval, phaseChangeCounter);
            InsertHeatFlowRate(curveResult, basis, HeatCurvePropertiesDefinition.TotalHeatFlow, name, analyzable, 
                               phaseFractions[1], totFlow, i, phaseChangeInterval, phaseChangeCounter);
            #endregion
         }
         #endregion
      }

      /// <summary>
      /// The bulk "MW" variable is required. A missing phase weight falls back to the bulk weight
      /// only for the matching single phase. Otherwise it keeps the value from the last call, which
      /// is 0 on a new instance.
      /// </summary>
      private void GetMolecularWeights(string name, IAnalyzable analyzable)
      {
         mwt = analyzable.VariableValue[VariableNameToIndex[name + ".MW"]];
         if (VariableNameToIndex.TryGetValue(name + ".MWv", out var indexMWv))
         {
            mwv = analyzable.VariableValue[indexMWv];
         }
         else if (fluidPhase != null && fluidPhase.Equals("Vapor", StringComparison.Ordinal))
         {
            mwv = mwt;
         }

         if (VariableNameToIndex.TryGetValue(name + ".MWl", out var indexMWl))
         {
            mwl = analyzable.VariableValue[indexMWl];
         }
         else if (fluidPhase != null && fluidPhase.Equals("Liquid", StringComparison.Ordinal))
         {
            mwl = mwt;
         }

         if (VariableNameToIndex.TryGetValue(name + ".MWl1", out var indexMWl1))
         {
            mwl1 = analyzable.VariableValue[indexMWl1];
         }

         if (VariableNameToIndex.TryGetValue(name + ".MWl2", out var indexMWl2))
         {
            mwl2 = analyzable.VariableValue[indexMWl2];
         }
      }

      /// <summary>
      /// Acts only when the bulk-liquid critical columns exist, which is when the phase is not
      /// "Vapor". An absent liquid gets two NaN values. A failed computation writes nothing and
      /// leaves i unchanged.
      /// </summary>
      private int InsertCriticalPropertiesToCurveResults(string name, IAnalyzable analyzable, ICurveResult curveResult, 
                                                         int phaseChangeInterval, int phaseChangeCounter, int i, 
                                                         double phaseFraction)
      {
         bool skipLiqPhase = fluidPhase == null || !fluidPhase.Equals("Vapor", StringComparison.Ordinal);
         if (skipLiqPhase)
         {
            if (phaseFraction < tolerance)
            {
               if (curveResult.PropertiesData[i].Points.Count > (phaseChangeInterval + phaseChangeCounter))
               {
                  i = InsertEmptyData(i, phaseChangeInterval + phaseChangeCounter, curveResult, 2);
               }
               else
               {
                  i = AddEmptyData(i, curveResult, 2);
               }

               return i;
            }

            if (CalculateCriticalProperties(name, analyzable, out double pc, out double tc))
            {
               if (curveResult.PropertiesData[i].Points.Count > (phaseChangeInterval + phaseChangeCounter))
               {
                  /* update data from phase change interval location */
                  curveResult.PropertiesData[i++].Points.Insert((phaseChangeInterval + phaseChangeCounter), pc);
                  curveResult.PropertiesData[i++].Points.Insert((phaseChangeInterval + phaseChangeCounter), tc);
               }
               else
               {
                  curveResult.PropertiesData[i++].AddPoint(pc);
                  curveResult.PropertiesData[i++].AddPoint(tc);
               }
            }
         }

         return i;
      }

      /// <summary>
      /// Acts only when the liquid1 and liquid2 critical columns exist. It inserts NaN for an
      /// absent liquid, or the mixed pc and tc otherwise, in the insert-or-append manner of the
      /// bulk case.
      /// </summary>
      private int InsertL1L2PhaseCriticalPropertiesToCurveResults(string name, IAnalyzable analyzable, ICurveResult curveResult,
                                                                  int phaseChangeInterval, int phaseChangeCounter, int L1orL2, int i,
                                                                  double phaseFraction)
      {
         if (MayHaveTwoLiquids)
         {
            if (phaseFraction < tolerance)
            {
               if (curveResult.PropertiesData[i].Points.Count > (phaseChangeInterval + phaseChangeCounter))
               {
                  curveResult.PropertiesData[i++].Points.Insert((phaseChangeInterval + phaseChangeCounter), double.NaN);
                  curveResult.PropertiesData[i++].Points.Insert((phaseChangeInterval + phaseChangeCounter), double.NaN);
               }
               else
               {
                  curveResult.PropertiesData[i++].AddPoint(double.NaN);
                  curveResult.PropertiesData[i++].AddPoint(double.NaN);
               }

               return i;
            }

            if (CalculateL1L2PhaseCriticalProperties(name, analyzable, L1orL2, out double pc, out double tc))
            {
               if (curveResult.PropertiesData[i].Points.Count > (phaseChangeInterval + phaseChangeCounter))
               {
                  /* update data from phase change interval location */
                  curveResult.PropertiesData[i++].Points.Insert((phaseChangeInterval + phaseChangeCounter), pc);
                  curveResult.PropertiesData[i++].Points.Insert((phaseChangeInterval + phaseChangeCounter), tc);
               }
               else
               {
                  curveResult.PropertiesData[i++].AddPoint(pc);
                  curveResult.PropertiesData[i++].AddPoint(tc);
               }
            }
         }

         return i;
      }

      /// <summary>
      /// A null list adds nothing and returns i unchanged. An absent phase inserts one NaN per
      /// listed property.
      /// </summary>
      private int InsertPhasePropertiesToCurveResults(Basis basis, string name, IAnalyzable analyzable, ICurveResult curveResult, 
                                                      int phaseChangeInterval, int phaseChangeCounter, int i, 
                                                      IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availablePhaseProperties, 
                                                      double phaseFraction)
      {
         if (availablePhaseProperties != null)
         {
            if (phaseFraction < tolerance)
            {
               /* update data from phase change interval location */
               return InsertEmptyData(i, phaseChangeInterval + phaseChangeCounter, curveResult, availablePhaseProperties.Count);
            }

            if (basis == Basis.Mass)
            {
               i = InsertPhasePropsForMassBasis(name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter, i, availablePhaseProperties);
            }
            else
            {
               i = InsertPhasePropsForMoleBasis(name, analyzable, curveResult, phaseChangeInterval, phaseChangeCounter, i, availablePhaseProperties);
            }
         }

         return i;
      }

      /// <summary>
      /// Latent heat is not computed for inserted bubble or dew rows; LH columns get NaN there.
      /// Other values use the same molecular-weight divisions as the append path.
      /// </summary>
      private int InsertPhasePropsForMoleBasis(string name, IAnalyzable analyzable, ICurveResult curveResult, int phaseChangeInterval, 
                                               int phaseChangeCounter, int i, IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availablePhaseProperties)
      {
         foreach ((string id, _, _) in availablePhaseProperties)
         {
            switch (id)
            {
               case "rhov":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwv);
                  break;
               case "rhol":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl);
                  break;
               case "rhol1":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl1);
                  break;
               case "rhol2":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl2);
                  break;
               case "rho":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwt);
                  break;
               case "LH":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                double.NaN);
                  break;
               default:
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
                  break;
            }
         }

         return i;
      }

      /// <summary>
      /// The insert counterpart of AddPhasePropsForMassBasis. It refreshes fractions and molecular
      /// weights from the solved bubble or dew state before converting.
      /// </summary>
      private int InsertPhasePropsForMassBasis(string name, IAnalyzable analyzable, ICurveResult curveResult, 
                                               int phaseChangeInterval, int phaseChangeCounter, int i, 
                                               IReadOnlyCollection<(string id, string displayNameWithSymbol, string varType)> availablePhaseProperties)
      {
         GetPhaseFractions(name, analyzable, out List<double> phaseFractions);
         GetMolecularWeights(name, analyzable);

         double liqFrac = GetLiquidFraction(name, analyzable);
         double vaporWtFrac = GetVaporWeightFrac(liqFrac);
         double liqWtFrac = 1 - vaporWtFrac;
         foreach ((string id, _, _) in availablePhaseProperties)
         {
            switch (id)
            {
               case "Hv":
               case "CPv":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwv);
                  break;
               case "Hl":
               case "Cpl":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl);
                  break;
               case "Hl1":
               case "Cpl1":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl1);
                  break;
               case "Hl2":
               case "Cpl2":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwl2);
                  break;
               case "CP":
               case "H":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwt);
                  break;
               case "L1F":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                GetLiquidWeightFrac(liqWtFrac, phaseFractions[2], phaseFractions[3],
                                                                LiquidPhaseType.Liquid1));
                  break;
               case "L2F":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                GetLiquidWeightFrac(liqWtFrac, phaseFractions[2], phaseFractions[3],
                                                                LiquidPhaseType.Liquid2));
                  break;
               case "LH":
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                double.NaN);
                  break;
               default:
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
                  break;
            }
         }

         return i;
      }

      /// <summary>
      /// Inserts one NaN at row insertLoc in each of propertyItemsCount consecutive columns and
      /// returns the next column index.
      /// </summary>
      private static int InsertEmptyData(int indexPropData, int insertLoc, ICurveResult curveResult, int propertyItemsCount = 1)
      {
         for (int k = 0; k < propertyItemsCount; k++)
         {
            curveResult.PropertiesData[indexPropData++].Points.Insert(insertLoc, double.NaN);
         }

         return indexPropData;
      }

      /// <summary>
      /// Appends one NaN to each of propertyItemsCount consecutive columns and returns the next
      /// column index.
      /// </summary>
      private static int AddEmptyData(int indexPropData, ICurveResult curveResult, int propertyItemsCount = 1)
      {
         for (int k = 0; k < propertyItemsCount; k++)
         {
            curveResult.PropertiesData[indexPropData++].AddPoint(double.NaN);
         }

         return indexPropData;
      }

      /// <summary>
      /// The insert counterpart of AddDefaultPropertiesToCurveResults. The Temperature and Enthalpy
      /// points of the bubble or dew state land in the same row as the rest of its data.
      /// </summary>
      private int InsertDefaultPropertiesToCurveResults(Basis basis, string name, IAnalyzable analyzable, ICurveResult curveResult, int phaseChangeInterval, int phaseChangeCounter)
      {
         int i = 0;

         if (basis == Basis.Mass)
         {
            foreach ((string id, _, _) in HeatCurvePropertiesDefinition.DefaultPropertiesMass)
            {
               if (id == "H")
               {
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                  analyzable.VariableValue[VariableNameToIndex[name + "." + id]] / mwt);
               }
               else if (id == "VF")
               {
                  double liqFrac = GetLiquidFraction(name, analyzable);
                  double vaporWtFrac = GetVaporWeightFrac(liqFrac);
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                vaporWtFrac);
               }
               else
               {
                  curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                                analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
               }
            }

            return i;
         }

         foreach ((string id, _, _) in HeatCurvePropertiesDefinition.DefaultPropertiesMole)
         {
            curveResult.PropertiesData[i++].Points.Insert(phaseChangeInterval + phaseChangeCounter,
                                                          analyzable.VariableValue[VariableNameToIndex[name + "." + id]]);
         }
         return i;
      }

      /// <summary>
      /// Creates one empty data list per property item, so PropertiesData[k] always pairs with
      /// PropertyItems[k]. Multiple isobaric curves get a HeatCurveResult with the unit callbacks.
      /// A single curve gets a CurveResult with a header such as "Heat Curve_MassBasis".
      /// </summary>
      private ICurveResult SetUpCurveResultsForReport(List<IPropertyItem> propertyItems, Basis basis, bool SkipFromPlot = false)
      {
         List<IPropertyDataPoints> propertyDataPoints = new List<IPropertyDataPoints>();
         for (int index = 0; index < propertyItems.Count; index++)
         {
            propertyDataPoints.Add(new PropertyData());
         }

         string header = "Heat Curve_" + basis.ToString() + "Basis";
         if (Cardinality == CardinalityType.MultipleIsobaric)
         {
            return new HeatCurveResult(GetDisplayUnits,
                                       getInternalUnits, propertyItems, propertyDataPoints,
                                       SkipFromPlot ? new Dictionary<string, string> { { "SkipFromPlot", "SkipFromPlot" }, { "SkipFromDat", "SkipFromDat" } }
                                                      : null);
         }

         return new CurveResult(propertyItems, propertyDataPoints, header,
                                SkipFromPlot ? new Dictionary<string, string> { { "SkipFromPlot", "SkipFromPlot" }, { "SkipFromDat", "SkipFromDat" } }
                                             : null);
      }

      /// <summary>
      /// Only "Pressure" and "Temperature" have display units here. Any other name throws
      /// NotImplementedException.
      /// </summary>
      private string GetDisplayUnits(string arg)
      {
         switch (arg)
         {
            case "Pressure":
               return PressureUom;
            case "Temperature":
               return TemperatureUom;
            default:
               throw new NotImplementedException();
         }
      }

      /// <summary>
      /// Column groups are created in this order: default; transport and phase when the Transport
      /// flag is set; critical; then flow and heat when the Phase flag is set and the mass-slot
      /// total flow is a number. Both the row writers and the row inserters rely on this order.
      /// </summary>
      private void SetUpPropertyItemsForReport(List<IPropertyItem> propertyItems, double startPressure, Basis basis)
      {
         SetUpPropertyItemsForDefaultReport(propertyItems, startPressure, basis);

         if (ReportOption.HasFlag(ReportOptions.Transport))
         {
            SetUpPropertyItemsForTransportReport(propertyItems);
            SetUpPropertyItemsForPhaseReport(propertyItems, basis);
         }

         SetUpPropertyItemsForCriticalReport(propertyItems);

         if (ReportOption.HasFlag(ReportOptions.Phase) && !double.IsNaN(totalFlowRate[(int)Basis.Mass]))
         {
            SetUpPropertyItemsForTotalFlowRateReport(propertyItems, basis);
            SetUpPropertyItemsForHeatFlowReport(propertyItems);
         }
      }

      private void SetUpPropertyItemsForDefaultReport(List<IPropertyItem> propertyItems, double startPressure, Basis basis)
      {
         FillPropertyItemsForDefaultReport(basis, propertyItems, startPressure);
      }

      /// <summary>
      /// The defaults come from the mass or mole catalogue according to the basis. The row writers
      /// use the same catalogue, so column and value counts agree.
      /// </summary>
      private void FillPropertyItemsForDefaultReport(Basis basis, List<IPropertyItem> propertyItems, double startPressure)
      {
         if (basis == Basis.Mass)
         {
            foreach ((string _, string displayNameWithSymbol, string varType) in HeatCurvePropertiesDefinition.DefaultPropertiesMass)
            {
               AddDefaultPropertyItems(propertyItems, startPressure, varType, displayNameWithSymbol);
            }

            return;
         }

         foreach ((string _, string displayNameWithSymbol, string varType) in HeatCurvePropertiesDefinition.DefaultPropertiesMole)
            AddDefaultPropertyItems(propertyItems, startPressure, varType, displayNameWithSymbol);
      }

      private void SetUpPropertyItemsForPhaseReport(List<IPropertyItem> propertyItems, Basis basis)
      {
         FillPropertyItemsForPhaseReport(basis, propertyItems);
      }

      /// <summary>
      /// The Group attribute is what the latent-heat code searches for ("Vapor Properties", "Liquid
      /// Properties", "Liquid1 Properties", "Liquid2 Properties") to locate each phase's Specific
      /// Heat column.
      /// </summary>
      private void FillPropertyItemsForPhaseReport(Basis basis, List<IPropertyItem> propertyItems)
      {
         int basisIndex = basis == CompositionBasis ? 0 : 1;

         if (availableVaporPhaseProperties[basisIndex] != null)
         {
            foreach ((string _, string displayNameWithSymbol, string varType) in availableVaporPhaseProperties[basisIndex])
            {
               Dictionary<string, string> propertyItem = new Dictionary<string, string>
                  { { "Group", "Vapor Properties" }, { "VarType", varType } };
               PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
               propertyItems.Add(property);
            }
         }

         if (availableLiquidPhaseProperties[basisIndex] != null)
         {
            foreach ((string _, string displayNameWithSymbol, string varType) in availableLiquidPhaseProperties[basisIndex])
            {
               Dictionary<string, string> propertyItem = new Dictionary<string, string>
                  { { "Group", "Liquid Properties" }, { "VarType", varType } };
               PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
               propertyItems.Add(property);
            }
         }

         if (availableLiquid1PhaseProperties[basisIndex] != null)
         {
            foreach ((string _, string displayNameWithSymbol, string varType) in availableLiquid1PhaseProperties[basisIndex])
            {
               Dictionary<string, string> propertyItem = new Dictionary<string, string>
                  { { "Group", "Liquid1 Properties" }, { "VarType", varType } };
               PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
               propertyItems.Add(property);
            }
         }

         if (availableLiquid2PhaseProperties[basisIndex] != null)
         {
            foreach ((string _, string displayNameWithSymbol, string varType) in availableLiquid2PhaseProperties[basisIndex])
            {
               Dictionary<string, string> propertyItem = new Dictionary<string, string>
                  { { "Group", "Liquid2 Properties" }, { "VarType", varType } };
               PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
               propertyItems.Add(property);
            }
         }
      }

      /// <summary>
      /// Both results get their transport columns from the CompositionBasis slot.
      /// </summary>
      private void SetUpPropertyItemsForTransportReport(List<IPropertyItem> propertyItems)
      {
         FillPropertyItemsForTransportReport(CompositionBasis, propertyItems);
      }

      private void FillPropertyItemsForTransportReport(Basis basis, List<IPropertyItem> propertyItems)
      {
         int basisIndex = basis == CompositionBasis ? 0 : 1;

         if (availableTransportPropsV[basisIndex] != null)
         {
            foreach ((string _, string displayNameWithSymbol, string varType) in availableTransportPropsV[basisIndex])
            {
               Dictionary<string, string> propertyItem = new Dictionary<string, string>
                  { { "Group", "Vapor Properties" }, { "VarType", varType } };
               PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
               propertyItems.Add(property);
            }
         }

         if (availableTransportPropsL[basisIndex] != null)
         {
            foreach ((string _, string displayNameWithSymbol, string varType) in availableTransportPropsL[basisIndex])
            {
               Dictionary<string, string> propertyItem = new Dictionary<string, string>
                  { { "Group", "Liquid Properties" }, { "VarType", varType } };
               PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
               propertyItems.Add(property);
            }
         }
      }

      private void SetUpPropertyItemsForCriticalReport(List<IPropertyItem> propertyItems)
      {
         FillPropertyItemsForCriticalReport(CompositionBasis, propertyItems);
      }

      /// <summary>
      /// Adds the vapor and liquid flow columns in the order AddTotalFlowRate writes them, from the
      /// mass or mole catalogue.
      /// </summary>
      private void SetUpPropertyItemsForTotalFlowRateReport(List<IPropertyItem> propertyItems, Basis basis)
      {
         var TotalBulkFlow = basis == Basis.Mass ? HeatCurvePropertiesDefinition.TotalBulkFlowMass : HeatCurvePropertiesDefinition.TotalBulkFlowMole;
         foreach ((string _, string displayNameWithSymbol, string varType) in TotalBulkFlow)
         {
            Dictionary<string, string> propertyItem = new Dictionary<string, string>
               { { "Group", "Total flow rate" }, { "VarType", varType } };
            PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
            propertyItems.Add(property);
         }
      }
      /// <summary>
      /// Adds the three "Heat rate" columns that AddHeatFlowRate fills, in catalogue order.
      /// </summary>
      private void SetUpPropertyItemsForHeatFlowReport(List<IPropertyItem> propertyItems)
      {
         var TotalHeatFlow = HeatCurvePropertiesDefinition.TotalHeatFlow;
         foreach ((string _, string displayNameWithSymbol, string varType) in TotalHeatFlow)
         {
            Dictionary<string, string> propertyItem = new Dictionary<string, string> { { "Group", "Heat rate" }, { "VarType", varType } };
            PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
            propertyItems.Add(property);
         }
      }

      /// <summary>
      /// Bulk-liquid critical columns are created unless the phase is "Vapor", and liquid1 and
      /// liquid2 columns only for two-liquid phases. Example: "VLE" and "Liquid" get one set,
      /// "VLLE" gets three, and "Vapor" gets none.
      /// </summary>
      private void FillPropertyItemsForCriticalReport(Basis basis, List<IPropertyItem> propertyItems)
      {

         if (fluidPhase == null || !fluidPhase.Equals("Vapor", StringComparison.Ordinal))
         {
            foreach ((_, string displayNameWithSymbol, string varType) in HeatCurvePropertiesDefinition.CriticalProperties)
            {
               Dictionary<string, string> propertyItem = new Dictionary<string, string>
                  { { "Group", "Liquid Properties" }, { "VarType", varType } };
               PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
               propertyItems.Add(property);
            }
         }

         if (MayHaveTwoLiquids)
         {
            foreach ((_, string displayNameWithSymbol, string varType) in HeatCurvePropertiesDefinition.CriticalProperties)
            {
               Dictionary<string, string> propertyItem = new Dictionary<string, string>
                  { { "Group", "Liquid1 Properties" }, { "VarType", varType } };
               PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
               propertyItems.Add(property);
            }

            foreach ((_, string displayNameWithSymbol, string varType) in HeatCurvePropertiesDefinition.CriticalProperties)
            {
               Dictionary<string, string> propertyItem = new Dictionary<string, string>
                  { { "Group", "Liquid2 Properties" }, { "VarType", varType } };
               PropertyItem property = new PropertyItem(displayNameWithSymbol, propertyItem);
               propertyItems.Add(property);
            }
         }
      }
   }
}
