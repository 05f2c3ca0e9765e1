/*
 * When a variable marked global is connected in a group, records a link between it and each group
 * member in the simulation's globals container. A link is recorded only when exactly one side of a
 * pair is declared global. The non-global name is passed first and the global name second. Members
 * that are missing from the simulation's key dictionary are skipped.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace NewCode
{
    internal class GlobalVariableConnectionHandler : IConnectionEventHandler
    {
        public void ConnectedInGroup(ISimulation simulation, ModelKernel model, ref Variable variable)
        {
            if (variable.IsGlobal)
            {
                if (variable.State?.ConnectedVariableGroup != null)
                {
                    foreach (var secondaryKey in variable.State.ConnectedVariableGroup)
                    {
                        // The found instance pairs a model (Item1) with a variable index in that
                        // model (Item2).
                        if (simulation.PrimaryKeyVariableDictionary.TryGetValue(secondaryKey, out var variableInstance))
                        {
                            ref var m1v1Info = ref ((ModelKernel)variableInstance.Item1).Variables.A[variableInstance.Item2];

                            // Pairs where both or neither are declared global add nothing.
                            if (variable.Declaration.IsGlobal && !m1v1Info.Declaration.IsGlobal)
                            {
                                simulation.GlobalsContainer.AddGlobalVariable(m1v1Info.Name, variable.Name);
                            }
                            else if (!variable.Declaration.IsGlobal && m1v1Info.Declaration.IsGlobal)
                            {
                                simulation.GlobalsContainer.AddGlobalVariable(variable.Name, m1v1Info.Name);
                            }
                        }
                    }
                }
            }
        }
    }
}
