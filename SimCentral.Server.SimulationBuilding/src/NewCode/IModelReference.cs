namespace NewCode
{
    using System.Collections.Generic;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;

    /// <summary>
    /// Interface for reference object like Equation, ProcessSchedule, PhysicalPropertySchedule
    /// and ProcessAction.
    /// </summary>
    public interface IModelReference
    {
        /// <summary>
        /// Set of source ports of other submodel/ModelKernels connecting into this instance.
        /// </summary>
        HashSet<long> SourceModelConnections { get; }

        /// <summary>
        /// Set of target ports of other submodel/ModelKernels connecting into this instance.
        /// </summary>
        HashSet<long> TargetModelConnections { get; }

        /// <summary>
        /// Adds source ports of other submodel/ModelKernels connecting into this equation.
        /// </summary>
        /// <param name="sourceModel">Instance of ModelKernel where ModelKernel connect into.</param>
        void AddSourceModelConnections(Submodel sourceModel);

        /// <summary>
        /// Adds target ports of other submodel/ModelKernels connecting into this equation.
        /// </summary>
        /// <param name="targetModel">Instance of ModelKernel where ModelKernel connect into.</param>
        void AddTargetModelConnections(Submodel targetModel);

        /// <summary>
        /// Removes source ports of other submodel/ModelKernels connecting into this equation.
        /// </summary>
        /// <param name="sourceModel">Instance of ModelKernel where ModelKernel connect into.</param>
        void RemoveSourceModelConnections(Submodel sourceModel);

        /// <summary>
        /// Removes target ports of other submodel/ModelKernels connecting into this equation.
        /// </summary>
        /// <param name="targetModel">Instance of ModelKernel where ModelKernel connect into.</param>
        void RemoveTargetModelConnections(Submodel targetModel);
    }
}
