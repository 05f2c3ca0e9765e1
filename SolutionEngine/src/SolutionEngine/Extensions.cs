using Ixvoto.Math;
using SimCentral.Server.Solver.Interfaces;
using System.Linq.Expressions;


namespace SolutionEngine.SolutionEngine
{
    public static class Extensions
    {
        /// <summary>
        /// identifier for valid use of  GetResidualCacheKey() methods.
        /// </summary>
        public static string GetResidualCacheKey(this Expression exp)
        {
            // The key is the expression's text, so two structurally identical expressions share a
            // key.
            return exp.ToString();
        }
    }
}
