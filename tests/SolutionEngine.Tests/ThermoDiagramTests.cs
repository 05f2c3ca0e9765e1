/*
 * Checks the thermo diagrams of an equimolar benzene-toluene mixture against a closed-form
 * Raoult's-law model. PhaseEnvelopes builds a phase envelope straight from an XML spec and the
 * test fluid. HeatCurves and BVLECalcEngine instead work on a FlatModel that has to be solved.
 * BenzeneTolueneStream builds that model from the thermo server's own equation set, so the
 * heat-curve tests get a stream S1 whose variables and equations are the server's. Raoult gives
 * the expected bubble and dew pressures at any temperature, both for comparing curve points and
 * for deciding which phase a heat-curve point must be in. The azeotrope test swaps the fluid for a
 * one-equation model and a context that only counts reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.Windows;
using SimSci.SimCentral.Interfaces;
using SolutionEngine.Example;
using SolutionEngine.SolutionEngine;
using Tests.Shared;
using Thermo;
using Xunit;

namespace SolutionEngine.Tests
{
    public class ThermoDiagramTests
    {
        /// <summary>
        /// Runs once, before the first test of the class, handing MefBootstrap the assembly that
        /// holds LinearSolverFactory.
        /// </summary>
        static ThermoDiagramTests()
        {
            MefBootstrap.TryInitialize(new[] { typeof(LinearSolverFactory).Assembly });
        }

        /// <summary>
        /// Raoult's law with the thermo's vapour pressures, ln(Psat/Pc) = 5.373 (1 + w)(1 - Tc/T):
        /// the bubble pressure sum x Psat and the dew pressure 1 / sum(y / Psat) of an equimolar
        /// benzene-toluene mixture.
        /// </summary>
        private static (double Bubble, double Dew) Raoult(double t)
        {
            // Each term is Pc times exp(5.373 (1 + w)(1 - Tc/T)), using the same Pc (4895, 4108)
            // and Tc (562.05, 591.75) that the heat-curve specs pass in, so at t = Tc the pressure
            // equals Pc. At 330 K this gives about 50.6 for benzene and 18.8 for toluene.
            double benzene = 4895 * Math.Exp(5.373 * 1.21 * (1 - 562.05 / t));
            double toluene = 4108 * Math.Exp(5.373 * 1.264 * (1 - 591.75 / t));
            // Bubble is the arithmetic mean of the two pressures and dew the harmonic mean, so dew
            // never exceeds bubble. At 330 K they are about 34.7 and 27.4; at 400 K about 254.9
            // and 218.4.
            return (0.5 * benzene + 0.5 * toluene, 1 / (0.5 / benzene + 0.5 / toluene));
        }

        [Fact]
        public void PhaseEnvelopeOfABinaryMixture()
        {
            // The spec fixes mole fractions 0.5/0.5 and an operating point of 300 and 101.325,
            // which becomes the curve's starting point checked below.
            var spec = XElement.Parse("<PhaseEnvSpec><Input><CompNames>Benzene Toluene</CompNames><Composition>0.5 0.5</Composition>" +
                                      "<MW>78.11 92.14</MW><CompositionBasis>Mole</CompositionBasis><OperatingTemperature>300</OperatingTemperature>" +
                                      "<OperatingPressure>101.325</OperatingPressure><ConfigurationBasis>Fluid</ConfigurationBasis></Input></PhaseEnvSpec>");
            var curves = new List<ICurveResult>();

            // CalculatePhaseEnvelope adds its results to the list passed in and returns whether it
            // succeeded; a false return fails the test before any curve is read.
            Assert.True(new PhaseEnvelopes(spec, TestFluids.BenzeneToluene).CalculatePhaseEnvelope(curves));

            // Columns: temperature, dew point pressure, bubble point pressure (NaN off its curve);
            // both curves traced from 1 atm up to the pressure limit, and the fluid's starting point.
            var curve = Assert.Single(curves);
            var t = curve.PropertiesData[0].Points;
            var dew = curve.PropertiesData[1].Points;
            var bubble = curve.PropertiesData[2].Points;
            // The row of the fluid's starting point is stored as text in an attribute of the first
            // property item, so it is parsed into an index valid for every column.
            int start = int.Parse(curve.PropertyItems[0].Attributes["SinglePoint.Fluid Starting Value"]);
            // The starting row holds the operating point itself, 300 and 101.325, in the bubble
            // column. It is not a Raoult point, which is why the loop below skips it.
            Assert.Equal((300.0, 101.325), (t[start], bubble[start]));
            // Requiring more than ten defined points on each curve keeps a short or empty trace
            // from passing the comparison loop.
            Assert.True(dew.Count(p => !double.IsNaN(p)) > 10 && bubble.Count(p => !double.IsNaN(p)) > 10);
            // The lowest dew pressure must equal 101.325 to six places, the 1 atm where the trace
            // starts.
            Assert.Equal(101.325, dew.Where(p => !double.IsNaN(p)).Min(), 6);
            for (int i = 0; i < t.Count; i++)
            {
                if (i != start)
                {
                    // A row with no dew value is read as a bubble row. Its value divided by the
                    // Raoult pressure at the same temperature must round to 1 at eight places. A
                    // row with both columns NaN yields NaN and fails.
                    Assert.Equal(1.0, double.IsNaN(dew[i]) ? bubble[i] / Raoult(t[i]).Bubble : dew[i] / Raoult(t[i]).Dew, 8);
                }
            }
        }

        /// <summary>
        /// The stream S1: a fluid state of the thermo server for benzene and toluene, its T, P and z fixed.
        /// </summary>
        private static FlatModel BenzeneTolueneStream()
        {
            // The root class comes from an empty name, and its equation-set type from the config
            // string of the benzene-toluene test fluid; each call must report Severity.None.
            var root = ComponentProperties.InitializeClass(string.Empty);
            Assert.Equal(Severity.None, root.CreateEquationSetType(string.Empty, new[] { "config=" + TestFluids.BenzeneToluene }, out var type));
            Assert.Equal(Severity.None, type.CreateEquationSet("S1", out var state));
            // The state's initial values become the start values of both the model variables and
            // the solution variables in the map.
            var start = new double[state.VariableCount];
            state.GetAllVariableValues(start);
            var model = new FlatModel();
            var variableMap = new Dictionary<string, ISolnVariable>();
            for (int i = 0; i < state.VariableCount; i++)
            {
                string name = state.VariableNames[i];
                // T, P and the z[...] mole fractions are fixed, so the state's equations have to
                // determine every other variable. The ordinal prefix test matches only names
                // starting with "z[".
                bool isFixed = name == "T" || name == "P" || name.StartsWith("z[", StringComparison.Ordinal);
                model.AddVariable("S1." + name, start[i], isFixed);
                // The map is keyed by the state's own names, without the "S1." prefix that the
                // model uses.
                variableMap[name] = new SolnVariable("S1." + name, start[i]);
            }

            var container = new ExternalEquationSetContainer("S1", "FluidState", state, variableMap);
            // Maps each state variable position to the model index of its "S1." variable. It has
            // to be set before the loop below, which uses it to translate incidences.
            container.ExternalVariableIndex = state.VariableNames.Select(n => model.VariableNameToIndex["S1." + n]).ToArray();
            foreach (var equation in container.ExternalEquations)
            {
                state.GetVariableIncidence(equation.EquationIndex, out var incidence);
                // Incidence comes back as state positions; position i of the state becomes
                // ExternalVariableIndex[i] in the model.
                model.Add(equation.Name, equation, incidence.Select(i => container.ExternalVariableIndex[i]).ToArray());
            }

            // FinishCreating closes the model once every variable and equation has been added; the
            // tests index and solve it only after this.
            model.FinishCreating();
            return model;
        }

        [Fact]
        public void HeatCurveOfABinaryMixture()
        {
            var model = BenzeneTolueneStream();
            // Points 14 splits 330 to 400 K into 14 equal temperature intervals, (400 - 330) / 14
            // = 5 K, which gives the 15 temperatures checked below. The start and end pressures
            // are both 101.325.
            var spec = XElement.Parse("<HCurveSpec><Input><Composition>0.5 0.5</Composition><MW>78.11 92.14</MW><PC>4895 4108</PC><TC>562.05 591.75</TC>" +
                                      "<Points>14</Points><CompositionBasis>Mole</CompositionBasis><TotalMassFlowRate>85.125</TotalMassFlowRate>" +
                                      "<TotalMolarFlowRate>1</TotalMolarFlowRate><TemperatureUom>K</TemperatureUom><PressureUom>kPa</PressureUom>" +
                                      "<StartTemp>330</StartTemp><EndTemp>400</EndTemp><StartPres>101.325</StartPres><EndPres>101.325</EndPres>" +
                                      "<IntervalSpacing>EqualTemperatures</IntervalSpacing><Cardinality>Single</Cardinality>" +
                                      "<MarginPercentage>0</MarginPercentage><Phase>VLE</Phase></Input></HCurveSpec>");
            // The first argument passes each variable type through unchanged.
            var heatCurves = new HeatCurves(variableType => variableType, spec);
            var simulation = new SolnSimulation { Analyzable = model };

            // This copy of the model's name-to-index map is the dictionary the calculation takes.
            var variables = model.VariableNameToIndex.ToDictionary(p => p.Key, p => p.Value);
            // model.Log is the assertion message, so a failed calculation shows the model's log.
            Assert.True(heatCurves.CalculateHeatCurve("S1", simulation, 101.325, variables, out var curves, out bool foundBubbleDew), model.Log);

            // Pressure, temperature, enthalpy and vapour fraction from 330 K to 400 K in 5 K steps:
            // liquid below the bubble point, vapour above the dew point, the enthalpy rising.
            Assert.True(foundBubbleDew);
            var moleCurve = curves[0];
            var t = moleCurve.PropertiesData[1].Points;
            var h = moleCurve.PropertiesData[2].Points;
            var vf = moleCurve.PropertiesData[3].Points;
            // Rounding to nine places absorbs floating-point error in the computed temperatures,
            // so 330 + 5 i compares exactly.
            Assert.Equal(Enumerable.Range(0, 15).Select(i => 330.0 + 5 * i), t.Select(x => Math.Round(x, 9)));
            Assert.All(moleCurve.PropertiesData[0].Points, p => Assert.Equal(101.325, p, 9));
            for (int i = 0; i < t.Count; i++)
            {
                var (bubble, dew) = Raoult(t[i]);
                // A bubble pressure below 101.325 means all liquid (VF 0), and a dew pressure
                // above it means all vapour (VF 1); anything else is two-phase. At 330 K bubble is
                // about 34.7, so VF is 0; at 400 K dew is about 218.4, so VF is 1.
                double expected = bubble < 101.325 ? 0.0 : dew > 101.325 ? 1.0 : double.NaN;
                if (double.IsNaN(expected))
                {
                    // Inside the two-phase band the exact split depends on the thermo, so only the
                    // range is checked.
                    Assert.InRange(vf[i], 0.0, 1.0);
                }
                else
                {
                    Assert.Equal(expected, vf[i], 9);
                }

                // Enthalpy must rise strictly from each point to the next.
                Assert.True(i == 0 || h[i] > h[i - 1]);
            }

            // At least one point has to fall in the two-phase band, so a split between vapour and
            // liquid is covered as well.
            Assert.Contains(vf, v => v > 0 && v < 1);
        }

        /// <summary>
        /// A heat curve of benzene-toluene declared a two-liquid (VLLE) fluid, with the phase report
        /// and without the transport report: no liquid1 appears, so its critical columns are
        /// skipped and the flow rates land in their own columns, the vapour flow 1 kmol/h times VF.
        /// </summary>
        [Fact]
        public void FlowRatesFollowTheSkippedLiquid1CriticalColumns()
        {
            var model = BenzeneTolueneStream();
            var spec = XElement.Parse("<HCurveSpec><Input><Composition>0.5 0.5</Composition><MW>78.11 92.14</MW><PC>4895 4108</PC><TC>562.05 591.75</TC>" +
                                      "<Points>14</Points><CompositionBasis>Mole</CompositionBasis><TotalMassFlowRate>85.125</TotalMassFlowRate>" +
                                      "<TotalMolarFlowRate>1</TotalMolarFlowRate><TemperatureUom>K</TemperatureUom><PressureUom>kPa</PressureUom>" +
                                      "<StartTemp>330</StartTemp><EndTemp>400</EndTemp><StartPres>101.325</StartPres><EndPres>101.325</EndPres>" +
                                      "<IntervalSpacing>EqualTemperatures</IntervalSpacing><Cardinality>Single</Cardinality>" +
                                      "<MarginPercentage>0</MarginPercentage><Phase>VLLE</Phase></Input><ReportOptions><Phase /></ReportOptions></HCurveSpec>");
            var heatCurves = new HeatCurves(variableType => variableType, spec);
            var variables = model.VariableNameToIndex.ToDictionary(p => p.Key, p => p.Value);
            Assert.True(heatCurves.CalculateHeatCurve("S1", new SolnSimulation { Analyzable = model }, 101.325, variables, out var curves, out _), model.Log);

            var moleCurve = curves[0];
            var vf = moleCurve.PropertiesData[3].Points;
            // Pairs each property item's position with its Group attribute, or null when it has
            // none, so columns are found by group rather than by a fixed index.
            var columns = moleCurve.PropertyItems.Select((p, i) => (Group: p.Attributes.TryGetValue("Group", out var g) ? g : null, Index: i)).ToList();
            // With a total molar flow of 1, the vapour flow equals VF point for point; any shift
            // of the flow columns breaks this equality.
            Assert.Equal(vf, moleCurve.PropertiesData[columns.First(c => c.Group == "Total flow rate").Index].Points);
            // Every Liquid1 Properties column must have no points at all.
            Assert.All(columns.Where(c => c.Group == "Liquid1 Properties"), c => Assert.Empty(moleCurve.PropertiesData[c.Index].Points));
        }

        /// <summary>
        /// A binary whose vapour always has the feed's composition is an azeotrope at once; the
        /// search reports it and gives back the vapour fraction it set near zero.
        /// </summary>
        [Fact]
        public void BinaryAzeotropeSearchRestoresTheVapourFraction()
        {
            var model = new FlatModel();
            model.AddVariable("S.z[A]", 0.3, isFixed: true);
            model.AddVariable("S.z[B]", 0.7, isFixed: true);
            // VF is fixed at 0.5, so after the search it can be compared with the value it had
            // before.
            model.AddVariable("S.VF", 0.5, isFixed: true);
            model.AddVariable("S.y[A]", 0.3, isFixed: false);
            // The only equation makes y[A] equal z[A] whatever VF is, which gives the vapour the
            // feed's composition.
            model.AddEquation("S.yA", "S.y[A] = S.z[A]");
            model.FinishCreating();
            // The solver covers only what the analyzer finds solvable, here the single equation
            // for y[A].
            var solver = new SystemSolver(new EquationAnalyzer(model).AnalyzerResults.Solvable, model.Logger, new SolverFactory(), false, model);
            var context = new AzeotropeContext();

            // The prefix "S" and the context's component names A and B have to match the model's
            // variable names S.z[A] and S.z[B]; the last argument is a copy of the model's
            // name-to-index map.
            BVLECalcEngine.CalculateBinaryAzeotropes(context, "S", model, new List<ICurveResult>(), solver, model.VariableNameToIndex.ToDictionary(p => p.Key, p => p.Value));
            // Exactly one call of ReportProperties was made.
            Assert.Equal(1, context.Reports);
            Assert.Equal(0.5, model.Value("S.VF"));
        }

        /// <summary>
        /// Supplies the component names A and B, and counts ReportProperties calls instead of
        /// reporting anything.
        /// </summary>
        private sealed class AzeotropeContext : IBVLECalcContext
        {
            public int Reports;

            public string FirstComponentStr => "A";

            public string SecondComponentStr => "B";

            public void ReportProperties(string name, IAnalyzable analyzable, List<ICurveResult> curveResults, string type) => Reports++;
        }
    }
}
