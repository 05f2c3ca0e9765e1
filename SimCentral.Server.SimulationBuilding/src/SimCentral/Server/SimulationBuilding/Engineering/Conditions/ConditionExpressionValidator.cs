using System;

using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Conditions
{
    public static class ConditionExpressionValidator
    {
        /// <summary>
        /// This creates the parameter dictionary to be passed during the evaluation of a condition expression function
        /// This returns null if there is a parameter that can't be resolved (e.g. submodel does not exist yet 
        /// 
        /// For parameter and variable arguments, we put the actual parameter/variable model objects in the diictionary
        /// with the corresponding (condition expression) names.
        /// 
        /// For port arguments, we put the corresponding port parameter outstream in the dictionary.
        /// </summary>
        /// <returns></returns>
        public static System.Collections.Generic.Dictionary<string, ISimObjectInConditionExpressions> CreateParameterDictionary(
            ISimObject ownerModel, IConditionTemplate template)
        {
            // The cast assumes every condition owner is a ModelBase; any other owner type throws
            // InvalidCastException here.
            Models.ModelBase ownerModelBase = (Models.ModelBase)ownerModel;
            // Without a source model type the keyed lookups below have nothing to index, so the
            // caller gets null and treats the condition as false.
            if (ownerModelBase.SourceModelType == null)
            {
                return null;
            }
            // Populate the dictionary that we pass to the conditon functor after evaluation
            Parser.ParameterDictionary parameterDictionary = new(((LibraryManagement.Engineering.Conditions.ConditionTemplate)template).ParameterNames?.Count ?? 0);
            // Each argument's key indexes the source model type's matching dictionary, so keys
            // must line up with the source model's ordering; any argument that cannot be resolved
            // makes the whole result null rather than partial.
            foreach ((string name, LibraryManagement.Interfaces.ArgumentType type, short key) in template.ArgumentList)
            {
                switch (type)
                {
                    case LibraryManagement.Interfaces.ArgumentType.Parameter:
                        // Special case for "MODE" condition, if it uses system mode in the expression, but there is no actual parameter MODE then
                        // we should create one
                        // if system mode are not part of a simulator block, then don't create it. this should be an exception
                        if (template.HasSystemModeParameterExpression && name.Equals("MODE", StringComparison.OrdinalIgnoreCase) && !ownerModelBase.ParameterDictionary.TryGetSimObject("MODE", out IParameterInstance parameterInstance))
                        {
                            // The top object is assumed to implement ISystemModeParameter; if it
                            // does not, this cast throws, as the comment above expects.
                            ISystemModeParameter submodel = (ISystemModeParameter)ownerModelBase.TopObject;
                            submodel.CreateModeParameter();
                            // MODE is always added under the literal "MODE" key, so an argument
                            // spelled "mode" in the expression is still found only if the
                            // dictionary compares keys without case.
                            parameterDictionary.Add("MODE", (ISimObjectInConditionExpressions)submodel.CurrentModeParameter);
                        }
                        else if (ownerModelBase.SourceModelType.ParameterDictionary.Count > 0 && ownerModelBase.ParameterDictionary.TryGetSimObject(ownerModelBase.SourceModelType.ParameterDictionary[key].Name, out IParameterInstance localParameter))
                        {
                            // vector names are not allowed in the condition expression
                            if (string.IsNullOrEmpty(localParameter.Dimension) )
                            {
                                // Only scalar parameters are added; an array parameter is logged
                                // and left out, so the expression later fails on the missing name
                                // instead of this method returning null.
                                parameterDictionary.Add(name, (ISimObjectInConditionExpressions)localParameter);
                            }
                            else
                            {
                                // Log a warning
                                Ixvoto.Utilities.Logging.LogUtilities.LogWarning("can't use array parameter (" + localParameter.Name + ") in condition (name=" + template.Name + ", expr=" + template.Expression + ")");
                            }
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    case LibraryManagement.Interfaces.ArgumentType.Variable:
                        // The lookup result is not checked, so an unresolved variable is added as
                        // null and only fails when the expression reads it; only the first entry
                        // for the key is used.
                        ownerModelBase.VariableDictionary.TryGetSimObject(((LibraryManagement.Engineering.Models.LmModelBase)ownerModelBase.SourceModelType).VariableDictionary[key][0].OriginalSubmodelLastName, out IVariableInstance variable);
                        parameterDictionary.Add(name, (ISimObjectInConditionExpressions)variable);
                        break;
                    case LibraryManagement.Interfaces.ArgumentType.Port:
                        if (ownerModelBase.PortInstanceDictionary.TryGetSimObject(((LibraryManagement.Engineering.Models.LmModelBase)ownerModelBase.SourceModelType).PortTemplateDictionary[key].OriginalSubmodelLastName, out Models.ModelBase port))
                        {
                            // The double cast through object lets a port model be stored when the
                            // compiler cannot prove it implements the interface; a port without it
                            // throws InvalidCastException here.
                            parameterDictionary.Add(name, (ISimObjectInConditionExpressions)(object)port);
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    case LibraryManagement.Interfaces.ArgumentType.Condition:
                        // Conditions are indexed directly by key on the owner, so a missing key
                        // throws here rather than returning null.
                        parameterDictionary.Add(name, (ISimObjectInConditionExpressions)(object)ownerModelBase.ConditionDictionary[key]);
                        break;
                }
            }
            return parameterDictionary;
        }
    }
}
