/*
 * Holds a user's settings with change notification and IEditorSetting members. These cover the
 * default template, role and UOM slate names, display precision and threshold, theme and
 * background, and which panes and panels are shown. They also cover ribbon fill, border and font
 * styling, which value groups snapshots include, script choices, and canvas grid, guideline and
 * ruler options.
 */
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataModel;
using System.Xml.Serialization;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IUserPreferences : System.ComponentModel.INotifyPropertyChanged, IEditorSetting
    {

        string DefaultSimulationTemplateName { get; set; }

        string SelectedRoleName { get; set; }

        bool ShowSimManagerFilterView { get; set; }

        /// <summary>
        /// The one method here; it takes a single visibility flag rather than exposing a property.
        /// </summary>
        void VisibleViewPanes(bool isVisible);

        /// <summary>
        /// An integer count, while the threshold below is a double.
        /// </summary>
        int GlobalDisplayPrecision { get; set; }

        double GlobalThresholdDisplayValue { get; set; }

        bool IsDataGridSetFocusDisabled { get; set; }

        string BackgroundColor { get; set; }

        string DefaultUomSlate { get; set; }

        bool IsAlarmPanelChecked { get; set; }

        bool IsBridgingChecked { get; set; }

        bool IsDataValueBorderVisible { get; set; }

        bool IsFromTheme { get; set; }

        bool IsHelpViewEnabled { get; set; }

        bool IsHomePageChecked { get; set; }

        bool IsKeywordPaneVisible { get; set; }

        bool IsKeywordViewChecked { get; set; }

        bool IsModelEditorChecked { get; set; }

        bool IsFillColorPickerEnabled { get; set; }

        bool IsOutlineColorPickerEnabled { get; set; }

        bool IsTextColorPickerEnabled { get; set; }

        /// <summary>
        /// Nullable, so null is a valid stored value distinct from any color; the other ribbon
        /// colors are strings.
        /// </summary>
        System.Windows.Media.Color? RibbonFillColor { get; set; }

        string RibbonBorderColor { get; set; }

        /// <summary>
        /// Border style is an int, while border thickness and font size are strings.
        /// </summary>
        int RibbonBorderStyle { get; set; }

        string RibbonBorderThickness { get; set; }

        string RibbonFontType { get; set; }

        string RibbonFontSize { get; set; }

        string RibbonFontColor { get; set; }

        /// <summary>
        /// Bold, italic and underline are three independent flags, so any mix of them can be set.
        /// </summary>
        bool IsBoldChecked { get; set; }

        bool IsItalicChecked { get; set; }

        bool IsUnderlineChecked { get; set; }

        string HelpMode { get; set; }

        bool IsLogChecked { get; set; }

        bool IsMiniInspectorChecked { get; set; }

        bool IsMiniInspectorGroupDisabled { get; set; }

        bool IsMiniInspectorVirtualizationDisabled { get; set; }

        bool IsModelLibraryChecked { get; set; }

        bool IsRequiredBadgesVisible { get; set; }

        bool IsShowHideLibraryViewEnabled { get; set; }

        bool IsShowingBalloonMessageChecked { get; set; }

        bool IsSimulationManagerChecked { get; set; }

        bool IsSimulationManagerPaneVisible { get; set; }

        /// <summary>
        /// The snapshot flags are separate booleans, one per kind of data, so each can be switched
        /// on its own.
        /// </summary>
        bool IsSnapshotExternalTagDataChecked { get; set; }

        bool IsSnapshotLoadHistoryChecked { get; set; }

        bool IsSnapshotRealParameterValuesChecked { get; set; }

        bool IsSnapshotVariableCalculatedValuesChecked { get; set; }

        bool IsInvariantDataChecked { get; set; }

        bool IsLibraryModelSelectionChange { get; set; }

        bool IsSnapshotVariableSpecificationStatusChecked { get; set; }

        bool IsSnapshotVariableSpecifiedValuesChecked { get; set; }

        bool IsSnapshotVariableStateValuesChecked { get; set; }

        bool IsStatusBarChecked { get; set; }

        string SelectedScriptFileName { get; set; }

        string SelectedTheme { get; set; }

        bool ShowGridLines { get; set; }

        bool ShowGuidelines { get; set; }

        bool ShowRulers { get; set; }

        bool ShowScriptConsoleWindow { get; set; }

        /// <summary>
        /// Grid snapping stands apart from ShowGridLines, and each can be set without the other.
        /// </summary>
        bool SnapToGrid { get; set; }
    }
}
