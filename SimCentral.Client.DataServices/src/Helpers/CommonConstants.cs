/*
 * Collects the shared constants of the client data services: display and message texts, string
 * keys for property dictionaries, pane names, enums for graphical settings, parameter fields and
 * solve states, and a getter that builds a work-in-progress dictionary. The only state is that
 * dictionary, and it is rebuilt on every read. The const strings and numbers are copied into each
 * calling assembly when that assembly is built, so a changed value reaches only code rebuilt
 * against it. The one static readonly field is read at run time instead. Several enums give a
 * single value more than one name, so numbers, not names, are what compare equal.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace SimCentral.Client.DataServices.Helpers
{
    public static class CommonConstants
    {
        public const int TrendBoundaryInterval = 200;
        public const string TableInvalidValue = "-";

        public const double ModelHeightAdjustment = 22.0;

        public const string TargetPortLength = "TargetPortLength";

        // The show options of a variable reference or flowsheet equation, as its graphical object keeps them.
        public const string IsNameHidden = "IsNameHidden";
        public const string IsUnitsHidden = "IsUnitsHidden";
        public const string ShowDescription = "ShowDescription";
        public const string ShowSpecification = "ShowSpecification";
        public const string IsFormulaHidden = "IsFormulaHidden";
        /// <summary>
        /// SourcePortLength pairs with TargetPortLength declared above, although it sits in this
        /// group of show options.
        /// </summary>
        public const string SourcePortLength = "SourcePortLength";

        public const string DefaultMiniInspectorPaneName = "MiniInspector";
        public const string DefaultPropertyInspectorPaneName = "PropertyInspector";
        public const string DefaultTrendPaneName = "Trend";
        public const string DefaultProfilePaneName = "Profile";
        public const string DefaultModelEditorPaneName = "ModelEditor";
        public const string DefaultTemperatureDependentPlotPaneName = "TemperatureDependentPlot";
        public const string DefaultCaseStudyPlotPaneName = "CaseStudy";
        public const string SnapshotComparer = "SnapshotComparer";

        /// <summary>
        /// DefaultRoleName ("No Role") and DefaultRole ("Simulation Building") are distinct values,
        /// so one cannot stand in for the other.
        /// </summary>
        public const string DefaultCreateFilterText = "Create Filter...";
        public const string DefaultRoleName = "No Role";
        public const string DefaultSimManagerFilterType = "SimManager";
        public const string DefaultModelLibraryFilterType = "ModelLibrary";
        public const string DefaultRole = "Simulation Building";
        public const string DefaultBuildCustomFilterLabel = "Use Quick Filter";

        public const string DefaultRootFilterShowHideAll = "Show/Hide All";
        public const string DefaultRootFilterModels = "Models";

        public const string ProductName = "SimCentral";

        /// <summary>
        /// NotSolved has the same text as the name of ErrorType.NotSolved below, so
        /// ErrorType.NotSolved.ToString() yields this exact string.
        /// </summary>
        public const string DefaultVariableTimeSeriesName = "Select";
        public const string NotSolved = "NotSolved";

        /// <summary>
        /// JustThis and JustThese are the singular and plural forms of the same choice, next to
        /// DeleteAll and Cancel.
        /// </summary>
        public const string DeleteAll = "Delete All";
        public const string Cancel = "Cancel";
        public const string JustThis = "Just This";
        public const string JustThese = "Just These";

        // length of connector's main line
        public const double DataSize = 120.0;

        public const string CanvasPane = "canvasDesignerPane";
        public const string CanvasSplitPaneName = "CanvasViewSplitPane";

        public const string DefaultConfiguredModelName = "[None]";

        // for animation on position
        public const double PositionAnimationValue = .0001;

        public const string DefaultMenuOptionForParameter = "(Default)";

        //Wizard Messages
        public const string Ok = "Ok";
        public const string AppError = "Application Error";
        public const string Exit = "Exit";
        public const string ConnectionError = "Connection Error";
        public const string LicenseConnectionErrorExitMsg = "The client can be exited by pressing the exit button.";
        public const string LicenseConnectionErrorConfigureOrExitMsg = "You can either reconfigure the license or exit the application.";
        /// <summary>
        /// String literals joined with + still form a const value; each \n starts a new line in the
        /// resulting text.
        /// </summary>
        public const string Enable64BitMsg = "MELNOVO Process Simulation is unable to start as " +
        "the default .Net framework on this computer may have been set to run in 32 bit mode. " +
        "MELNOVO Process Simulation supports 64 bit only." +
        "\nPlease contact MELNOVO support.";

        /// <summary>
        /// Laid out as numbered steps: \n\n leaves a blank line before and after the list, and the
        /// leading spaces indent each step and its continuation lines.
        /// </summary>
        public const string ServiceNotFound = "Cannot connect to the MELNOVO Process Simulation Server. Please try the following steps in order:" +
              "\n\n   1.   Try again as the server and services may need more time to start." +
              "\n   2.   Press Configure on the MELNOVO Process Simulation Configurator to restart the services." +
              "\n         When \"Services started successfully\" appears then try again." +
              "\n   3.   If using a firewall, check that the watchdog services firewall ports are" +
              "\n        enabled and then restart services using the configurator per step 2." +
              "\n\nIf you still cannot connect to the server please contact ZaldeLin support.";
        
        public const string MissingModelType = "Unresolved Model Types";
        public const string UnlicensedLibraries = "Unlicensed Libraries";
        public const string ModuleConnectionErrorMsg = "Not able to connect to the MELNOVO Process Simulation server component. Please restart the application. If the issue persists, please contact MELNOVO support.";
        public const string ModuleStartupErrorMsg = "MELNOVO Process Simulation cannot start server component. Please repair/reinstall the product. If the issue persist, please contact MELNOVO support.";
        /// <summary>
        /// The two literals are joined with two spaces between the sentences; the exception
        /// information named at the end is not part of this text.
        /// </summary>
        public const string UnexpectedApplicationError = "An unexpected application error occurred due to an uncaught exception.  " +
                                                          "If the issue persist, please contact the ZaldeLin support and include the following exception information.";

        public const string DefaultCurrentSlate = "No Slate";
        /// <summary>
        /// These are the keys of the dictionary that WorkInProgress builds below; WorkgroupGlobalId
        /// maps to the key "GlobalId", which has no Workgroup prefix.
        /// </summary>
        public const string WorkInProgressKey = "WIP";
        public const string WorkInProgressLastItem = "LAST";
        public const string WorkgroupId = "WorkGroupId";
        public const string WorkgroupCount = "WorkGroupCount";
        public const string WorkgroupGlobalId = "GlobalId";

        // PActive Builder
        public const string ToPort = "ToPort";
        /// <summary>
        /// ToPath and FromPath are angle-bracketed tokens, while the names around them are bare;
        /// the brackets are part of the value.
        /// </summary>
        public const string ToPath = "<ToPath>";
        public const string FromPort = "FromPort";
        public const string FromPath = "<FromPath>";
        public const string FromReference = "FromReference";
        public const string ToReference = "ToReference";
        public const string StartPointX = "StartPointPositionX";
        public const string StartPointY = "StartPointPositionY";
        public const string EndPointX = "EndPointPositionX";
        public const string EndPointY = "EndPointPositionY";
        public const string HasMultiplePortSwitch = "HasMultiplePortSwitch";

        /// <summary>
        /// Returns a new dictionary on every read, so a caller can change its copy without
        /// affecting later reads. Only WorkgroupId gets content, the current operating-system user
        /// name from Environment.UserName; the other three keys map to empty strings.
        /// </summary>
        public static Dictionary<string, string> WorkInProgress
        {
            get
            {
                return new Dictionary<string, string>
                {
                    {WorkInProgressKey, string.Empty},
                    {WorkgroupId, System.Environment.UserName},
                    {WorkgroupCount, string.Empty},
                    {WorkgroupGlobalId, string.Empty}
                };
            }
        }

        /// <summary>
        /// This field is static readonly rather than const, so its value is read at run time and
        /// other assemblies see a changed text without being rebuilt.
        /// </summary>
        public static readonly string SimulationTemplateHeaderName = "Create a new simulation";

        public enum BorderStyle
        {
            Solid = 0,
            Dash = 1,
            DashDot = 2,
            DashDotDot = 3,
            Dot = 4,
            /// <summary>
            /// Dashed is another name for Dash, value 1. Parsing either name gives 1, but
            /// formatting the value 1 may produce either name, so ToString() is not a reliable way
            /// to tell them apart.
            /// </summary>
            Dashed = Dash
        }

        public enum Canvas
        {
            /// <summary>
            /// Canvas and LabelPreference both have ShowModelLabel and ShowConnectorLabel, but with
            /// different numbers (6 and 5 here, 0 and 1 there), so a value of one enum must not be
            /// cast to the other.
            /// </summary>
            FontSize = 0,
            FontFamily = 1,
            FontBold = 2,
            FontItalic = 3,
            ObjectTextColor = 4,
            ShowConnectorLabel = 5,
            ShowModelLabel = 6,
            Underline = 7,
        }

        public enum ConnectorProperty
        {
            ConnectorColor = 0,
            ConnectorStyle = 1,
            ConnectorThickness = 2
        }

        public enum ErrorType
        {
            NoError = 0,
            Syntax = 1,
            Semantic = 2,
            NotSquare = 3,
            NotSolved = 4
        }

        /// <summary>
        /// Only the first member is numbered and the rest count on from it, so ModelBorderlineStyle
        /// is 3. The same holds for ShapeFillColor and TextBoxProperty, and inserting a member in
        /// the middle shifts every later value.
        /// </summary>
        public enum FillColor
        {
            ModelFillColor = 0,
            ModelBorderColor,
            ModelBorderSize,
            ModelBorderlineStyle
        }

        public enum LabelPreference
        {
            ShowModelLabel = 0,
            ShowConnectorLabel = 1,
            IsLabelPositionLocked = 2
        }

        /// <summary>
        /// Sim and Lib match NamespacePrefix.Sim and NamespacePrefix.Lib below, but without the
        /// trailing colon.
        /// </summary>
        public enum LibraryNamespace
        {
            Sim,
            Lib
        }

        public enum ModelClassification
        {
            Model,
            Port
        }

        public enum ModelGraphicalObject
        {
            ParentCanvas,
            MyCanvas,
            Icons,
            Default
        }

        /// <summary>
        /// Each prefix already ends in a colon, so nothing has to be added between the prefix and
        /// the name that follows it.
        /// </summary>
        public static class NamespacePrefix
        {
            public const string Sim = "Sim:";
            public const string Lib = "Lib:";
            public const string Filter = "Filter:";
            public const string Role = "Role:";
            public const string Comp = "Comp:";
            public const string Uom = "Uom:";
            public const string LongOperation = "LongOperation:";
        }

        /// <summary>
        /// Parameter fields are numbered 0 to 26 with no gaps. Each Server member has a number
        /// apart from its unprefixed twin, for example DisplayUnits is 4 and ServerDisplayUnits is
        /// 18.
        /// </summary>
        public enum Parameter
        {
            AllowMinMaxEdit = 0,
            AllowUomEdit = 1,
            BadgeColor = 2,
            DefaultValue = 3,
            DisplayUnits = 4,
            HasError = 5,
            InternalUnit = 6,
            IsChangeRequired = 7,
            IsParameterEnumerationType = 8,
            IsParameterReadOnly = 9,
            IsSetByUser = 10,
            MinValue = 11,
            MaxValue = 12,
            ParameterDataTypes = 13,
            ParameterEnumValues = 14,
            ParameterErrorMessage = 15,
            ParameterType = 16,
            ServerDefaultValue = 17,
            ServerDisplayUnits = 18,
            ServerMaxValue = 19,
            ServerMinValue = 20,
            ServerParameterEnumValues = 21,
            ServerParameterTooltip = 22,
            ServerParameterType = 23,
            Value = 24,
            DefaultMinValue = 25,
            DefaultMaxValue = 26,
        }

        public enum RepositoryLibraryContextMenuItem
        {
            Create,
            Rename,
            Delete,
            Import,
            Export
        }

        public enum RepositoryLibraryType
        {
            ZaldeLin,
            Shapes,
            References
        }

        public enum ShapeFillColor
        {
            /// <summary>
            /// A member may share its enum's name in C#. ShapeFillColor.ShapeFillColor is 0, and
            /// the others count up to ShapeDefaultBorderSize at 5.
            /// </summary>
            ShapeFillColor = 0,
            ShapeBorderSize,
            ShapeBorderColor,
            ShapeBrush,
            ShapeDefaultBorderColor,
            ShapeDefaultBorderSize
        }

        public enum ShapesBorderStyle
        {
            ShapeBorderStyle = 0
        }

        /// <summary>
        /// Dynamic and Lab are extra names for Dynamics, value 1, so all three compare equal and
        /// parsing any of them yields the same mode.
        /// </summary>
        public enum SimulationMode
        {
            [Description("Process")]
            Process,
            [Description("Dynamics")]
            Dynamics,
            [Description("Fluid Flow")]
            FluidFlow,
            /// <summary>
            /// Ghost, value 3, has no Description attribute, so a lookup of that attribute finds
            /// nothing for it, unlike the three modes above.
            /// </summary>
            Ghost,
            Dynamic = Dynamics,

            // The test API's name (049) for the mode whose solver runs on its own clock.
            Lab = Dynamics,
        }

        public enum SolveSufficiencyEnabled
        {
            /// <summary>
            /// On is 0 and Off is 1, the reverse of the usual zero-for-false convention; every
            /// alias below maps to one of these two values.
            /// </summary>
            On = 0,
            Off = 1,

            // The test API's names (049): automatic solve is on, manual solve is off.
            Enabled = On,
            Automatic = On,
            Yes = On,
            Disabled = Off,
            Manual = Off,
        }

        public enum SolvedStatusReason
        {
            /// <summary>
            /// default(SolvedStatusReason) is Solved, because None is 7 and not 0, so a field that
            /// is never set reads as Solved.
            /// </summary>
            Solved = 0,
            ReachedMinMaxBoundary = 1,
            Stale = 2,
            UnderOrOverspecified = 3,
            Orphan = 4,
            NoUniqueSolution = 5,
            FailedToSolve = 6,
            None = 7,
            NotApplicable = 8,
            Unsolved = 9,
            Assembly = 10,
            StrongTear = 11,
            Both = 12
        }

        public enum SpecificationLockOptions
        {
            /// <summary>
            /// Here None is 0, so an unset value means no lock option.
            /// </summary>
            None = 0,
            Always = 1,
            AtleastOne = 2
        }

        public enum TableItemType
        {
            TableModel = 0,
            TableVarParam = 1,
        }

        public enum TextBoxProperty
        {
            TextBoxBorderStyle = 0,
            TextBoxBorderColor,
            TextBoxBorderThickness,
            TextBoxFontSize,
            TextBoxFontType,
            TextBoxFontBold,
            TextBoxFontItalic,
            TextBoxFontUnderline,
            TextBoxFillColor,
            TextBoxFontColor
        }

        public enum Theme
        {
            Dark = 0,
            Light = 1,
            Green = 2,
            Blue = 3
        }
        
        public enum TimeSpanOptions
        {
            Hours,
            Minutes,
            Seconds,
            Days
        }

        public enum TrendTickFormat
        {
            [Description("Decimal")]
            Decimal,
            [Description("HH:MM:SS")]
            HoursMinutesSeconds,
        }

        /// <summary>
        /// The members are numbered by position, DirectOwner 0 through User 3; the blank lines and
        /// the comment do not change the count.
        /// </summary>
        public enum UowOwner
        {
            DirectOwner,
            OwnerAncestor,

            Self,

            // The reference's own owner object (a tag mapping's: its tag collection).
            User
        }

        public enum WcfEndpointType
        {
            /// <summary>
            /// Each Description holds an interface-style name that differs from the member name,
            /// for example Data carries IData; code that reads the attribute gets that text rather
            /// than the member name.
            /// </summary>
            [Description("ISimSession")]
            SimSession,
            [Description("IData")]
            Data,
            [Description("IBrowse")]
            Browse
        }
    }
}
