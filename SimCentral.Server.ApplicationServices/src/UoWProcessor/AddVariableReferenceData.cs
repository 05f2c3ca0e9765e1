/*
 * Request data for adding a reference to a variable; the constructor stores the simulation and
 * variable names and creates GraphicalProperties, which only this class can replace.
 */
using System;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class AddVariableReferenceData : BaseSimulationData
    {
        public string VariableName { get; set; }
        
        [CLSCompliant(false)]
        public GraphicalProperties GraphicalProperties { get; private set; }

        public AddVariableReferenceData(string simulationName, string variableName)
        {
            SimulationName = simulationName;
            VariableName = variableName;
            GraphicalProperties = new GraphicalProperties();
        }
    }
}
