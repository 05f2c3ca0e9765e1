/*
 * Exposes the entries of the StringResources resources as static string properties. A single
 * ResourceManager is created lazily on first use and then reused. Each property asks it, on every
 * read, for the entry whose key is the property's own name taken through nameof, in the calling
 * thread's CultureInfo.CurrentUICulture. The class does no formatting and never chooses between
 * entries; callers do both.
 */
namespace SimCentral.Server.SimulationBuilding.Resources
{
    /// <summary>
    /// The simulation's messages and tool tips (StringResources.resx), looked up in the current UI culture.
    /// </summary>
    public static class StringResources
    {
        /// <summary>
        /// Null until the ResourceManager property is first read; the ??= there fills it, and later
        /// reads reuse the same instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceManager;

        /// <summary>
        /// The base name must match the embedded resource's namespace-qualified name in this
        /// assembly. If neither culture-specific nor neutral resources can be found, GetString
        /// throws MissingManifestResourceException instead of returning null.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceManager ??= new global::System.Resources.ResourceManager("SimCentral.Server.SimulationBuilding.Resources.StringResources", typeof(StringResources).Assembly);

        /// <summary>
        /// GetString(name) falls back through parent cultures to the neutral resources; a key found
        /// in none of them gives null, not an exception.
        /// </summary>
        public static string CaseStudyAllCasesFailedToSolveMessage => ResourceManager.GetString(nameof(CaseStudyAllCasesFailedToSolveMessage));

        /// <summary>
        /// nameof ties the key to the property name, so renaming a property without renaming its
        /// resource entry makes the getter return null.
        /// </summary>
        public static string CaseStudyDuplicateIndependentVariableError => ResourceManager.GetString(nameof(CaseStudyDuplicateIndependentVariableError));

        /// <summary>
        /// Keys are matched case-sensitively, since this ResourceManager's IgnoreCase keeps its
        /// default of false.
        /// </summary>
        public static string CaseStudyFailedToRunMessage => ResourceManager.GetString(nameof(CaseStudyFailedToRunMessage));

        /// <summary>
        /// Nothing is cached in this class: each read is a fresh lookup, so a change of
        /// CurrentUICulture between two reads can give two texts for the same property.
        /// </summary>
        public static string CaseStudyIndependentGlobalVariableError => ResourceManager.GetString(nameof(CaseStudyIndependentGlobalVariableError));

        public static string CaseStudyIndependentInActiveVariable => ResourceManager.GetString(nameof(CaseStudyIndependentInActiveVariable));

        public static string CaseStudyIndependentVariableError => ResourceManager.GetString(nameof(CaseStudyIndependentVariableError));

        /// <summary>
        /// A null result is not guarded here; string.Format throws ArgumentNullException on a null
        /// format, so a missing key surfaces where the caller formats it.
        /// </summary>
        public static string CaseStudyManagerEmptyMessage => ResourceManager.GetString(nameof(CaseStudyManagerEmptyMessage));

        public static string CaseStudyManipulatedVariablesErrorMessage => ResourceManager.GetString(nameof(CaseStudyManipulatedVariablesErrorMessage));

        public static string CaseStudyMissingObservableVariablesError => ResourceManager.GetString(nameof(CaseStudyMissingObservableVariablesError));

        public static string CaseStudyOrphanVariableParameterWarning => ResourceManager.GetString(nameof(CaseStudyOrphanVariableParameterWarning));

        /// <summary>
        /// Every getter reads exactly one key, so two properties never share an entry through this
        /// class.
        /// </summary>
        public static string CaseStudyParameterInvalidStrideValueWarning => ResourceManager.GetString(nameof(CaseStudyParameterInvalidStrideValueWarning));

        public static string CaseStudyParameterTypeInvalidWarning => ResourceManager.GetString(nameof(CaseStudyParameterTypeInvalidWarning));

