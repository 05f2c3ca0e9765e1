namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The variables an equation reads, found through the simulation's variable keys.
    /// </summary>
    public partial class Equation
    {
        /// <summary>Each variable the equation's elements use, with its name, once.</summary>
        public IEnumerable<Tuple<IVariableInstance, string>> Variables
        {
            get
            {
                var simulation = (ISimulationInternal)SimObjectKernel.TopObject(this);
                foreach (long objectId in this.variableObjectIdMap.Values.Distinct())
                {
                    if (simulation.PrimaryKeyVariableDictionary.TryGetValue(objectId, out var entry) && entry.simObject is ModelKernel kernel)
                    {
                        yield return Tuple.Create((IVariableInstance)new VariableWrapper(kernel, entry.index), kernel.Variables.A[entry.index].Name);
                    }
                }
            }
        }
    }
}
