/*
 * Exercises the solution engine on small FlatModel systems. EquationAnalyzer splits the equations
 * into blocks, classifies them (solvable, torn, over-specified or dependent on an over-specified
 * block) and orders them for solving. EquationSolver or SystemSolver then solve the blocks, with
 * SolverFactory picking a solver for each block, and DerivativeChecker writes derivative
 * mismatches to the model log. External equation sets enter through ExternalEquationSetContainer,
 * either from the BlackOil plug-in or from SquareSet, whose wrong or NaN slope drives the
 * derivative-check cases. Each model here calls FinishCreating after adding its variables and
 * equations and before it is analysed.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.Windows;
using SimCentral.Thermo.Fluids.BlackOil;
using SimSci.SimCentral.Interfaces;
using SolutionEngine.Example;
using SolutionEngine.SolutionEngine;
using SolutionEngine.Solvers;
using Xunit;

namespace SolutionEngine.Tests
{
    public class SolutionEngineTests
    {
        static SolutionEngineTests()
        {
            // The server composes its parts once; SolverFactory finds the linear solver factory there.
            MefBootstrap.TryInitialize(new[] { typeof(LinearSolverFactory).Assembly });
        }

        private static FlatModel CircleAndLine(bool fixX = false)
        {
            var model = new FlatModel();
            model.AddVariable("a", 2.0, isFixed: true);
            model.AddVariable("x", fixX ? 4.0 : 1.0, isFixed: fixX);
            model.AddVariable("y", 1.0, isFixed: false);
            model.AddVariable("z", 0.0, isFixed: false);
            model.AddEquation("circle", "x^2 + y^2 = 25");
            model.AddEquation("line", "x - y = 1");
            model.AddEquation("output", "z = a*x + y");
            model.FinishCreating();
            return model;
        }

        [Fact]
        public void AnalyzerSplitsTheSystemIntoBlocksInSolveOrder()
        {
            var model = CircleAndLine();
            var analyzer = new EquationAnalyzer(model);

            Assert.Equal(AnalyzerErrorCode.Success, analyzer.GetErrorStatus());
            // Circle and line share x and y, so they form one 2×2 block; output then leaves only
            // z, which gives the second block and its dependency on block 0.
            var blocks = analyzer.AnalyzerResults.Solvable;
            Assert.Equal(2, blocks.Count);
            Assert.Equal(new[] { 0, 1 }, blocks[0].Equations.OrderBy(e => e));
            Assert.Equal(new[] { 1, 2 }, blocks[0].AssignedVariables.OrderBy(v => v));
            Assert.Equal(new[] { 2 }, blocks[1].Equations);
            Assert.Equal(new[] { 3 }, blocks[1].AssignedVariables);
            // The dependents of block 0 are filtered to exclude 0 itself before comparing.
            Assert.Equal(new[] { 1 }, blocks.GetDependentBlocksFromBlock(0).Where(b => b != 0));
            Assert.Empty(analyzer.AnalyzerResults.OverSpecified);
        }

        [Fact]
        public void AnalyzerReportsAnOverSpecifiedSystem()
        {
            // x fixed as well leaves circle and line two equations for y alone.
            var model = CircleAndLine(fixX: true);
            var results = new EquationAnalyzer(model).AnalyzerResults;

            var over = Assert.Single(results.OverSpecified);
            // One block with one equation more than it has assigned variables; both the total
            // over-specified count and the recipe text report the same excess.
            Assert.Equal(1, over.EquationCount - over.AssignedVariables.Count);
            Assert.Equal(1, results.CalculateTotalNumberOfOverSpecifiedVariables());
            Assert.Contains("OVERSPECIFIED", results.ToStringRecipe());
        }

        [Fact]
        public void EquationSolverSolvesANonlinearSquareBlock()
        {
            var model = CircleAndLine();
            var block = new EquationAnalyzer(model).AnalyzerResults.Solvable[0];
            // Solves only the first block, circle and line, directly, with a SimpleLinearSolver
            // sized for its two variables.
            var solver = new EquationSolver(block.GetEquationSystem(), new SimpleLinearSolver(2), block.SolverStats);

            solver.PreSolve(true, false);
            Assert.True(solver.Solve());
            // Starting from x = 1, y = 1 the solver must reach x = 4, y = 3, not the other root,
            // and take more than one iteration to get there.
            Assert.Equal(4.0, model.Value("x"), 8);
            Assert.Equal(3.0, model.Value("y"), 8);
            Assert.True(block.SolverStats.IterationHistory.Iterations > 1);
        }

        [Fact]
        public void SystemSolverSolvesBlocksInOrderWithOneTornBlock()
        {
            var model = new FlatModel();
            model.AddVariable("p", 3.0, isFixed: true);
            model.AddVariable("x", 1.0, isFixed: false);
            model.AddVariable("y", 1.0, isFixed: false);
            model.AddVariable("z", 0.0, isFixed: false);
            model.AddVariable("w", 1.0, isFixed: false);
            // The tear(y) marks break the recycle-unit loop, and the loop has two fixed points,
            // from y² − 28y + 76 = 0: y ≈ 3.05 with x ≈ 4.52, or y ≈ 24.95. So only the equations
            // themselves are checked, not which root is found.
            model.AddEquation("recycle", "x = 0.5*tear(y) + p");
            model.AddEquation("unit", "y = x^2/10 + 1");
            model.AddEquation("product", "z = x + y");
            // w³ + w = 10 is independent of the loop and has the single real root w = 2, since 3w²
            // + 1 > 0.
            model.AddEquation("cubic", "w^3 + w = p + 7");
            model.FinishCreating();

            var blocks = new EquationAnalyzer(model).AnalyzerResults.Solvable;
            var torn = Assert.Single(blocks, b => b.IsBlockTorn);
            Assert.Equal(SolvabilityClassification.TearSolvable, torn.SolvabilityClassification);
            Assert.Equal(3, blocks.Count);

            var solver = new SystemSolver(blocks, model.Logger, new SolverFactory(), false, model);
            // GetSolver is indexed by position in the solvable block list, and the factory must
            // give the torn block a TearSolver.
            Assert.IsType<TearSolver>(solver.GetSolver(blocks.Blocks.IndexOf(torn)));
            Assert.True(solver.Solve(), model.Log);

            double x = model.Value("x"), y = model.Value("y");
            // The loop equations are checked to 5 decimals; z, computed afterwards from x and y,
            // is checked to 8.
            Assert.Equal(0.5 * y + 3.0, x, 5);
            Assert.Equal(x * x / 10 + 1, y, 5);
            Assert.Equal(x + y, model.Value("z"), 8);
            Assert.Equal(2.0, model.Value("w"), 6);
        }

        [Fact]
        public void ExternalEquationSetFromAPlugInIsSolvedInItsContainer()
        {
            var main = Main.InitializeClass("dump.xml");
            var parameters = new[] { "OilGravity=35", "GasGravity = 0.75", "WaterSalinity=3", "config=<Fluid/>" };
            // This plug-in reports success as Severity.None. The spaced "GasGravity = 0.75" is
            // passed as it stands, so it must be accepted.
            Assert.Equal(Severity.None, main.CreateEquationSetType("BlackOil", parameters, out var type));
            Assert.Equal(Severity.None, type.CreateEquationSet("Stream1", out var set));

            var model = new FlatModel();
            var variableMap = new Dictionary<string, ISolnVariable>();
            foreach (var name in set.VariableNames)
            {
                // P, T and GOR are fixed at 13800, 366.15 and 150; every other variable starts at
                // 1.0.
                bool spec = name == "P" || name == "T" || name == "GOR";
                double value = name == "P" ? 13800.0 : name == "T" ? 366.15 : name == "GOR" ? 150.0 : 1.0;
                model.AddVariable("S1." + name, value, isFixed: spec);
                variableMap[name] = new SolnVariable("S1." + name, value);
            }

            var container = new ExternalEquationSetContainer("S1", "BlackOil", set, variableMap);
            // Maps each set variable position to the model index of S1.<name>, so each external
            // equation's incidence, which is in the set's numbering, can be translated before the
            // equation is added.
            container.ExternalVariableIndex = set.VariableNames.Select(n => model.VariableNameToIndex["S1." + n]).ToArray();
            foreach (var equation in container.ExternalEquations)
            {
                set.GetVariableIncidence(equation.EquationIndex, out var incidence);
                model.Add(equation.Name, equation, incidence.Select(i => container.ExternalVariableIndex[i]).ToArray());
            }

            model.FinishCreating();
            var blocks = new EquationAnalyzer(model).AnalyzerResults.Solvable;
            // Every block must be classified ClosedFormSolvable, and after solving, the container
            // must record that its solve was attempted and succeeded.
            Assert.All(blocks, b => Assert.Equal(SolvabilityClassification.ClosedFormSolvable, b.SolvabilityClassification));

            var solver = new SystemSolver(blocks, model.Logger, new SolverFactory(), false, model);
            Assert.True(solver.Solve(), model.Log);
            Assert.Equal(ClosedFormSolvedStatus.SolveAttemptedAndSucceeded, container.AlreadySolved);
            Assert.Equal(79.467864, model.Value("S1.Rs"), 4);
            Assert.Equal(1.2704943, model.Value("S1.Bo"), 6);
        }

        [Fact]
        public void DerivativeCheckFlagsAWrongDerivative()
        {
            var set = new SquareSet();
            var model = SquareModel(new FlatModel(), set);

            var blocks = new EquationAnalyzer(model).AnalyzerResults.Solvable;
            var solver = new SystemSolver(blocks, model.Logger, new SolverFactory(), false, model);
            // With u fixed at 3, only v moves, and dR/dv = 1 is reported correctly, so the wrong
            // dR/du doesn't stop the solve: v = u² = 9.
            Assert.True(solver.Solve(), model.Log);
            Assert.Equal(9.0, model.Value("v"), 6);

            DerivativeChecker.RunDerivativeCheck(blocks, 1, false);
            // Only derivatives that disagree with their finite differences are reported: dR/du, not dR/dv.
            var flagged = model.Log.Split('\n').Where(l => l.Contains("Sq.R")).ToList();
            // In the flagged row, column 5 names the variable and column 10 holds 6, the reported
            // +2u at u = 3, where the true slope is −6.
            var columns = Assert.Single(flagged).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("u", columns[5]);
            Assert.Equal("6", columns[10]);
        }

        /// <summary>
        /// An external set with one equation, R = v - u^2, that reports +2u instead of -2u as
        /// dR/du; it can't solve itself, so the block goes to a Newton solver.
        /// </summary>
        private sealed class SquareSet : IExternalEquationSet
        {
            /// <summary>
            /// Indexed like VariableNames, so values[0] is u and values[1] is v; every getter and
            /// setter works on this one array.
            /// </summary>
            private readonly double[] values = new double[2];

            /// <summary>Reports NaN as dR/du.</summary>
            public bool NaNSlope { get; set; }

            public int EquationCount => 1;
            public int VariableCount => 2;
            public int ParameterCount => 0;
            public IReadOnlyList<string> EquationNames { get; } = new[] { "R" };
            public IReadOnlyList<string> VariableNames { get; } = new[] { "u", "v" };
            public IReadOnlyList<string> ParameterNames { get; } = new string[0];
            public IReadOnlyList<DataType> ParameterDataTypes { get; } = new DataType[0];

            public Severity GetEquationDescription(int equationNumber, out string description)
            {
                description = "v = u^2";
                return Severity.None;
            }

            public Severity GetVariableIncidence(int equationNumber, out int[] incidence)
            {
                // The one equation involves both variables, in the set's order u then v, and
                // derivatives come back in that same order.
                incidence = new[] { 0, 1 };
                return Severity.None;
            }

            public Severity SetAllVariableValues(double[] newValues)
            {
                // CopyTo copies all of newValues, so more than two entries throws.
                newValues.CopyTo(values, 0);
                return Severity.None;
            }

            public Severity SetVariableValue(int index, double value)
            {
                values[index] = value;
                return Severity.None;
            }

            public Severity GetAllVariableValues(double[] outValues)
            {
                values.CopyTo(outValues, 0);
                return Severity.None;
            }

            public Severity GetVariableValue(int index, out double value)
            {
                value = values[index];
                return Severity.None;
            }

            public Severity GetVariableLimits(int index, out double? minValue, out double? maxValue)
            {
                minValue = null;
                maxValue = null;
                return Severity.None;
            }

            public Severity SetParameterValues(object[] parameterValues) => Severity.None;
            public Severity SetParameterValue(int index, object value) => Severity.None;
            public Severity GetParameterValues(object[] parameterValues) => Severity.None;

            public Severity GetParameterValue(int index, out object value)
            {
                value = null;
                return Severity.None;
            }

            public Severity GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
            {
                // R = v − u²; the calculateDerivative flag is unused, because derivatives are
                // recomputed from the stored values when asked for. At u = 3, v = 9, R = 0.
                outResidual = values[1] - values[0] * values[0];
                return Severity.None;
            }

            public Severity GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivatives)
            {
                // There is only equation 0, so equationNumber is unused and the single residual
                // goes to slot 0.
                return GetEquationResidual(0, out outResiduals[0], calculateDerivatives);
            }

            public Severity GetEquationDerivatives(int equationNumber, double[] outDerivatives)
            {
                // At u = 3 this reports 6 where the true slope is −6, or NaN when NaNSlope is set;
                // dR/dv = 1 is correct.
                outDerivatives[0] = NaNSlope ? double.NaN : 2 * values[0];
                outDerivatives[1] = 1.0;
                return Severity.None;
            }

            public Severity GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
            {
                return GetEquationDerivatives(0, outDerivatives[0]);
            }

            public bool NeedsInitialization() => false;
            public Severity Initialize(int[] knownVariables) => Severity.None;
            public bool CanSolve(int[] knownVariableIndexes) => false;

            public void SetKnownVariables(int[] knownVariableIndexes)
            {
            }

            public Severity Solve(int[] knownVariableIndexes) => Severity.Error;

            public Severity GetErrorInformation(out string errorDescription)
            {
                errorDescription = string.Empty;
                return Severity.None;
            }

            public void Dispose()
            {
            }
        }

        [Fact]
        public void OneSimulationsToleranceDoesNotLoosenAnothersSingleEquationBlock()
        {
            FlatModel Cubic()
            {
                var model = new FlatModel();
                model.AddVariable("w", 10.0, isFixed: false);
                model.AddEquation("cubic", "w^3 + w = 10");
                model.FinishCreating();
                return model;
            }

            var first = Cubic();
            var firstSolver = new SystemSolver(new EquationAnalyzer(first).AnalyzerResults.Solvable, first.Logger, new SolverFactory(), false, first);
            var second = Cubic();
            var secondSolver = new SystemSolver(new EquationAnalyzer(second).AnalyzerResults.Solvable, second.Logger, new SolverFactory(), false, second);
            // The second model's only block gets Solver1X1, the single-equation solver whose
            // settings are in question.
            Assert.IsType<Solver1X1>(secondSolver.GetSolver(0));
            // The loose tolerances go to the second solver only. A residual tolerance of 0.5 would
            // accept w within about 0.5/13 ≈ 0.04 of 2, since the slope 3w² + 1 is 13 there, so
            // the first solve to 8 decimals shows that it did not inherit them.
            secondSolver.SetSolverParameters(new SolverParameters(new Dictionary<string, double> { { "SolverTolerance", 0.5 }, { "VariableTolerance", 0.5 } }));

            Assert.True(firstSolver.Solve(), first.Log);
            Assert.Equal(2.0, first.Value("w"), 8);
        }

        /// <summary>
        /// A FlatModel whose solver diagnostic setting InitializeOption is given.
        /// </summary>
        private sealed class InitializeOptionModel : FlatModel, IModelNameTable
        {
            public int InitializeOption { get; set; }

            /// <summary>
            /// The new method hides FlatModel's version; because the class lists IModelNameTable
            /// again, calls through that interface reach this one. Every other attribute reads as
            /// 0.
            /// </summary>
            public new int GetSolverDiagnosticAttributeInt(string attribute) => attribute == "InitializeOption" ? InitializeOption : 0;
        }

        /// <summary>
        /// The one-equation block of a SquareSet, u = 3 fixed.
        /// </summary>
        private static T SquareModel<T>(T model, SquareSet set) where T : FlatModel
        {
            model.AddVariable("u", 3.0, isFixed: true);
            model.AddVariable("v", 1.0, isFixed: false);
            var variableMap = new Dictionary<string, ISolnVariable> { { "u", new SolnVariable("u", 3.0) }, { "v", new SolnVariable("v", 1.0) } };
            // u and v take model indices 0 and 1, the same as the set's order, so both
            // ExternalVariableIndex and the incidence are {0, 1}.
            var container = new ExternalEquationSetContainer("Sq", "Square", set, variableMap) { ExternalVariableIndex = new[] { 0, 1 } };
            model.Add("Sq.R", container.ExternalEquations[0], new[] { 0, 1 });
            model.FinishCreating();
            return model;
        }

        [Fact]
        public void BlocksThatReadAnyOverSpecifiedBlockAreNotSolvedAndTheAdviceCountsTheFixedVariables()
        {
            // x has three equations and one fixed variable, p, to free; the torn block t1, t2
            // can't back-calculate u and v, which wv reads.
            var model = new FlatModel();
            model.AddVariable("p", 1.0, isFixed: true);
            foreach (var name in new[] { "x", "z", "u", "v", "w" })
            {
                model.AddVariable(name, 1.0, isFixed: false);
            }

            model.AddEquation("x1", "x = p");
            model.AddEquation("x2", "x = 2*p");
            model.AddEquation("x3", "x = 3*p");
            model.AddEquation("zx", "z = x + 1");
            model.AddEquation("t1", "u = tear(v) + p");
            model.AddEquation("t2", "u = 2*tear(v)");
            model.AddEquation("wv", "w = v + u");
            model.FinishCreating();

            var results = new EquationAnalyzer(model).AnalyzerResults;
            // Two blocks are over-specified; zx reads x, and wv reads u and v, so both are held
            // back as dependents and the solvable list is empty.
            Assert.Equal(2, results.OverSpecified.Count);
            Assert.Equal(new[] { "wv", "zx" }, results.DependsOnOverSpecified.Select(b => model.GetEquationName(b.Equations[0])).OrderBy(n => n));
            Assert.Empty(results.Solvable);
            // The x block has two equations too many, but only one fixed variable, p, can be
            // freed, so the advice is to unspecify 1 and remove the remaining 1.
            Assert.Contains("Unspecify 1 of the following variables and remove 1 of the following equations", results.ToStringRecipe());
        }

        [Fact]
        public void ANegativeInitializeOptionInitializesOnlyTheBlocksOfThatSize()
        {
            var model = SquareModel(new InitializeOptionModel(), new SquareSet());
            var system = new EquationAnalyzer(model).AnalyzerResults.Solvable[0].GetEquationSystem();

            model.InitializeOption = -2;
            // With −2 the one-equation block doesn't match the size and PreSolve returns false;
            // with −1 it matches and PreSolve returns true.
            Assert.False(system.PreSolve(forceInitialize: true));
            model.InitializeOption = -1;
            Assert.True(system.PreSolve(forceInitialize: true));
        }

        [Fact]
        public void DerivativeCheckListsANaNDerivative()
        {
            var model = SquareModel(new FlatModel(), new SquareSet { NaNSlope = true });
            var blocks = new EquationAnalyzer(model).AnalyzerResults.Solvable;
            // The NaN in dR/du doesn't stop the solve, because only v is iterated and dR/dv = 1.
            Assert.True(new SystemSolver(blocks, model.Logger, new SolverFactory(), false, model).Solve(), model.Log);

            DerivativeChecker.RunDerivativeCheck(blocks, 1, false);
            var row = Assert.Single(model.Log.Split('\n'), l => l.Contains("Sq.R"));
            // The check lists the Sq.R row exactly once, and its last field is the NaN derivative.
            Assert.Equal("NaN", row.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Last());
        }
    }
}
