namespace Ixvoto.Utilities.IBrowse
{
    /// <summary>
    /// The member names are used as identifiers for the browse monitors.
    /// </summary>
    public enum IBrowseMonitors
    {
        ModelHierarchyWithGraphicsCDM,
        ModelHierarchy,
        ModelHierarchyWithGraphics,
        ModelHierarchyMainFlowSheet,
        ModelHierarchy_NoSubModel,
        SimulationHierarchy,
        SimulationSlateHierarchy,
        ConnectionModels,
        ScenarioCommands,
        OptimizerSetVariables,
        FlatView,
        LibraryRepositoryComponents,
        SimulationHierarchyInExcel,
        DataSetProperties,
        TagCollectionQuery,
        TagMappings,
        IDataPoints,
        Log,
        SimulationExtensionData,
        CaseStudyVariableParameters,
        PrintInfo,

        Simulation,
        SimulationChildren,
        SimulationConnectionModelChildren,
        SimulationSlatesProperties,
        Children,
        ModelElements,
        Parameters,
        EquationChildren,
        EquationElements,
        ProfileChildren,
        TrendVariablesAndState,
        IData,
        Runtime,
        GenericEntity,
        Verifications,
        OptimizationSetLockStatus,
        CaseStudyParameterEvaluationStatus,
        PhysicalPropRepositoryBanks,
        MiniPropertyInspector,
        IBrowse,
        InputElement,
        ParameterSetValues,
        Value,
        PropertyChanged,
        CaseStudy,
        Optimization,
        Scenario,
        TagCollectionManager,

        /// <summary>The simulation manager's monitor type of a flowsheet (never set up: it checks only for a running Value monitor).</summary>
        Topology,

        /// <summary>The monitor the flowsheet tables' value providers (048) set up on an array variable or parameter.</summary>
        InternalValueMonitor,

        /// <summary>The test API's name (049) for the monitor of a simulation's children.</summary>
        Dynamic = SimulationChildren,

        DefaultFacetMonitor = SimulationExtensionData,
        AllInformationServerMonitors = TagCollectionQuery,

        /// <summary>
        /// An object's children and its properties, monitored together as MonitorChildren | MonitorProperties
        /// (038's tag collection): flags, so that the pair is a value of its own.
        /// </summary>
        MonitorChildren = 1 << 16,
        MonitorProperties = 1 << 17,
    }
}
