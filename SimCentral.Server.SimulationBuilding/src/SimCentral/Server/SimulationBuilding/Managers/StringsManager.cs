using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Managers
{
    /// <summary>
    /// Top level class to manage strings. By managing them using a dictionary
    /// subsequent duplicates can refer to the original string model. This was
    /// put in place so as to reduce memory consumption for mathmodels and we
    /// have implemented it for formulafcn in this initial pass.
    /// </summary>
    public class StringsManager : IStringsManager
    {
        private readonly Dictionary<string, string> formulaMap = new Dictionary<string, string>();

        /// <summary>
        /// Add/Update a expression to the map
        /// </summary>
        /// <param name="formula">value</param>
        /// <returns>formula</returns>
        public string AddOrGetFormula(string formula)
        {
            // Null and empty formulas are returned as given and never stored, so the map only
            // holds real expressions.
            if (string.IsNullOrEmpty(formula))
            {
                return formula;
            }

            // The lock keeps concurrent callers from racing on the dictionary, which is not thread
            // safe for writes.
            lock (formulaMap)
            {
                string existing;

                if (formulaMap.TryGetValue(formula, out existing))
                {
                    return existing;
                }

                // The first caller's instance becomes the shared one, so later equal formulas
                // return this same reference and their own copies can be collected.
                formulaMap[formula] = formula;
                return formula;
            }
        }
    }
}
