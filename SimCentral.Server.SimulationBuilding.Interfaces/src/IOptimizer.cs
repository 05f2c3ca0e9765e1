/*
 * A factory builds a disposable optimizer from an equation system, optimization set data and a
 * system solver.
 */
using System;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   public interface IOptimizer : IDisposable
   {
      /// <summary>
      /// Takes a callback that reports whether a stop was requested, and returns an int result.
      /// </summary>
      int Solve(Func<bool> stopRequested);

      string GetErrorMessage();
   }

   public interface IOptimizerFactory
   {
      IOptimizer CreateInstance(IEquationSystem equationSystem, IOptimizationSetData optimizationSetData, ISystemSolver systemSolver);
   }
}
