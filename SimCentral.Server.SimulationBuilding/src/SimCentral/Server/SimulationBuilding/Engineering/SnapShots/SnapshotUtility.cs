using System.Collections.Generic;
using System.Linq;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.SnapShots
{
    public static class SnapshotUtility
    {
        /// <summary>
        /// Returns true for a variable with no connected group; otherwise true only when this name
        /// is the chosen root of its group.
        /// </summary>
        public static bool CanAddToResultsIfRootVariableForValueChanges(string variableName, ISimulation simulation)
        {
            bool canAdd = true;
            // we do substitute referencing of variables only for parent flowsheet
            IVariableInstance variable = ((IFlowsheet)simulation.MainFlowsheet()).FindVariable(variableName);
            if (variable.HasConnectedVariables)
            {
                // this will only return variables where the value was changed in solver, 
                // we should not consider variables in connected group that value
                // is propagated from connected variables.
                List<string> connectedVariablesNamesList = GetConnectedVariablesFlattenNames((variable as VariableWrapper).VariableRef, simulation);
                canAdd = CanAddConnectedVariable(variableName, connectedVariablesNamesList);
            }
            return canAdd;
        }

        /// <summary>
        /// Ids whose owner cannot be found give an empty name and are left out, so the list can be
        /// shorter than the group.
        /// </summary>
        private static List<string> GetConnectedVariablesFlattenNames(in Variable variable, ISimulation simulation)
        {
            List<string> variablesFlattenNames = new List<string>(variable.State.ConnectedVariableGroup.Count);
            foreach (long objectId in variable.State.ConnectedVariableGroup)
            {
                string varFlattenName = GetVariableFlattenName(objectId, simulation);
                if (!string.IsNullOrEmpty(varFlattenName))
                {
                    variablesFlattenNames.Add(varFlattenName);
                }
            }
            return variablesFlattenNames;
        }

        private static string GetVariableFlattenName(long objectId, ISimulation simulation)
        {
            string varFlattenName = string.Empty;
            // we use the object id to get an entry in the dictionary that was built from the most current
            // flattening of the objects. By definition the object (EUS will register itself if is is the variable owner)
            // The EUS will return all possible owner names, but there can only be 1
            // it will also contain the variable index in its flattened local state for which this object is the owner
            (ISimObject simObjectOwner, int localIndex) simObjectEntry;
            // Only ids registered by their owner object resolve; any other id yields an empty
            // string.
            if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(objectId, out simObjectEntry))
            {
                // assume local in owners state has variables flattened/consolidated by local objects as well
                ModelKernel modelKernel = (ModelKernel)simObjectEntry.simObjectOwner;
                ref Variable localVar = ref modelKernel.Variables.A[simObjectEntry.localIndex];
                string variableFlattenName = modelKernel.GetSubmodelFullName(); // The Owner object registers itself with its prefix if it is the owner of the variable, so use that name if possible
                // An owner with no prefix gives the bare local name, otherwise "prefix.name", e.g.
                // "E1" and "T" give "E1.T".
                varFlattenName = string.IsNullOrEmpty(variableFlattenName) ? localVar.Name : string.Join(".", variableFlattenName, localVar.Name);
            }
            return varFlattenName;
        }

        /// <summary>
        /// This method returns the variables along with all connected variables that are part of the group 
        /// where the value is changed. If the input variablesName is the variable with the least
        /// number of '.' we should add it into the results, else do not add it. 
        /// </summary>
        /// <param name="variableName">The variable name passed.</param>
        /// <param name="connectedVariablesNamesList">Variables in the connected group that are true sources of the value some are propagated
        /// from them for other variables.</param>
        /// <returns></returns>
        private static bool CanAddConnectedVariable(string variableName, List<string> connectedVariablesNamesList)
        {
            string firstVariableNameWithLeastDots = GetFirstVariableNameWithLeastNumberOfDots(connectedVariablesNamesList);
            // Ordinal, case-sensitive comparison, while the tie-break below ignores case, so a
            // name that differs from the winner only in case is rejected.
            if (string.Equals(variableName, firstVariableNameWithLeastDots))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Picks the fewest dots first, then the lowest name ignoring case; e.g. "A.B.x", "Z.y",
        /// "B.y" gives "B.y". An empty input returns an empty string.
        /// </summary>
        public static string GetFirstVariableNameWithLeastNumberOfDots(IEnumerable<string> connectedVariablesNames)
        {
            int minNumberOfDotsSoFar = int.MaxValue;
            string firstVariableNameWithLeastDotsSoFar = string.Empty;
            foreach (string variableName in connectedVariablesNames)
            {
                int numberOfDots = variableName.Count(a => a == '.');
                if (numberOfDots < minNumberOfDotsSoFar)
                {
                    minNumberOfDotsSoFar = numberOfDots;
                    firstVariableNameWithLeastDotsSoFar = variableName;
                }
                else if (numberOfDots == minNumberOfDotsSoFar && string.Compare(variableName, firstVariableNameWithLeastDotsSoFar, true) < 0)
                {
                    //if two variables having the same number of dots , we consider the one thats alphabetically low
                    firstVariableNameWithLeastDotsSoFar = variableName;
                }
            }

            return firstVariableNameWithLeastDotsSoFar;
        }


    }
}
