/*
 * Collects shared constants for the client: pane names, filter and role labels, dialog captions
 * and user-facing error texts, property keys for connectors and models, and enums naming canvas,
 * parameter, theme and solver settings. Everything is static, so callers write CommonConstants.X
 * or CommonConstants.EnumName.Member. Const members are copied into each compiled caller, so
 * changing one requires rebuilding every assembly that uses it. The static readonly header name
 * and the WorkInProgress property are read at run time instead.
 */
using System;
using System.Collections.Generic;

namespace SimCentral.Client.DataServices.Helpers
{
    public static class CommonConstants
    {
        /// <summary>
        /// Enum members here are numbered from 0 in declaration order, so TableModel is 0 and
        /// TableVarParam is 1. Reordering or inserting members changes the number of any value
        /// stored or compared as an integer.
        /// </summary>
        public enum TableItemType { TableModel, TableVarParam }
        /// <summary>
        /// This is typed as int while the other numeric constants here are double, so arithmetic
        /// with it stays integral unless it is mixed with a double.
        /// </summary>
        public const int TrendBoundaryInterval = 200;
        public const string TableInvalidValue = "-"; // It can be used across the applications.
        public const double ModelHeightAdjustment = 22.0;
        public const string TargetPortLength = "TargetPortLength";
        public const string SourcePortLength = "SourcePortLength";
        public const string DefaultMiniInspectorPaneName = "MiniInspector";
        public const string DefaultPropertyInspectorPaneName = "PropertyInspector";
        public const string DefaultTrendPaneName = "Trend";
        public const string DefaultProfilePaneName = "Profile";
        public const string DefaultModelEditorPaneName = "ModelEditor";
        public const string DefaultTemperatureDependentPlotPaneName = "TemperatureDependentPlot";
        public const string DefaultCaseStudyPlotPaneName = "CaseStudy";

        public const string SnapshotComparer = "SnapshotComparer";

        public const string DefaultCreateFilterText = "Create Filter...";
        public const string DefaultRoleName = "No Role";
        public const string DefaultSimManagerFilterType = "SimManager";
        public const string DefaultModelLibraryFilterType = "ModelLibrary";
        public const string DefaultRole = "Simulation Building";
        public const string DefaultBuildCustomFilterLabel = "Use Quick Filter";
        public const string DefaultRootFilterShowHideAll = "Show/Hide All";
        public const string DefaultRootFilterModels = "Models";
        public const string ProductName = "SimCentral";
        public const string DefaultVariableTimeSeriesName = "Select";
        /// <summary>
        /// This string equals ErrorType.NotSolved.ToString(), so the string and the enum member
        /// convert into each other through Enum.Parse.
        /// </summary>
        public const string NotSolved = "NotSolved";
        public const string DeleteAll = "Delete All";
        public const string Cancel = "Cancel";
        public const string JustThis = "Just This";
        public const string JustThese = "Just These";
        public const double DataSize = 120;
        public const string CanvasPane = "canvasDesignerPane";
        public const string CanvasSplitPaneName = "CanvasViewSplitPane";
        public const string DefaultConfiguredModelName = "[None]";
        public const double PositionAnimationValue = 0.0001;

        public const string DefaultMenuOptionForParameter = "(Default)";

