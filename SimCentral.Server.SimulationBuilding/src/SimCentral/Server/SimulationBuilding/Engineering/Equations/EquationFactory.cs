namespace SimCentral.Server.SimulationBuilding.Engineering.Equations
{
    using System;
    using Graphical;
    using LibraryManagement.Engineering.Models;
    using LibraryManagement.Interfaces;
    using Models;
    using Shared;
    using Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Engineering.Equations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System.Xml.Linq;


    /// <summary>
    /// Defines the <see cref="EquationFactory" />
    /// </summary>
    public static class EquationFactory
    {
        /// <summary>The CreateFromXml</summary>
        /// <param name="model">The model<see cref="ModelBase"/></param>
        /// <param name="modelXElement">The modelXElement<see cref="XElement"/></param>
        /// <returns>The <see cref="Equation"/></returns>
        public static IEquation CreateFromXml(ModelBase model, XElement modelXElement)
        {
            // Element names are looked up in this namespace only, so elements in any other
            // namespace read as null.
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string name = (string)modelXElement.Element(ns + "Name");
            string formula = (string)modelXElement.Element(ns + "Formula");

            IEquation eq;
            if (model != null)
            {
                // A missing name is replaced with a unique "Eqn" name, and so is one that fails
                // the name rules.
                name = string.IsNullOrEmpty(name) ? model.UniqueName("Eqn") : name;
                try
                {
                    ModelBase.ValidateNameRuleByType(name, typeof(Equation));
                }
                catch (Ixvoto.RuleEngine.RulesValidationException)
                {                   
                    name = model.UniqueName("Eqn");
                }

                // An existing equation with the same name is reused instead of adding a duplicate.
                if (model.TryGetEquation(name, out Equation equation))
                {
                    eq = equation;
                }
                else
                {
                    try
                    {
                        eq = model.AddEquation(name, formula);
                    }
                    catch (ArgumentException)
                    {
                        // When AddEquation rejects the name, one retry is made with a fresh unique
                        // name; a second failure is not caught.
                        name = model.UniqueName("Eqn");
                        eq = model.AddEquation(name, formula);
                    }
                }

                // An empty formula leaves the formula of an existing equation unchanged.
                if(!string.IsNullOrEmpty(formula))
                {
                    //This is to handle possible exception thrown while deserializing if Equation of same name already exists in drawSpace and formula with . in it.
                    eq.Formula = formula;
                }
                
            }
            else
            {
                eq = Factory((ModelBase)null, name, formula);
            }
            if (eq != null)
            { 
                // The remaining XML content is loaded after the name and formula, onto either a
                // new or a reused equation.
                LoadFromXmlVisitor.LoadFrom(eq, modelXElement);
            }

            return eq;
        }

        /// <summary>The Factory</summary>
        /// <param name="model">The model<see cref="ModelBase"/></param>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="formula">The formula<see cref="string"/></param>
        /// <returns>The <see cref="Equation"/></returns>
        public static Equation Factory(ModelBase model, string name, string formula)
        {
            var flowsheet = model as IFlowsheet;
            // A flowsheet owner gets a FlowsheetEquation; every other model, including null, gets
            // a plain EquationInstance.
            EquationInstance equation = flowsheet != null ? new FlowsheetEquation(model, name, formula) : new EquationInstance(model, name, formula);
            equation.Initialize();
            return equation;
        }

        /// <summary>The Factory</summary>
        /// <param name="model">The model<see cref="LmModelBase"/></param>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="equation">The equation<see cref="ILmEquation"/></param>
        /// <returns>The <see cref="ILmEquation"/></returns>
        public static ILmEquation Factory(LmModelBase model, string name, ILmEquation equation)
        {
            var equationStructure = equation as EquationTemplate;
            // Template equations may only be created without a model or under a template model.
            if (model == null || model.IsTemplate())
            {
                EquationTemplate newEquation = new EquationTemplate(model, name, equationStructure);
                newEquation.Initialize(name);
                return newEquation;
            }
            else
            {
                throw new ArgumentException("Invalid equation creation configuration");
            }
        }

        /// <summary>The Factory</summary>
        /// <param name="model">The model<see cref="ModelBase"/></param>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="equation">The equation<see cref="ILmEquation"/></param>
        /// <returns>The <see cref="Equation"/></returns>
        public static Equation Factory(ModelBase model, string name, ILmEquation equation)
        {
            var equationStructure = equation as EquationTemplate;
            EquationInstance newEquation = new EquationInstance(model, name, equationStructure);
            newEquation.Initialize();
            return newEquation;
        }
    }
}