        /// <summary>
        /// The getters from CaseStudy to here are grouped by name only; this class gives them no
        /// severity or order, whatever their Error or Warning suffix.
        /// </summary>
        public static string CaseStudyVariableParameterDataArrayError => ResourceManager.GetString(nameof(CaseStudyVariableParameterDataArrayError));

        public static string CaseStudyVariableParameterDataInvalidError => ResourceManager.GetString(nameof(CaseStudyVariableParameterDataInvalidError));

        public static string CaseStudyVariableParameterDataInvalidWarning => ResourceManager.GetString(nameof(CaseStudyVariableParameterDataInvalidWarning));

        public static string CaseStudyVariableParameterLowerBoundWarning => ResourceManager.GetString(nameof(CaseStudyVariableParameterLowerBoundWarning));

        public static string CaseStudyVariableParameterStepsWarning => ResourceManager.GetString(nameof(CaseStudyVariableParameterStepsWarning));

        public static string CaseStudyVariableParametersDataError => ResourceManager.GetString(nameof(CaseStudyVariableParametersDataError));

        public static string CaseStudyWarningMessage => ResourceManager.GetString(nameof(CaseStudyWarningMessage));

        /// <summary>
        /// CustomErrorTitle and the getters after it read separate entries; any pairing of a title
        /// with a message is done by the caller.
        /// </summary>
        public static string CustomErrorTitle => ResourceManager.GetString(nameof(CustomErrorTitle));

        /// <summary>
        /// GetString is given no arguments, so any placeholders in this text stay unfilled until
        /// the caller formats it.
        /// </summary>
        public static string CustomMessageFormat => ResourceManager.GetString(nameof(CustomMessageFormat));

        /// <summary>
        /// A separate key from CustomMessageFormat, so the two texts can differ in any culture with
        /// no change to code.
        /// </summary>
        public static string CustomMessageFormatSubmodel => ResourceManager.GetString(nameof(CustomMessageFormatSubmodel));

        public static string CustomWarningInModels => ResourceManager.GetString(nameof(CustomWarningInModels));

        public static string EquationMissingVarParamMessage => ResourceManager.GetString(nameof(EquationMissingVarParamMessage));

        /// <summary>
        /// Tool-tip text is read exactly like message text; nothing in this class tells the two
        /// apart.
        /// </summary>
        public static string ExternalEquationsClassNameReqToolTip => ResourceManager.GetString(nameof(ExternalEquationsClassNameReqToolTip));

        public static string ExternalEquationsDLLNameReqToolTip => ResourceManager.GetString(nameof(ExternalEquationsDLLNameReqToolTip));

        /// <summary>
        /// FluidErrorMany and FluidErrorOne are independent entries; choosing between them by count
        /// is left to the caller, as it is for the warning pair below.
        /// </summary>
        public static string FluidErrorMany => ResourceManager.GetString(nameof(FluidErrorMany));

        public static string FluidErrorOne => ResourceManager.GetString(nameof(FluidErrorOne));

        public static string FluidErrorTitle => ResourceManager.GetString(nameof(FluidErrorTitle));

        public static string FluidWarningMany => ResourceManager.GetString(nameof(FluidWarningMany));

        public static string FluidWarningOne => ResourceManager.GetString(nameof(FluidWarningOne));

        /// <summary>
        /// FluidWarningTile is the exact key; a rename of this property must be mirrored in the
        /// resource file, or the getter returns null.
        /// </summary>
        public static string FluidWarningTile => ResourceManager.GetString(nameof(FluidWarningTile));

        public static string InvalidMultiPortConnection => ResourceManager.GetString(nameof(InvalidMultiPortConnection));

        /// <summary>
        /// Sixteen Legend getters run from here through LegendUpperRight, one entry each; the class
        /// defines no list or mapping over them.
        /// </summary>
        public static string LegendCenter => ResourceManager.GetString(nameof(LegendCenter));

        public static string LegendLowerCenter => ResourceManager.GetString(nameof(LegendLowerCenter));

