using System;
using System.ComponentModel.Composition;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.Framework;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Engineering.Optimization
{
    /// <summary>
    /// The optimizer the optimization sets run (their manager takes the factory from the service provider): Opera,
    /// handed the set's equation system, data and system solver through an OperaHelper.
    /// </summary>
    [Export(typeof(IOptimizerFactory))]
    public class OperaOptimizerFactory : IOptimizerFactory
    {
        public IOptimizer CreateInstance(IEquationSystem equationSystem, IOptimizationSetData optimizationSetData, ISystemSolver systemSolver)
        {
            return new OperaOptimizer(new OperaHelper(equationSystem, optimizationSetData, systemSolver));
        }

        /// <summary>One Opera run; its status is Opera's (1 abort, 2 failure, 3 improved, 4 optimized).</summary>
        private sealed class OperaOptimizer : IOptimizer
        {
            private readonly OperaWrapper.OperaWrapper opera;

            public OperaOptimizer(IOperaHelper helper)
            {
                this.opera = new OperaWrapper.OperaWrapper(helper);
            }

            public int Solve(Func<bool> stopRequested)
            {
                this.opera.Solve(stopRequested);
                return this.opera.GetSolvedStatus();
            }

            public string GetErrorMessage() => this.opera.GetErrorMessage();

            public void Dispose() => this.opera.Dispose();
        }
    }
}
