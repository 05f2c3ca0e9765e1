namespace NewCode
{
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using ISimulation = SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation;

    /// <summary>
    /// Interface for condition instance.
    /// </summary>
    public interface IConditionInstance : ISimObjectInConditionExpressions
    {
        /// <summary>
        /// Gets name of variable.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Get Value.
        /// </summary>
        bool Value { get; }

        /// <summary>
        /// Gets Template.
        /// </summary>
        IConditionTemplate Type { get; }

        /// <summary>
        /// Evaluate the condition.
        /// </summary>
        /// <param name="modelInstance">ModelKernel object instance bearing the condition</param>
        /// <param name="sim">Current simulation</param>
        void EvaluateCondition(IModelBase modelInstance, ISimulation sim);

        /// <summary>
        /// Returns the last evaluated value of the condition.
        /// </summary>
        /// <param name="owner">ModelKernel object instance bearing the condition</param>
        /// <param name="sim">Current simulation</param>
        /// <returns>Last evaluate condition <see langword="true"/> or <see langword="false"/>.</returns>
        bool LastEvaluatedValue(IModelBase owner, ISimulation sim);

        /// <summary>
        /// Recomputes the condition's value and refreshes its references for the owner; the
        /// optional flag marks calls made while a parameter rename or delete is being passed on,
        /// and defaults to false.
        /// </summary>
        void UpdateValueAndReference(IModelBase owner, Simulation sim, bool isRenameOrDeleteParameterPropagation = false);

        /// <summary>
        /// Refreshes only the references the condition holds for the owner, without recomputing its
        /// value.
        /// </summary>
        void UpdateReference(IModelBase owner, Simulation sim);
    }
}
