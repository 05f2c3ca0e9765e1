using SimCentral.Server.LibraryManagement.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Shared;
namespace SimCentral.Server.LibraryManagement.Engineering.Connections
{
    public class ConnectionStateVariable : ConnectionState
    {
        public ConnectionStateVariable(IConnection connectionParent, RelativeKey from, RelativeKey to)
            : base(connectionParent, from, to) { }

        public ConnectionStateVariable(IConnection connectionParent, IConnectionState sourceConnectionState, RelativeKey from, RelativeKey to)
            : base(connectionParent, sourceConnectionState, from, to) { }


        public static ICommunication SessionService { get; set; }

        public override IList<string> ConnectionFromList
        {
            get
            {
                var csoSubmodel = ConnectionParent.Owner as Models.LmModelBase;
                // Owner must be an LmModelBase; the as-cast gives null otherwise and the listing
                // dereferences it.
                return GetVariablesFlattenNameInSequenceOrder(csoSubmodel);
            }
        }

        /// <summary>
        /// Generates a flat list of variable names in sequence order, by recursing through the list of submodels.
        /// Example, given this question:  Global Model has Model dependency on Components Model,
        /// Global Model has Model dependency on Models Model.  Global Model has variable 'LiqDensity', Components Model has
        /// variable 'Density', Models Model has variable 'Temperature'.  The generated list 
        /// would be ['LiqDensity', 'Components.Density', 'Models.Temperature']
        /// </summary>
        /// <param name="model">A (sub) model, recursed from the top entry point, typically used with 'LmModel'.</param>
        /// <returns></returns>
        private static List<string> GetVariablesFlattenNameInSequenceOrder(Models.LmModelBase model)
        {
            var variableFlattenNames = new List<string>();
            GenerateVariableNamesRecursive(model, variableFlattenNames, null);
            return variableFlattenNames;
        }

        /// <summary>
        /// This queries a model for its variables, and recursively iterates the submodels.
        /// </summary>
        /// <param name="model">The model to query</param>
        /// <param name="variableFlattenNames">List of variable names flattened in sequence order, results are written here</param>
        /// <param name="prefix">The prefix to append to the names, e.g. "Global Model", "Global Model.Components", etc.</param>
        private static void GenerateVariableNamesRecursive(Models.LmModelBase model, IList<string> variableFlattenNames, string prefix)
        {
            // The top-level call passes a null prefix, so the root model's own variables get no
            // prefix; each nested level appends its last name and a dot, e.g. "" → "Components." →
            // "Components.X.".
            prefix = prefix != null ? prefix + model.OriginalSubmodelLastName + "." : string.Empty;
            var modelVariables = model.VariableDictionary.OrderBy(b => b.SequenceId).Select(b => b.Name);
            foreach (var v in modelVariables)
            {
                variableFlattenNames.Add(prefix + v);
            }
            foreach (var m in model.AllSubmodelsDictionary)
            {
                // This skips the flagged submodel, so it is left out of the list while the
                // submodels after it in the dictionary are still listed.
                if (m.HasCircularDependencyOnAnotherSubmodel)
                { continue; }
                GenerateVariableNamesRecursive(m, variableFlattenNames, prefix);
            }
        }

        public override void SetErrorMessage()
        {
            // When the shared check returns true, its result stands and none of the
            // variable-specific checks below run.
            if (SetErrorMessage<IVariable>())
            {
                return;
            }


            // These casts rely on both ends holding IVariable objects and throw
            // InvalidCastException otherwise.
            var fromObject = (IVariable)ConnectionFrom.SimObject;
            var toObject = (IVariable)ConnectionTo.SimObject;
            ConnectionFromType = fromObject;
            ConnectionToType = toObject;
            // Checks run in a fixed order, and only the first one that fails sets the message and
            // status.
            if (fromObject.VarType != toObject.VarType)
            {
                ConnectionErrorMessage = Resources.StringResources.ConnectionFromToVarsSameVarType;
                ConnectionErrorStatus = true;
            }
            else if (!string.IsNullOrEmpty(fromObject.Dimension) && string.IsNullOrEmpty(toObject.Dimension))
            {
                ConnectionErrorMessage =
                    Resources.StringResources.ConnectionBetweenVectorScalarVars;
                ConnectionErrorStatus = true;
            }
            else if (!string.IsNullOrEmpty(toObject.Dimension) && string.IsNullOrEmpty(fromObject.Dimension))
            {
                ConnectionErrorMessage =
                    Resources.StringResources.ConnectionBetweenScalarVectorVars;
                ConnectionErrorStatus = true;
            }
            else if (fromObject.ArrayExpansionType != toObject.ArrayExpansionType)
            {
                ConnectionErrorMessage =
                    Resources.StringResources.ConnectionBetweenInvalidDimensionedVars;
                ConnectionErrorStatus = true;
            }
            else if (!ValidateIfConnectionDefinitionIsConsistentWithSubModelDefinition(fromObject, toObject))
            {
                // The consistency check supplies no message here, so only the status is set.
                ConnectionErrorStatus = true;
            }
            else if (fromObject.ArrayExpansionType == ArraySupportExpansionType.Auto)
            {
                if (!string.IsNullOrEmpty(toObject.Dimension) && !string.IsNullOrEmpty(fromObject.Dimension))
                {
                    // StringComparison.OrdinalIgnoreCase is not exactly right answer.  Ideally, I would want to convert the strings to 
                    // component names (e.g. C1,N2,Ar) and compare these lists in a case insensitive way.

                    var fromDims = !toObject.Dimension.Equals(fromObject.Dimension, StringComparison.OrdinalIgnoreCase);
                    // True when the two dimension strings differ, ignoring case.
                    if (fromDims)
                    {
                        // Different dimensions 
                        var fromSubset = GetComponentSubset(fromObject);
                        var toSubset = GetComponentSubset(toObject);
                        // Two dimensions that both yield an empty subset count as equal, so they
                        // raise no error.
                        if (!fromSubset.Equals(toSubset, StringComparison.OrdinalIgnoreCase))
                        {
                            // Evaluates to "CompList".
                            var compList = ".CompList".Substring(1);
                            var isComponentsToSubset = fromSubset.Equals(compList, StringComparison.OrdinalIgnoreCase) ||
                                                       toSubset.Equals(compList, StringComparison.OrdinalIgnoreCase);

                            if (isComponentsToSubset)
                            {
                                ConnectionErrorMessage =
                                    Resources.StringResources.
                                        ConnectionBetweenComponentsComponentSubset;
                            }
                            else
                            {
                                ConnectionErrorMessage =
                                    Resources.StringResources.
                                        ConnectionBetweenTwoDifferentComponentSubsets;
                            }
                            ConnectionErrorStatus = true;
                        }
                    }
                }
            }
        }


        private static string GetComponentSubset(IVariable fromObject)
        {
            // A dimension with exactly one dot gives the part after it, e.g. "A.B" → "B"; "A" or
            // "A.B.C" gives an empty string. Callers pass only non-empty dimensions.
            var dims = fromObject.Dimension.Split('.');
            if (dims.Length == 2)
            {
                return dims[1];
            }
            return string.Empty;
        }
    }
}
