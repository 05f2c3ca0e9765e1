namespace SimCentral.Client.SimEditor {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc. (the editor's strings, kept in
    ///   SimEditorResources.resx).
    /// </summary>
    public class SimEditorResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal SimEditorResources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SimCentral.Client.SimEditor.SimEditorResources", typeof(SimEditorResources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A.
        /// </summary>
        public static string A {
            get {
                return ResourceManager.GetString("A", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ANSI B.
        /// </summary>
        public static string ANSIB {
            get {
                return ResourceManager.GetString("ANSIB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ANSI C.
        /// </summary>
        public static string ANSIC {
            get {
                return ResourceManager.GetString("ANSIC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ANSI D.
        /// </summary>
        public static string ANSID {
            get {
                return ResourceManager.GetString("ANSID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The sub-model type {0} cannot be added as an extension: it does not replace a sub-model of the model..
        /// </summary>
        public static string AddExtensionNonReplaceableTypeErrorMessage {
            get {
                return ResourceManager.GetString("AddExtensionNonReplaceableTypeErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The extension sub-model is already of this model type..
        /// </summary>
        public static string AddExtensionSameModelTypeErrorMsg {
            get {
                return ResourceManager.GetString("AddExtensionSameModelTypeErrorMsg", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add {0} as an extension sub-model of {1}.
        /// </summary>
        public static string AddExtensionSubmodelDragItemMsg {
            get {
                return ResourceManager.GetString("AddExtensionSubmodelDragItemMsg", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add Extension Sub-model.
        /// </summary>
        public static string AddExtensionSubmodelTitle {
            get {
                return ResourceManager.GetString("AddExtensionSubmodelTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Align Straight.
        /// </summary>
        public static string AlignStraight {
            get {
                return ResourceManager.GetString("AlignStraight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Automatic.
        /// </summary>
        public static string Automatic {
            get {
                return ResourceManager.GetString("Automatic", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Avoid Obstacles.
        /// </summary>
        public static string AvoidObstacles {
            get {
                return ResourceManager.GetString("AvoidObstacles", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Browse In Sim Manager.
        /// </summary>
        public static string BrowseInSimManager {
            get {
                return ResourceManager.GetString("BrowseInSimManager", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The model type cannot be changed while the model has a replaceable sub-model..
        /// </summary>
        public static string CannotChangeModelTypeWithReplaceableModel {
            get {
                return ResourceManager.GetString("CannotChangeModelTypeWithReplaceableModel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Center.
        /// </summary>
        public static string Center {
            get {
                return ResourceManager.GetString("Center", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Center In View.
        /// </summary>
        public static string CenterInView {
            get {
                return ResourceManager.GetString("CenterInView", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Change Model Type Title.
        /// </summary>
        public static string ChangeModelTypeTitle {
            get {
                return ResourceManager.GetString("ChangeModelTypeTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The model type cannot be changed to this type..
        /// </summary>
        public static string ChangeModelTypeValidationMsg {
            get {
                return ResourceManager.GetString("ChangeModelTypeValidationMsg", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connection Type.
        /// </summary>
        public static string ConnectionType {
            get {
                return ResourceManager.GetString("ConnectionType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connections.
        /// </summary>
        public static string Connections {
            get {
                return ResourceManager.GetString("Connections", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Default Selection.
        /// </summary>
        public static string DefaultSelection {
            get {
                return ResourceManager.GetString("DefaultSelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete BVLE Diagram Caption.
        /// </summary>
        public static string DeleteBVLEDiagramCaption {
            get {
                return ResourceManager.GetString("DeleteBVLEDiagramCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete the selected BVLE diagram?.
        /// </summary>
        public static string DeleteBVLEDiagramMessage {
            get {
                return ResourceManager.GetString("DeleteBVLEDiagramMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Equation Caption.
        /// </summary>
        public static string DeleteEquationCaption {
            get {
                return ResourceManager.GetString("DeleteEquationCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete the selected equation?.
        /// </summary>
        public static string DeleteEquationMessage {
            get {
                return ResourceManager.GetString("DeleteEquationMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete the selected flowsheet items?.
        /// </summary>
        public static string DeleteFlowSheetNodesMessage {
            get {
                return ResourceManager.GetString("DeleteFlowSheetNodesMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Flowsheet Node Caption.
        /// </summary>
        public static string DeleteFlowsheetNodeCaption {
            get {
                return ResourceManager.GetString("DeleteFlowsheetNodeCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Heat Curve Caption.
        /// </summary>
        public static string DeleteHeatCurveCaption {
            get {
                return ResourceManager.GetString("DeleteHeatCurveCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete the selected heat curve?.
        /// </summary>
        public static string DeleteHeatCurveMessage {
            get {
                return ResourceManager.GetString("DeleteHeatCurveMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Phase Envelope Caption.
        /// </summary>
        public static string DeletePhaseEnvelopeCaption {
            get {
                return ResourceManager.GetString("DeletePhaseEnvelopeCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete the selected phase envelope?.
        /// </summary>
        public static string DeletePhaseEnvelopeMessage {
            get {
                return ResourceManager.GetString("DeletePhaseEnvelopeMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Plot Reference.
        /// </summary>
        public static string DeletePlotReferenceCaption {
            get {
                return ResourceManager.GetString("DeletePlotReferenceCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected plot reference(s) show {0}. Yes deletes the plot(s) with all their references; ....
        /// </summary>
        public static string DeletePlotReferenceMessage {
            get {
                return ResourceManager.GetString("DeletePlotReferenceMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Table Caption.
        /// </summary>
        public static string DeleteTableCaption {
            get {
                return ResourceManager.GetString("DeleteTableCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete the selected table?.
        /// </summary>
        public static string DeleteTableMessage {
            get {
                return ResourceManager.GetString("DeleteTableMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Ternary Phase Diagram Caption.
        /// </summary>
        public static string DeleteTernaryPhaseDiagramCaption {
            get {
                return ResourceManager.GetString("DeleteTernaryPhaseDiagramCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete the selected ternary phase diagram?.
        /// </summary>
        public static string DeleteTernaryPhaseDiagramMessage {
            get {
                return ResourceManager.GetString("DeleteTernaryPhaseDiagramMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Direction Arrow.
        /// </summary>
        public static string DirectionArrow {
            get {
                return ResourceManager.GetString("DirectionArrow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected flowsheet items cannot be deleted..
        /// </summary>
        public static string DoNotDeleteFlowSheetNodesMessage {
            get {
                return ResourceManager.GetString("DoNotDeleteFlowSheetNodesMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dynamics Mode.
        /// </summary>
        public static string DynamicsMode {
            get {
                return ResourceManager.GetString("DynamicsMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End.
        /// </summary>
        public static string End {
            get {
                return ResourceManager.GetString("End", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Flip.
        /// </summary>
        public static string Flip {
            get {
                return ResourceManager.GetString("Flip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Flowsheet Equation.
        /// </summary>
        public static string FlowsheetEquation {
            get {
                return ResourceManager.GetString("FlowsheetEquation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Flowsheet Icon.
        /// </summary>
        public static string FlowsheetIcon {
            get {
                return ResourceManager.GetString("FlowsheetIcon", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to From File....
        /// </summary>
        public static string SelectIconFromFile {
            get {
                return ResourceManager.GetString("SelectIconFromFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to From Clipboard.
        /// </summary>
        public static string SelectIconFromClipboard {
            get {
                return ResourceManager.GetString("SelectIconFromClipboard", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Flowsheet Parameter.
        /// </summary>
        public static string FlowsheetParameter {
            get {
                return ResourceManager.GetString("FlowsheetParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Flowsheet Variable.
        /// </summary>
        public static string FlowsheetVariable {
            get {
                return ResourceManager.GetString("FlowsheetVariable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fluid Flow Mode.
        /// </summary>
        public static string FluidFlowMode {
            get {
                return ResourceManager.GetString("FluidFlowMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fluid Type.
        /// </summary>
        public static string FluidType {
            get {
                return ResourceManager.GetString("FluidType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The fluid type has no temperature or pressure..
        /// </summary>
        public static string FluidTypeTemperaturePressureNotAvailable {
            get {
                return ResourceManager.GetString("FluidTypeTemperaturePressureNotAvailable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Full Properties.
        /// </summary>
        public static string FullProperties {
            get {
                return ResourceManager.GetString("FullProperties", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Generate Report.
        /// </summary>
        public static string GenerateReport {
            get {
                return ResourceManager.GetString("GenerateReport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hide Model.
        /// </summary>
        public static string HideModel {
            get {
                return ResourceManager.GetString("HideModel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Horizontal.
        /// </summary>
        public static string Horizontal {
            get {
                return ResourceManager.GetString("Horizontal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invalid connection.
        /// </summary>
        public static string InvalidConnection {
            get {
                return ResourceManager.GetString("InvalidConnection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} cannot be inserted into connector {1}.
        /// </summary>
        public static string InvalidFifoMsg {
            get {
                return ResourceManager.GetString("InvalidFifoMsg", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Legal.
        /// </summary>
        public static string Legal {
            get {
                return ResourceManager.GetString("Legal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A0.
        /// </summary>
        public static string A0 {
            get {
                return ResourceManager.GetString("A0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A1.
        /// </summary>
        public static string A1 {
            get {
                return ResourceManager.GetString("A1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A2.
        /// </summary>
        public static string A2 {
            get {
                return ResourceManager.GetString("A2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A3.
        /// </summary>
        public static string A3 {
            get {
                return ResourceManager.GetString("A3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A4.
        /// </summary>
        public static string A4 {
            get {
                return ResourceManager.GetString("A4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Letter.
        /// </summary>
        public static string Letter {
            get {
                return ResourceManager.GetString("Letter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Make Model.
        /// </summary>
        public static string MakeModel {
            get {
                return ResourceManager.GetString("MakeModel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Manual.
        /// </summary>
        public static string Manual {
            get {
                return ResourceManager.GetString("Manual", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mini Properties.
        /// </summary>
        public static string MiniProperties {
            get {
                return ResourceManager.GetString("MiniProperties", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mode.
        /// </summary>
        public static string Mode {
            get {
                return ResourceManager.GetString("Mode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Change the model type of {0} ({1}) to {2}?.
        /// </summary>
        public static string ModelTypeConfirmationMsg {
            get {
                return ResourceManager.GetString("ModelTypeConfirmationMsg", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This model is available in {0} mode only..
        /// </summary>
        public static string ModelWarningForSingleMode {
            get {
                return ResourceManager.GetString("ModelWarningForSingleMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This model is available in {0} and {1} modes only..
        /// </summary>
        public static string ModelWarningForTwoModes {
            get {
                return ResourceManager.GetString("ModelWarningForTwoModes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Move To.
        /// </summary>
        public static string MoveToStrategy {
            get {
                return ResourceManager.GetString("MoveToStrategy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Navigate Downstream.
        /// </summary>
        public static string NavigateDownstream {
            get {
                return ResourceManager.GetString("NavigateDownstream", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Navigate Upstream.
        /// </summary>
        public static string NavigateUpstream {
            get {
                return ResourceManager.GetString("NavigateUpstream", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Navigation.
        /// </summary>
        public static string Navigation {
            get {
                return ResourceManager.GetString("Navigation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The value is overridden.
        /// </summary>
        public static string OverriddenValueTooltip {
            get {
                return ResourceManager.GetString("OverriddenValueTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Paste.
        /// </summary>
        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Paste Reference.
        /// </summary>
        public static string PasteReference {
            get {
                return ResourceManager.GetString("PasteReference", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pressure.
        /// </summary>
        public static string Pressure {
            get {
                return ResourceManager.GetString("Pressure", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preparing page.
        /// </summary>
        public static string PrintDialogPagePreparedProgressString {
            get {
                return ResourceManager.GetString("PrintDialogPagePreparedProgressString", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Printing.
        /// </summary>
        public static string PrintDialogProgressString {
            get {
                return ResourceManager.GetString("PrintDialogProgressString", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Print.
        /// </summary>
        public static string PrintProgressDialogTitle {
            get {
                return ResourceManager.GetString("PrintProgressDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Process Mode.
        /// </summary>
        public static string ProcessMode {
            get {
                return ResourceManager.GetString("ProcessMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove Model.
        /// </summary>
        public static string RemoveModel {
            get {
                return ResourceManager.GetString("RemoveModel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reset Label Position.
        /// </summary>
        public static string ResetLabelPosition {
            get {
                return ResourceManager.GetString("ResetLabelPosition", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reset Size.
        /// </summary>
        public static string ResetSize {
            get {
                return ResourceManager.GetString("ResetSize", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Routing.
        /// </summary>
        public static string Routing {
            get {
                return ResourceManager.GetString("Routing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Description.
        /// </summary>
        public static string ShowDescription {
            get {
                return ResourceManager.GetString("ShowDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Formula.
        /// </summary>
        public static string ShowFormula {
            get {
                return ResourceManager.GetString("ShowFormula", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Model.
        /// </summary>
        public static string ShowModel {
            get {
                return ResourceManager.GetString("ShowModel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Model Editor.
        /// </summary>
        public static string ShowModelEditor {
            get {
                return ResourceManager.GetString("ShowModelEditor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Model Help.
        /// </summary>
        public static string ShowModelHelp {
            get {
                return ResourceManager.GetString("ShowModelHelp", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to F1.
        /// </summary>
        public static string ShowModelHelpGesture {
            get {
                return ResourceManager.GetString("ShowModelHelpGesture", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Name.
        /// </summary>
        public static string ShowName {
            get {
                return ResourceManager.GetString("ShowName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Specification.
        /// </summary>
        public static string ShowSpecification {
            get {
                return ResourceManager.GetString("ShowSpecification", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show Unit.
        /// </summary>
        public static string ShowUnit {
            get {
                return ResourceManager.GetString("ShowUnit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Straight-Line.
        /// </summary>
        public static string Straight {
            get {
                return ResourceManager.GetString("Straight", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Streams.
        /// </summary>
        public static string Streams {
            get {
                return ResourceManager.GetString("Streams", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        public static string Temperature {
            get {
                return ResourceManager.GetString("Temperature", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Temperature and pressure values are not available..
        /// </summary>
        public static string TemperaturePressureValueNotAvailable {
            get {
                return ResourceManager.GetString("TemperaturePressureValueNotAvailable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Insert {0} into connector {1}.
        /// </summary>
        public static string ValidFifoMsg {
            get {
                return ResourceManager.GetString("ValidFifoMsg", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Variable Reference.
        /// </summary>
        public static string VariableReference {
            get {
                return ResourceManager.GetString("VariableReference", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Vertical.
        /// </summary>
        public static string Vertical {
            get {
                return ResourceManager.GetString("Vertical", resourceCulture);
            }
        }
    }
}