        public static string LegendLowerLeft => ResourceManager.GetString(nameof(LegendLowerLeft));

        public static string LegendLowerRight => ResourceManager.GetString(nameof(LegendLowerRight));

        /// <summary>
        /// The text is localized, so comparing a returned legend string with a literal only matches
        /// in the culture the literal was written for.
        /// </summary>
        public static string LegendNone => ResourceManager.GetString(nameof(LegendNone));

        public static string LegendOuterCenterLeft => ResourceManager.GetString(nameof(LegendOuterCenterLeft));

        public static string LegendOuterCenterRight => ResourceManager.GetString(nameof(LegendOuterCenterRight));

        public static string LegendOuterLowerCenter => ResourceManager.GetString(nameof(LegendOuterLowerCenter));

        public static string LegendOuterLowerLeft => ResourceManager.GetString(nameof(LegendOuterLowerLeft));

        public static string LegendOuterLowerRight => ResourceManager.GetString(nameof(LegendOuterLowerRight));

        public static string LegendOuterUpperCenter => ResourceManager.GetString(nameof(LegendOuterUpperCenter));

        public static string LegendOuterUpperLeft => ResourceManager.GetString(nameof(LegendOuterUpperLeft));

        public static string LegendOuterUpperRight => ResourceManager.GetString(nameof(LegendOuterUpperRight));

        public static string LegendUpperCenter => ResourceManager.GetString(nameof(LegendUpperCenter));

        public static string LegendUpperLeft => ResourceManager.GetString(nameof(LegendUpperLeft));

        public static string LegendUpperRight => ResourceManager.GetString(nameof(LegendUpperRight));

        /// <summary>
        /// MissingConnectionModel through MissingShowInHomepage are six independent entries, each
        /// looked up on its own.
        /// </summary>
        public static string MissingConnectionModel => ResourceManager.GetString(nameof(MissingConnectionModel));

        public static string MissingDescription => ResourceManager.GetString(nameof(MissingDescription));

        public static string MissingDisplayOrder => ResourceManager.GetString(nameof(MissingDisplayOrder));

        public static string MissingIcon => ResourceManager.GetString(nameof(MissingIcon));

        public static string MissingId => ResourceManager.GetString(nameof(MissingId));

        public static string MissingShowInHomepage => ResourceManager.GetString(nameof(MissingShowInHomepage));

        /// <summary>
        /// ModelEquationErrorsPrefix and the next getter return prefix text only; joining it to a
        /// message is the caller's job.
        /// </summary>
        public static string ModelEquationErrorsPrefix => ResourceManager.GetString(nameof(ModelEquationErrorsPrefix));

        public static string ModelEquationVarParamErrorPrefix => ResourceManager.GetString(nameof(ModelEquationVarParamErrorPrefix));

        /// <summary>
        /// ModelNotSolvedMany/One and ModelStaleMany/One are two pairs of separate keys; this class
        /// never chooses between singular and plural.
        /// </summary>
        public static string ModelNotSolvedMany => ResourceManager.GetString(nameof(ModelNotSolvedMany));

        public static string ModelNotSolvedOne => ResourceManager.GetString(nameof(ModelNotSolvedOne));

        public static string ModelStaleMany => ResourceManager.GetString(nameof(ModelStaleMany));

        public static string ModelStaleOne => ResourceManager.GetString(nameof(ModelStaleOne));

        /// <summary>
        /// MultipleEquationsWithError and OneEquationWithError follow the same split: two entries,
        /// with the choice left to the caller.
        /// </summary>
        public static string MultipleEquationsWithError => ResourceManager.GetString(nameof(MultipleEquationsWithError));

        public static string OneEquationWithError => ResourceManager.GetString(nameof(OneEquationWithError));

        /// <summary>
        /// The Optimization getters from here through OptimizationVariableLowerBoundWarning share
        /// the same lookup; a missing one returns null without affecting the others.
        /// </summary>
        public static string OptimizationNonIndependentVarOutOfBounds => ResourceManager.GetString(nameof(OptimizationNonIndependentVarOutOfBounds));

