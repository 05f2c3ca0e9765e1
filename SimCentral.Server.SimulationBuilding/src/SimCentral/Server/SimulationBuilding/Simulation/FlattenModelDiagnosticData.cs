/*
 * Builds a diagnostic snapshot of a simulation's flattened equation system. Variable names are
 * placed in a list at their solver index, and each solution equation contributes its formula and
 * flattened name in matching order.
 */
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace NewCode
{
    public class FlattenModelDiagnosticData
    {
        public IList<string> VariableNames { get; set; }

        public IList<string> Formulas { get; set; }

        /// <summary>
        /// Gets or sets the equation names.
        /// </summary>
        public IList<string> EquationNames { get; set; }
        
        public static FlattenModelDiagnosticData Aggregate(ISimulation simulation, bool addDt, bool variableNameWithNoPrefix)
        {
            var analyzable = simulation.SolnSimulation.Analyzable;
            var variableNames = new List<string>(analyzable.VariableIdIndexMap.Count);
            // Pads the list with nulls so that the given index can be assigned. For example, with
            // Count 2 and index 4, newIndex is 3, so three nulls are added and Count becomes 5. An
            // index already below Count adds nothing.
            void AddIndex(int index)
            {
                var newIndex = index - variableNames.Count + 1;
                while (newIndex-- > 0)
                {
                    variableNames.Add(null);
                }
            }
            foreach (var variable in analyzable.VariableIndexIdMap)
            {
                
                var index = variable.Key;
                var name = analyzable.GetVariableName(index);
                // The dt variable is left out unless it is asked for
                if (addDt || name != "dt")
                {
                    // Indices that are skipped, and the omitted dt slot, stay null in the result.
                    AddIndex(index);
                    if (variableNameWithNoPrefix)
                    {
                        // Keeps only the text after the last dot, so "Tank1.Level" becomes
                        // "Level". A name without a dot is kept whole.
                        var lastIndex = name.LastIndexOf('.');
                        if (lastIndex != -1)
                        {
                            name = name[(lastIndex + 1)..];
                        }
                    }
                    variableNames[index] = name;
                }
            }

            
            // Both arrays are projected from the same SolnEquations sequence, so position i in
            // Formulas and in EquationNames describes the same equation.
            return new FlattenModelDiagnosticData
            {
                VariableNames = variableNames,
                Formulas = analyzable.SolnEquations.Select(a => a.GetFormula(simulation)).ToArray(),
                EquationNames = analyzable.SolnEquations.Select(a => a.GetFlattenName()).ToArray()
            };
        }
    }
}
