namespace SimCentral.Client.Shell.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SimCentral.Client.Shell.Resources.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AxisAutoToolTip {
            get {
                return ResourceManager.GetString("AxisAutoToolTip", resourceCulture);
            }
        }
        
        public static string AxisFlipToolTip {
            get {
                return ResourceManager.GetString("AxisFlipToolTip", resourceCulture);
            }
        }
        
        public static string AxisMaxValueToolTip {
            get {
                return ResourceManager.GetString("AxisMaxValueToolTip", resourceCulture);
            }
        }
        
        public static string AxisMinValueToolTip {
            get {
                return ResourceManager.GetString("AxisMinValueToolTip", resourceCulture);
            }
        }
        
        public static string AxisNameToolTip {
            get {
                return ResourceManager.GetString("AxisNameToolTip", resourceCulture);
            }
        }
        
        public static string AxisToolTip {
            get {
                return ResourceManager.GetString("AxisToolTip", resourceCulture);
            }
        }
        
        public static string CanvasBackgroundGroupCaption {
            get {
                return ResourceManager.GetString("CanvasBackgroundGroupCaption", resourceCulture);
            }
        }
        
        public static string CloseSimulationMissingModelTypeCancelCaption {
            get {
                return ResourceManager.GetString("CloseSimulationMissingModelTypeCancelCaption", resourceCulture);
            }
        }
        
        public static string CloseSimulationMissingModelTypeMessageText {
            get {
                return ResourceManager.GetString("CloseSimulationMissingModelTypeMessageText", resourceCulture);
            }
        }
        
        public static string CloseSimulationMissingModelTypeOkCaption {
            get {
                return ResourceManager.GetString("CloseSimulationMissingModelTypeOkCaption", resourceCulture);
            }
        }
        
        public static string CloseSimulationTitle {
            get {
                return ResourceManager.GetString("CloseSimulationTitle", resourceCulture);
            }
        }
        
        public static string CloseSimulationUnlicensedTypesMessageText {
            get {
                return ResourceManager.GetString("CloseSimulationUnlicensedTypesMessageText", resourceCulture);
            }
        }
        
        public static string CloseSimulationUnPropagatedCurveTypeAndFluidMessageText {
            get {
                return ResourceManager.GetString("CloseSimulationUnPropagatedCurveTypeAndFluidMessageText", resourceCulture);
            }
        }
        
        public static string CloseSimulationUnPropagatedCurveTypeMessageText {
            get {
                return ResourceManager.GetString("CloseSimulationUnPropagatedCurveTypeMessageText", resourceCulture);
            }
        }
        
        public static string CloseSimulationUnPropagatedFluidTypeMessageText {
            get {
                return ResourceManager.GetString("CloseSimulationUnPropagatedFluidTypeMessageText", resourceCulture);
            }
        }
        
        public static string CloseSimulationUnPropagatedModelFluidTypeAndCurveMessageText {
            get {
                return ResourceManager.GetString("CloseSimulationUnPropagatedModelFluidTypeAndCurveMessageText", resourceCulture);
            }
        }
        
        public static string CloseSimulationUnPropagatedModelTypeAndCurveMessageText {
            get {
                return ResourceManager.GetString("CloseSimulationUnPropagatedModelTypeAndCurveMessageText", resourceCulture);
            }
        }
        
        public static string CloseSimulationUnPropagatedModelTypeAndFluidMessageText {
            get {
                return ResourceManager.GetString("CloseSimulationUnPropagatedModelTypeAndFluidMessageText", resourceCulture);
            }
        }
        
        public static string CloseSimulationUnPropagatedModelTypeMessageText {
            get {
                return ResourceManager.GetString("CloseSimulationUnPropagatedModelTypeMessageText", resourceCulture);
            }
        }
        
        public static string ColonSpaceString {
            get {
                return ResourceManager.GetString("ColonSpaceString", resourceCulture);
            }
        }
        
        public static string CommonImageColumnName {
            get {
                return ResourceManager.GetString("CommonImageColumnName", resourceCulture);
            }
        }
        
        public static string CommonImageTooltip {
            get {
                return ResourceManager.GetString("CommonImageTooltip", resourceCulture);
            }
        }
        
        public static string CurveNotDisplayedWarningMessage {
            get {
                return ResourceManager.GetString("CurveNotDisplayedWarningMessage", resourceCulture);
            }
        }
        
        public static string CutSetAddTooltip {
            get {
                return ResourceManager.GetString("CutSetAddTooltip", resourceCulture);
            }
        }
        
        public static string CutSetRemoveTooltip {
            get {
                return ResourceManager.GetString("CutSetRemoveTooltip", resourceCulture);
            }
        }
        
        public static string EndTemperatureColumnTooltip {
            get {
                return ResourceManager.GetString("EndTemperatureColumnTooltip", resourceCulture);
            }
        }
        
        public static string EndTemperatureFieldName {
            get {
                return ResourceManager.GetString("EndTemperatureFieldName", resourceCulture);
            }
        }
        
        public static string FluidInputWarningMessage {
            get {
                return ResourceManager.GetString("FluidInputWarningMessage", resourceCulture);
            }
        }
        
        public static string GridLineStyleToolTip {
            get {
                return ResourceManager.GetString("GridLineStyleToolTip", resourceCulture);
            }
        }
        
        public static string GroupColumnName {
            get {
                return ResourceManager.GetString("GroupColumnName", resourceCulture);
            }
        }
        
        public static string GroupDescColumn {
            get {
                return ResourceManager.GetString("GroupDescColumn", resourceCulture);
            }
        }
        
        public static string GroupDescTooltip {
            get {
                return ResourceManager.GetString("GroupDescTooltip", resourceCulture);
            }
        }
        
        public static string GroupExpandColumn {
            get {
                return ResourceManager.GetString("GroupExpandColumn", resourceCulture);
            }
        }
        
        public static string GroupExpandTooltip {
            get {
                return ResourceManager.GetString("GroupExpandTooltip", resourceCulture);
            }
        }
        
        public static string GroupName {
            get {
                return ResourceManager.GetString("GroupName", resourceCulture);
            }
        }
        
        public static string GroupNameTooltip {
            get {
                return ResourceManager.GetString("GroupNameTooltip", resourceCulture);
            }
        }
        
        public static string HelpModeOfflineToolTip {
            get {
                return ResourceManager.GetString("HelpModeOfflineToolTip", resourceCulture);
            }
        }
        
        public static string HelpModeOnlineToolTip {
            get {
                return ResourceManager.GetString("HelpModeOnlineToolTip", resourceCulture);
            }
        }
        
        public static string ImportBackgroundImageDisabledTooltip {
            get {
                return ResourceManager.GetString("ImportBackgroundImageDisabledTooltip", resourceCulture);
            }
        }
        
        public static string ImportBackgroundImageTooltip {
            get {
                return ResourceManager.GetString("ImportBackgroundImageTooltip", resourceCulture);
            }
        }
        
        public static string LeadingMissingLibraryTypesString {
            get {
                return ResourceManager.GetString("LeadingMissingLibraryTypesString", resourceCulture);
            }
        }
        
        public static string LeadingMissingSimulationTypesString {
            get {
                return ResourceManager.GetString("LeadingMissingSimulationTypesString", resourceCulture);
            }
        }
        
        public static string LeadingUnlicensedLibrary {
            get {
                return ResourceManager.GetString("LeadingUnlicensedLibrary", resourceCulture);
            }
        }
        
        public static string LicenseExpiryTooltip {
            get {
                return ResourceManager.GetString("LicenseExpiryTooltip", resourceCulture);
            }
        }
        
        public static string LinePatternToolTip {
            get {
                return ResourceManager.GetString("LinePatternToolTip", resourceCulture);
            }
        }
        
        public static string LineText {
            get {
                return ResourceManager.GetString("LineText", resourceCulture);
            }
        }
        
        public static string MarkerStyleToolTip {
            get {
                return ResourceManager.GetString("MarkerStyleToolTip", resourceCulture);
            }
        }
        
        public static string MissingModelOrFluidTypeMessageText {
            get {
                return ResourceManager.GetString("MissingModelOrFluidTypeMessageText", resourceCulture);
            }
        }
        
        public static string MissingPostText {
            get {
                return ResourceManager.GetString("MissingPostText", resourceCulture);
            }
        }
        
        public static string NumberOfCutsColumnTooltip {
            get {
                return ResourceManager.GetString("NumberOfCutsColumnTooltip", resourceCulture);
            }
        }
        
        public static string NumberOfCutsFieldName {
            get {
                return ResourceManager.GetString("NumberOfCutsFieldName", resourceCulture);
            }
        }
        
        public static string ParameterValuesTooltip {
            get {
                return ResourceManager.GetString("ParameterValuesTooltip", resourceCulture);
            }
        }
        
        public static string ProfileExcelReportBtnTooltip {
            get {
                return ResourceManager.GetString("ProfileExcelReportBtnTooltip", resourceCulture);
            }
        }
        
        public static string ProfileLabelColumnHeaderTooltip {
            get {
                return ResourceManager.GetString("ProfileLabelColumnHeaderTooltip", resourceCulture);
            }
        }
        
        public static string ProfileStatusColumnHeaderTootip {
            get {
                return ResourceManager.GetString("ProfileStatusColumnHeaderTootip", resourceCulture);
            }
        }
        
        public static string ProfileUnitColumnHeaderTooltip {
            get {
                return ResourceManager.GetString("ProfileUnitColumnHeaderTooltip", resourceCulture);
            }
        }
        
        public static string ProfileXLabelsColumnHeaderTooltip {
            get {
                return ResourceManager.GetString("ProfileXLabelsColumnHeaderTooltip", resourceCulture);
            }
        }
        
        public static string ProfileXUnitColumnHeaderTooltip {
            get {
                return ResourceManager.GetString("ProfileXUnitColumnHeaderTooltip", resourceCulture);
            }
        }
        
        public static string ProfileYLabelsColumnHeaderTooltip {
            get {
                return ResourceManager.GetString("ProfileYLabelsColumnHeaderTooltip", resourceCulture);
            }
        }
        
        public static string ProfileYVariableStatusColumnHeaderTootip {
            get {
                return ResourceManager.GetString("ProfileYVariableStatusColumnHeaderTootip", resourceCulture);
            }
        }
        
        public static string ReportsExpanderHeader {
            get {
                return ResourceManager.GetString("ReportsExpanderHeader", resourceCulture);
            }
        }
        
        public static string RibbonCanvasBackgroundToolTip {
            get {
                return ResourceManager.GetString("RibbonCanvasBackgroundToolTip", resourceCulture);
            }
        }
        
        public static string RibbonCanvasCustomBackgroundToolTip {
            get {
                return ResourceManager.GetString("RibbonCanvasCustomBackgroundToolTip", resourceCulture);
            }
        }
        
        public static string RibbonRolesButtonToolTip {
            get {
                return ResourceManager.GetString("RibbonRolesButtonToolTip", resourceCulture);
            }
        }
        
        public static string RibbonRolesDropDownToolTip {
            get {
                return ResourceManager.GetString("RibbonRolesDropDownToolTip", resourceCulture);
            }
        }
        
        public static string RibbonThemeDropDownToolTip {
            get {
                return ResourceManager.GetString("RibbonThemeDropDownToolTip", resourceCulture);
            }
        }
        
        public static string RibbonThemeToolTip {
            get {
                return ResourceManager.GetString("RibbonThemeToolTip", resourceCulture);
            }
        }
        
        public static string RolesCaption {
            get {
                return ResourceManager.GetString("RolesCaption", resourceCulture);
            }
        }
        
        public static string RolesHeader {
            get {
                return ResourceManager.GetString("RolesHeader", resourceCulture);
            }
        }
        
        public static string SelectBlendAssay {
            get {
                return ResourceManager.GetString("SelectBlendAssay", resourceCulture);
            }
        }
        
        public static string SelectBlendCutset {
            get {
                return ResourceManager.GetString("SelectBlendCutset", resourceCulture);
            }
        }
        
        public static string SeriesColorToolTip {
            get {
                return ResourceManager.GetString("SeriesColorToolTip", resourceCulture);
            }
        }
        
        public static string SnapshotHeader {
            get {
                return ResourceManager.GetString("SnapshotHeader", resourceCulture);
            }
        }
        
        public static string SnapshotHeaderMode {
            get {
                return ResourceManager.GetString("SnapshotHeaderMode", resourceCulture);
            }
        }
        
        public static string SnapshotHeaderName {
            get {
                return ResourceManager.GetString("SnapshotHeaderName", resourceCulture);
            }
        }
        
        public static string SnapshotHeaderState {
            get {
                return ResourceManager.GetString("SnapshotHeaderState", resourceCulture);
            }
        }
        
        public static string TemperatureDependentPlotPaneHeader {
            get {
                return ResourceManager.GetString("TemperatureDependentPlotPaneHeader", resourceCulture);
            }
        }
        
        public static string TemperatureIncrementColumnTooltip {
            get {
                return ResourceManager.GetString("TemperatureIncrementColumnTooltip", resourceCulture);
            }
        }
        
        public static string TemperatureIncrementFieldName {
            get {
                return ResourceManager.GetString("TemperatureIncrementFieldName", resourceCulture);
            }
        }
        
        public static string ThemeGroupCaption {
            get {
                return ResourceManager.GetString("ThemeGroupCaption", resourceCulture);
            }
        }
        
        public static string TooltipMEParameterGroup {
            get {
                return ResourceManager.GetString("TooltipMEParameterGroup", resourceCulture);
            }
        }
        
        public static string TooltipMEVariableGroup {
            get {
                return ResourceManager.GetString("TooltipMEVariableGroup", resourceCulture);
            }
        }
        
        public static string TrendExcelIntervalTextEditorTooltip {
            get {
                return ResourceManager.GetString("TrendExcelIntervalTextEditorTooltip", resourceCulture);
            }
        }
        
        public static string TrendExcelReportBtnHeader {
            get {
                return ResourceManager.GetString("TrendExcelReportBtnHeader", resourceCulture);
            }
        }
        
        public static string TrendExcelReportBtnTooltip {
            get {
                return ResourceManager.GetString("TrendExcelReportBtnTooltip", resourceCulture);
            }
        }
        
        public static string UnlicensedLibrariesMessageText {
            get {
                return ResourceManager.GetString("UnlicensedLibrariesMessageText", resourceCulture);
            }
        }
        
        public static string UnlicensedMessageText {
            get {
                return ResourceManager.GetString("UnlicensedMessageText", resourceCulture);
            }
        }
        
        public static string UnlicensedPostFormat {
            get {
                return ResourceManager.GetString("UnlicensedPostFormat", resourceCulture);
            }
        }
        
        public static string UOMSlateHelpText {
            get {
                return ResourceManager.GetString("UOMSlateHelpText", resourceCulture);
            }
        }
        
        public static string XAxisLabel {
            get {
                return ResourceManager.GetString("XAxisLabel", resourceCulture);
            }
        }
        
        public static string XAxisLabelTextboxTooltip {
            get {
                return ResourceManager.GetString("XAxisLabelTextboxTooltip", resourceCulture);
            }
        }
        
        public static string XValueLabel {
            get {
                return ResourceManager.GetString("XValueLabel", resourceCulture);
            }
        }
        
        public static string XYUnitsInBracesLabel {
            get {
                return ResourceManager.GetString("XYUnitsInBracesLabel", resourceCulture);
            }
        }
        
        public static string YValueLabel {
            get {
                return ResourceManager.GetString("YValueLabel", resourceCulture);
            }
        }
    }
}
