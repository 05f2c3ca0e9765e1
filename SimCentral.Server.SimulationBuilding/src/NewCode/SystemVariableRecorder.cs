/*
 * Keeps the main flowsheet's system equations in step with totalized variables, with one system
 * equation per variable type, matched by reference. Recording creates the equation on first use,
 * together with a dimensionless system variable named from the model path, and invalidates the
 * equation sets using the totalization function. Recording and removal both call
 * RecordTotalizedVar. When that call returns false, empty system variables are removed and those
 * equation sets are invalidated again. Variables whose TotalizedVariable is false are ignored.
 */
using System;
using System.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    internal class SystemVariableRecorder
    {
        internal static void RecordTotalizedVariable(ISimulation sim, ModelKernel parentModel, IVariable variable)
        {
            if (variable.TotalizedVariable)
            {
                var systemEqn = FindSystemEqnForTheVarType(sim, variable);
                if (systemEqn == null)
                {
                    var newVarName = ParseNameFromVariableInstance(parentModel, variable);
                    sim.MainFlowsheet.AddSystemVariable(newVarName, "Dimensionless");
                    // Pre-increment stores the new count before the name is built, so a counter at
                    // 0 yields "ΣTotal1" and leaves the counter at 1.
                    var eqnNumberUserdInTheNewEqnName = ++sim.MainFlowsheet.CounterForSysEqns;
                    systemEqn = sim.MainFlowsheet.AddSystemEquation("ΣTotal" + eqnNumberUserdInTheNewEqnName, newVarName, formula: string.Empty, totalizedVarType: variable);
                    ((Flowsheet)sim.MainFlowsheet).InvalidateEqnsSetWithTotalizationFn(newVarName);
                }
                
                // Recording passes null as the third argument and removal passes the parent model.
                if (!systemEqn.RecordTotalizedVar(variable, sim, null))
                {
                    sim.MainFlowsheet.RemoveEmptySystemVariables(systemEqn, variable);
                    ((Flowsheet)sim.MainFlowsheet).InvalidateEqnsSetWithTotalizationFn(systemEqn.SystemVariableName);
                }
            }
        }


        internal static void RemoveTotalizedVariable(ISimulation sim, IModelBase parentModel, IVariable variable)
        {
            if (variable.TotalizedVariable)
            {
                var systemEqn = FindSystemEqnForTheVarType(sim, variable);
                // Removal never creates an equation; with no matching equation nothing happens.
                if (systemEqn != null)
                {
                    if (!systemEqn.RecordTotalizedVar(variable, sim,parentModel))
                    {
                        sim.MainFlowsheet.RemoveEmptySystemVariables(systemEqn, variable);
                        ((Flowsheet)sim.MainFlowsheet).InvalidateEqnsSetWithTotalizationFn(systemEqn.SystemVariableName);
                    }
                }
            }
        }

        private static ISystemEquation FindSystemEqnForTheVarType(ISimulation simulation, IVariable varType)
        {
            // Equations on the main flowsheet's model are scanned; a null collection yields null.
            var systemVars = ((Flowsheet)simulation.MainFlowsheet).Model.Equations;
            if (systemVars != null)
            {
                foreach (var @var in systemVars.OfType<ISystemEquation>())
                {
                    // On interface types == compares references, so only the exact same
                    // variable-type object matches.
                    if (@var.TotalizedVarType == varType) return @var;
                }
            }

            return null;
        }

        internal static string ParseNameFromVariableInstance(ModelKernel parentModel, IVariable varTemplate)
        {
            // Walks up from parentModel until its container is a flowsheet, prepending one name
            // level per model. For a model A inside B inside the flowsheet, the path becomes
            // "B.A".
            var levelsBetweenModelInstanceAndSimulationOrFlowsheet = string.Empty;
            NameKey modelNamekey = null;

            //get longest path from sim to parentModelInstance
            while (!(parentModel.container is IFlowsheet))
            {
                modelNamekey = parentModel.ModelTypePrimaryKey;
                // Models in the simulation namespace contribute OriginalLevels[2]; others
                // contribute OriginalLevels[1].
                levelsBetweenModelInstanceAndSimulationOrFlowsheet = (modelNamekey.InSimulationNamespace? modelNamekey.OriginalLevels[2]:modelNamekey.OriginalLevels[1]) +
                                                (levelsBetweenModelInstanceAndSimulationOrFlowsheet.Length > 0 ? "." + levelsBetweenModelInstanceAndSimulationOrFlowsheet : levelsBetweenModelInstanceAndSimulationOrFlowsheet);
                // Every owner reached before the flowsheet must be a ModelKernel, or this cast
                // throws.
                parentModel = (ModelKernel)parentModel.Owner;
            }

            string modelTypeIfModelIsAtSimulation = levelsBetweenModelInstanceAndSimulationOrFlowsheet.Length > 0 ? levelsBetweenModelInstanceAndSimulationOrFlowsheet + "." : levelsBetweenModelInstanceAndSimulationOrFlowsheet;
            // modelNamekey belongs to the outermost model visited, and its OriginalLevels[0]
            // becomes a prefix only outside the simulation namespace. It stays null when
            // parentModel sits directly in a flowsheet, because the loop never runs.
            string modelTypeIfModelIsNotDirectlyInsideSimulation = modelNamekey is null ? string.Empty : modelNamekey.InSimulationNamespace ? string.Empty : modelNamekey.OriginalLevels[0];
            // A variable "Flow Rate" directly in the flowsheet gives "ΣFlow_Rate". With path "B.A"
            // and prefix P it gives "ΣP:B.A.Flow_Rate", since spaces become underscores.
            var prependIcanResult = (string.IsNullOrEmpty(modelTypeIfModelIsNotDirectlyInsideSimulation)
                ? "Σ" + modelTypeIfModelIsAtSimulation + varTemplate.Name
                : "Σ" + modelTypeIfModelIsNotDirectlyInsideSimulation + ':' + modelTypeIfModelIsAtSimulation + varTemplate.Name)
                .Replace(' ', '_');
            return prependIcanResult;
        }
    }
}
