namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Tells how a support-vector value is read, as a scalar or as an index into a vector. The simulation's
    /// variables, parameters and equations give the same kinds other names (Integer; Component, Fluid; Stream,
    /// Port; None, NotAnArray), joined here, and use further kinds of their own.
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
        VectorBasedOnStreams,
        None = Scalar,
        NotAnArray = Scalar,
        NotApplicable = Scalar,
        Integer = VectorBasedOnInteger,
        Component = VectorBasedOnComponent,
        Fluid = VectorBasedOnComponent,
        FluidType = VectorBasedOnComponent,
        VectorBasedOnVectorFluid = VectorBasedOnComponent,
        Stream = VectorBasedOnStreams,
        StreamArray = VectorBasedOnStreams,
        StreamList = VectorBasedOnStreams,
        VectorStreamList = VectorBasedOnStreams,
        StreamVariable = VectorBasedOnStreams,
        Port = VectorBasedOnStreams,
        PortArray = VectorBasedOnStreams,
        Vector,
        Matrix,
        Special,
        CompositionVector,
        ScalarVector,
        VariantVector,
        ContainerEquation,
        VariableHavingContainerizedVariable,
        VariableHavingIteratorVariable,
        BasicVariable,
        ControlVolume,
        Phase,
        General,
        Encompassing,
        EncompassedByFluid,
        UserDefinedBasedOnName,
        PropertyArray,
        DoubleVector,
        StringVector,
        ArrayVariable,
        SpeciesArray,
        VariableArrayElements
    }
}
