/*
 * Applies values read while loading a simulation onto variable instances: mode updates, variable
 * type lookup and assignment, the specified ("fixed") flag per simulation mode, array value specs
 * and specification-set membership. SetFixed and LoadValuesSpecForArrayVariables read
 * CurrentSimulation, so that property must be assigned before either is called.
 * SetSpecificationSet instead reaches its simulation through the variable itself. In both SetFixed
 * and SetSpecificationSet, a null or empty mode string stands for the simulation's current mode.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.SpecSet;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder {
    /// <summary>Sets the properties of IVariable instance</summary>
    public class VariablePropertySetter : IVariablePropertySetter {
        /// <summary>
        /// Schema namespace handed to the array value loader so it can find the child elements of
        /// the variable's XML.
        /// </summary>
        private static readonly XNamespace DefaultNamespace = ExportUtilities.GetSchemaUriText(ExportUtilities.XmlVersion.V1);

        /// <summary>
        /// SetFixed compares mode strings against these three constants with an exact,
        /// case-sensitive switch, so a value such as "process" matches no case and changes nothing.
        /// </summary>
        public const string ProcessMode = "Process";
        public const string FluidFlowMode = "FluidFlow";
        public const string DynamicsMode = "Dynamics";        

        /// <summary>Updates variable mode</summary>
        /// <param name="variable"></param>
        /// <param name="simulationMode"></param>
        public void UpdateMode(IVariableInstance variable, SimulationMode simulationMode) {
            variable.UpdateMode(simulationMode);
        }

        /// <summary>Gets variable type</summary>
        /// <param name="variableType"></param>
        /// <returns></returns>
        public VariableType GetVariableType(string variableType) {
            return (SystemVariableTypes.GetVariableTypeObject(variableType));
        }

        /// <summary>Sets fixed variable spec</summary>
        /// <param name="variable"></param>
        /// <param name="mode"></param>
        /// <param name="value"></param>
        public void SetFixed(IVariableInstance variable, string mode, bool value) {
            // A null or empty mode applies the flag to the current simulation mode. The switch
            // below then matches no case, so exactly one update happens.
            if (string.IsNullOrEmpty(mode))
                variable.UpdateIsSpecifiedInMode(this.CurrentSimulation.CurrentSimulationMode, value, null, this.CurrentSimulation);

            switch (mode) {
                case ProcessMode:
                    variable.UpdateIsSpecifiedInMode(SimulationMode.Process, value, null, this.CurrentSimulation);
                    break;
                case FluidFlowMode:
                    variable.UpdateIsSpecifiedInMode(SimulationMode.FluidFlow, value, null, this.CurrentSimulation);
                    break;
                case DynamicsMode:
                    variable.UpdateIsSpecifiedInMode(SimulationMode.Dynamics, value, null, this.CurrentSimulation);
                    break;
            }
        }

        /// <summary>Sets variable type</summary>
        /// <param name="variable"></param>
        /// <param name="varType"></param>
        public void SetVarType(IVariableInstance variable, string varType) {
            variable.VarType = varType;
        }

        /// <summary>Gets internal unit</summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        public string GetInternalUnit(IVariableInstance variable) {
            return (variable.InternalUnit);
        }

        /// <summary>Loads Values Spec from xml element</summary>
        /// <param name="variable"></param>
        /// <param name="variableData"></param>
        /// <param name="element"></param>
        public void LoadValuesSpecForArrayVariables(IVariableInstance variable, IVariableData variableData, XElement element) {
            // Passes CurrentSimulation through, so it must already be set.
            VariableImportExportMethods.LoadValuesSpecForArrayVariables(VariablePropertySetter.DefaultNamespace, element, variable, variableData, this.CurrentSimulation);
        }

        /// <summary>Gets or sets current simulation.</summary>
        public ISimulation CurrentSimulation {
            get;
            set;
        }

        /// <summary>Try creates IVariableInstance.</summary>
        /// <param name="flowsheet">flowsheet to add variable to.</param>
        /// <param name="name">variable name.</param>
        /// <param name="varType">variable type.</param>
        /// <returns>variable object</returns>
        /// all parameters are "IN" only parameters.
        public IVariableInstance TryCreateVariable(IInternalFlowsheet flowsheet, string name, string varType = null)
        {
            return flowsheet.AddVariable(name, varType);
        }

        /// <summary>Sets fixed variable spec set</summary>
        /// <param name="variable"></param>
        /// <param name="mode"></param>
        /// <param name="value"></param>
        public void SetSpecificationSet(IVariableInstance variable, string mode, int value) {
            // The simulation is taken from the variable rather than from CurrentSimulation, so
            // this method does not need that property to be set.
            var simulation = (ISimulation)variable.GetSimulation();

            // A non-empty mode is parsed with Enum.Parse, which is case-sensitive here and throws
            // ArgumentException for a name that is not in SimulationMode. For example, "Dynamics"
            // becomes SimulationMode.Dynamics.
            var simulationMode = string.IsNullOrEmpty(mode) ? simulation.CurrentSimulationMode : (SimulationMode)System.Enum.Parse(typeof(SimulationMode), mode);

            // A scalar variable gets one spec-set entry, keyed by its ObjectId.
            if (variable.IsScalar)
                simulation.MainFlowsheet.GetSpecSetManager().AddSpecSetForID(variable.ObjectId, value, simulationMode);
            else {
                // The array path needs the concrete SpecSetManager and VariableWrapper types for
                // LoadSpecSetForArrayVariables.
                var specSetManager = (SpecSetManager)(simulation.MainFlowsheet.GetSpecSetManager());
                var size = variable.ArraySize;
                // Every element gets the same spec-set value. With ArraySize 3 there are three
                // calls, for i = 0, 1 and 2, and with ArraySize 0 there are none.
                for (int i = 0; i < size; i ++)
                    specSetManager.LoadSpecSetForArrayVariables(((NewCode.VariableWrapper)variable).VariableRef, value, simulationMode, i);
            }
        }
    }
}
