namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Tells how a support-vector value is read, as a scalar or as an index into a vector.
    /// </summary>
    public enum ArraySupportVectorType
    {
        /// <summary>
        /// Value in support vector represents scalar iteration
        /// </summary>
        Scalar,
        /// <summary>
        /// Value in support vector represents indexed vector iteration based on integer value (e.g. 2)
        /// </summary>
        VectorBasedOnInteger,
        /// <summary>
        /// Value in support vector represents indexed vector iteration based on component name (e.g. H2O)
        /// </summary>
        VectorBasedOnComponent,
        /// <summary>
        /// Value in support vector represents indexed vector iteration based on stream name (e.g. Hot_Feed)
        /// </summary>
        VectorBasedOnStreams
    }
}
