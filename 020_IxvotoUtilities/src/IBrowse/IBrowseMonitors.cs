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
        MonitorChildren,
        MonitorProperties,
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
    }
}
