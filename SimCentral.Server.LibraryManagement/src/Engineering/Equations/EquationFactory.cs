namespace SimCentral.Server.LibraryManagement.Engineering.Equations
{
    using System;
    using System.Xml.Linq;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Makes the equations of library models: the equations of a model type are templates that
    /// the models made from the type copy.
    /// </summary>
    public static class EquationFactory
    {
        public static ILmEquation Factory(ISimObject owner, string name, string formula)
        {
            return new EquationTemplate(owner, name, formula);
        }

        public static ILmEquation Factory(LmModelBase model, string name, ILmEquation equation)
        {
            // Template equations may only be made without a model or in a template model.
            if (model != null && !model.IsTemplate())
            {
                throw new ArgumentException("Invalid equation creation configuration");
            }

            var newEquation = new EquationTemplate(model, name, equation as EquationTemplate);
            newEquation.Initialize(name);
            return newEquation;
        }

        /// <summary>
        /// Reads an equation of a model from the library XML (Name, Formula, Start, End). A missing
        /// or unusable name is replaced with a new "Eqn" name; an equation of that name that the
        /// model already has is reused. The equation is not added to the model.
        /// </summary>
        public static ILmEquation CreateFromXml(ILmModelBase model, XElement element)
        {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            var name = (string)element.Element(ns + "Name");
            var formula = (string)element.Element(ns + "Formula");

            if (model != null)
            {
                name = string.IsNullOrEmpty(name) ? model.UniqueName("Eqn") : name;
                try
                {
                    LmModelBase.ValidateNameRuleByType(name, ModelKernel.TypeId.GetKeyType(typeof(EquationTemplate)));
                }
                catch (Ixvoto.RuleEngine.RulesValidationException)
                {
                    name = model.UniqueName("Eqn");
                }
            }

            ILmEquation equation = null;
            if (model is LmModelBase lmModel && lmModel.TryGetEquation(name, out var existing))
            {
                equation = existing;
                if (!string.IsNullOrEmpty(formula))
                {
                    equation.Formula = formula;
                }
            }
            else
            {
                equation = Factory(model, name, formula);
            }

            LoadFromXmlVisitor.LoadFrom(equation, element);

            var start = (string)element.Element(ns + "Start");
            if (start != null)
            {
                equation.StartIteratorExpression = start;
            }

            var end = (string)element.Element(ns + "End");
            if (end != null)
            {
                equation.EndIteratorExpression = end;
            }

            return equation;
        }
    }
}
