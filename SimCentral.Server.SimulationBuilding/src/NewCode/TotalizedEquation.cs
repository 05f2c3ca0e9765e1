using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

using Ixvoto.Math;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.WWTG.Objects;

namespace NewCode
{
    /// <summary>
    /// Equation whose template uses totalization functions. Changing its type has to invalidate the
    /// matching system equation in the main flowsheet.
    /// </summary>
    public class TotalizedEquation: Equation
    {
        public TotalizedEquation(ISimulation sim)
            : base(sim)
        { }

        /// <summary>
        /// The base type change runs first, so the invalidation below sees the new equation type.
        /// </summary>
        public override void SetType(ILmEquation equationType, ModelKernel m, Simulation s)
        {
            base.SetType(equationType, m, s);

            ((Flowsheet)s.MainFlowsheet).InvalidateMatchingSystemEqnForModelEqnWithTotalizationFn(this);
        }

        /// <summary>
        /// Builds the indexed expression tree for element j. System variable names are passed in so
        /// the visitor can resolve them.
        /// </summary>
        protected override Expression CreateExpression(
            ISimulationInternal simulation,
            Dictionary<string, IVariableInfo> variableData,
            int j,
            Dictionary<string, List<string>> containerElementsIndexNames,
            Dictionary<int, string> variableMap,
            List<(int, int)> localVarIndexes,
            Dictionary<int, string> baseVarMap,
            Dictionary<string, System.Tuple<string, bool>> iteratorVarNames)
        {
            IEquationTemplate equationTemplate = GetTemplate();

            // Stays null when the model has no equation list. The null is passed on as it is.
            var systemVarNames = ((Flowsheet)simulation.MainIFlowsheet).Model.Equations?.OfType<ISystemEquation>().Select(a => a.SystemVariableName).ToList();

            //
            // Create an expression tree that replaces variable names
            // appearing in the expression string with indexed names.
            // the resulting variableIdMap and variableNames will be used
            // to create an expression of variable calls, eg. v[#id], etc.
            //
            return IndexBasedVariableNamesVisitor.CreateExpression(
                equationTemplate.SolnEquation.EqnExpression.Body,
                variableData,
                GetIndexName(j),
                variableMap,
                baseVarMap,
                equationTemplate.SolnEquation.HorizontalVarNamesMap,
                containerElementsIndexNames,
                iteratorVarNames, // for iterators
                localVarIndexes,
                systemVarNames);
        }

        /// <summary>
        /// Decides whether a variable id may enter the variable id map. Only ids equal to
        /// long.MaxValue on names that are not pseudo-attributes are checked. Every other
        /// combination is valid.
        /// </summary>
        protected override bool IsVariableIdBeValidForVariableIdMap(
            string originalVarName,
            bool varNameIsPseudoAttribute,
            long varObjectId)
        {
            var isValid = true;

            // Here long.MaxValue marks a variable that has no object id yet.
            if ((varObjectId == long.MaxValue) && !varNameIsPseudoAttribute)
            {
                var equationTemplate = GetTemplate();

                // Both name comparisons ignore case.
                if (equationTemplate.VariableNeedsHorizontalExpansion(originalVarName) &&
                    equationTemplate.ContainerVariableNames.Contains(
                            originalVarName, StringComparer.OrdinalIgnoreCase))
                {
                    // Do not skip it in this case as we expect some
                    // containers to still not have an object id.

                    // One example is when recreating equation during simulation compile
                    // due to need to including pwlf cells specified at variables remove tab.
                    // This will occur for containers since these could have not been assigned
                    // any id in such instances.
                    isValid = true;
                }
                else
                {
                    // Skip it if not a totalized variable.
                    isValid = (equationTemplate.SolnEquation?.TotalizedVariableNames != null) &&
                            equationTemplate.SolnEquation.TotalizedVariableNames.Contains(
                                    originalVarName, StringComparer.OrdinalIgnoreCase);
                }
            }

            return isValid;
        }
    }
}
