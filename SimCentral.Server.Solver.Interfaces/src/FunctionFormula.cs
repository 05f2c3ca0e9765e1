/*
 * A deferred-compile formula over a double array and an int array returning a double, the
 * derivative type IEquationSystem.CreateValidDestinations takes.
 */
using System;
using System.Linq.Expressions;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.Solver.Interfaces
{
    public class FunctionFormula : DeferredCompile<Func<double[], int[], double>>
    {
        public FunctionFormula(Expression<Func<double[], int[], double>> expression) : base(expression)
        {
        }
    }
}
