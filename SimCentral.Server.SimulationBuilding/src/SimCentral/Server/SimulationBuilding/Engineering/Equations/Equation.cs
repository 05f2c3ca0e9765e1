/*
 * Abstract base for equations held in the sim object tree. Concrete subclasses supply the formula,
 * the solver equations and their elements, variables, error state and XML output. The base class
 * itself builds the prefix used to qualify an equation's names and routes visitors to an
 * equation-specific visit. Accept runs the base visit first and then the equation visit, so a
 * visitor sees the generic step before VisitEquation.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;

namespace SimCentral.Server.SimulationBuilding.Engineering.Equations
{
    /// <summary>
    /// An Equation is an activity that can be performed on one or more Inputs with the generation of some more outputs
    /// </summary>
    [Obsolete("Equation is deprecated in perf, replace with usage of NewCode.Equation", false)]
    public abstract class Equation : SimObject, IEquation
    {
        /// <summary>
        /// Holds the enum member's name for ItemTypes.Equation, which is "Equation".
        /// </summary>
        public static readonly string TypeString = Enum.GetName(typeof(SimObject.ItemTypes), SimObject.ItemTypes.Equation);

        /// <summary>
        /// All three constructors tag the object as ItemTypes.Equation. The second and third also
        /// pass a source, either a library equation or another Equation, on to SimObject.
        /// </summary>
        protected Equation(ISimObject owner, string name) : base(owner, name, SimObject.ItemTypes.Equation)
        {
        }

        protected Equation(ISimObject owner, string name, ILmEquation source) : base(owner, name, source, SimObject.ItemTypes.Equation)
        {
        }

        protected Equation(ISimObject owner, string name, Equation source) : base(owner, name, source, SimObject.ItemTypes.Equation)
        {
        }

        public abstract bool EquationError { get; }
        public abstract ErrorType EquationErrorType { get; }

        /// <summary>
        /// Null means no prefix. For an equation owned by a referenced-model port connector, the
        /// prefix is the connector owner's name. Otherwise it is the flattened name up to the last
        /// dot.
        /// </summary>
        public string EquationPrefix
        {
            get
            {
                string equationPrefix = null;
                var portConnector = Owner as PortConnector;
                // In this branch the flattened name is never consulted. If the connector's owner
                // is not a ModelBase, or is a ModelFact model, the result stays null.
                if (portConnector != null && portConnector.Implementation == ModelImplementationType.ReferencedModel)
                {
                    var model = portConnector.Owner as ModelBase;
                    if (model != null && model.Implementation != ModelImplementationType.ModelFact)
                    {
                        equationPrefix = portConnector.Owner.Name;
                    }
                }
                else
                {
                    // Example: a flattened name "Pump1.Inlet.Eq" has its last dot at index 11,
                    // giving "Pump1.Inlet". A name with no dot yields null.
                    int lastDotIndex = this.FlattenName().LastIndexOf('.');
                    if (lastDotIndex >= 0)
                    {
                        equationPrefix = this.FlattenName().Substring(0, lastDotIndex);
                    }
                }

                return equationPrefix;
            }
        }

        public abstract string Formula { get; set; }
        public abstract ISolnEquation SolnEquation { get; set; }
        public abstract List<ISolnEquation> SolnEquations { get; }

        public abstract string ToolTip { get; }

        public abstract bool CanEquationBePartOfSolution { get; set; }

        public abstract bool ClearParserError();
        public abstract bool SetParserError(string message);

        public abstract bool IsEquationCompositional();
        public abstract string GetIndexName(int j);
        public abstract string GetFormula(int i, ISimulationInternal simulation);
        public abstract List<string> GetVariableNames(int i);
        public abstract int ElementSize { get; }
        public abstract bool IsEquationPartOfSolution();
        /// <summary>
        /// By default the equation counts as active in every mode; subclasses may override to
        /// narrow this.
        /// </summary>
        public virtual bool IsActiveInCurrentSimulationMode()
        {
            return true;
        }
        public abstract IEnumerable<Tuple<IVariableInstance, string>> Variables { get; }

        public abstract IErrorState ErrorState { get; }
        public abstract IEquationTemplate GetTemplate();
        public abstract ISolnEquation GetBaseSolnEquation();
        public abstract bool IsScalar { get; }

        public abstract IEnumerable<ISolnEquationElement> GetSolnEquationElements(ISimulationInternal simulation);
        public abstract IEnumerable<ISolnEquationElement> SolutionEquationElements { get; }

        public abstract HashSet<string> VariableNames { get; }

        /// <summary>
        /// The base visit always runs first, even for visitors that never reach VisitEquation.
        /// </summary>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            // The cast yields null for visitors that do not implement ISimObjectVisitor, and
            // such visitors skip the equation-specific visit.
            var simObjectVisitor = visitor as ISimObjectVisitor;
            if (simObjectVisitor != null)
            {
                this.VisitEquation(simObjectVisitor);
            }
        }
        /// <summary>
        /// Double dispatch: the visitor receives this object as an equation and can handle it by
        /// that type.
        /// </summary>
        public void VisitEquation(ISimObjectVisitor visitor)
        {
            visitor.VisitEquation(this);
        }

        public abstract void AssembleIntoXml(XNamespace ns, XContainer xmlElement);

        /// <summary>
        /// Legacy equations keep no solution equation elements (the kernel's equations do); there is
        /// nothing to drop.
        /// </summary>
        public virtual void InvalidateSolnEquationElements()
        {
        }
    }
}
