namespace SimCentral.Server.SimulationBuilding.Engineering.Optimization
{
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Static optimization variable data extension.
    /// </summary>
    public static class OptimizationVariableDataExtensions
    {
        /// <summary>
        /// Gets the name of the reference object.
        /// </summary>
        /// <param name="this">The OptimizationVariableData object.</param>
        /// <returns>Variable name</returns>
        public static string GetReferenceObjectName(this IOptimizationVariableData @this)
        {
            // An unresolved reference yields an empty string, not null.
            var obj = ReferenceHelper.GetReferenceObject(@this);
            if (obj != null)
            {
                return obj.Name;
            }

            // Callers cannot tell a missing reference apart from an object whose name is empty.
            return string.Empty;
        }
    }
}