        public const string Ok = "Ok";
        public const string AppError = "Application Error";
        public const string Exit = "Exit";
        public const string ConnectionError = "Connection Error";
        public const string LicenseConnectionErrorExitMsg = "The client can be exited by pressing the exit button.";
        public const string LicenseConnectionErrorConfigureOrExitMsg = "You can either reconfigure the license or exit the application.";
        /// <summary>
        /// Adjacent literals joined with + form one compile-time constant, and the embedded \n
        /// breaks the text into separate lines.
        /// </summary>
        public const string Enable64BitMsg = "MELNOVO Process Simulation is unable to start as the default .Net framework" +
                                              " on this computer may have been set to run in 32 bit mode. " +
                                              "MELNOVO Process Simulation supports 64 bit only.\n" + "Please contact MELNOVO support.";
        /// <summary>
        /// The layout relies on \n breaks and runs of spaces to indent the numbered steps, so
        /// trimming or collapsing whitespace would flatten the list.
        /// </summary>
        public const string ServiceNotFound = "Cannot connect to the MELNOVO Process Simulation Server. Please try the following steps in order" +
            ":\n\n   1.   Try again as the server and services may need more time to start.\n   2.   Press Configure on the MELNOVO Process" +
            " Simulation Configurator to restart the services.\n         When \"Services started successfully\" appears then try" +
            " again.\n   3.   If using a firewall, check that the watchdog services firewall ports are\n        enabled and then restart services using" +
            " the configurator" +
            " per step 2.\n\n" +
            "If you still cannot connect to the server please contact ZaldeLin support.";
        public const string MissingModelType = "Unresolved Model Types";
        public const string UnlicensedLibraries = "Unlicensed Libraries";
        public const string ModuleConnectionErrorMsg = "Not able to connect to the MELNOVO Process Simulation server component. Please restart the application." +
                                        " If the issue persists, please contact MELNOVO support.";
        public const string ModuleStartupErrorMsg = "MELNOVO Process Simulation cannot start server component. Please repair/reinstall the product." +
                                       " If the issue persist, please contact MELNOVO support.";
        /// <summary>
        /// The first literal ends with two spaces so the sentences stay separated once the parts
        /// are joined.
        /// </summary>
        public const string UnexpectedApplicationError = "An unexpected application error occurred due to an uncaught exception.  " +
                                                         "If the issue persist, please contact the ZaldeLin support and include the following exception information.";

        public const string DefaultCurrentSlate = "No Slate";
        public const string WorkInProgressKey = "WIP";
        public const string WorkInProgressLastItem = "LAST";
        public const string WorkgroupId = "WorkGroupId";
        public const string WorkgroupCount = "WorkGroupCount";

        public const string WorkgroupGlobalId = "GlobalId";

        /// <summary>
        /// Every read of this expression-bodied property builds a new dictionary, so callers may
        /// change their copy freely. WorkgroupId holds the user name read at that moment, and the
        /// other three entries start empty.
        /// </summary>
        public static Dictionary<string, string> WorkInProgress => new Dictionary<string, string>()
        {
            {WorkInProgressKey, string.Empty},
            {WorkgroupId, Environment.UserName},
            {WorkgroupCount, string.Empty},
            {WorkgroupGlobalId, string.Empty},
        };
        public const string ToPort = "ToPort";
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
        /// Declared static readonly rather than const, so its value is read at run time and is not
        /// copied into calling assemblies.
        /// </summary>
        public static readonly string SimulationTemplateHeaderName = "Create a new simulation";

        #region Enums

        /// <summary>
        /// Nested enums are reached through the class, as in CommonConstants.BorderStyle.Dash; here
        /// Solid is 0 and Dot is 4.
        /// </summary>
        public enum BorderStyle
        {
            Solid,
            Dash,
            DashDot,
            DashDotDot,
            Dot
        }
        public enum Canvas
        {
            FontSize,
            FontFamily,
            FontBold,
            FontItalic,
            ObjectTextColor,
            ShowConnectorLabel,
            ShowModelLabel,
            Underline
        }

        /// <summary>
        /// The trailing comma after the last member is allowed and adds no member.
        /// </summary>
        public enum ConnectorProperty
        {
            ConnectorColor,
            ConnectorStyle,
            ConnectorThickness,
        }

        /// <summary>
        /// NoError is 0, so a default-initialized ErrorType reads as no error.
        /// </summary>
        public enum ErrorType
        {
            NoError, Syntax, Semantic, NotSquare, NotSolved
        };

        public enum FillColor
        {
            ModelFillColor,
            ModelBorderColor,
            ModelBorderSize,
            ModelBorderlineStyle,
        }

        public enum LabelPreference
        {
            ShowModelLabel,
            ShowConnectorLabel,
            IsLabelPositionLocked
        }

        public enum LibraryNamespace
        {
            Sim,
            Lib
        }
        public enum ModelClassification
        {
            Model,
            Port,
        }

        public enum ModelGraphicalObject
        {
            ParentCanvas,
            MyCanvas,
            Icons,
            Default
        }

