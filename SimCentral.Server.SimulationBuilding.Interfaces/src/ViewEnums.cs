using System;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>The kind of an item of a table: a model (its instance report) or a variable or parameter.</summary>
    public enum TableItemType
    {
        TableModel = 0,
        Model = TableModel,
        TableInstanceReport = TableModel,
        TableVariableParameter = 1,
        // The item type a table's variable or parameter carries in its messages (its UoW provider's, and the client's
        // rename, which is parsed by name).
        TableVarParam = TableVariableParameter,
    }

    /// <summary>
    /// The status of a variable entry of a case study or optimization set, as the clients show it
    /// (none, warning, error).
    /// </summary>
    public enum VariableStatusType
    {
        None,
        NoError = None,
        Ok = None,
        OK = None,
        Normal = None,
        Warning,
        CaseStudyWarning = Warning,
        Error,
        CaseStudyError = Error,
        ParserError = Error,
        StaleError = Error,
        Info,
        ArmedNotSyncable,
    }

    /// <summary>
    /// The run state of an optimization set; the values the clients know are theirs (never run,
    /// running, run and stop requests, optimized, stopped, improved, failed).
    /// </summary>
    public enum OptimizationSetRunState
    {
        NeverRun = 0,
        Running = 1,
        Optimizing = Running,
        RunRequested = 8,
        ManualRunRequested = RunRequested,
        Starting = RunRequested,
        Start = RunRequested,
        StopRequested = 16,
        RequestStop = StopRequested,
        Stop = StopRequested,
        Stopping = StopRequested,
        Optimized = 32,
        Converged = Optimized,
        Stopped = 64,
        Completed = Stopped,
        Improved = 128,
        ObjectiveFunctionImproved = Improved,
        FailedToOptimize = 256,
        SeriousSolverError = FailedToOptimize,
        // A set starting its run is the one the analysis works for: the whole system as one square block, which
        // the optimizer solves.
        Activated = RunRequested,
        Configured = 1024,
        Ready = 2048,
    }

    /// <summary>The state of a specification set in a simulation mode: loaded, or open (being edited).</summary>
    public enum SpecSetStatus
    {
        LOADED,
        OPEN,
        Editing = OPEN,
    }

    /// <summary>
    /// The shape a flowsheet's shape object draws; a member's name begins the shape's (Textbox_Content1), by which
    /// the canvas, the save and the open tell its kind.
    /// </summary>
    public enum ShapeType
    {
        Rectangle,
        Circle,
        Textbox,
    }

    /// <summary>Why a model could not be hidden in a connection model (models in series).</summary>
    public enum ModelConversionError
    {
        NoError,
        None = NoError,
        ModelInSeries,
        ModelsInSeries,
        AllInSeries,
    }

    /// <summary>How a heat curve spaces its points: evenly in temperature or in enthalpy.</summary>
    public enum IntervalSpacingType
    {
        Linear,
        Enthalpy,
    }
}
