/*
 * Resolves text references to variables and parameters by flattening a model tree into a list and
 * picking the first entry whose primary key equals a key built from the reference. GetVariable
 * collects the flowsheet's own and connector variables, then, for each submodel, its variables,
 * the variables of every submodel nested below it and the variables of port instances under it.
 * GetParameter collects the flowsheet's parameters and those of every nested submodel. A variable
 * reference ending in a bracketed index is stripped to its base name for the lookup, and the index
 * is then only checked against the variable's element count. The lists are rebuilt on every call,
 * so the first match in traversal order wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.Helpers
{
    /// <summary>
    /// Static Class containing common methods for getting Variable objects from variable references
    /// </summary>
    public static class VariableReferenceViewModelMethods
    {
        /// <summary>
        /// Adds the model's own variables first, then those of each connector in the order the
        /// model lists them; this model's port instances are not visited here.
        /// </summary>
        private static void AddConnectorVariables(IModel mainFlowsheet, ref List<IVariable> variableList)
        {
            variableList.AddRange(mainFlowsheet.Variables);
            foreach (var conn in mainFlowsheet.Connectors)
            {
                variableList.AddRange(conn.Variables);
            }
        }

        /// <summary>
        /// Depth-first walk: each submodel's variables come before those of its children, and this
        /// model's port-instance variables are appended only after every submodel below it is done.
        /// </summary>
        private static void AddModelVariables(IModel model, ref List<IVariable> variableList)
        {
            foreach (IModel subModel in model.Submodels)
            {
                variableList.AddRange(subModel.Variables);
                AddModelVariables(subModel, ref variableList);
            }
            variableList.AddRange(model.PortInstances.SelectMany(t => t.Variables));
        }

        /// <summary>
        /// Retrives the IVariable object to which a variable reference refers
        /// </summary>
        /// <param name="flowsheet">The flowsheet containing the variable the referense refers to</param>
        /// <param name="variableReferenceId">The variable reference id (full name) of the variable</param>
        /// <returns>the referenced variable</returns>
        public static IVariable GetVariable(IModel flowsheet, string variableReferenceId)
        {
            List<IVariable> variableList = new List<IVariable>();
            GetVariableList(flowsheet, variableList);
            var variableName = GetVariableName(variableReferenceId);
            var variableRefPrimaryKey = new PrimaryKey(variableName);
            // The key is built from the name without its index suffix, so "Flash.T[2]" is matched
            // as "Flash.T"; with duplicate keys the earliest in traversal order is returned.
            var variable = variableList.FirstOrDefault(v => Equals(variableRefPrimaryKey, v.PrimaryKeyInfo));
            if (variableReferenceId.EndsWith(']') && variableReferenceId.Contains('['))
            {
                int currentVariableElementIndex = GetCurrentVariableElementIndex(variableReferenceId);
                // The index is one-based: for "Flash.T[2]" the variable is returned only if it has
                // at least two elements, while [0], a non-numeric index or a one-element variable
                // gives null. The whole variable is returned, not the indexed element.
                if (variable == null || currentVariableElementIndex <= 0 || variable.VariableElements.Count < currentVariableElementIndex)
                {
                    return null;
                }
                return variable;
            }
            return variable;

        }

        /// <summary>
        /// Retrives the IParameter object to which a parameter reference refers
        /// </summary>
        /// <param name="flowsheet">The flowsheet containing the parameter the referense refers to</param>
        /// <param name="referenceId">The variable reference id (full name) of the parameter</param>
        /// <returns>the referenced parameter</returns>
        public static IParameter GetParameter(IModel flowsheet, string referenceId)
        {
            List<IParameter> parameterList = new List<IParameter>();
            parameterList.AddRange(flowsheet.Parameters);
            // Submodel parameters are appended after the flowsheet's own, so a top-level parameter
            // is found before a nested one with the same key.
            GetParameterList(flowsheet, parameterList);
            // Unlike GetVariable, the reference is used as is, with no bracket suffix removed.
            var parameterRefPrimaryKey = new PrimaryKey(referenceId);
            var parameter = parameterList.FirstOrDefault(p => Equals(parameterRefPrimaryKey, p.PrimaryKeyInfo));
            return parameter;
        }

        private static void GetParameterList(IModel model, List<IParameter> parameterList)
        {
            foreach (IModel subModel in model.Submodels)
            {
                parameterList.AddRange(subModel.Parameters);
                GetParameterList(subModel, parameterList);
            }
        }

        private static string GetVariableName(string variableReferenceName)
        {
            if (variableReferenceName.EndsWith(']') && variableReferenceName.Contains('['))
            {
                // Cuts at the first '[', so "Pump.P[3]" becomes "Pump.P"; a name without a
                // trailing ']' is returned unchanged.
                return variableReferenceName.Substring(0, variableReferenceName.IndexOf('['));
            }
            return variableReferenceName;
        }

        private static void GetVariableList(IModel model, List<IVariable> variableList)
        {
            AddConnectorVariables(model, ref variableList);
            foreach (IModel subModel in model.Submodels)
            {
                AddSubModelToVariableList(variableList, subModel);
            }
        }

        /// <summary>
        /// Adds one top-level submodel: its variables, then the variables in all submodels beneath
        /// it, then its own port-instance variables.
        /// </summary>
        private static void AddSubModelToVariableList(List<IVariable> variableList, IModel mainModel)
        {
            IModel temp = mainModel;
            variableList.AddRange(temp.Variables);
            AddSubModelVariables(variableList, temp);
            variableList.AddRange(temp.PortInstances.SelectMany(t => t.Variables));
        }

        private static void AddSubModelVariables(List<IVariable> variableList, IModel temp)
        {
            foreach (IModel subModel in temp.Submodels)
            {
                variableList.AddRange(subModel.Variables);
                AddModelVariables(subModel, ref variableList);
            }
        }

        private static int GetCurrentVariableElementIndex(string variableReferenceName)
        {
            // Requires a bracket pair with no bracket inside it and exactly one ']' in the whole
            // name, so "A[1][2]" gives 0.
            bool isRegularExpressionMatching = System.Text.RegularExpressions.Regex.IsMatch(variableReferenceName, @"\[[^[\]]*\]");
            int squareBracketCounter = variableReferenceName.Count(x => x == ']');
            if (isRegularExpressionMatching && squareBracketCounter == 1)
            {
                // Parses the text after the first '[' with trailing ']' removed: "T[4]" leaves "4"
                // and returns 4; anything unparsable returns 0, which GetVariable rejects.
                if (!Int32.TryParse(variableReferenceName.Substring(variableReferenceName.IndexOf('[') + 1).TrimEnd(']'), out int value))
                {
                    return 0;
                }
                return value;
            }
            return 0;
        }

        /// <summary>
        /// Get Variable Name Suffix From Primary Key.
        /// Primary Key or FullName Format - ModelAlias.SubModelAlias.AnotherSubModelAlias.VariableName
        /// </summary>
        /// <param name="fullName"> Model Alias + Variable Name</param>
        /// <returns>Attribute Alias (VariableName)/suffix</returns>
        public static string GetVariableSuffixFromPrimaryKey(string fullName)
        {
            // Builds a PrimaryKey from the dotted full name and leaves the suffix extraction to
            // it, passing 2 through unchanged.
            return new PrimaryKey(fullName).GetOriginalPrimaryKeySuffix(2);
        }
    }
}
