/*
 * Handles flowsheet equations that use totalization. After the usual type setup it makes the main
 * flowsheet invalidate the system equations matched to it. It builds each element's expression
 * with the names of all system variables in the main flowsheet model. Validation is widened for
 * variable ids left at long.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine;
using static Ixvoto.Utilities.StringUtilities;
using static NextGenServices.Contract.ISimSessionService.Messages.SimulationMode;
using Ixvoto.WWTG.Objects;

namespace NewCode
{
    public class FlowsheetTotalizedEquation : FlowsheetEquation
    {
        public FlowsheetTotalizedEquation(Simulation sim) : base(sim)
        {
            
        }

        /// <summary>
        /// Base setup, including the indexed-reference check, must finish before the flowsheet
        /// re-matches system equations against this equation.
        /// </summary>
        public override void SetType(ILmEquation equationType, ModelKernel m, Simulation s)
        {
            base.SetType(equationType, m, s);
            ((Flowsheet)s.MainFlowsheet).InvalidateMatchingSystemEqnForModelEqnWithTotalizationFn(this);
        }
        protected override Expression CreateExpression(ISimulationInternal simulation, Dictionary<string, IVariableInfo> variableData, int j,
            Dictionary<string, List<string>> containerElementsIndexNames, Dictionary<int, string> variableMap,
            List<(int, int)> localVarIndexes, Dictionary<int, string> baseVarMap,
            Dictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            var lmEquation = GetTemplate();
            // Holds the system variable names of every system equation in the main flowsheet
            // model; null when that model has no equation collection.
            var systemEquationVariables = ((Flowsheet)simulation.MainIFlowsheet).Model.Equations?.OfType<ISystemEquation>()
                .Select(a => a.SystemVariableName).ToList();

            // Element j is expanded using its own index name together with the template's
            // horizontal variable name map.
            return IndexBasedVariableNamesVisitor.CreateExpression(lmEquation.SolnEquation.EqnExpression.Body,
                variableData, GetIndexName(j), variableMap, baseVarMap, lmEquation.SolnEquation.HorizontalVarNamesMap,
                containerElementsIndexNames, iteratorVarNames, localVarIndexes, systemEquationVariables);
        }

        /// <summary>
        /// A placeholder id of long.MaxValue on a name that is not a pseudo attribute is accepted
        /// when the variable is a container variable needing horizontal expansion. Otherwise it is
        /// accepted only if the template lists it as totalized, compared case-insensitively. Every
        /// other id passes here.
        /// </summary>
        protected override bool IsVariableIdBeValidForVariableIdMap(string originalVarName,bool varNameIsPseudoAttribute,
            long  varObjectId)
        {
            // var id could be max value for variables that are reset when unfolding system equations
            if (varObjectId == long.MaxValue && !varNameIsPseudoAttribute)
            {
                var lmGroup = GetTemplate();
                if (!lmGroup.VariableNeedsHorizontalExpansion(originalVarName) ||
                    !lmGroup.ContainerVariableNames.Contains(originalVarName, StringComparer.OrdinalIgnoreCase))
                {
                    return lmGroup.SolnEquation?.TotalizedVariableNames
                               ?.Contains(originalVarName, StringComparer.OrdinalIgnoreCase) == true;
                }

                return true;
            }

            // rest of the validation is taken care by equation element
            return true;
        }
    }
}
