/*
 * Collects the fixed names and numbers the program shares in one place. These include the keys of
 * a model's flags, the XML tag names of assay, blend, cut-set and fluid-type files, pane and view
 * identifiers, default sizes and limits for drawn objects, and a few numeric bases. Members are
 * grouped by area into nested static classes, so a caller writes, for example,
 * Constants.Panes.LogView. Most members are const, so their values are copied into each calling
 * assembly when it is compiled, and a changed value reaches a caller only once that caller is
 * rebuilt. The few static readonly members are computed when their nested class is first used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ixvoto.Utilities
{
    public static class Constants
    {
        // Keys of a model's entries in an item message (Bools and Strings), as the clients name them.
        public const String AllowEquations = "AllowEquations";
        public const String AllowExternals = "AllowExternals";
        public const String AllowVariables = "AllowVariables";
        public const String AllowSubmodels = "AllowSubmodels";
        public const String AllowPorts = "AllowPorts";
        public const String AllowLineStyles = "AllowLineStyles";
        public const String IsValidAsSubmodel = "IsValidAsSubmodel";
        public const String IsHiddenModel = "IsHiddenModel";
        public const String ExtensionModel = "ExtensionModel";
        public const String Implementation = "Implementation";
        /// <summary>
        /// Defined from GraphicalSimObject.DefaultName rather than as its own literal, so this key
        /// and the default canvas name are always the same text, "ParentCanvas". Changing
        /// DefaultName changes this key as well.
        /// </summary>
        public const String ParentCanvas = GraphicalSimObject.DefaultName;

        /// <summary>
        /// Names, default sizes and coordinate limits for objects drawn on a canvas. Default node
        /// sizes come as height and width pairs for each kind of node. Most are 32 by 32, the trend
        /// node is 4 wider at 36, and the generic graphical node is 70 by 70.
        /// </summary>
        public static class GraphicalSimObject
        {
            public const Int32 ApplyFlip = -1;
            public const Int32 RemoveFlip = 1;
            /// <summary>
            /// These are static readonly rather than const because ToString is a method call, not a
            /// constant expression. InvariantCulture makes the text "-1" and "1" whatever the
            /// current culture's number format is, so the strings match on every machine.
            /// </summary>
            public static readonly String ApplyFlipString = ApplyFlip.ToString(CultureInfo.InvariantCulture);
            public static readonly String RemoveFlipString = RemoveFlip.ToString(CultureInfo.InvariantCulture);
            public const String DefaultName = "ParentCanvas";
            public const String Icons = "Icons";
            public const String ParentCanvasPropertyPrefix = "GD:ParentCanvas:";
            public const String AvoidObstaclesString = "AvoidObstacles";
            public const String ObstacleString = "Obstacle";
            public const Double DefaultGraphicalNodeHeight = 70;
            public const Double DefaultGraphicalNodeWidth = 70;
            public const Double DefaultPlotNodeHeight = 32;
            public const Double DefaultPlotNodeWidth = 32;
            public const Double DefaultTrendNodeHeight = 32;
            public const Double DefaultTrendNodeWidth = 36;
            public const Double DefaultTableNodeHeight = 32;
            public const Double DefaultTableNodeWidth = 32;
            public const Double DefaultThermoDiagramNodeHeight = 32;
            public const Double DefaultThermoDiagramNodeWidth = 32;
            public const Double DefaultSubFlowsheetNodeHeight = 32;
            public const Double DefaultSubFlowsheetNodeWidth = 32;
            public const Double DefaultGraphicalPropertiesHeight = 68;
            public const Double DefaultGraphicalPropertiesWidth = 50;
            /// <summary>
            /// The initial properties size is exactly 50 larger than the default one in each
            /// direction: 118 = 68 + 50 and 100 = 50 + 50.
            /// </summary>
            public const Double DefaultGraphicalPropertiesInitialHeight = 118;
            public const Double DefaultGraphicalPropertiesInitialWidth = 100;
            /// <summary>
            /// The renderable range is symmetric about zero, running from -1e8 to +1e8, and the
            /// same bounds serve both axes.
            /// </summary>
            public const Double MinRenderableCoordinate = -100000000.0;
            public const Double MaxRenderableCoordinate = 100000000.0;
            /// <summary>
            /// Object sizes range from 0 to 10000, so no negative size lies inside the range.
            /// </summary>
            public const Double MinGraphicalObjectSize = 0;
            public const Double MaxGraphicalObjectSize = 10000;

            public const Double DefaultVarParamFsEqnRefHeight = 30.0;
            public const Double DefaultVarParamFsEqnRefWidth = 140.0;
            /// <summary>
            /// Each end of a connector has its own key, one for where it comes from and one for
            /// where it goes.
            /// </summary>
            public const String ConnectorFromReference = "FromReference";
            public const String ConnectorToReference = "ToReference";

            public const String ConnectorColor = "ConnectorColor";
            public const String ConnectorThickness = "ConnectorThickness";
            public const String ConnectorStyle = "ConnectorStyle";
        }

        public static class AlphaParameterMethods
        {
            /// <summary>
            /// A static readonly list rather than const, since C# allows const only for simple
            /// types and strings. It is built once, when AlphaParameterMethods is first used.
            /// Exposing it as IReadOnlyList lets callers read and index it in this order (PR_Alpha
            /// is at index 2) but not add or remove entries through this type.
            /// </summary>
            public static readonly IReadOnlyList<string> MethodList = new List<string>
            {
                // EOS Names
                "SRK_Alpha",
                "SRKM_Alpha",
                "PR_Alpha",
                "PRM_Alpha",
                "PSRK_Alpha"
            };
        }

        public static class AssayDistillationSort
        {
            public const String SortDistillationTemperatures = "SortDistillationTemperatures";
            public const String SortDistillationGravities = "SortDistillationGravities";
            public const String SortDistillationMolecularWeights = "SortDistillationMolecularWeights";
        }

        /// <summary>
        /// These are display labels rather than keys: they contain spaces, and
        /// ComponentCutsIncludingLightEnds has a "\n" that breaks its text onto two lines.
        /// SimulatedAssayData's text is "Fitted TBP Curve", not its own name.
        /// </summary>
        public static class AssayPreviewSerieses
        {
            public const String InputData = "Input Data";
            public const String SimulatedAssayData = "Fitted TBP Curve";
            public const String ComponentCuts = "Component Cuts";
            public const String ComponentCutsIncludingLightEnds = "Component Cuts including\nLight ends";
        }

        /// <summary>
        /// Several members here share one tag text. "Basis" serves the distillation, light-end and
        /// inspection-property sections, and "TDisplayUOM" serves both distillation and inspection
        /// properties. A reader of the XML therefore tells them apart only by the section the tag
        /// sits in.
        /// </summary>
        public static class AssayXmlProperties // the tag values in the xml files use these
        {
            public const String Type = "Type";

            public const String DistillationDataElement = "DistillationData";

            public const String Description = "Description";


            public const String DistillationType = "DistillationType";

            public const String DistillationPressureElement = "Pressure";

            public const String DistillationPressureUnitsElement = "PDisplayUOM";

            public const String DistillationBasisElement = "Basis";

            public const String DistillationTemperatureUnitsElement = "TDisplayUOM";

            public const String DistillationGravityElement = "Gravity";

            public const String DistillationGravityUnitsElement = "GravityUOM";

            // GravityOption stores the distillation Gravity type
            public const String GravityAvgElement = "GravityAvg";

            public const String GravityOptionElement = "GravityOption";


            public const String DistillationMolecularWeight = "MolecularWeight";

            public const String MolecularWeightAvgElement = "MWAvg";

            public const String DataElement = "Data";

            public const String EntryElement = "Entry";

            public const String ValueElement = "Value";

            public const String PercentElement = "Percent";

            public const String DistillationElement = "Distillation";

            public const String LightEndDataElement = "LightEndData";

            public const String LightEndBasisElement = "Basis";

            public const String LightEndFractionTypeElement = "FractionType";

            public const String LightEndPercentInAssayElement = "PercentInAssay";


            public const String PreviewSectionDataElement = "Preview";

            public const String CutSetTypeElement = "CutSet";

            // Inspection Properties Section
            public const String InspectionPropertiesDataElement = "InspectionPropertiesData";

            public const String InspectionPropertiesBasisElement = "Basis";

            public const String InspectionPropertiesTemperatureUnitsElement = "TDisplayUOM";

            public const String InspectionPropertiesAverageValueElement = "AverageValue";
        }


        /// <summary>
        /// Some texts are shared with AssayXmlProperties: "CutSet", "Basis" and "Type" are the same
        /// strings there, so these tags read the same in assay and blend files.
        /// </summary>
        public static class BlendXmlProperties // the tag values in the xml files use these
        {
            public const String CutSetTypeElement = "CutSet";
            public const String BlendBasisElement = "Basis";
            public const String BlendAssaysElement = "Assays";
            public const String AssayElement = "Assay";
            public const String AssayType = "Type";
        }

        public static class Component
        {
            public const String DefaultDatabank = "System:SIMSCI";
            /// <summary>
            /// The two default units pair with the two variable types below: "K" goes with
            /// NBPVarType "Temperature", and "SG" goes with SGVarType "Std_Liq_Density".
            /// </summary>
            public const String DefaultNBPUnit = "K";
            public const String DefaultSGUnit = "SG";
            public const String NBPVarType = "Temperature";
            public const String SGVarType = "Std_Liq_Density";
            /// <summary>
            /// A finite value rather than NaN, so == and ordinary comparisons against this constant
            /// behave as for any other number.
            /// </summary>
            public const Double UndefinedDouble = -1.5E+35;
        }

        public static class CutSetXmlProperties // the tag values in the xml files use these
        {
            public const string Type = "Type";

            public const string Description = "Description";

            public const String NumberOfCuts = "NumberOfCuts";

            public const String DisplayUnits = "DisplayUnits";

            public const String InitialTemperature = "InitialTemperature";

            public const String DataEntrySelection = "DataEntrySelection";

            public const String ComponentNamePrefix = "ComponentNamePrefix";

            public const String CutSetIntervals = "CutSetIntervals";
        }

        public static class DatabankKeys
        {
            /// <summary>
            /// Uses the same three-key shape as SimulationTemplate: a unique key, a browse key and
            /// a browse-filter key.
            /// </summary>
            public const String UniqueKey = "DatabankList";
            public const String BrowseKey = "Databank";
            public const String BrowseFilterKey = "DatabankInfo";
            /// <summary>
            /// The text is "Add-onName", with a hyphen, so it differs from the member name.
            /// </summary>
            public const string AddOnName = "Add-onName";
        }

        public static class FaultCodes
        {
            public const string LicenseErrorFaultCode = "LicenseError";
            public const string ApplicationStateFaultCode = "ApplicationState";
        }

        public static class FileExtension
        {
            /// <summary>
            /// Both extensions include the leading dot, the same form Path.GetExtension returns, so
            /// its result can be compared with them directly.
            /// </summary>
            public const string LibraryFileDefaultFormat = ".libx";
            public const string SimulationFileDefaultFormat = ".simx";
        }

        public static class FluidTypeUOMXmlProperties // the tag values in the xml files use these
        {
            public const String TemperatureDisplayUOM = "TemperatureDisplayUOM";

            public const String GravityDisplayUOM = "GravityDisplayUOM";
        }

        public static class Font
        {
            /// <summary>
            /// Every font value is a string, including the size "13", so code that needs the size
            /// as a number must parse it.
            /// </summary>
            public const String DefaultObjectFontSize = "13";
            public const String DefaultObjectFontFamily = "Segoe UI";
            public const String DefaultObjectFontWeight = "Normal";
            public const String DefaultObjectFontStyle = "Normal";
        }

        public static class Idata
        {
            public const Int64 QueuedSubscription = -999;
        }

        public static class PaneType
        {
            public const String ModelEditor = "ModelEditor";
            public const String ModelHelp = "ModelHelp";
            public const String PropertyInspector = "PropertyInspector";
            public const String Trend = "Trend";
            public const String Profile = "Profile";
            public const String Table = "Table";
            public const String StaticTable = "StaticTable";
            public const String VariableProperties = "VariableProperties";
            public const String HeatCurve = "HeatCurve";
            public const String PhaseEnvelope = "PhaseEnvelope";
            public const String BVLEDiagram = "BVLEDiagram";
            public const String TernaryPhaseDiagram = "TernaryPhaseDiagram";
            public const String MiniInspector = "MiniInspector";
            /// <summary>
            /// This is the one member of PaneType whose text does not equal its name: the value is
            /// "TemperatureDependentPlot", without the "PaneName" suffix.
            /// </summary>
            public const String TemperatureDependentPlotPaneName = "TemperatureDependentPlot";
            public const String CaseStudy = "CaseStudy";
        }

        public static class Panes
        {

            public const String CaseStudyEditorView = "CaseStudyEditorView";

            public const String CaseStudyManagerView = "CaseStudyManagerView";

            public const String OptimizationSetEditorView = "OptimizationSetEditorView";

            public const String OptimizationSetManagerView = "OptimizationSetManagerView";

            public const String SnapshotManagerView = "SnapshotManagerView";

            public const String ScenarioManagerView = "ScenarioManagerView";

            public const String ScenarioEditorView = "ScenarioEditorView";

            public const String HistoryManagerView = "HistoryManagerView";

            public const String RolesView = "RolesView";

            public const String UOMSlateView = "UOMSlateView";

            public const String ExternalDataManagerView = "ExternalDataManagerView";

            public const String TagCollectionEditorView = "TagCollectionEditorView";

            public const String TagCollectionTransferView = "TagCollectionTransferView";

            public const String MelnovoConfigurationView = "MelnovoConfigurationView";

            public const string ErrorList = "ErrorList";

            public const string LogView = "LogView";

            public const String SearchResult = "SearchResult";

            public const String SpecificationSet = "SpecificationSet";

            public const String SnapshotCompareView = "SnapshotCompareView";

            public const String DebugMetrics = "DebugMetrics";

            /// <summary>
            /// The tag collection pane's initial box starts at (280, 190) and is 400 wide by 600
            /// high, so its far corner falls at (680, 790).
            /// </summary>
            public const Int32 TagCollectionPaneInitialX = 280;

            public const Int32 TagCollectionPaneInitialY = 190;

            public const Int32 TagCollectionPaneInitialHeight = 600;

            public const Int32 TagCollectionPaneInitialWidth = 400;
        }

        public static class RepositoryKeys
        {
            /// <summary>
            /// The key text is "SlateName", not the member's own name.
            /// </summary>
            public const String AttributeNameKey = "SlateName";
        }

        public static class SimulationTemplate
        {
            public const String UniqueKey = "SimulationTemplates";
            public const String BrowseKey = "SimulationTemplate";
            public const String BrowseFilterKey = "SimulationTemplatesInfo";
        }

        public static class TrackDefaultValue
        {
            /// <summary>
            /// Both values use underscores, unlike most keys in this class.
            /// </summary>
            public const String TrackDefaultValueFromType = "Track_Default";
            public const String StopTrackingDefaultValueFromType = "Stop_Tracking_Default";
        }

        public static class UOW
        {
            public const String LongOperationId = "LongOperationId";
            public const String LongOperationNamespace = "LongOperation:";
        }

        public static class Uom
        {
            /// <summary>
            /// 101.325 is one standard atmosphere in kilopascals, and 8760 is 365 × 24, the number
            /// of hours in a 365-day year.
            /// </summary>
            public const double PressureBasisBaseValue = 101.325;
            public const double AnnualBasisBaseValue = 8760.0;
            public const String RepositorySlate = "Repository";
            /// <summary>
            /// "Simulation" is the same text as EntityNames.Simulation.
            /// </summary>
            public const String SimulationSlate = "Simulation";
        }

        public static class VariableReference
        {
            /// <summary>
            /// The temp variable name
            /// </summary>
            public const String TempVarName = "@Temp";
            /// <summary>
            /// All the widths are Double. Only DescriptionTextCutOffLimit is an Int32.
            /// </summary>
            public const Double DefaultWidth = 209;
            public const Double UnitsWidth = 50;
            public const Double MaxValueWidth = 79;
            public const Double MaxDescriptionWidth = 215;
            public const Double ValueMinWidth = 50;
            public const Double WidthMultiplier = 30;
            public const Double TotalWidthMultiplier = 50;
            public const Double DescriptionAdjustmentOffset = 1;
            public const Int32 DescriptionTextCutOffLimit = 30;
        }

        /// <summary>The keys of a component's pure-component data that say which of its fields may be edited.</summary>
        public const string EditableAttributes = "EditableAttributes";

        public const string IsEditable = "IsEditable";

        /// <summary>The justification the code gives where it suppresses an analyzer message.</summary>
        public const string SuppressionJustification = "Reviewed: the design is intended.";
    }
}
