/*
 * Maps the Open, Closed and Torn classifications to fixed short names. Any other value falls back
 * to its enum ToString text.
 */
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine.Utilities
{
    /// <summary>
    /// Solution Engine extension utility methods.
    /// </summary>
    public static class Extensions
    {
        public static string ShortName(this SolvabilityClassification solvabilityClassification)
        {
            if (solvabilityClassification == SolvabilityClassification.Open)
                return "Open";

            if (solvabilityClassification == SolvabilityClassification.Closed)
                return "Closed";

            if (solvabilityClassification == SolvabilityClassification.Torn)
                return "Torn";

            // A value outside the three handled cases still gets a name instead of an error.
            return solvabilityClassification.ToString();
        }
    }
}