        public static string OptimizationOrphanVariableWarning => ResourceManager.GetString(nameof(OptimizationOrphanVariableWarning));

        public static string OptimizationSetDuplicateIndependentVariableError => ResourceManager.GetString(nameof(OptimizationSetDuplicateIndependentVariableError));

        public static string OptimizationSetIndependentGlobalVariableError => ResourceManager.GetString(nameof(OptimizationSetIndependentGlobalVariableError));

        public static string OptimizationSetIndependentVariableError => ResourceManager.GetString(nameof(OptimizationSetIndependentVariableError));

        public static string OptimizationSetInvalidErrorMessage => ResourceManager.GetString(nameof(OptimizationSetInvalidErrorMessage));

        /// <summary>
        /// A parser message here is only text; this class parses nothing.
        /// </summary>
        public static string OptimizationSetManagerParserErrorMessage => ResourceManager.GetString(nameof(OptimizationSetManagerParserErrorMessage));

        public static string OptimizationSetManagerWarningMessage => ResourceManager.GetString(nameof(OptimizationSetManagerWarningMessage));

        public static string OptimizationSetMissingVariablesError => ResourceManager.GetString(nameof(OptimizationSetMissingVariablesError));

        public static string OptimizationSetObjectiveFunctionArrayVariableError => ResourceManager.GetString(nameof(OptimizationSetObjectiveFunctionArrayVariableError));

        public static string OptimizationSetObjectiveFunctionError => ResourceManager.GetString(nameof(OptimizationSetObjectiveFunctionError));

        public static string OptimizationSetObjectiveFunctionNoVariableError => ResourceManager.GetString(nameof(OptimizationSetObjectiveFunctionNoVariableError));

        public static string OptimizationSetSolverErrorMessage => ResourceManager.GetString(nameof(OptimizationSetSolverErrorMessage));

        public static string OptimizationSetVariablesDataError => ResourceManager.GetString(nameof(OptimizationSetVariablesDataError));

        public static string OptimizationSetWarningMessage => ResourceManager.GetString(nameof(OptimizationSetWarningMessage));

        public static string OptimizationVariableDataArrayError => ResourceManager.GetString(nameof(OptimizationVariableDataArrayError));

        public static string OptimizationVariableDataInvalidError => ResourceManager.GetString(nameof(OptimizationVariableDataInvalidError));

        public static string OptimizationVariableDataInvalidWarning => ResourceManager.GetString(nameof(OptimizationVariableDataInvalidWarning));

        public static string OptimizationVariableLowerBoundWarning => ResourceManager.GetString(nameof(OptimizationVariableLowerBoundWarning));

        /// <summary>
        /// The ProfileItem getters read four unrelated keys; their wording and any values filled
        /// into them come from the resource file and the caller.
        /// </summary>
        public static string ProfileItemSingleXYVariables => ResourceManager.GetString(nameof(ProfileItemSingleXYVariables));

        public static string ProfileItemVariableCountMismatch => ResourceManager.GetString(nameof(ProfileItemVariableCountMismatch));

        public static string ProfileItemXVariableParameterDataInvalidWarning => ResourceManager.GetString(nameof(ProfileItemXVariableParameterDataInvalidWarning));

        public static string ProfileItemXYVariableNotExists => ResourceManager.GetString(nameof(ProfileItemXYVariableNotExists));

        /// <summary>
        /// RequiredDataMissingPlural and RequiredDataMissingSingular are read separately; fallback
        /// works per key, so a culture that lacks one still uses its own text for the other.
        /// </summary>
        public static string RequiredDataMissingPlural => ResourceManager.GetString(nameof(RequiredDataMissingPlural));

        public static string RequiredDataMissingSingular => ResourceManager.GetString(nameof(RequiredDataMissingSingular));

