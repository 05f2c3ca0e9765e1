namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using SimCentral.Server.LibraryManagement.Interfaces;

    /// <summary>
    /// Interface for Parameter which can only be used inside SimulationBuilding.cs. 
    /// </summary>
    public interface IInternalParameterInstance : IParameterInstance
    {
        /// <summary>
        /// To get the correct state of the cache value where,
        /// T is the type of value.
        /// </summary>
        /// <typeparam name="T">Type of value.</typeparam>
        T GetValue<T>(int index = 0);

        /// <summary>
        /// A value indicating whether parameter value is set by USER or when expanded by SYSTEM.
        /// </summary>
        /// <param name="index">Index position.</param>
        /// <returns>Value of type <see cref="bool"/>.</returns>
        bool GetElementIsSetByUser(int index);

        /// <summary>
        /// Default MaxValue of the parameter as per its type...
        /// Float   MaxValue        FLOATMAX
        /// Double  MaxValue        FLOATMAX
        /// Int32   MaxValue        2147483647
        /// </summary>
        object DefaultMaxValue { get; }

        /// <summary>
        /// Default MinValue of the parameter as per its type.
        /// Float   MinValue        FLOATMIN
        /// Double  MinValue        FLOATMIN
        /// Int32   MinValue        N.A.
        /// </summary>
        object DefaultMinValue { get; }

        /// <summary>
        /// True when the parameter is invariant.
        /// </summary>
        bool IsInvariant { get; }

        /// <summary>
        /// Getter to get the badge color based on the modifier values.
        /// </summary>
        /// <returns>Badge color as a string corresponding to the Badge color.</returns>
        string GetBadgeColor(string indexName = null);

        /// <summary>
        /// While true, values are set without the min and max bound checks.
        /// </summary>
        bool SetValueWithoutBoundChecks { get; set; }
    }
}