        /// <summary>
        /// All seven prefixes end in a colon. Sim and Lib repeat the LibraryNamespace member names
        /// with that colon added.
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
        /// The members are mostly alphabetical, but DefaultMinValue and DefaultMaxValue follow
        /// Value at the end. So Value is 24 and they are 25 and 26; moving them into alphabetical
        /// place would renumber every member after them.
        /// </summary>
        public enum Parameter
        {
            AllowMinMaxEdit,
            AllowUomEdit,
            BadgeColor,
            DefaultValue,
            DisplayUnits,
            HasError,
            InternalUnit,
            IsChangeRequired,
            IsParameterEnumerationType,
            IsParameterReadOnly,
            IsSetByUser,
            MinValue,
            MaxValue,
            ParameterDataTypes,
            ParameterEnumValues,
            ParameterErrorMessage,
            ParameterType,
            ServerDefaultValue,
            ServerDisplayUnits,
            ServerMaxValue,
            ServerMinValue,
            ServerParameterEnumValues,
            ServerParameterTooltip,
            ServerParameterType,
            Value,
            DefaultMinValue,
            DefaultMaxValue
        };

        public enum RepositoryLibraryContextMenuItem { Create, Rename, Delete, Import, Export };
        public enum RepositoryLibraryType { ZaldeLin, Shapes, References };
        /// <summary>
        /// The enum shares its name with its first member, so the full reference is
        /// CommonConstants.ShapeFillColor.ShapeFillColor.
        /// </summary>
        public enum ShapeFillColor
        {
            ShapeFillColor,
            ShapeBorderSize,
            ShapeBorderColor,
            ShapeBrush,
            ShapeDefaultBorderColor,
            ShapeDefaultBorderSize
        }

        /// <summary>
        /// The enum has a single member, so its only value is also its default.
        /// </summary>
        public enum ShapesBorderStyle
        {
            ShapeBorderStyle
        }
        /// <summary>
        /// The Description attributes carry display text, which differs from the member name only
        /// for FluidFlow ("Fluid Flow"). Code that uses ToString gets the unspaced member name.
        /// </summary>
        public enum SimulationMode
        {
            [System.ComponentModel.Description("Process")]
            Process,
            [System.ComponentModel.Description("Dynamics")]
            Dynamics,
            [System.ComponentModel.Description("Fluid Flow")]
            FluidFlow
        }


        /// <summary>
        /// Solved is 0, so a field of this type that was never assigned reads as Solved.
        /// </summary>
        public enum SolvedStatusReason
        {
            Solved,
            ReachedMinMaxBoundary,
            Stale,
            UnderOrOverspecified,
            Orphan,
            NoUniqueSolution,
            FailedToSolve
        }
        /// <summary>
        /// None is 0 and is therefore the default value.
        /// </summary>
        public enum SpecificationLockOptions
        {
            None, Always, AtleastOne
        };

        public enum TextBoxProperty
        {
            TextBoxBorderStyle,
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

        /// <summary>
        /// Dark is 0, so an unset Theme value means Dark.
        /// </summary>
        public enum Theme
        {
            Dark, Light, Green, Blue
        }



        /// <summary>
        /// Declaration order is not duration order: Days is 3, after Seconds, so sorting by numeric
        /// value does not sort by length of time.
        /// </summary>
        public enum TimeSpanOptions
        {
            Hours,
            Minutes,
            Seconds,
            Days
        }
        /// <summary>
        /// The descriptions give display text, and HoursMinutesSeconds is shown as "HH:MM:SS".
        /// </summary>
        public enum TrendTickFormat
        {
            [System.ComponentModel.DescriptionAttribute("Decimal")]
            Decimal,
            [System.ComponentModel.DescriptionAttribute("HH:MM:SS")]
            HoursMinutesSeconds
        }
        public enum UowOwner { DirectOwner, OwnerAncestor };
        /// <summary>
        /// Each Description holds an interface-style name such as "IData", which is read through
        /// DescriptionAttribute rather than from the member name.
        /// </summary>
        public enum WcfEndpointType
        {
            [System.ComponentModel.DescriptionAttribute("ISimSession")]
            SimSession,
            [System.ComponentModel.DescriptionAttribute("IData")]
            Data,
            [System.ComponentModel.DescriptionAttribute("IBrowse")]
            Browse
        }
        /// <summary>
        /// On is 0, so the default value of this enum is On.
        /// </summary>
        public enum SolveSufficiencyEnabled { On, Off };
        #endregion Enums
    }
}
