/*
 * Computes heat curves for a fluid from an XML heat-curve specification and appends the resulting
 * curves to a list the caller supplies. Calculate builds an internal fluid state and parses the
 * specification. CalculateHeatCurve then normalizes any given composition into the state's z
 * fractions, checks the analyzer results and hands off to CalculateHeatCurveAtIntervals, which
 * widens the ranges by a margin and runs one curve per pressure step. When a curve has a vapor
 * part, bubble and dew points are found by temporarily adding interpolation variables and
 * equations to the main flowsheet, then deleting them again. Every method shares and changes the
 * set status of the fluid state's T, P, H and vapor-fraction variables, so the order of those
 * changes matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    internal class HeatCurveThermoDiagram : BaseThermoDiagram
    {
        public override string ErrorMessage => string.Empty;

        public override bool CanSupportDiagram()
        {
            return true;
        }

        public override bool Calculate(IFluidType fluid, string specification, List<ICurveResult> curveResult)
        {
            try
            {
                // The internal fluid state must exist before any variable status is touched; a
                // null state ends the calculation with false.
                CreateInternalFluidState(fluid);

                if (FluidState == null)
                    return false;

                var defaultBasisDefinition = "Yes";
                var showState = "Show";

                UpdateFluidStateForFluidType(fluid, null, showState, defaultBasisDefinition);

                // Only an XmlException from this parse is caught and logged; the
                // ArgumentOutOfRangeException for a wrong root element is not caught here and
                // reaches the caller.
                var doc = XElement.Parse(specification);

                if (doc.Name.LocalName != "HCurveSpec")
                {
                    throw new ArgumentOutOfRangeException(nameof(specification), "We only support heat curve calculation");
                }

                return CalculateHeatCurve(doc, curveResult);
            }
            catch (XmlException ex)
            {
                LogUtilities.LogError(ex, "Xml error in parsing heatcurve specification data.");
            }

            return false;
        }

        private bool CalculateHeatCurve(XElement xmlResultsData, List<ICurveResult> curveResults)
        {
            var heatCurve = new HeatCurves(SystemVariableTypes.GetInternalUnits, xmlResultsData);

            Sim.SolveSufficiencyMode = NextGenServices.Contract.ISimSessionService.Messages.SolveSufficiencyEnabled.Off;

            // Normalization runs only when the specification carries a composition and the fluid
            // state has a z variable; otherwise the fluid's existing fractions are kept.
            if (heatCurve.Composition.Count > 0 &&
                FluidState.TryGetChildByName("z", out _) &&
                !UpdateTheFluidStateWithNormalizedCompositions(heatCurve))
            {
                return false;
            }

            // Add a solve-for temperature and pressure, and calc enthalpy
            var variableTemp = VariableInstanceWithUpdatedVariableSetStatus("T", true);
            var variablePress = VariableInstanceWithUpdatedVariableSetStatus("P", true);

            // The solvability check is skipped when no analyzer results exist; with results
            // present, an empty Solvable set or any Unsolvable entry stops the calculation.
            if (Sim.SolnSimulation.AnalyzerResults != null)
            {
                if (Sim.SolnSimulation.AnalyzerResults.Solvable.IsNullOrEmpty() || Sim.SolnSimulation.AnalyzerResults.Unsolvable.Count > 0)
                    return false;
            }

            // The left operand runs first and sets calculateHeatCurve before the non-short-circuit
            // OR reads it. An early true return with calculateHeatCurve false gives false; an
            // early return after a zero interval gives true; a finished loop (false) gives true.
            return !CalculateHeatCurveAtIntervals(curveResults, heatCurve, variableTemp, variablePress, out var calculateHeatCurve) | calculateHeatCurve;
        }

        private bool CalculateHeatCurveAtIntervals(List<ICurveResult> curveResults, HeatCurves heatCurve,
            IVariableInstance variableTemp, IVariableInstance variablePress, out bool calculateHeatCurve)
        {
            var numBoiInte = 1;
            // Example: pressures 100 to 200 with MarginPercentage 5 give a margin of 5, so the
            // range becomes 95 to 205. Temperatures are widened the same way.
            double margin = (heatCurve.EndPressure - heatCurve.StartPressure) * heatCurve.MarginPercentage * 0.01;
            double marginTemp = (heatCurve.EndTemperature - heatCurve.StartTemperature) * heatCurve.MarginPercentage * 0.01;
            Dictionary<string, int> variables = null;
            heatCurve.StartPressure -= margin;
            heatCurve.EndPressure += margin;
            heatCurve.StartTemperature -= marginTemp;
            heatCurve.EndTemperature += marginTemp;

            var start = heatCurve.StartPressure;
            var interval = 0D;
            calculateHeatCurve = false;

            if (heatCurve.Cardinality == CardinalityType.Isobaric)
            {
                // Non-isobaric specs keep a single curve with a zero interval. With 3 isobaric
                // curves over 95 to 205 the step is 55, so curves are run at 95, 150 and 205; a
                // count of zero or less skips the loop and returns false.
                numBoiInte = heatCurve.NumberOfIsobaricCurves;

                if (numBoiInte > 1)
                {
                    interval = (heatCurve.EndPressure - heatCurve.StartPressure) / (numBoiInte - 1);
                }
            }

            for (var j = 0; j < numBoiInte; j++)
            {
                if (heatCurve.IntervalSpec == IntervalSpecificationType.ByTemperatureAndPressure)
                {
                    // Start and end enthalpies are solved only once, on the first pass; after that
                    // T is freed and H and P are held, so each later curve is driven by enthalpy
                    // at a given pressure.
                    if (j == 0 && !SetTheStartAndEnthalpiesForFluidState(heatCurve, variableTemp, variablePress))
                    {
                        calculateHeatCurve = false;
                        return true;
                    }

                    VariableInstanceWithUpdatedVariableSetStatus("T", false);
                    VariableInstanceWithUpdatedVariableSetStatus("H", true);
                    VariableInstanceWithUpdatedVariableSetStatus("P", true);
                }

                if (j == 0)
                {
                    // The name-to-index map is built once, after the status changes above, and
                    // reused for every later pressure step.
                    variables = GetVariableNameIndex(Sim.SolnSimulation.Analyzable);
                }

                calculateHeatCurve = heatCurve.CalculateHeatCurve(FluidState.OriginalSubmodelLastName, Sim.SolnSimulation, start, variables,
                    out var curveResult, out var vaporCurvePresent);

                // Curve points are kept even when this curve failed, so the list may hold partial
                // results on a false outcome.
                if (curveResult.Count > 0)
                    curveResults.AddRange(curveResult);

                if (!calculateHeatCurve)
                {
                    return true;   //Returning true at this state as atleast some curves are generated
                }

                if (vaporCurvePresent)
                    CalculateBubbleDewPoints(curveResult, heatCurve);

                // A near-zero interval means there is only one curve to run, so the method stops
                // here with success instead of repeating the same pressure.
                if (Math.Abs(interval) < 0.0001)
                {
                    calculateHeatCurve = true;
                    return true;
                }

                start += interval;
            }

            return false;
        }

        private void CalculateBubbleDewPoints(List<ICurveResult> curveResult, HeatCurves heatCurve)
        {
            AddFlowSheetTemperaturePressureEquations();

            // Unfix the temperature and set enthalpy to calculated:
            VariableInstanceWithUpdatedVariableSetStatus("T", false);
            VariableInstanceWithUpdatedVariableSetStatus("H", false);
            VariableInstanceWithUpdatedVariableSetStatus("P", false);

            var variables = GetVariableNameIndex(Sim.SolnSimulation.Analyzable);

            // VFu is used when the analyzable set holds it for this submodel; otherwise the plain
            // VF variable is set instead.
            int currentVFuIndex = variables.ContainsKey(FluidState.OriginalSubmodelLastName + ".VFu") ? variables[FluidState.OriginalSubmodelLastName + ".VFu"] : -1;

            VariableInstanceWithUpdatedVariableSetStatus(currentVFuIndex >= 0 ? "VFu" : "VF", true);

            heatCurve.CalculateBubbleDewPoints(FluidState.OriginalSubmodelLastName, Sim.SolnSimulation, curveResult, variables);
            // The temporary lambda, P1, P2, H1 and H2 variables and both equations are removed
            // here, and T and P are held again for the next pressure step.
            ResetToBeforeAddingAdditionalVariablesAndEquations(variables);

        }

        private void AddFlowSheetTemperaturePressureEquations()
        {
            //Add temporary lambda variable
            var lambdaVal = Sim.MainFlowsheet.AddVariable("lambda", "Dimensionless");
            //Add P1 value
            var variablePress1 = Sim.MainFlowsheet.AddVariable("P1","Pressure");
            //Add P2 value
            var variablePress2 = Sim.MainFlowsheet.AddVariable("P2", "Pressure");
            //Add H1 value
            var variableH1 = Sim.MainFlowsheet.AddVariable("H1", "Enthalpy");
            //Add H2 value
            var variableH2 = Sim.MainFlowsheet.AddVariable("H2", "Enthalpy");
            //Add equations
            var propName = FluidState.OriginalSubmodelLastName;
            // The state's P and H are tied to straight lines between two end states. With lambda
            // at 1 they equal P2 and H2; at 0.5 they sit halfway, e.g. P1 100 and P2 200 give 150.
            Sim.MainFlowsheet.AddEquation("PEqnState1", propName + ".P = P1 + lambda*(P2-P1)");
            Sim.MainFlowsheet.AddEquation("HEqnState2", propName + ".H = H1 + lambda*(H2-H1)");

            lambdaVal.UpdateValue(1, true, Sim.CurrentSimulationMode);

            //Call solve
            Sim.AnalyzeAndSolve(null, true);

            //Make first pressure specified
            variablePress1.UpdateIsSpecifiedInMode(Sim.CurrentSimulationMode, true);
            // P1, P2, H1 and H2 are marked specified only after the solve above, so they keep the
            // values they hold at that point.
            Sim.MainFlowsheet.ChangeVariable(variablePress1, "IsFixed");

            //Make second pressure specified
            variablePress2.UpdateIsSpecifiedInMode(Sim.CurrentSimulationMode, true);
            Sim.MainFlowsheet.ChangeVariable(variablePress2, "IsFixed");

            // Make enthalpies Specified
            variableH1.UpdateIsSpecifiedInMode(Sim.CurrentSimulationMode, true);
            Sim.MainFlowsheet.ChangeVariable(variableH1, "IsFixed");

            variableH2.UpdateIsSpecifiedInMode(Sim.CurrentSimulationMode, true);
            Sim.MainFlowsheet.ChangeVariable(variableH2, "IsFixed");

        }

        private void ResetToBeforeAddingAdditionalVariablesAndEquations(Dictionary<string, int> variableMap)
        {
            // Relies on AddFlowSheetTemperaturePressureEquations having run. If any of the five
            // variables or two equations is missing, reading its ObjectId throws.
            var mainFlowsheet = ((NewCode.Flowsheet)Sim.MainFlowsheet).Model;
            var lambdaVal = mainFlowsheet.GetFirstOrDefaultVariable("lambda");
            var variablePress1 = mainFlowsheet.GetFirstOrDefaultVariable("P1");
            var variablePress2 = mainFlowsheet.GetFirstOrDefaultVariable("P2");
            var variableH1 = mainFlowsheet.GetFirstOrDefaultVariable("H1");
            var variableH2 = mainFlowsheet.GetFirstOrDefaultVariable("H2");
            var equation1 = mainFlowsheet.GetEquations().FirstOrDefault(a => a.Name.Equals("PEqnState1", StringComparison.OrdinalIgnoreCase));
            var equation2 = mainFlowsheet.GetEquations().FirstOrDefault(a => a.Name.Equals("HEqnState2", StringComparison.OrdinalIgnoreCase));

            List<long> allToRemove = new List<long>()
            {
                lambdaVal.ObjectId , variablePress1.ObjectId, variablePress2.ObjectId, variableH1.ObjectId, variableH2.ObjectId, equation1.ObjectId, equation2.ObjectId
            };

            Sim.MainFlowsheet.DeleteObjects((IList<long>)allToRemove);

            // Fix the calculated temperature and free up the enthalpy:
            VariableInstanceWithUpdatedVariableSetStatus("T", true);
            VariableInstanceWithUpdatedVariableSetStatus("H", false);
            VariableInstanceWithUpdatedVariableSetStatus("P", true);

            // This rebinds only the local parameter; the caller's dictionary is unchanged, and the
            // fresh map is used just for the vapor-fraction lookup below.
            variableMap = GetVariableNameIndex(Sim.SolnSimulation.Analyzable);
            int currentVFuIndex = variableMap.ContainsKey(FluidState.OriginalSubmodelLastName + ".VFu") ? variableMap[FluidState.OriginalSubmodelLastName + ".VFu"] : -1;

            VariableInstanceWithUpdatedVariableSetStatus(currentVFuIndex >= 0 ? "VFu" : "VF", false);
        }

        private bool SetTheStartAndEnthalpiesForFluidState(HeatCurves heatCurve, IVariableInstance variableTemp, IVariableInstance variablePress)
        {
            // Enthalpy is freed so each solve computes it from the fixed temperature and pressure.
            VariableInstanceWithUpdatedVariableSetStatus("H", false);

            variableTemp.UpdateValue(heatCurve.StartTemperature, true, Sim.CurrentSimulationMode);
            variablePress.UpdateValue(heatCurve.StartPressure, true, Sim.CurrentSimulationMode);
            Sim.MainFlowsheet.ChangeVariable(variableTemp, "IsSetByUser");
            Sim.MainFlowsheet.ChangeVariable(variablePress, "IsSetByUser");

            //temporarily unfix the enthalpy and solve the model
            var enthalpy = ((NewCode.Submodel)FluidState).Arr.Element[0].GetFirstOrDefaultVariable("H");

            // A failed solve returns false and leaves T and P at the values of that attempt.
            if (Sim.AnalyzeAndSolve(null, false))
            {
                heatCurve.StartEnthalpy = enthalpy.Value;
            }
            else
            {
                return false;
            }

            variableTemp.UpdateValue(heatCurve.EndTemperature, true, Sim.CurrentSimulationMode);
            variablePress.UpdateValue(heatCurve.EndPressure, true, Sim.CurrentSimulationMode);
            Sim.MainFlowsheet.ChangeVariable(variableTemp, "IsSetByUser");
            Sim.MainFlowsheet.ChangeVariable(variablePress, "IsSetByUser");

            if (Sim.AnalyzeAndSolve(null, false))
            {
                heatCurve.EndEnthalpy = enthalpy.Value;
            }
            else return false;

            return true;
        }

        private bool UpdateTheFluidStateWithNormalizedCompositions(HeatCurves heatCurve)
        {
            // Example, mass basis: compositions 2 and 4 with Mw 2 and 4 give 1 + 1, so denom is 2
            // and each fraction is 0.5. On a mole basis, 1 and 3 give 0.25 and 0.75.
            var denom = 0.0;
            var k = 0;

            // Get the flow z variable
            var fracs = VariableInstanceWithUpdatedVariableSetStatus("z", true);

            foreach (var value in heatCurve.Composition)
            {
                var convertedValue = value;

                if (heatCurve.CompositionBasis == Basis.Mass)
                {
                    convertedValue = (value) / heatCurve.Mw[k++];
                }

                denom += convertedValue;
            }

            // A zero total would divide by zero, so the z values are left unchanged and false is
            // returned.
            if (denom == 0)
            {
                return false;
            }

            var arraySize= fracs.ArraySize;

            var frac = 0.0;
            k = 0;
            // The loop runs over the z array size and indexes Composition and Mw by the same
            // position, so both must hold at least that many entries.
            while(k< arraySize)
            {
                var element = fracs.GetArrayElement(k);

                if (heatCurve.CompositionBasis == Basis.Mass)
                {
                    frac = heatCurve.Composition[k] / (heatCurve.Mw[k] * denom);
                }
                else
                {
                    frac = heatCurve.Composition[k] / denom;
                }
                    
                element.UpdateValue(frac, true, Sim.CurrentSimulationMode);
                // Each element change is reported to the flowsheet under its component name, so
                // each fraction is recorded separately.
                Sim.MainFlowsheet.ChangeVariable(fracs, "Value", element.ComponentName);
                k++;
            }

            return true;
        }
    }
}
