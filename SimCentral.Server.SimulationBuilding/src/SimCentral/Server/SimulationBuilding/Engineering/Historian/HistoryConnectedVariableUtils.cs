/*
 * Resolves a variable name to its point in the simulation's data history, returning that point's
 * stored name and its position in the history point list. A name is first looked up as a scalar
 * variable using element 0. If that finds no point and the name contains '[', it is looked up
 * again as an array element, with the subscript selecting the element. When nothing matches, the
 * input name is returned unchanged and index is -1.
 */
using NewCode;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Logging;
using System;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    public static class HistoryConnectedVariableUtils
    {
        public static string GetVariableNameFromFlattenName(string flattenName, ISimulationInternal simulation, out int index)
        {
            // Qualifies the flattened name with the simulation and main flowsheet names, so for
            // simulation "S", flowsheet "F" and flattenName "T1" the lookup name is "S.F.T1".
            string name = simulation.Name + "." + simulation.MainFlowsheet().Name + "." + flattenName;

            return GetVariableName(name, simulation, out index);
        }

        public static string GetVariableNameFromObjectName(string objectName, ISimulationInternal simulation, out int index)
        {
            return GetVariableName(objectName, simulation, out index);
        }

        public static string GetVariableName(string fullname, ISimulationInternal simulation, out int index)
        {
            string result = GetConnectedVariableNameAndIndex(fullname, simulation, out index);
            // The array lookup runs only when the scalar lookup found no history point and the
            // name has a subscript bracket; otherwise the scalar result stands.
            if (index == -1 && fullname.Contains('['))
            {
                result = GetConnectedArrayVariableNameAndIndex(fullname, simulation, out index);
            }

            return result;
        }

        private static string GetConnectedVariableNameAndIndex(string variableName, ISimulationInternal simulation, out int index)
        {
            index = -1;
            if (index < 0)
            {
                short element = (short)0;

                IVariableInstance foundVariable = simulation.MainIFlowsheet.FindVariable(variableName);
                // Only scalar variables are matched here, so an array variable falls through with
                // index still -1.
                if (foundVariable != null && foundVariable.IsScalar)
                {
                    // The history point is identified by the variable's object id plus an element
                    // number, which is always 0 for scalars; FindIndex gives -1 when no point
                    // carries that id.
                    var uniqueId = simulation.DataHistory.GetConnectedVariableUniqueId(foundVariable.ObjectId, element);
                    index = simulation.DataHistory.Points.FindIndex(p => p.UniqueId == uniqueId);
                    if (index >= 0)
                    {
                        // On a match the returned name is the history point's own ObjectName, not
                        // the name that was passed in.
                        variableName = simulation.DataHistory.Points[index].ObjectName;
                    }
                }
            }

            return variableName;
        }

        private static string GetConnectedArrayVariableNameAndIndex(string fullName, ISimulationInternal simulation, out int index)
        {
            string variableName = fullName;
            index = -1;
            string subscriptName = "";
            string baseName;
            // Only subscriptName is used below, where it selects the element within the array.
            Shared.SimObjectNameParser.ExtractNameAndSubscript(variableName, out baseName, ref subscriptName);

            short element = 0;
            index = -1;

            if (index < 0)
            {
                IVariableInstance foundVariable = simulation.MainIFlowsheet.FindVariable(variableName);
                if (foundVariable != null)
                {
                    // This is a direct cast, so a found variable of another type throws
                    // InvalidCastException rather than becoming null.
                    VariableWrapper arrayVariable = (VariableWrapper)foundVariable;
                    // Scalars and arrays with no elements are skipped, leaving index at -1.
                    if (arrayVariable != null && !arrayVariable.IsScalar && !arrayVariable.IsArrayVariableWithNoElements)
                    {
                        // Turns the subscript's display text into an element number, which is
                        // combined with the object id exactly as element 0 is for scalars.
                        element = (short)VariableSvc.GetElementIndexBasedOnDisplayName(ref arrayVariable.VariableRef, subscriptName);

                        var uniqueId = simulation.DataHistory.GetConnectedVariableUniqueId(arrayVariable.ObjectId, element);
                        index = simulation.DataHistory.Points.FindIndex(p => p.UniqueId == uniqueId);
                        if (index >= 0)
                        {
                            variableName = simulation.DataHistory.Points[index].ObjectName;
                        }
                    }
                }
            }
            return variableName;
        }
    }
}
