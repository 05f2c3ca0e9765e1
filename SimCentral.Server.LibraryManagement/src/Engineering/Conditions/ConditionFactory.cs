/*
 * Creates or updates a condition template on a model or port template from an XML element, reading
 * its Name and Expression children in a fixed schema namespace. The name is replaced with a
 * generated unique "Cond" name when it is empty or breaks the naming rules. A condition that
 * already has that name is reused, and its expression is overwritten only when the new one is
 * non-empty. Once the condition exists, the rest of the element is loaded into it by
 * LoadFromXmlVisitor.
 */
using System;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System.Xml.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering.Conditions
{
    public static class ConditionFactory
    {
        public static IAbstractCondition CreateFromXml(ISimObject owner, XElement element)
        {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string name = (string)element.Element(ns + "Name");
            string expression = (string)element.Element(ns + "Expression");

            // Only model types and port types may own conditions; any other owner throws
            // ArgumentException.
            if (owner is ModelType || owner is PortType)
            {
                var model = (LmModelBase)owner;
                name = GetConditionName(name, model);
                IAbstractCondition result = AddConditionAndSetConditionExpression(model, name, expression);
                if (result != null)
                {
                    LoadFromXmlVisitor.LoadFrom(result, element);
                }

                return result;
            }

            throw new ArgumentException("The owner of a condition is not a model template or port template.");
        }

        private static IAbstractCondition AddConditionAndSetConditionExpression(LmModelBase model, string name, string expression)
        {
            // An existing condition is updated in place rather than duplicated.
            model.TryGetCondition(name, out IAbstractCondition condition);
            if (condition == null)
            {
                // If adding under this name throws ArgumentException, the add is retried once with
                // a generated unique name; a second failure propagates to the caller.
                try
                {
                    condition = model.AddConditionTemplate(name, expression);
                }
                catch (ArgumentException)
                {
                    name = model.UniqueName("Cond");
                    condition = model.AddConditionTemplate(name, expression);
                }
            }
            else if (!string.IsNullOrEmpty(expression))
            {
                ((ConditionTemplate)condition).Expression = expression;
            }
            // Returns the reused or new condition, which may carry a different name from the one
            // in the XML.
            return condition;
        }

        private static string GetConditionName(string name, LmModelBase model)
        {
            // A missing or empty name gets a generated one, which still goes through the
            // validation below.
            name = string.IsNullOrEmpty(name) ? model.UniqueName("Cond") : name;

            // A name that fails the condition naming rules is replaced rather than rejecting the
            // whole element.
            try
            {
                LmModelBase.ValidateNameRuleByType(name, ModelKernel.TypeId.GetKeyType(typeof (ConditionTemplate)));
            }
            catch (RulesValidationException)
            {
                name = model.UniqueName("Cond");
            }

            return name;
        }
    }
}
