/*
 * Reads variables from XML: creating a variable in a flowsheet, then loading properties, values
 * and specifications. Array variables have separate methods, and the array value loader also takes
 * an element name. CreateVariable may return null. It exposes an IVariablePropertySetter.
 */
using System.Xml.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IVariableReader
    {
        /// <summary>
        /// The mode is settable, so callers can change it between reads.
        /// </summary>
        SimulationMode CurrentSimulationMode { get; set; }
        IVariableInstance? CreateVariable(IInternalFlowsheet flowsheet, XElement variableElement);
        void LoadVariableProperties(XElement variableElement, IVariableInstance variable); 
        void LoadArrayVariableProperties(XElement variableElement, IVariableInstance variable);
        void LoadVariableValue(XElement variableElement, IVariableInstance variable);
        void LoadArrayVariableValue(XElement variableElement, IVariableInstance variable, string elementName);
        void LoadVariableSpecifications(XElement variableElement, IVariableInstance variable);
        IVariablePropertySetter VariablePropertySetter { get; }
    }
}
