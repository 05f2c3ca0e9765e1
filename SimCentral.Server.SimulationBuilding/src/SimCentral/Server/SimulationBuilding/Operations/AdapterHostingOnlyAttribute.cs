using System;

namespace SimCentral.Server.SimulationBuilding.Operations
{
    /// <summary>
    /// Marks a member that only runs when the simulation is hosted behind an adapter (renames that
    /// reach a submodel through its container's unit of work). It carries no behaviour.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false)]
    public sealed class AdapterHostingOnlyAttribute : Attribute
    {
    }
}
