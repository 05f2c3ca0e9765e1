namespace SimCentral.Server.SimulationBuilding.Engineering.Graphical
{
    using System;

    using Ixvoto.Utilities;

    using NewCode;

    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public static class ReferenceHelper
    {
        /// <summary>
        /// Returns true and sets newReferenceName when currentName refers to oldName. Otherwise it
        /// returns false and newReferenceName is empty.
        /// </summary>
        public static bool GetNewNameAfterRename(string currentName, string oldName, string newName, bool isConnector, out string newReferenceName)
        {
            newReferenceName = string.Empty;

            if (isConnector)
            {
                var connectorname = '[' + oldName + ']';

                // Both the containment test and Replace ignore case, so a match that differs only
                // in case is renamed as well.
                if (currentName.Contains(connectorname, StringComparison.OrdinalIgnoreCase))
                {
                    var connectorRefname = '[' + newName + ']';
                    newReferenceName = currentName.Replace(connectorname, connectorRefname, StringComparison.OrdinalIgnoreCase);

                    return true;
                }
            }

            var dotIndex = currentName.IndexOf('.');
            // A name with no dot, or one that starts with a dot, has to equal oldName as a whole.
            if (dotIndex <= 0)
            {
                if (currentName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
                {
                    newReferenceName = newName;
                    return true;
                }
            }
            else
            {
                // The suffix keeps the dot, so "Pump1.Out" renamed from "Pump1" to "P2" becomes
                // "P2.Out". The part before the dot must equal oldName, ignoring case.
                var splitIndex = currentName.Substring(dotIndex);
                var modelName = $"{oldName}{splitIndex}";
                var newModelName = $"{newName}{splitIndex}";
                if (currentName.Equals(modelName, StringComparison.OrdinalIgnoreCase))
                {
                    newReferenceName = newModelName;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cache the Id and name of input VarParamParentObject within the ReferencedObjectId field cache and 
        /// CachedReferenceName and return it as an ISimObject that is a reference to an export variable or parameter instance.
        /// </summary>
        /// <param name="sim">The simulation</param>
        /// <param name="varParamName">The name of the referenced ExportVariable or ParameterInstance object</param>
        /// <param name="reference">The reference to cache</param>
        /// <param name="cacheName">Determines if the reference name should also be cached</param>
        /// <returns>An interface representing an export variable or parameter instance referenced by this object.</returns>
        public static ISimObject CacheReferenceObjectId(ISimulationInternal sim, string varParamName, IReference reference, bool cacheName = false)
        {
            ISimObject varParam = null;
            // An empty name or a name that is not found stores the default id, so the reference no
            // longer points at any object. varParam stays null in that case.
            reference.ReferencedObjectId = string.IsNullOrEmpty(varParamName)
                ? default
                : sim.TryGetVariableOrParameterByName(varParamName, out varParam)
                    ? varParam.ObjectId
                    : default;

            if (cacheName)
            {
                // When requested, the name is cached even if the lookup failed.
                reference.CachedReferenceName = varParamName;
            }

            return varParam;
        }

        /// <summary>
        /// Returns an interface representing an export variable or parameter instance referenced by this object.
        /// The type returned may be:
        ///   VariableWrapper(object)    when a connector input/output variable belonging to a unit has been set. (See ExportVariable)
        ///   ParameterInstance          when a unit input/output parameter has been set. (See InputOutputParameter)
        ///   null                       when no output parameter or variable has been set.
        /// </summary>
        public static ISimObject GetReferenceObject(this IReference reference)
        {
            var sim = reference.TopObject as ISimulation;
            ISimObject refObj = null;
            // The variable dictionary is searched before the parameter dictionary, so an id found
            // in both resolves to the variable. This assumes TopObject is an ISimulation.
            if (sim.PrimaryKeyVariableDictionary.TryGetValue(reference.ReferencedObjectId, out var variableProtoAndIndex))
            {
                refObj = new VariableWrapper((ModelKernel)variableProtoAndIndex.Item1, variableProtoAndIndex.Item2);
            }
            else
            {
                if (sim.PrimaryKeyParameterDictionary.TryGetValue(reference.ReferencedObjectId, out var parameterNodeItem))
                {
                    refObj = parameterNodeItem;
                }
            }

            return refObj;
        }
    }
}
