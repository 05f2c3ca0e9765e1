/*
 * Two [Flags] enums in which each named member is its own bit, so callers combine options with |
 * and test them with &. The zero member means nothing is set, and All is the OR of every
 * single-bit member.
 */
using System;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>What a snapshot does when it is taken, switched to or removed.</summary>
    [Flags]
    public enum SnapshotActions
    {
        /// <summary>
        /// This is zero, so x.HasFlag(Default) is true for any x; to check for "no actions",
        /// compare x == Default instead.
        /// </summary>
        Default = 0,
        AutoDelete = 1 << 0,
        AutoSwitch = 1 << 1,
        CauseSolverUpdate = 1 << 2,
        ComputeAnalytics = 1 << 3,
        IgnoreAtomicOperations = 1 << 4,
        RefreshPopUpBlocks = 1 << 5,
        RefreshUtilities = 1 << 6,
        RefreshUtilitiesInPID = 1 << 7,
        SaveCacheValuesBackToModels = 1 << 8,
        SnapshotBuilder = 1 << 9,
        TakeSnapshot = 1 << 10,
        UndoSnapshot = 1 << 11,
        /// <summary>
        /// Bits 0 to 11 give All = 4095 (0xFFF). A new action needs the next free bit and must also
        /// be added here, or All will leave it out.
        /// </summary>
        All = AutoDelete | AutoSwitch | CauseSolverUpdate | ComputeAnalytics | IgnoreAtomicOperations | RefreshPopUpBlocks | RefreshUtilities | RefreshUtilitiesInPID | SaveCacheValuesBackToModels | SnapshotBuilder | TakeSnapshot | UndoSnapshot,
    }

    /// <summary>What a model instance's report shows.</summary>
    [Flags]
    public enum ModelInstanceReportOptions
    {
        /// <summary>
        /// Zero means an empty report selection, and HasFlag(None) is true for any value.
        /// </summary>
        None = 0,
        ConnectionsInstances = 1 << 0,
        DebugFormulaInsteadOfFriendlyFormula = 1 << 1,
        DisplayErrors = 1 << 2,
        DisplayExternalEquationCacheReport = 1 << 3,
        DisplayExternalEquationDetailsReport = 1 << 4,
        DisplayPortConnections = 1 << 5,
        DisplayTooltipForEquationErrors = 1 << 6,
        EquationTooltip = 1 << 7,
        ErrorSummary = 1 << 8,
        ErrorTooltip = 1 << 9,
        IncludeHiddenVariables = 1 << 10,
        Model_ModelInstance_ShowSpecifiedAndError = 1 << 11,
        Model_Variables_ShowSpecified = 1 << 12,
        ParameterStatus = 1 << 13,
        RoundModeInstanceDisplayValues = 1 << 14,
        ShowAllParameters = 1 << 15,
        ShowEquations = 1 << 16,
        ShowErrorMessageForEachSolvedStatus = 1 << 17,
        ShowErrorReport = 1 << 18,
        ShowFullErrorDetails = 1 << 19,
        ShowModelToolTip = 1 << 20,
        ShowReducedAttributes = 1 << 21,
        ShowSpecifiedFree = 1 << 22,
        ShowVariables = 1 << 23,
        ShowVoltAmpReactiveUnits = 1 << 24,
        ShowZerosWithoutDecimals = 1 << 25,
        Values = 1 << 26,
        VariableMinMax = 1 << 27,
        VariableValues = 1 << 28,
        /// <summary>
        /// Bit 29 is the highest one used. The underlying type is int, so 1 &lt;&lt; 30 is still
        /// positive, but 1 &lt;&lt; 31 would make a negative value.
        /// </summary>
        Verbose = 1 << 29,
        /// <summary>
        /// Bits 0 to 29 give All = 1073741823 (2^30 − 1). A new option must be added to this list
        /// as well.
        /// </summary>
        All = ConnectionsInstances | DebugFormulaInsteadOfFriendlyFormula | DisplayErrors | DisplayExternalEquationCacheReport | DisplayExternalEquationDetailsReport | DisplayPortConnections | DisplayTooltipForEquationErrors | EquationTooltip | ErrorSummary | ErrorTooltip | IncludeHiddenVariables | Model_ModelInstance_ShowSpecifiedAndError | Model_Variables_ShowSpecified | ParameterStatus | RoundModeInstanceDisplayValues | ShowAllParameters | ShowEquations | ShowErrorMessageForEachSolvedStatus | ShowErrorReport | ShowFullErrorDetails | ShowModelToolTip | ShowReducedAttributes | ShowSpecifiedFree | ShowVariables | ShowVoltAmpReactiveUnits | ShowZerosWithoutDecimals | Values | VariableMinMax | VariableValues | Verbose,
    }
}