        /// <summary>
        /// The Scenario getters, through ScenarioWarningMissingVariableElement, are plain lookups
        /// like the rest.
        /// </summary>
        public static string ScenarioArgumentNotRequiredStatusMessage => ResourceManager.GetString(nameof(ScenarioArgumentNotRequiredStatusMessage));

        public static string ScenarioArgumentRequiredStatusMessage => ResourceManager.GetString(nameof(ScenarioArgumentRequiredStatusMessage));

        public static string ScenarioInvalidArgument => ResourceManager.GetString(nameof(ScenarioInvalidArgument));

        public static string ScenarioInvalidArgumentValue => ResourceManager.GetString(nameof(ScenarioInvalidArgumentValue));

        public static string ScenarioManagerParserErrorMessage => ResourceManager.GetString(nameof(ScenarioManagerParserErrorMessage));

        public static string ScenarioManagerWarningMessage => ResourceManager.GetString(nameof(ScenarioManagerWarningMessage));

        public static string ScenarioWarningInvalidVariableUnits => ResourceManager.GetString(nameof(ScenarioWarningInvalidVariableUnits));

        public static string ScenarioWarningMissingParameter => ResourceManager.GetString(nameof(ScenarioWarningMissingParameter));

        public static string ScenarioWarningMissingScenario => ResourceManager.GetString(nameof(ScenarioWarningMissingScenario));

        public static string ScenarioWarningMissingSnapshot => ResourceManager.GetString(nameof(ScenarioWarningMissingSnapshot));

        public static string ScenarioWarningMissingVariable => ResourceManager.GetString(nameof(ScenarioWarningMissingVariable));

        public static string ScenarioWarningMissingVariableElement => ResourceManager.GetString(nameof(ScenarioWarningMissingVariableElement));

        /// <summary>
        /// The Add, AddRemove and Remove forms of SimNotProperlySpecified are three keys; which one
        /// applies is decided outside this class.
        /// </summary>
        public static string SimNotProperlySpecifiedAdd => ResourceManager.GetString(nameof(SimNotProperlySpecifiedAdd));

        public static string SimNotProperlySpecifiedAddRemove => ResourceManager.GetString(nameof(SimNotProperlySpecifiedAddRemove));

        public static string SimNotProperlySpecifiedRemove => ResourceManager.GetString(nameof(SimNotProperlySpecifiedRemove));

        public static string SolvedStatusStale => ResourceManager.GetString(nameof(SolvedStatusStale));

        public static string ThermoWarningTitle => ResourceManager.GetString(nameof(ThermoWarningTitle));

        /// <summary>
        /// The Tooltip getters begin here and run to the end, with the same lookup and the same
        /// null-on-missing behaviour as above.
        /// </summary>
        public static string TooltipDynamicStaleFlowsheet => ResourceManager.GetString(nameof(TooltipDynamicStaleFlowsheet));

        public static string TooltipInputError => ResourceManager.GetString(nameof(TooltipInputError));

        public static string TooltipInputWarning => ResourceManager.GetString(nameof(TooltipInputWarning));

        public static string TooltipModelNotSpecified => ResourceManager.GetString(nameof(TooltipModelNotSpecified));

        public static string TooltipNoError => ResourceManager.GetString(nameof(TooltipNoError));

        public static string TooltipNotSolved => ResourceManager.GetString(nameof(TooltipNotSolved));

        public static string TooltipNotSolvedMoreModels => ResourceManager.GetString(nameof(TooltipNotSolvedMoreModels));

        public static string TooltipRequiredData => ResourceManager.GetString(nameof(TooltipRequiredData));

        public static string TooltipStale => ResourceManager.GetString(nameof(TooltipStale));

        public static string TooltipStaleFlowsheet => ResourceManager.GetString(nameof(TooltipStaleFlowsheet));

        public static string TooltipStaleSimulation => ResourceManager.GetString(nameof(TooltipStaleSimulation));

        public static string TooltipUnPropagatedError => ResourceManager.GetString(nameof(TooltipUnPropagatedError));

