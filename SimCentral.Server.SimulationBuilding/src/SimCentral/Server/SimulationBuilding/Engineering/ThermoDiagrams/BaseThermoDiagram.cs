/*
 * Builds a private simulation that holds one fluid-state model and prepares it for a thermodynamic
 * diagram calculation. CreateInternalFluidState must run first, because it creates Sim and
 * FluidState, which the other members read. UpdateFluidStateForFluidType then copies a fluid into
 * that simulation's library, adjusts the copy, sets the CalcBulkLiquid and Thermophysical
 * parameters, and points the model's first fluid parameter at the copy. GetVariableNameIndex and
 * VariableInstanceWithUpdatedVariableSetStatus then map variable names to solver indices and fix
 * or free variables for derived classes.
 */
using NewCode;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Shared;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.SolutionEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Simulation = SimCentral.Server.SimulationBuilding.Engineering.Simulations.Simulation;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    abstract class BaseThermoDiagram : IThermoDiagram
    {
        /// <summary>
        /// Sim and FluidState are assigned only by CreateInternalFluidState, which returns early
        /// without assigning them when the fluid is null or its state model path resolves to
        /// nothing.
        /// </summary>
        protected ISimulation Sim;
        protected IModelBase FluidState;

        public abstract string ErrorMessage { get; }

        public abstract bool CanSupportDiagram();
        public abstract bool Calculate(IFluidType fluid, string specification, List<ICurveResult> curveResult);

        protected void UpdateFluidStateForFluidType(ISimObject fluid, IList<string> comps = null, string thermoPhysical = "Show", string calcBulkLiquid = "No")
        {
            // The copy's TMin starting value is clamped down to this limit: a TMin of 150 becomes
            // 100, while 80 stays as it is.
            const int upperLimit = 100;

            // All later edits go to the copy returned here, and making it needs Sim to exist
            // already.
            var diagramFluid = (IFluidType)CopySimObjectToSimulationLibrary(fluid);

            // temperature limits
            if (diagramFluid.StartingValueDisplayItemDictionary["TMin"].NumericValue > upperLimit)
            {
                diagramFluid.StartingValueDisplayItemDictionary["TMin"].NumericValue = upperLimit;
            }

            UpdateFluidForActivity(diagramFluid);

            if (comps != null)
            {
                UpdateTheDiagramCompInFluidToIncludeAndNoKey(comps, diagramFluid);
            }

            // CalcBulkLiquid
            var calcBulkLiquidParameterInstance = FluidState.GetParameters().FirstOrDefault(a => a.Name.Equals("CalcBulkLiquid", StringComparison.OrdinalIgnoreCase));
            // Parameters are found by case-insensitive name; if the model has no such parameter,
            // the null-conditional call skips the update.
            var tmp = calcBulkLiquid;
            calcBulkLiquidParameterInstance?.UpdateInstanceValue(tmp, Sim, FluidState);

            // Thermophysical
            var thermophysicalParameterInstance = FluidState.GetParameters().FirstOrDefault(a => a.Name.Equals("Thermophysical", StringComparison.OrdinalIgnoreCase));
            var tmp2 = thermoPhysical;
            thermophysicalParameterInstance?.UpdateInstanceValue(tmp2, Sim, FluidState);

            //update the first fluid parameter so that it points to the diagram fluid.
            foreach (var parameter in FluidState.GetParameters().Where(parameter => parameter.LmParameterDataType == LmParameterDataType.FluidType))
            {
                parameter.UpdateInstanceValue(diagramFluid.OriginalFullName, Sim, FluidState);
                break;
            }
        }

        /// <summary>
        /// Clears Included on every component, then re-includes only the names in comps that
        /// resolve to components of the fluid; nulls and unknown names are ignored.
        /// </summary>
        private static void UpdateTheDiagramCompInFluidToIncludeAndNoKey(IList<string> comps, IFluidType diagramFluid)
        {
            // NOTE: the key is removed from the included components so that no validation warning is triggered
            foreach (IFluidComponent fluidComponent in diagramFluid.FluidComponentDictionary)
            {
                fluidComponent.Included = false;
            }

            // comps (components selected by the user) cannot have a null in the collection
            foreach (var comp in comps.Where(a => a != null))
            {
                if (diagramFluid.TryGetChildByName(comp, out var fluidComp))
                {
                    if (fluidComp is IFluidComponent fc)
                    {
                        fc.Included = true;
                        if (fc.KeyComponent != FluidComponentKeyComponent.None)
                        {
                            fc.UpdateKeyComponentAndValidateFluidType(FluidComponentKeyComponent.None);
                        }
                    }
                }
            }

            diagramFluid.UpdateAllComponentsIncluded(true);
        }

        /// <summary>
        /// Sets Activity to 1 only when the dictionary supports lookup, the item exists and it is
        /// Enabled; otherwise the fluid is left unchanged.
        /// </summary>
        private static void UpdateFluidForActivity(IFluidType diagramFluid)
        {
            if (diagramFluid.EquilibriumMethodDisplayItemDictionary is ILmReadOnlySimObjectDictionary<IFluidDisplayItem> displayItemCollection && 
                displayItemCollection.TryGetSimObject("Activity", out var displayItem) && 
                displayItem.Visibility == FluidDisplayItemConditionVisibilityType.Enabled)
            {
                displayItem.NumericValue = 1;
            }
        }

        protected void CreateInternalFluidState(IFluidType fluid)
        {
            if (fluid == null)
            {
                return;
            }

            // The indexer is unguarded, so the fluid must carry a StateModel item; its text is a
            // relative library path that is resolved to a model type.
            var modelDisplayItem = fluid.ModelDisplayItemDictionary["StateModel"];
            var modelType = fluid.FindLibrarySimObjectTypeFromRelativePath<LmModelBase>(modelDisplayItem.TextValue);
            if (modelType == null)
            {
                return;
            }

            // Each call replaces any earlier Sim and FluidState with a new simulation and
            // registers the fluid's owning library as in use.
            Sim = NewCode.Simulation.CreateInstance("Sim", new SimulationBuilding.Managers.SimManager(), null);
            Sim.LibrariesInUse.Add(fluid.Owner.Name);

            // copy fluid type to Simulation library
            if (!modelType.IsTopObjectLibraryNameSpace)
            {
                var modelCopy = CopySimObjectToSimulationLibrary(modelType);
                FluidState = (IModelBase)Sim.MainFlowsheet.AddModelInstance(modelCopy.PrimaryKey.FullName, new GraphicalProperties(), isSimulationImport: true);
            }
            else
            {
                FluidState = (IModelBase)Sim.MainFlowsheet.AddModelInstance(modelType.PrimaryKey.FullName, new GraphicalProperties(), isSimulationImport: true);
            }
        }

        private ISimObject CopySimObjectToSimulationLibrary(ISimObject modelType)
        {
            // Uses the first library of Sim and keeps the source object's name.
            return Sim.Libraries.First().CopyChild(modelType, modelType.Name);
        }

        /// <summary>
        /// Builds a case-insensitive map from variable name to solver index. Variables of the fluid
        /// state's first element are keyed as the submodel full name plus a dot plus the variable
        /// name. An array variable gets one entry per element at consecutive indices from its base
        /// index, so base 10 and size 3 give 10, 11 and 12. Main flowsheet variables are keyed by
        /// bare name. Add throws on a duplicate key, and the map lookup throws if an id is absent.
        /// </summary>
        protected Dictionary<string, int> GetVariableNameIndex(IAnalyzable analyzable)
        {
            var indexDict = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            var fluidStateSubmodel = (Submodel)FluidState;
            var pipeVariables = fluidStateSubmodel.Arr.Element[0].GetVariables();
            var basePipeName = fluidStateSubmodel.Arr.Element[0].GetSubmodelFullName();

            foreach (var v in pipeVariables)
            {
                var wrapper = (VariableWrapper)v;
                var id = wrapper.ObjectId;
                if (!v.IsScalar)
                {
                    int count = v.ArraySize;
                    for (int i = 0; i < count; i++)
                    {
                        string varName = VariableSvc.GetElementName(ref wrapper.VariableRef, fluidStateSubmodel.Arr.Element[0], i);
                        indexDict.Add(basePipeName + "." + varName, analyzable.VariableIdIndexMap[id] + i);
                    }
                }
                else
                {
                    indexDict.Add(basePipeName + "." + v.Name, analyzable.VariableIdIndexMap[id]);
                }
            }

            // adding main flow sheet vars
            foreach (var v in Sim.MainFlowsheet.GetVariables())
            {
                indexDict.Add(v.Name, analyzable.VariableIdIndexMap[v.ObjectId]);
            }
            return indexDict;
        }

        /// <summary>
        /// Helper method call
        /// </summary>
        protected IVariableInstance VariableInstanceWithUpdatedVariableSetStatus(string varName, bool isFixed, double value = double.NaN)
        {
            // The result is used without a null check, so varName must name a variable of the
            // first element.
            IVariableInstance var = ((Submodel)FluidState).Arr.Element[0].GetFirstOrDefaultVariable(varName);
            var.UpdateIsSpecifiedInMode(Sim.CurrentSimulationMode, isFixed, null, Sim);
            // NaN means no new value is given. A supplied value is written and sent as a Value
            // change. With NaN and isFixed, the current value is written back so it is stored as
            // fixed. With NaN and not fixed, the value is left alone. The IsFixed change is sent
            // in every case.
            if (!double.IsNaN(value))
            {
                var.UpdateValue(value, isFixed, Sim.CurrentSimulationMode, null);
                Sim.MainFlowsheet.ChangeVariable(var, "Value", null);
            }
            else if (isFixed)
            {
                var.UpdateValue(var.Value, isFixed, Sim.CurrentSimulationMode, null);
                Sim.MainFlowsheet.ChangeVariable(var, "Value", null);
            }

            Sim.MainFlowsheet.ChangeVariable(var, "IsFixed", null);

            return var;
        }
    }
}
