/*
 * Resolves the names used in a condition expression against the owning model, and builds the table
 * of names that such expressions may reference. GetMissingSimObjectsErrorMessage checks each name
 * in a fixed order: parameters (with a MODE fallback), then scalar variables or dotted
 * pseudo-properties, then conditions. Each name it finds is recorded as a (name, kind, index)
 * argument, and the names left over are formatted into one error message.
 * CreateParameterDictionary builds the matching name table from the same model collections. It
 * adds dotted entries for fluid, list and port properties, and for variable properties when custom
 * message expressions are supported. Both paths cast the owner to LmModelBase and hard-code the
 * same pseudo-property suffixes, so a new suffix has to be added on both sides to stay consistent.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Resources;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Linq;


namespace SimCentral.Server.LibraryManagement.Engineering.Conditions
{
    public static class ConditionExpressionValidator
    {
        /// <summary>
        /// HaveParameter returns this for an undeclared name equal to MODE, so it stays distinct
        /// from -1 (not found); on the dictionary side, MODE is supplied by
        /// HandleConditionWithModeParameter.
        /// </summary>
        public const short SpecialModeParameterIndex = -2;

		/// <summary>
		/// The returned string is empty when every name resolves; otherwise it lists only the names
		/// that failed all three stages. argumentList is filled in resolution order, not input
		/// order. For example, with names ["A", "B.Specified", "C"], where A is a parameter, B a
		/// scalar variable and C a condition, and custom messages on, the entries come out as
		/// A/Parameter, B.Specified/Variable, C/Condition.
		/// </summary>
		public static string GetMissingSimObjectsErrorMessage(IReadOnlyCollection<string> simObjectNames, ISimObject condition, bool supportCustomMessageExpressions, out List<(string name, ArgumentType type, short index)> argumentList)
		{
			argumentList = new List<(string name, ArgumentType type, short index)>();
			LmModelBase parent = (LmModelBase)condition.Owner;
			List<string> missingNames = new List<string>();
			foreach (string simObjectName in simObjectNames)
			{
				// An undeclared MODE comes back as -2 and is kept as a parameter argument, not
				// treated as missing.
				short paramIndex = HaveParameter(parent, simObjectName);
				if (paramIndex == -1)
				{
					missingNames.Add(simObjectName);
					continue;
				}

				argumentList.Add((simObjectName, ArgumentType.Parameter, paramIndex));
			}
			
			List<string> missingVariables = new List<string>();
			foreach (string missing in missingNames)
			{
				// The index is computed for every leftover name but only used on the undotted
				// branch below.
				short varIndex = GetScalarVariableIndex(parent, missing);
				// Dotted names are read as owner.property; on success the pseudo-property checks
				// append their own argument, so nothing is added here.
				if (StringUtilities.Contains(missing, '.'))
				{
					if (!IsValidPseudoPropertyOnSimObject(missing, parent, ref argumentList))
					{
						missingVariables.Add(missing);
					}
					else if (!supportCustomMessageExpressions && argumentList[argumentList.Count - 1].type == ArgumentType.Variable)
					{
						argumentList.RemoveAt(argumentList.Count - 1);
						missingVariables.Add(missing);
					}
				}
				else if (supportCustomMessageExpressions && varIndex != -1)
				{
					argumentList.Add((missing, ArgumentType.Variable, varIndex));
				}
				else
				{
					missingVariables.Add(missing);
				}
			}
			
			List<string> missingConditions = new List<string>();
			string errorMessage = string.Empty;
			// Last stage: any name still unresolved may be a condition name; only names that are
			// not conditions reach the error message.
			foreach (string missing in missingVariables)
			{
				short conIndex = HaveCondition(parent, missing);
				if (conIndex == -1)
				{
					missingConditions.Add(missing);
				}
				else
				{
					argumentList.Add((missing, ArgumentType.Condition, conIndex));
				}
			}

			if (missingConditions.Count > 0)
			{
				// For example, leftovers ["X", "Y"] are formatted into the chosen resource message
				// as "X, Y".
				errorMessage = GetErrorMessage(missingConditions, supportCustomMessageExpressions);
			}

			return errorMessage;
		}

		private static string GetErrorMessage(IEnumerable<string> missing, bool supportCustomMessageExpressions)
		{
			string missingList = string.Join(", ", missing);
			return StringUtilities.FormatWith(GetInvalidSimObjectUseErrorMessage(supportCustomMessageExpressions), new object[] { missingList });
		}

        /// <summary>
        /// A declared parameter wins even if it is named MODE; the MODE fallback compares
        /// case-insensitively.
        /// </summary>
        public static short HaveParameter(LmModelBase parentModel, string parameterName)
        {
            if (parentModel.ParameterDictionary.TryGetSimObject(parameterName, out var v))
            {
                return parentModel.ParameterDictionary.IndexOf(v);
			}

			if (parameterName.Equals("MODE", StringComparison.OrdinalIgnoreCase))
			{
				return SpecialModeParameterIndex;
			}

			return -1;
		}

        /// <summary>
        /// Returns the name's index if at least one object registered under that name has no
        /// dimension; a name with only array variables gives -1. The index is looked up by name,
        /// not from the scalar object found.
        /// </summary>
        public static short GetScalarVariableIndex(LmModelBase parentModel, string variableName)
        {
            if (!parentModel.VariableDictionary.TryGetSimObjects(variableName, out var objs))
			{
				return -1;
			}
			
            if (objs.Any(v => string.IsNullOrEmpty(((ILmArraySupport)v).Dimension)))
			{
				return parentModel.VariableDictionary.IndexOf(variableName);
			}

			return -1;
		}

        private static short HaveCondition(LmModelBase parentModel, string conditionName)
        {
            if (parentModel.ConditionDictionary.TryGetSimObject(conditionName, out var co))
            {
                return parentModel.ConditionDictionary.IndexOf(co);
            }

            return -1;
        }

        /// <summary>
        /// The caller only passes names containing a dot, so split[1] exists; any segments after
        /// the second are ignored, so "a.b.c" is checked as "a.b". The checks run in order:
        /// parameter, then variable, then port template NumberOfConnections.
        /// </summary>
        private static bool IsValidPseudoPropertyOnSimObject(string p, LmModelBase parent, ref List<(string name, ArgumentType type, short index)> argumentList)
        {
            string[] split = p.Split(new[] { '.' });
            string param = split[0];
            string value = split[1];
            if (CheckPseudoPropertyOnParameter(parent, param, value, ref argumentList))
			{
				return true;
			}
			
			if (CheckPseudoPropertyOnVariable(parent, param, value, ref argumentList))
			{
				return true;
			}
			
			bool validPseudoProperty = false;
			if (value.Equals("NumberOfConnections", StringComparison.OrdinalIgnoreCase))
			{
				short index = -1;
				// The index is incremented before the comparison, so the first port template gets
				// 0 and the argument index is the template's position in enumeration order.
				foreach (LmModelBase portTemplate in parent.PortTemplateDictionary)
				{
					index++;
					validPseudoProperty = portTemplate.OriginalSubmodelLastName.Equals(param, StringComparison.OrdinalIgnoreCase);
					if (validPseudoProperty)
					{
						argumentList.Add((param + '.' + value, ArgumentType.SpecialPseudo, index));
						break;
					}
				}
			}

			return validPseudoProperty;
		}

        private static bool CheckPseudoPropertyOnVariable(LmModelBase parent, string param, string value, ref List<(string name, ArgumentType type, short index)> argumentList)
        {
            // Only a scalar variable (empty Dimension) may carry the Specified, Calculated or
            // VarType suffix.
            if (parent.VariableDictionary.TryGetSimObject(param, out var variable) && string.IsNullOrEmpty(((ILmArraySupport)variable).Dimension))
            {
                if (value.Equals("Specified", StringComparison.OrdinalIgnoreCase)
                    || value.Equals("Calculated", StringComparison.OrdinalIgnoreCase)
                    || value.Equals("VarType", StringComparison.OrdinalIgnoreCase))
                {
                    short index = parent.VariableDictionary.IndexOf(variable.Name);
                    argumentList.Add((param + '.' + value, ArgumentType.Variable, index));
                    return true;
                }
            }

            return false;
        }

        private static bool CheckPseudoPropertyOnParameter(LmModelBase parent, string param, string value, ref List<(string name, ArgumentType type, short index)> argumentList)
        {
            // A fluid parameter accepts any key of FluidConditionVariables as a suffix, matched
            // with that dictionary's own key lookup. List suffixes below are compared
            // case-insensitively.
            var fluidVars = ThermoTypeManager.FluidConditionVariables;
            if (parent.ParameterDictionary.TryGetSimObject(param, out var parameter))
            {
                if (parameter.ParameterDataType == LmParameterDataType.Fluid && fluidVars.ContainsKey(value))
                {
                    short index = parent.ParameterDictionary.IndexOf(parameter);
                    argumentList.Add((param + '.' + value, ArgumentType.Parameter, index));
                    return true;
                }
                
				if (parameter.ParameterDataType == LmParameterDataType.List
				    && (value.Equals("NumberOfDependents", StringComparison.OrdinalIgnoreCase) 
				        || value.Equals("NumberOfParameters", StringComparison.OrdinalIgnoreCase)
				        || value.Equals("Scaled", StringComparison.OrdinalIgnoreCase)))
				{
					short index = parent.ParameterDictionary.IndexOf(parameter);
					argumentList.Add((param + '.' + value, ArgumentType.Parameter, index));
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Entries are added in this order: parameters with their pseudo entries, port
		/// NumberOfConnections, the system MODE, scalar variables for custom messages, then
		/// conditions. Port and variable entries skip keys already present; parameter and condition
		/// entries are added without that check.
		/// </summary>
		public static IDictionary<string, ISimObjectInConditionExpressions> CreateParameterDictionary(ISimObject ownerModel, bool hasSystemModeParameterExpression, bool supportCustomMessageExpr)
        {
            var parent = (LmModelBase)ownerModel;
            ParameterDictionary dictionary = new ParameterDictionary();

            bool isOverrideModeParameter = false;
            foreach (IParameter parameter in parent.ParameterDictionary)
            {
                switch (parameter.ParameterDataType)
                {
                    case LmParameterDataType.Fluid:
                        AddFluidParameters(dictionary, parameter);
                        break;
                    case LmParameterDataType.List:
                        dictionary.Add(parameter.Name + ".NumberOfDependents", parameter);
                        dictionary.Add(parameter.Name + ".NumberOfParameters", parameter);
                        dictionary.Add(parameter.Name + ".Scaled", parameter);
                        break;
                }
                
                // A model parameter named MODE suppresses the system MODE entry added later.
                if (parameter.Name.Equals("MODE", StringComparison.OrdinalIgnoreCase))
				{
					isOverrideModeParameter = true;
				}

                dictionary.Add(parameter.Name, parameter);
            }

            foreach (LmModelBase portTemplate in parent.PortTemplateDictionary)
            {
                var portTemplateInterface = (ISimObjectInConditionExpressions)portTemplate;
                // Port templates sharing a last name get one entry, and the first one wins; the
                // validator's loop also stops at the first match.
                if (!dictionary.ContainsKey(portTemplate.OriginalSubmodelLastName + ".NumberOfConnections"))
                {
                    dictionary.Add(portTemplate.OriginalSubmodelLastName + ".NumberOfConnections", portTemplateInterface);
                }
            }

			HandleConditionWithModeParameter(isOverrideModeParameter, dictionary, hasSystemModeParameterExpression, parent);
			AddCustomMessageSimObjects(dictionary, parent, supportCustomMessageExpr);
			
			foreach (IAbstractCondition condition in parent.ConditionDictionary)
			{
				dictionary.Add(condition.Name, (ISimObjectInConditionExpressions)condition);
			}

			return dictionary;
		}

		private static void AddFluidParameters(ParameterDictionary dictionary, IParameter parameter)
		{
			foreach (var kvp in ThermoTypeManager.FluidConditionVariables)
			{
				// Adds one entry per fluid variable key; for example, parameter "Feed" with keys
				// "T" and "P" adds "Feed.T" and "Feed.P", all mapped to the same parameter.
				dictionary.Add(parameter.Name + '.' + kvp.Key, parameter);
			}
		}

		private static void AddCustomMessageSimObjects(ParameterDictionary dictionary, LmModelBase parent, bool supportCustomMessageExpr)
		{
			if (supportCustomMessageExpr)
			{
				foreach (IVariable v in parent.VariableDictionary)
				{
					// Skips array variables and names already taken, for example by a parameter of
					// the same name; each scalar variable adds four entries.
					if (string.IsNullOrEmpty(((ILmArraySupport)v).Dimension) && !dictionary.ContainsKey(v.Name))
					{
						var variableTemplate = (VariableTemplate)v;
						dictionary.Add(v.Name, variableTemplate);
						dictionary.Add(v.Name + ".Specified", variableTemplate);
						dictionary.Add(v.Name + ".Calculated", variableTemplate);
						dictionary.Add(v.Name + ".VarType", variableTemplate);
					}
				}
			}
		}

		private static void HandleConditionWithModeParameter(bool isOverrideModeParameter, ParameterDictionary dictionary, bool hasSystemModeParameterExpression, LmModelBase parent)
		{
			// The system MODE is added only when the model has no MODE parameter of its own and
			// the caller asks for it; both operands are plain bools, so & gives the same result as
			// &&.
			if (!isOverrideModeParameter & hasSystemModeParameterExpression)
			{
				ISimObject topObject = parent.TopObject;
				// Otherwise, walk up from the model's owner to the first library namespace; if
				// none is found, topObject ends as null and nothing is added.
				if (!parent.IsTopObjectLibraryNameSpace)
				{
					topObject = parent.Owner;
					while (topObject != null && !topObject.IsLibraryNameSpace)
					{
						topObject = topObject.Owner;
					}
				}

				if (topObject is ILmSystemModeParameter sysModeParameter)
				{
					// CreateModeParameter runs before CurrentModeParameter is read, so the entry
					// refers to an existing parameter.
					sysModeParameter.CreateModeParameter();
					dictionary.Add("MODE", sysModeParameter.CurrentModeParameter);
				}
			}
		}

		/// <summary>
		/// The resource depends on whether the expression is a custom message expression or an
		/// ordinary condition expression.
		/// </summary>
		public static string GetInvalidSimObjectUseErrorMessage(bool supportCustomMessageExpressions)
		{
			return supportCustomMessageExpressions ? StringResources.InvalidCustomMessageExpression : StringResources.InvalidConditionExpression;
		}
	}
}