        public static string TooltipVariableNotSolved => ResourceManager.GetString(nameof(TooltipVariableNotSolved));

        /// <summary>
        /// UniqueNameElevatedRefNamePrefix returns a prefix that depends on the UI culture; code
        /// that builds names from it gets different names in different cultures.
        /// </summary>
        public static string UniqueNameElevatedRefNamePrefix => ResourceManager.GetString(nameof(UniqueNameElevatedRefNamePrefix));

        public static string VariableNotSolvedErrorMessage => ResourceManager.GetString(nameof(VariableNotSolvedErrorMessage));
    

        /// <summary>
        /// Calculated and Specified are read like every other entry, so their text follows the
        /// current UI culture; storing or comparing them across cultures yields different strings.
        /// </summary>
        public static string Calculated => ResourceManager.GetString(nameof(Calculated));

        public static string Specified => ResourceManager.GetString(nameof(Specified));

        public static string TooltipAdd => ResourceManager.GetString(nameof(TooltipAdd));

        /// <summary>
        /// TooltipAppyTags is the key exactly as spelled, because nameof copies the property name.
        /// </summary>
        public static string TooltipAppyTags => ResourceManager.GetString(nameof(TooltipAppyTags));

        public static string TooltipChangeDescription => ResourceManager.GetString(nameof(TooltipChangeDescription));

        public static string TooltipChangeSpecification => ResourceManager.GetString(nameof(TooltipChangeSpecification));

        public static string TooltipChangeTrackingGlobalOff => ResourceManager.GetString(nameof(TooltipChangeTrackingGlobalOff));

        public static string TooltipChangeUom => ResourceManager.GetString(nameof(TooltipChangeUom));

        /// <summary>
        /// Read on each access, so a tool tip built once and kept holds the culture that was
        /// current when it was read.
        /// </summary>
        public static string TooltipChangeValue => ResourceManager.GetString(nameof(TooltipChangeValue));

        public static string TooltipConfigChangeEqn => ResourceManager.GetString(nameof(TooltipConfigChangeEqn));

        public static string TooltipConfigChangeMultipleEqn => ResourceManager.GetString(nameof(TooltipConfigChangeMultipleEqn));

        public static string TooltipConfigChangeMultipleVarRef => ResourceManager.GetString(nameof(TooltipConfigChangeMultipleVarRef));

        public static string TooltipConfigChangeVarRef => ResourceManager.GetString(nameof(TooltipConfigChangeVarRef));

        public static string TooltipConnect => ResourceManager.GetString(nameof(TooltipConnect));

        public static string TooltipDelete => ResourceManager.GetString(nameof(TooltipDelete));

        public static string TooltipDeleteMultipleSimObjects => ResourceManager.GetString(nameof(TooltipDeleteMultipleSimObjects));

        /// <summary>
        /// TooltipDeleteMultipleSimulatSimObjects is likewise the literal key; renaming it needs
        /// the matching resource entry renamed.
        /// </summary>
        public static string TooltipDeleteMultipleSimulatSimObjects => ResourceManager.GetString(nameof(TooltipDeleteMultipleSimulatSimObjects));

        public static string TooltipDirectionArrowForConnector => ResourceManager.GetString(nameof(TooltipDirectionArrowForConnector));

        public static string TooltipDirectionArrowForMultipleConnectors => ResourceManager.GetString(nameof(TooltipDirectionArrowForMultipleConnectors));

        public static string TooltipDisconnect => ResourceManager.GetString(nameof(TooltipDisconnect));

        public static string TooltipFlowsheetEquationModeChange => ResourceManager.GetString(nameof(TooltipFlowsheetEquationModeChange));

        public static string TooltipFormulaChangeEqn => ResourceManager.GetString(nameof(TooltipFormulaChangeEqn));

        public static string TooltipHideModelChange => ResourceManager.GetString(nameof(TooltipHideModelChange));

        public static string TooltipHideMultipleModelChange => ResourceManager.GetString(nameof(TooltipHideMultipleModelChange));

