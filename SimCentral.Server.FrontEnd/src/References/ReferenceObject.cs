/*
 * Resolves the object an IReference points at inside its simulation and turns it into client JSON.
 * The public extension takes the reference's top object as the simulation and looks the target up
 * by its stored id in the primary-key dictionaries. If nothing is found and a name is given, it
 * caches an id for that name and looks up again. The reference then compares revisions against the
 * result, which is serialized through the serializer registered for its item type. When the typed
 * name differs from the resolved full name, the match is kept only if the connector-variable or
 * submodel-reference checks allow it; otherwise the result is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewCode;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.References
{
    public static class ReferenceObject
    {
        /// <summary>
        /// Only Parameter and Variable items have serializers here; a reference resolving to any
        /// other item type gives null JSON and leaves varType at "None".
        /// </summary>
        public static readonly IReadOnlyDictionary<SimObject.ItemTypes, IEntitySerializer> ReferenceSerializers = 
            new Dictionary<SimObject.ItemTypes, IEntitySerializer>
        {
            { SimObject.ItemTypes.Parameter, new ParameterReferenceSerializer() },
            { SimObject.ItemTypes.Variable, new VariableReferenceSerializer() }
        };

        public static object GetReferenceObject(this IReference owner, string name, out string varType)
        {
            // "None" is what the caller sees whenever nothing resolves or no serializer matches
            // the item type.
            varType = "None";
            PrimaryKey primaryKey = null;
            return GetReferenceObject(owner, ref varType, primaryKey, name);
        }

        private static object GetReferenceObject(IReference owner, ref string varType, PrimaryKey primaryKey, string referencedObjName = null)
        {
            object json = null;
            ISimulationInternal simInternal = owner.TopObject as ISimulationInternal;
            
            ISimObject refObj = GetReferenceObject(owner, referencedObjName, simInternal);
            // The revision comparison runs before the null check, so it also receives a null
            // object when resolution fails.
            owner.CompareAndUpdateRevision(refObj);
            
            if (refObj != null)
            {
                json = GetReferenceObjectByType(refObj, ref varType);
            }

            return json;
        }

        /// <summary>
        /// Lookup by stored id comes first; the name only matters when that lookup fails or when it
        /// must be checked against the resolved full name below.
        /// </summary>
        public static ISimObject GetReferenceObject(IReference reference, string referencedObjName, ISimulationInternal sim)
        {
            // Keeps the object only if its owner is a ModelKernel inside a Submodel and one of the
            // submodel's model-reference names, joined to the object name by a dot, equals the
            // typed name ignoring case; e.g. reference name "R1" and object "T" match "r1.t". An
            // empty reference name compares the bare object name.
            ISimObject TryResolveModelReference(ISimulationInternal m, ISimObject referenceObject, string specifiedReferenceName)
            {
                if (referenceObject.Owner is ModelKernel mk && 
                    mk.container is Submodel sm)
                {
                    foreach (string mRefName in sm.ResolveModelRefNames((ISimulation)m))
                    {
                        string fullReferenceObjectName =
                            !string.IsNullOrEmpty(mRefName) ? $"{mRefName}.{referenceObject.Name}" : referenceObject.Name;
                        if ((specifiedReferenceName)
                            .Equals(fullReferenceObjectName, StringComparison.OrdinalIgnoreCase))
                        {
                            return referenceObject;
                        }
                    }
                }

                return null;
            }

            (ISimObject referenceObject, string resolvedName) = GetReferencedObject(reference, sim);

            // create the referenced objedct id list
            if (referenceObject == null && !string.IsNullOrEmpty(referencedObjName))
            {
                // The second lookup reads the same stored id, so it succeeds only if caching set
                // an id present in one of the dictionaries.
                reference.CacheReferencedObjectId(sim, referencedObjName);
                (referenceObject, resolvedName) = GetReferencedObject(reference, sim);
            }

            // Check if referencedObjName ends with a specific index in brackets, like [5]
            if (referenceObject != null && referencedObjName != null)
            {
                // Strips a trailing element index from the last name segment. "Sub.Var[5]": last
                // dot at 3, '[' found at 7, leaving "Sub.Var". With no dot the search starts at 0;
                // for "A[1].B" no '[' follows the last dot, so the whole name is kept.
                int lastDotIndex = referencedObjName.LastIndexOf('.');
                int bracketIndex = referencedObjName.IndexOf('[', lastDotIndex + 1);
                string referencedName = bracketIndex == -1 ? referencedObjName : referencedObjName.Substring(0, bracketIndex);
                
                // A case-insensitive match keeps the object as is; otherwise the submodel check
                // runs unless the object qualifies as a connector variable, and that check may
                // return null.
                if (!referencedName.Equals(resolvedName, StringComparison.OrdinalIgnoreCase))
                {
                    if (!IsConnectorVariable(sim, referenceObject, referencedName))
                    {
                        referenceObject = TryResolveModelReference(sim, referenceObject, referencedName);
                    }
                }
            }
            
            return referenceObject;
        }

        private static bool IsConnectorVariable(ISimulationInternal sim, ISimObject referenceObject, string specifiedReferenceName)
        {
            // A name without a dot yields the whole name as both first and last segment. Because
            // && binds tighter than ||, this returns false when the first segment names no
            // flowsheet connector and is not an internal connector variable, or the object is not
            // a variable, or its name differs from the last segment. Empty segments fall through
            // to true.
            string modelName = specifiedReferenceName.Split('.').FirstOrDefault();
            if (!string.IsNullOrEmpty(modelName))
            {
                string variableName = specifiedReferenceName.Split('.').LastOrDefault();
                if (!string.IsNullOrEmpty(variableName))
                {
                    if (sim.MainIFlowsheet
                            .GetConnectors()
                            .FirstOrDefault(c => c.Name.Equals(modelName, StringComparison.OrdinalIgnoreCase)) == null &&
                        !IsInternalConnectorVariable(sim, specifiedReferenceName) ||
                        !(referenceObject is IVariableInstance) || !referenceObject.Name.Equals(variableName, StringComparison.OrdinalIgnoreCase))
                    {
                        // Resolve a variable used directly when it's referenced with the model name in the text field,
                        // only if it's not connector variable.
                        return false;
                    }
                }
            }

            return true;
        }

        // method checks if the specified connector variable is an internal one in connectors interconnections,
        // i.e. the connector variable is connected to another connector variable in the model
        private static bool IsInternalConnectorVariable(ISimulationInternal sim, string connectorName)
        {
            // Two levels take the first as the connector name and three take the middle one, e.g.
            // "Model.Conn.Var" gives "Conn"; any other count gives an empty name. The name is then
            // sought among the connectors of every model on the main flowsheet.
            var names = new NameKey(connectorName).OriginalLevels;
            var internalConnectorName =
                names.Count == 2 ? names[0] : names.Count == 3 ? names[1] : string.Empty;

            // The connector name is compared ignoring case, like the other checks in this class.
            return sim.MainIFlowsheet
                .GetModels()
                .SelectMany(model => model.GetConnectors())
                .Any(connector => string.Equals(connector.Name, internalConnectorName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// varType is set only when a serializer exists, so it stays "None" for unsupported item
        /// types.
        /// </summary>
        private static object GetReferenceObjectByType(ISimObject referenceObject, ref string varType)
        {
            object json = null;
            if (ReferenceSerializers.TryGetValue(referenceObject.ItemType, out var serializer))
            {
                varType = SimObject.ItemTypeName(referenceObject.ItemType);
                json = serializer.GetJson(referenceObject);
            }
            return json;
        }

        /// <summary>
        /// Variables are checked before parameters, so an id present in both resolves to the
        /// variable; an id in neither returns two nulls.
        /// </summary>
        internal static (ISimObject referenceObject, string referencedName) GetReferencedObject(IReference reference, ISimulationInternal sim)
        {
            ISimObject referenceObject = null;
            string referencedName = null;

            if (sim.PrimaryKeyVariableDictionary.TryGetValue(reference.ReferencedObjectId, out var variableEntry))
            {
                // Item1 is cast to ModelKernel and wrapped with Item2; a variable name gains its
                // submodel's full name as prefix when there is one, e.g. submodel "S1" and
                // variable "T" give "S1.T".
                var variable = new VariableWrapper((ModelKernel)variableEntry.Item1, variableEntry.Item2);
                string submodelFullName = ((ModelKernel)variable.Owner).GetSubmodelFullName();
                referencedName = !string.IsNullOrEmpty(submodelFullName) ? string.Join(".", submodelFullName, variable.Name) : variable.Name;
                referenceObject = variable;
            }
            else if (sim.PrimaryKeyParameterDictionary.TryGetValue(reference.ReferencedObjectId, out var parameter))
            {
                referenceObject = parameter;
                // Parameter full names come from ParameterExtensions.GetFullName with a null
                // second argument.
                referencedName = ParameterExtensions.GetFullName(parameter, null);
            }

            return (referenceObject, referencedName);
        }
    }
}
