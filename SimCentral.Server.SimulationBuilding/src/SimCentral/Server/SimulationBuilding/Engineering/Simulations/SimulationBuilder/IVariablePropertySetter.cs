/*
 * Sets variable properties during loading: creation by name with an optional type, mode updates,
 * the fixed state and specification set per mode string, the variable type, and array value specs.
 * It also holds a settable, nullable CurrentSimulation.
 */
using System.Xml.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IVariablePropertySetter
    {
        ISimulation? CurrentSimulation { get; set; }
        /// <summary>
        /// The result is nullable, so creation may yield no variable. varType defaults to null.
        /// </summary>
        IVariableInstance? TryCreateVariable(IInternalFlowsheet model, string name, string? varType= null);
        void UpdateMode(IVariableInstance? variable, SimulationMode simulationMode);
        VariableType GetVariableType(string variableType);
        void SetFixed(IVariableInstance variable, string mode, bool value);
        void SetVarType(IVariableInstance? variable, string varType);
        string GetInternalUnit(IVariableInstance? variable);
        /// <summary>
        /// Array specs come from both an IVariableData and an XML element, and the variable
        /// argument itself may be null.
        /// </summary>
        void LoadValuesSpecForArrayVariables(IVariableInstance? variable, IVariableData variableData, XElement element);
        void SetSpecificationSet(IVariableInstance variable, string mode, int specSet);
    }
}