        /// <summary>
        /// Single and multiple forms, such as TooltipPositionChange and its ForMultiple variants,
        /// are separate keys; the caller picks one.
        /// </summary>
        public static string TooltipLayoutChange => ResourceManager.GetString(nameof(TooltipLayoutChange));

        public static string TooltipMakeModelChange => ResourceManager.GetString(nameof(TooltipMakeModelChange));

        public static string TooltipMakeMultipleModelChange => ResourceManager.GetString(nameof(TooltipMakeMultipleModelChange));

        public static string TooltipModeChange => ResourceManager.GetString(nameof(TooltipModeChange));

        public static string TooltipModelReference => ResourceManager.GetString(nameof(TooltipModelReference));

        public static string TooltipMoveObjectsBetweenFlowsheets => ResourceManager.GetString(nameof(TooltipMoveObjectsBetweenFlowsheets));

        public static string TooltipMultipleFlowsheetEquationModeChange => ResourceManager.GetString(nameof(TooltipMultipleFlowsheetEquationModeChange));

        public static string TooltipObstacleChange => ResourceManager.GetString(nameof(TooltipObstacleChange));

        public static string TooltipObstacleChangeForMultipleModel => ResourceManager.GetString(nameof(TooltipObstacleChangeForMultipleModel));

        public static string TooltipPasteValues => ResourceManager.GetString(nameof(TooltipPasteValues));

        /// <summary>
        /// The position-change getters from here to
        /// TooltipPositionChangeMultipleSimulationSimObjects are five distinct entries.
        /// </summary>
        public static string TooltipPositionChange => ResourceManager.GetString(nameof(TooltipPositionChange));

        public static string TooltipPositionChangeForMultipleConnectors => ResourceManager.GetString(nameof(TooltipPositionChangeForMultipleConnectors));

        public static string TooltipPositionChangeForMultipleModels => ResourceManager.GetString(nameof(TooltipPositionChangeForMultipleModels));

        public static string TooltipPositionChangeMultipleSimObjects => ResourceManager.GetString(nameof(TooltipPositionChangeMultipleSimObjects));

        public static string TooltipPositionChangeMultipleSimulationSimObjects => ResourceManager.GetString(nameof(TooltipPositionChangeMultipleSimulationSimObjects));

        public static string TooltipProfileReference => ResourceManager.GetString(nameof(TooltipProfileReference));

        public static string TooltipRemoveModelChange => ResourceManager.GetString(nameof(TooltipRemoveModelChange));

        public static string TooltipRemoveMultipleModelChange => ResourceManager.GetString(nameof(TooltipRemoveMultipleModelChange));

        /// <summary>
        /// The returned text is not formatted here; any name it should show is inserted by the
        /// caller.
        /// </summary>
        public static string TooltipRename => ResourceManager.GetString(nameof(TooltipRename));

        public static string TooltipResetToDefault => ResourceManager.GetString(nameof(TooltipResetToDefault));

        public static string TooltipRoutingChange => ResourceManager.GetString(nameof(TooltipRoutingChange));

        public static string TooltipRoutingChangeMultipleConnectors => ResourceManager.GetString(nameof(TooltipRoutingChangeMultipleConnectors));

        public static string TooltipRunOptimizationSet => ResourceManager.GetString(nameof(TooltipRunOptimizationSet));

        public static string TooltipShowModelChange => ResourceManager.GetString(nameof(TooltipShowModelChange));

        public static string TooltipShowMultipleModelChange => ResourceManager.GetString(nameof(TooltipShowMultipleModelChange));

        public static string TooltipTrendReference => ResourceManager.GetString(nameof(TooltipTrendReference));

        /// <summary>
        /// Last getter; a new string needs an entry in the resource file and a property here whose
        /// name equals that entry's key.
        /// </summary>
        public static string TooltipUpdateTableItemValues => ResourceManager.GetString(nameof(TooltipUpdateTableItemValues));
    }
}
