/*
 * Wraps one variable instance as a graph vertex, storing it in the vertex's Value so that graph
 * code can hold variable instances as nodes.
 */
#region Using directives

using Ixvoto.Math.Graph;
using SimCentral.Server.SimulationBuilding.Interfaces;

#endregion

// Simulation Central

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    public class VariableInstanceVertex : Vertex<IVariableInstance>
    {
        public VariableInstanceVertex(IVariableInstance varInstance)
        {
            this.Value = varInstance;
        }
    }
}
