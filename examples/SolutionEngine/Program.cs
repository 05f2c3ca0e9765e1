/*
 * Builds a four-variable model, lets the analyzer split it into solvable blocks, solves them with
 * the system solver and prints each variable. The exit code is 0 only when Solve reports success.
 * The optional argument sets the fixed parameter a, parsed with the invariant culture, and a is 2
 * without it. MEF is initialized with the assembly of LinearSolverFactory before the model is
 * built.
 */
using System;
using System.Globalization;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Windows;
using SolutionEngine.SolutionEngine;

namespace SolutionEngine.Example
{
    /// <summary>
    /// Solves a small flowsheet-like system the way the server does: the analyzer splits it into
    /// blocks, the system solver solves them in order with the solver the factory picks for each
    /// (the linear solver comes from the factory found through MEF).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            LogUtilities.ResetLogger(new TextWriterLogger(Console.Out));
            double a = 2.0;
            // TryParse sets a to 0 when it fails, but the program then exits; with no argument a
            // stays 2.0.
            if (args.Length > 0 && !double.TryParse(args[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out a))
            {
                Console.Error.WriteLine("'{0}' is not a number", args[0]);
                return 1;
            }

            MefBootstrap.TryInitialize(new[] { typeof(LinearSolverFactory).Assembly });

            var model = new FlatModel();
            model.AddVariable("a", a, isFixed: true);
            model.AddVariable("x", 1.0, isFixed: false);
            model.AddVariable("y", 1.0, isFixed: false);
            model.AddVariable("z", 0.0, isFixed: false);
            // Circle and line couple x and y: with x - y = 1 the solutions are x = 4, y = 3 or x =
            // -3, y = -4, and both start at 1.
            model.AddEquation("circle", "x^2 + y^2 = 25");
            model.AddEquation("line", "x - y = 1");
            // z follows once x and y are known: with a = 2, x = 4 and y = 3, z = 11.
            model.AddEquation("output", "z = a*x + y");
            model.FinishCreating();

            var analyzer = new EquationAnalyzer(model);
            var blocks = analyzer.AnalyzerResults.Solvable;
            Console.WriteLine("{0} equations in {1} blocks:", model.GetEquationCount(), blocks.Count);
            foreach (var block in blocks)
            {
                Console.WriteLine("  " + block.SummaryOneLine(10));
            }

            var solver = new SystemSolver(blocks, model.Logger, new SolverFactory(), false, model);
            bool solved = solver.Solve();
            Console.WriteLine(solved ? "Solved:" : "Not solved:");
            foreach (var name in new[] { "a", "x", "y", "z" })
            {
                // G10 prints at most ten significant digits, with a '.' decimal separator.
                Console.WriteLine("  {0} = {1}", name, model.Value(name).ToString("G10", CultureInfo.InvariantCulture));
            }

            return solved ? 0 : 1;
        }
    }
}
