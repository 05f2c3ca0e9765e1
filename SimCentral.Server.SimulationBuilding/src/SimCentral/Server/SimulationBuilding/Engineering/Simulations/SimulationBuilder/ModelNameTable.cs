/*
 * Holds the equation and variable names, formulas and descriptions of a compiled model as parallel
 * lists, so one index picks out one equation or one variable across every list. The constructor
 * fills in any missing description list with empty strings, sized to the matching name list. It
 * then builds name-to-index dictionaries, so lookups by index and by name agree.
 * GetResolvedVariableName also maps a variable's name through an optional table of connected
 * names.
 */
using SimCentral.Server.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// A model name table that is read from things outside of latus
    /// </summary>
    public class ModelNameTable : IModelNameTable
    {
        /// <summary>
        /// The equation lists are parallel and their lengths are not compared. A formula or
        /// description list shorter than equationNames fails only when an index past its end is
        /// read.
        /// </summary>
        private readonly IReadOnlyList<string> equationNames;
        private readonly IReadOnlyList<string> equationFormulas;
        private readonly IReadOnlyList<string> variableNames;
        private readonly IReadOnlyList<string> equationDescriptions;
        private readonly IReadOnlyList<string> variableDescriptions;
        /// <summary>
        /// Both maps are built once in the constructor with the default string comparer, so name
        /// lookups are exact and case-sensitive.
        /// </summary>
        private readonly Dictionary<string, int> variableNameToIndex;
        private readonly Dictionary<string, int> equationNameToIndex;

        /// <summary>Get the name of the compiled equation given by an index</summary>
        public string GetEquationName(int index)
        {
            // Unlike GetVariableName, the index is not range-checked here, so a bad index raises
            // whatever the supplied list throws.
            return equationNames[index];
        }

        /// <summary>Number of compile equations</summary>
        public int GetEquationCount()
        {
            return equationNames.Count;
        }

        /// <returns>The formula for a given equation index.</returns>
        public string GetEquationFormula(int index)
        {
            return equationFormulas[index];
        }

        /// <summary>Get the name of the variable at an index</summary>
        /// <param name="index">index of variable</param>
        public string GetVariableName(int index)
        {
            // An out-of-range index returns a message instead of throwing. For example, index 5
            // with three variables returns "Couldn't find variable name for index: 5".
            if (index < 0 || index >= variableNames.Count)
                return "Couldn't find variable name for index: " + index;
            else
                return variableNames[index];
        }

        /// <summary>Get the number of compiled variables</summary>
        public int GetVariableCount()
        {
            return variableNames.Count;
        }

        /// <summary>Gets the description of this equation</summary>
        /// <param name="index">index of the equation</param>
        public string GetEquationDescription(int index)
        {
            return equationDescriptions[index];
        }

        /// <summary>Gets the description of this variable</summary>
        /// <param name="index">index of the variable</param>
        public string GetVariableDescription(int index)
        {
            return variableDescriptions[index];
        }

        /// <summary>
        /// Map of variable name to its index in the internal variable arrays
        /// </summary>
        public IReadOnlyDictionary<string, int> VariableNameToIndex => variableNameToIndex;

        public IReadOnlyDictionary<long, int> VariableIdIndexMap => throw new NotImplementedException();

        public IReadOnlyDictionary<int, (long, int)> VariableIndexIdMap => throw new NotImplementedException();

        /// <summary>
        /// Can be replaced after construction. When it is null, GetResolvedVariableName returns
        /// plain variable names.
        /// </summary>
        public IReadOnlyDictionary<string, string> ConnectedVariableFirstName { get; set; }

        /// <summary>
        /// Map of equation name to its index in the internal equation array
        /// </summary>
        public IReadOnlyDictionary<string, int> EquationNameToIndex => equationNameToIndex;

        public ModelNameTable(
            IReadOnlyList<string> equationNames,
            IReadOnlyList<string> variableNames,
            IReadOnlyList<string> equationFormulas,
            IReadOnlyList<string> equationDescriptions = null,
            IReadOnlyList<string> variableDescriptions = null,
            IReadOnlyDictionary<string, string> connectedVariableFirstName = null)
        {
            // Defaulted descriptions give an empty string for every valid index, so description
            // getters work even when the caller supplied none.
            if (equationDescriptions == null)
            {
                equationDescriptions = Enumerable.Repeat(string.Empty, equationNames.Count).ToList();
            }

            if (variableDescriptions == null)
            {
                variableDescriptions = Enumerable.Repeat(string.Empty, variableNames.Count).ToList();
            }

            this.equationDescriptions = equationDescriptions;
            this.variableDescriptions = variableDescriptions;
            this.variableNames = variableNames;
            this.equationNames = equationNames;
            this.equationFormulas = equationFormulas;
            this.ConnectedVariableFirstName = connectedVariableFirstName;

            variableNameToIndex = new Dictionary<string, int>();
            // Dictionary.Add throws on a duplicate or null name, so two variables with the same
            // name make construction fail. Because i stays in range, GetVariableName always
            // returns the real name here.
            for (int i = 0; i < GetVariableCount(); i++)
            {
                variableNameToIndex.Add(GetVariableName(i), i);
            }

            equationNameToIndex = new Dictionary<string, int>();
            // Equation names follow the same rule: a repeated equation name throws during
            // construction.
            for (int i = 0; i < GetEquationCount(); i++)
            {
                equationNameToIndex.Add(GetEquationName(i), i);
            }
        }

        public string GetResolvedVariableName(int index)
        {
            // With no connection map, the result is exactly GetVariableName, including its message
            // for a bad index.
            if(this.ConnectedVariableFirstName == null)
            {
                return GetVariableName(index);
            }

            string variableName = GetVariableName(index);
            // A name that is missing from the map falls back to the variable's own name. A name
            // that is present is replaced by its mapped value.
            if (ConnectedVariableFirstName.TryGetValue(variableName, out var connectedVariable))
            {
                return connectedVariable;
            }
            return variableName;
        }

        public object GetSolverDiagnosticAttribute(string attribute)
        {
            throw new NotImplementedException();
        }

        public bool TryGetOptimizationSettingAttributeDouble(string attribute, out double value)
        {
            throw new NotImplementedException();
        }

        public bool TryGetSolverDiagnosticAttributeInt(string attribute, out int value)
        {
            throw new NotImplementedException();
        }

        public bool TryGetSolverDiagnosticAttributeDouble(string attribute, out double value)
        {
            throw new NotImplementedException();
        }

        public int GetSolverDiagnosticAttributeInt(string attribute)
        {
            throw new NotImplementedException();
        }

        public double GetSolverDiagnosticAttributeDouble(string attribute)
        {
            throw new NotImplementedException();
        }
    }
}
#pragma warning restore 1591
