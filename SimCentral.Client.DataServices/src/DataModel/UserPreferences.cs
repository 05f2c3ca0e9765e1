namespace SimCentral.Client.DataServices.DataModel
{
    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.DataServices.Interfaces;
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Preferences model bound by views and saved with XmlSerializer. Properties marked XmlIgnore
    /// are display-only state: they are not written on save and keep their field defaults after a
    /// load. Every other public read/write property is saved. XmlSerializer builds the object
    /// through the implicit public parameterless constructor, so the field initializers below are
    /// also the values used for any element missing from an older saved file.
    /// </summary>
    public class UserPreferences : NotificationObject, IUserPreferences, ITestPreferences
    {
        /// <summary>
        /// background color
        /// </summary>
        string backgroundColor = "#00000000";

        /// <summary>
        /// is model library checked
        /// </summary>
        bool isModelLibraryChecked = true;

        /// <summary>
        /// is model editor checked
        /// </summary>
        bool isModelEditorChecked = false;

        /// <summary>
        /// is keyword view checked
        /// </summary>
        bool isKeywordViewChecked = false;

        /// <summary>
        /// is keyword pane visible
        /// </summary>
        bool isKeywordPaneVisible = false;

        /// <summary>
        /// is simulation manager pane visible
        /// </summary>
        bool isSimulationManagerPaneVisible = false;

        /// <summary>
        /// is status bar checked
        /// </summary>
        bool isStatusBarChecked = false;

        /// <summary>
        /// is alarm panel checked
        /// </summary>
        bool isAlarmPanelChecked = false;

        /// <summary>
        /// is help enabled;
        /// </summary>
        bool isHelpViewEnabled = false;

        /// <summary>
        /// Display-only state. Its property is XmlIgnore, so it always starts false.
        /// </summary>
        bool isShowHideLibraryViewEnabled = false;

        /// <summary>
        /// is snapshot configuration item value real parameter values checked
        /// </summary>
        bool isSnapshotRealParameterValuesChecked = false;

        /// <summary>
        /// is snapshot configuration item value load history checked
        /// </summary>
        bool isSnapshotLoadHistoryChecked = false;

        /// <summary>
        /// is invariant data checked
        /// </summary>
        bool isInvariantDataChecked = false;

        /// <summary>
        /// is snapshot configuration item value variable specification status checked
        /// </summary>
        bool isSnapshotVariableSpecificationStatusChecked = false;

        /// <summary>
        /// is snapshot configuration item value variable specified values checked
        /// </summary>
        bool isSnapshotVariableSpecifiedValuesChecked = false;

        /// <summary>
        /// is snapshot configuration item value variable calculated values checked
        /// </summary>
        bool isSnapshotVariableCalculatedValuesChecked = false;

        /// <summary>
        /// is snapshot configuration item value variable state values checked
        /// </summary>
        bool isSnapshotVariableStateValuesChecked = false;

        /// <summary>
        /// is snapshot configuration item value external tag data checked
        /// </summary>
        bool isSnapshotExternalTagDataChecked = false;

        /// <summary>
        /// is simulation manager checked
        /// </summary>
        bool isSimulationManagerChecked;

        /// <summary>
        /// is log checked
        /// </summary>
        bool isLogChecked;

        /// <summary>
        /// is pan enable checked
        /// </summary>
        bool isPanEnableChecked;

        /// <summary>
        /// is canvas tool bar enabled
        /// </summary>
        bool isCanvasToolBarEnabled;

        /// <summary>
        /// is fill color picker enabled
        /// </summary>
        bool isFillColorPickerEnabled = false;

        /// <summary>
        /// is outline color picker enabled
        /// </summary>
        bool isOutlineColorPickerEnabled = false;

        /// <summary>
        /// is text color picker enabled
        /// </summary>
        bool isTextColorPickerEnabled = false;

        /// <summary>
        /// is from theme
        /// </summary>
        bool isFromTheme = false;

        /// <summary>
        /// is bold checked
        /// </summary>
        bool isBoldChecked = false;

        /// <summary>
        /// ribbon fill color
        /// </summary>
        private Nullable<System.Windows.Media.Color> ribbonFillColor;

        /// <summary>
        /// ribbon border color
        /// </summary>
        string ribbonBorderColor;

        /// <summary>
        /// ribbon font color
        /// </summary>
        string ribbonFontColor;

        /// <summary>
        /// ribbon font type
        /// </summary>
        string ribbonFontType;

        /// <summary>
        /// ribbon font size
        /// </summary>
        string ribbonFontSize;

        /// <summary>
        /// Ribbon border style
        /// </summary>
        int ribbonBorderStyle = 0;

        /// <summary>
        /// Ribbon border thickness
        /// </summary>
        string ribbonBorderThickness;

        /// <summary>
        /// is italic checked
        /// </summary>
        bool isItalicChecked = false;

        /// <summary>
        /// is underline checked
        /// </summary>
        bool isUnderlineChecked = false;

        /// <summary>
        /// Indicates show rulers
        /// </summary>
        bool showRulers = false;

        /// <summary>
        /// Indicates show grid lines
        /// </summary>
        bool showGridLines = false;

        /// <summary>
        /// Indicates show guide lines
        /// </summary>
        bool showGuideLines = false;

        /// <summary>
        /// Indicates snap to grid
        /// </summary>
        bool snapToGrid = false;

        /// <summary>
        /// indicates show toolbox script console window
        /// </summary>
        bool showScriptConsoleWindow = false;

        /// <summary>
        /// Preference of diagram having uniform bridging lines
        /// </summary>
        bool isBridgingChecked = false;

        /// <summary>
        /// Record the state of SimulationManager's filter view
        /// </summary>
        bool showSimManagerFilterView = false;

        /// <summary>
        /// Selected role name
        /// </summary>
        private string selectedRoleName;

        /// <summary>
        /// Default simulation template name
        /// </summary>
        private string defaultSimulationTemplateName;

        /// <summary>
        /// Default UOM slate name
        /// </summary>
        private string defaultUomSlate;

        /// <summary>
        /// is global display precision updated
        /// </summary>
        int globalDisplayPrecision = 6;

        /// <summary>
        /// Default display threshold of 1E-9. Unlike GlobalDisplayPrecision, the property over this
        /// field is not marked XmlIgnore, so it is written to and read back from the saved XML.
        /// </summary>
        double globalThresholdDisplayValue = .000000001;

        /// <summary>
        /// selected theme
        /// </summary>
        string selectedTheme = string.Empty;

        /// <summary>
        /// Represents whether check box 'data value' border enabled.
        /// </summary>
        private bool isDataValueBorderVisible = false;
        /// <summary>
        /// Represents whether show balloon message checked
        /// </summary>
        private bool isShowingBalloonMessageChecked = true;

        // Mini inspector preference member variables

        bool isMiniInspectorGroupDisabled;
        /// <summary>
        /// These mini inspector fields have no initializer, so they start false when no saved value
        /// exists.
        /// </summary>
        bool isMiniInspectorVirtualizationDisabled;

        /// <summary>
        /// These default to true, so the mini inspector and home page start checked for a user with
        /// no saved preferences, or a saved file lacking these elements.
        /// </summary>
        bool isMiniInspectorChecked = true;
        /// <summary>
        /// Saved to XML, so a user's unchecked state survives a restart.
        /// </summary>
        bool isHomePageChecked = true;

        /// <summary>
        /// Refers the preference of IsPreferencePersistRequired
        /// </summary>
        bool isPreferencePersistRequired = true;

        /// <summary>
        /// The default is true. Saved to XML.
        /// </summary>
        bool isRequiredBadgesVisible = true;

        /// <summary>
        /// Starts false; saved to XML.
        /// </summary>
        bool isDataGridSetFocusDisabled;

        /// <summary>
        /// Starts false. It is saved like the other non-ignored properties.
        /// </summary>
        bool isLibraryModelSelectionChange;

        /// <summary>
        /// Unlike the SetProperty-based properties, this one raises PropertyChanged on every
        /// assignment, even when the value does not change. This property is not marked XmlIgnore,
        /// so it is saved with the other preferences.
        /// </summary>
        public bool IsLibraryModelSelectionChange
        {
            get { return isLibraryModelSelectionChange; }
            set
            {
                // The field is written before the event is raised, so handlers that read the
                // property see the new value.
                isLibraryModelSelectionChange = value;
                OnPropertyChanged(nameof(IsLibraryModelSelectionChange));

            }
        }
        /// <summary>
        /// Threshold below which a new GlobalThresholdDisplayValue counts as equal to the current
        /// one. It sits four orders of magnitude under the default threshold of 1E-9, so ordinary
        /// user edits of that setting always pass the check.
        /// </summary>
        const double Tolerance = 1E-13;

        /// <summary>
        /// Gets or sets background color.
        /// </summary>
        public string BackgroundColor
        {
            // The default is a color string in WPF's #AARRGGBB form with zero alpha, which means
            // transparent. The value is saved as text; nothing here checks that it parses as a
            // color.
            get { return backgroundColor; }
            set
            {
                SetProperty(ref backgroundColor, value);
            }
        }

        /// <summary>
        /// Gets or sets isBridgingLinesVisible
        /// </summary>
        public bool IsBridgingChecked
        {
            get { return isBridgingChecked; }
            set
            {
                // As with IsLibraryModelSelectionChange, listeners are notified on every
                // assignment, repeated values included. The setting is saved to XML.
                isBridgingChecked = value;
                this.OnPropertyChanged("IsBridgingChecked");
            }
        }

        /// <summary>
        /// Gets or sets is panning to check
        /// </summary>
        [XmlIgnore]
        public bool IsPanEnableChecked
        {
            get { return isPanEnableChecked; }
            set
            {
                // Panning state is XmlIgnore, so it always starts false on load.
                SetProperty(ref isPanEnableChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets isToolBoxToolBarEnabled state
        /// </summary>
        [XmlIgnore]
        public bool IsCanvasToolBarEnabled
        {
            get { return isCanvasToolBarEnabled; }
            set
            {
                SetProperty(ref isCanvasToolBarEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether is help is enabled
        /// </summary>
        [XmlIgnore]
        public bool IsHelpViewEnabled
        {
            get { return isHelpViewEnabled; }
            set
            {
                SetProperty(ref isHelpViewEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets is snapshot configuration item value real parameter values to check
        /// </summary>
        public bool IsSnapshotRealParameterValuesChecked
        {
            get { return isSnapshotRealParameterValuesChecked; }
            set
            {
                SetProperty(ref isSnapshotRealParameterValuesChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets is snapshot configuration item value load history to check
        /// </summary>
        public bool IsSnapshotLoadHistoryChecked
        {
            get { return isSnapshotLoadHistoryChecked; }
            set
            {
                SetProperty(ref isSnapshotLoadHistoryChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets is snapshot configuration item value invariant data to check
        /// </summary>
        public bool IsInvariantDataChecked
        {
            get { return isInvariantDataChecked; }
            set
            {
                SetProperty(ref isInvariantDataChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets is snapshot configuration item value variable specification status to check
        /// </summary>
        public bool IsSnapshotVariableSpecificationStatusChecked
        {
            get { return isSnapshotVariableSpecificationStatusChecked; }
            set
            {
                SetProperty(ref isSnapshotVariableSpecificationStatusChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets is snapshot configuration item value variable specified values to check
        /// </summary>
        public bool IsSnapshotVariableSpecifiedValuesChecked
        {
            get { return isSnapshotVariableSpecifiedValuesChecked; }
            set
            {
                SetProperty(ref isSnapshotVariableSpecifiedValuesChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets is snapshot configuration item value variable calculated values to check
        /// </summary>
        public bool IsSnapshotVariableCalculatedValuesChecked
        {
            get { return isSnapshotVariableCalculatedValuesChecked; }
            set
            {
                SetProperty(ref isSnapshotVariableCalculatedValuesChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets is snapshot configuration item value variable state values to check
        /// </summary>
        public bool IsSnapshotVariableStateValuesChecked
        {
            get { return isSnapshotVariableStateValuesChecked; }
            set
            {
                SetProperty(ref isSnapshotVariableStateValuesChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets is snapshot configuration item value external tag data to check
        /// </summary>
        public bool IsSnapshotExternalTagDataChecked
        {
            get { return isSnapshotExternalTagDataChecked; }
            set
            {
                SetProperty(ref isSnapshotExternalTagDataChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is MODEL LIBRARY checked in ribbon button.
        /// </summary>
        [XmlIgnore]
        public bool IsModelLibraryChecked
        {
            get { return this.isModelLibraryChecked; }
            set
            {
                // Not saved. Each session starts with the model library checked, because the field
                // defaults to true.
                SetProperty(ref isModelLibraryChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is MODEL EDIT checked in ribbon button.
        /// </summary>
        [XmlIgnore]
        public bool IsModelEditorChecked
        {
            get { return this.isModelEditorChecked; }
            set
            {
                SetProperty(ref isModelEditorChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is KEYWORDS VIEW checked in ribbon button.
        /// </summary>
        public bool IsKeywordViewChecked
        {
            get { return this.isKeywordViewChecked; }
            set
            {
                // Saved, unlike IsKeywordPaneVisible. VisibleViewPanes copies the pane state into
                // this property.
                SetProperty(ref isKeywordViewChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is KEYWORDS view pane visible from command
        /// </summary>
        [XmlIgnore]
        public bool IsKeywordPaneVisible
        {
            get { return isKeywordPaneVisible; }
            set
            {
                // Not saved. Each session starts with the keyword pane hidden.
                SetProperty(ref isKeywordPaneVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the 'Required' badges should be 
        /// be shown on required edit controls present in the 'Simulation Properties' 
        /// edit fields.
        /// </summary>
        public bool IsRequiredBadgesVisible
        {
            get { return isRequiredBadgesVisible; }
            set
            {
                SetProperty(ref isRequiredBadgesVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is Mini Inspector checked in ribbon button.
        /// </summary>
        public bool IsMiniInspectorChecked
        {
            get { return this.isMiniInspectorChecked; }
            set
            {
                SetProperty(ref isMiniInspectorChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is Mini Inspector Grouping Disabled.
        /// </summary>
        public bool IsMiniInspectorGroupDisabled
        {
            get { return this.isMiniInspectorGroupDisabled; }
            set
            {
                SetProperty(ref isMiniInspectorGroupDisabled, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is Mini Inspector Virtualization Disabled.
        /// </summary>
        public bool IsMiniInspectorVirtualizationDisabled
        {
            get { return this.isMiniInspectorVirtualizationDisabled; }
            set
            {
                SetProperty(ref isMiniInspectorVirtualizationDisabled, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is DataGrid Set Focus check in ribbon button.
        /// </summary>

        public bool IsDataGridSetFocusDisabled
        {
            get { return this.isDataGridSetFocusDisabled; }
            set
            {
                SetProperty(ref isDataGridSetFocusDisabled, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the 'Home Page' is be checked in the 'View' tab the ribbon button.
        /// </summary>
        public bool IsHomePageChecked
        {
            get { return isHomePageChecked; }
            set
            {
                SetProperty(ref isHomePageChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is SIMULATION MANAGER PANEL VISIBLE checked in ribbon button.
        /// </summary>
        [XmlIgnore]
        public bool IsSimulationManagerPaneVisible
        {
            get { return this.isSimulationManagerPaneVisible; }
            set
            {
                // Not saved. It feeds IsSimulationManagerChecked through VisibleViewPanes.
                SetProperty(ref isSimulationManagerPaneVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is STATUS BAR checked in ribbon button.
        /// </summary>
        public bool IsStatusBarChecked
        {
            get { return this.isStatusBarChecked; }
            set
            {
                SetProperty(ref isStatusBarChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is ALARM PANEL checked in ribbon button.
        /// </summary>
        public bool IsAlarmPanelChecked
        {
            get { return this.isAlarmPanelChecked; }
            set
            {
                SetProperty(ref isAlarmPanelChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is LOG PANEL checked in ribbon button.
        /// </summary>
        public bool IsLogChecked
        {
            get { return this.isLogChecked; }
            set
            {
                SetProperty(ref isLogChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is SHOWING BALLON MESSAGE PANEL checked in ribbon button.
        /// </summary>
        public bool IsShowingBalloonMessageChecked
        {
            get { return this.isShowingBalloonMessageChecked; }
            set
            {
                SetProperty(ref isShowingBalloonMessageChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is SIMULATION MANAGER checked in ribbon button.
        /// </summary>
        public bool IsSimulationManagerChecked
        {
            get { return this.isSimulationManagerChecked; }
            set
            {
                // No initializer, so it defaults to false. Saved to XML.
                SetProperty(ref isSimulationManagerChecked, value);
            }
        }

        /// <summary>
        /// gets or sets global display precision
        /// </summary>
        [XmlIgnore]
        public int GlobalDisplayPrecision
        {
            // Marked XmlIgnore, so after a load this is always the field default of 6 until code
            // sets it again.
            get { return globalDisplayPrecision; }
            set
            {
                SetProperty(ref globalDisplayPrecision, value);
            }
        }

        /// <summary>
        /// Gets or sets the global thredhold precision
        /// </summary>
        public double GlobalThresholdDisplayValue
        {
            get { return globalThresholdDisplayValue; }
            set
            {
                // Exact equality is not used on a double here. A new value is stored only when it
                // differs from the current one by more than Tolerance. Anything closer is dropped
                // without notice: the old value stays and no change event fires. Example: with the
                // default 1E-9, assigning 1.0000001E-9 differs by about 1E-16, so it is ignored;
                // assigning 1E-10 differs by 9E-10, so it is stored and bound views are told.
                if (Math.Abs(globalThresholdDisplayValue - value) > Tolerance)
                {
                    globalThresholdDisplayValue = value;
                    // The event is raised only after the field holds the new value.
                    OnPropertyChanged(nameof(GlobalThresholdDisplayValue));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is fill color picker enabled
        /// </summary>
        [XmlIgnore]
        public bool IsFillColorPickerEnabled
        {
            get { return isFillColorPickerEnabled; }
            set
            {
                SetProperty(ref isFillColorPickerEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if outline color picker is enabled
        /// </summary>
        [XmlIgnore]
        public bool IsOutlineColorPickerEnabled
        {
            get { return isOutlineColorPickerEnabled; }
            set
            {
                SetProperty(ref isOutlineColorPickerEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is text color picker enabled
        /// </summary>
        [XmlIgnore]
        public bool IsTextColorPickerEnabled
        {
            get { return isTextColorPickerEnabled; }
            set
            {
                SetProperty(ref isTextColorPickerEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets selected theme
        /// </summary>
        public string SelectedTheme
        {
            get { return selectedTheme; }
            set
            {
                // The default is an empty string rather than null. A saved file with this element
                // replaces it.
                SetProperty(ref selectedTheme, value);
            }
        }

        /// <summary>
        /// Gets or sets slected role Name
        /// </summary>
        [XmlIgnore]
        public string SelectedRoleName
        {
            get { return selectedRoleName; }
            set
            {
                // The role, the template and the UOM slate names are all XmlIgnore and start null,
                // so they must be set again each session.
                SetProperty(ref selectedRoleName, value);
            }
        }

        /// <summary>
        /// Gets or sets default simulation template name
        /// </summary>
        [XmlIgnore]
        public string DefaultSimulationTemplateName
        {
            get { return defaultSimulationTemplateName; }
            set
            {
                SetProperty(ref defaultSimulationTemplateName, value);
            }
        }

        /// <summary>
        /// Gets or sets default UOM Slate name
        /// </summary>
        [XmlIgnore]
        public string DefaultUomSlate
        {
            get { return defaultUomSlate; }
            set
            {
                SetProperty(ref defaultUomSlate, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 'Data Value' border visible is checked and displayed in the 'Home Page - Keyword' Panel of Editor.
        /// </summary>
        public bool IsDataValueBorderVisible
        {
            get { return this.isDataValueBorderVisible; }
            set
            {
                SetProperty(ref isDataValueBorderVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is from theme color
        /// </summary>
        [XmlIgnore]
        public bool IsFromTheme
        {
            get { return isFromTheme; }
            set
            {
                SetProperty(ref isFromTheme, value);
            }
        }

        /// <summary>
        /// Gets or sets ribbon fill color
        /// </summary>
        [XmlIgnore]
        public Nullable<System.Windows.Media.Color> RibbonFillColor
        {
            // Nullable, so null means no ribbon fill color is chosen. Like the other ribbon
            // styling values it is XmlIgnore and starts null each session.
            get { return ribbonFillColor; }
            set
            {
                SetProperty(ref ribbonFillColor, value);
            }
        }

        /// <summary>
        /// Gets or sets ribbon border color
        /// </summary>
        [XmlIgnore]
        public string RibbonBorderColor
        {
            get { return ribbonBorderColor; }
            set
            {
                SetProperty(ref ribbonBorderColor, value);
            }
        }

        /// <summary>
        /// Gets or sets ribbon border style
        /// </summary>
        [XmlIgnore]
        public int RibbonBorderStyle
        {
            get { return ribbonBorderStyle; }
            set
            {
                // The style is held as an int whose meaning is given by its users. It starts at 0
                // and is not saved.
                SetProperty(ref ribbonBorderStyle, value);
            }
        }

        /// <summary>
        /// Gets or sets ribbon border thickness
        /// </summary>
        [XmlIgnore]
        public string RibbonBorderThickness
        {
            get { return ribbonBorderThickness; }
            set
            {
                // Thickness, font type, size and color are kept as strings and start null. Nothing
                // here converts or checks them.
                SetProperty(ref ribbonBorderThickness, value);
            }
        }

        /// <summary>
        /// Gets or sets ribbon font type
        /// </summary>
        [XmlIgnore]
        public string RibbonFontType
        {
            get { return ribbonFontType; }
            set
            {
                SetProperty(ref ribbonFontType, value);
            }
        }

        /// <summary>
        /// Gets or sets ribbon font size
        /// </summary>
        [XmlIgnore]
        public string RibbonFontSize
        {
            get { return ribbonFontSize; }
            set
            {
                SetProperty(ref ribbonFontSize, value);
            }
        }

        /// <summary>
        /// Gets or sets ribbon font color
        /// </summary>
        [XmlIgnore]
        public string RibbonFontColor
        {
            get { return ribbonFontColor; }
            set
            {
                SetProperty(ref ribbonFontColor, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is bold checked
        /// </summary>
        [XmlIgnore]
        public bool IsBoldChecked
        {
            get { return isBoldChecked; }
            set
            {
                SetProperty(ref isBoldChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is italic checked
        /// </summary>
        [XmlIgnore]
        public bool IsItalicChecked
        {
            get { return isItalicChecked; }
            set
            {
                SetProperty(ref isItalicChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is underline checked
        /// </summary>
        [XmlIgnore]
        public bool IsUnderlineChecked
        {
            get { return isUnderlineChecked; }
            set
            {
                SetProperty(ref isUnderlineChecked, value);
            }
        }

        /// <summary>
        /// Gets or sets value indicating show rulers
        /// </summary>
        public bool ShowRulers
        {
            get { return showRulers; }
            set
            {
                SetProperty(ref showRulers, value);
            }
        }

        /// <summary>
        /// Gets or sets value indicating show grid lines
        /// </summary>
        public bool ShowGridLines
        {
            get { return showGridLines; }
            set
            {
                SetProperty(ref showGridLines, value);
            }
        }

        /// <summary>
        /// Gets or sets value indicating show guide lines
        /// </summary>
        public bool ShowGuidelines
        {
            get { return showGuideLines; }
            set
            {
                SetProperty(ref showGuideLines, value);
            }
        }

        /// <summary>
        /// Gets or sets value indicating snap to grid
        /// </summary>
        public bool SnapToGrid
        {
            get { return snapToGrid; }
            set
            {
                SetProperty(ref snapToGrid, value);
            }
        }

        /// <summary>
        /// Gets or sets value indicating show script console window
        /// </summary>
        public bool ShowScriptConsoleWindow
        {
            get { return showScriptConsoleWindow; }
            set
            {
                SetProperty(ref showScriptConsoleWindow, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating is preference persist required
        /// </summary>
        [XmlIgnore]
        public bool IsPreferencePersistRequired
        {
            get { return isPreferencePersistRequired; }
            set
            {
                // This property is not saved itself. It starts true on every load and is set to
                // false only by the code that uses it.
                SetProperty(ref isPreferencePersistRequired, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether filter view show
        /// </summary>
        [XmlIgnore]
        public bool ShowSimManagerFilterView
        {
            get { return this.showSimManagerFilterView; }
            set
            {
                // The filter view state is XmlIgnore, so it always starts hidden.
                SetProperty(ref showSimManagerFilterView, value);
            }
        }

        /// <summary>
        /// Gets or sets the show/hide of library model selection view is enabled.
        /// When a mode is selected from ribbon library then this property value true
        /// </summary>
        [XmlIgnore]
        public bool IsShowHideLibraryViewEnabled
        {
            get { return this.isShowHideLibraryViewEnabled; }
            set
            {
                // Not saved; it always starts false.
                SetProperty(ref isShowHideLibraryViewEnabled, value);
            }
        }

        /// <summary>
        /// Using this property to store the help last mode
        /// </summary>
        string helpMode;
        /// <summary>
        /// Saved to XML, so the last help mode is restored on the next load. It is null until first
        /// set.
        /// </summary>
        public string HelpMode
        {
            get
            {
                return helpMode;
            }
            set
            {
                SetProperty(ref helpMode, value);
            }
        }

        private string selectedScriptFileName;
        /// <summary>
        /// Saved to XML and null until first set.
        /// </summary>
        public string SelectedScriptFileName
        {
            get
            {
                return selectedScriptFileName;
            }
            set
            {
                SetProperty(ref selectedScriptFileName, value);
            }
        }

        /// <summary>
        /// Synchronizes the view pane check states with the pane visibility.
        /// </summary>
        /// <param name="isVisible"></param>
        public void VisibleViewPanes(bool isVisible)
        {
            // The keyword check state is copied from the current pane visibility, not from
            // isVisible, so it follows whatever IsKeywordPaneVisible holds at the time of the
            // call. IsKeywordViewChecked is saved to XML while IsKeywordPaneVisible is not, so
            // this copy is how the pane state reaches the saved preferences.
            this.IsKeywordViewChecked = this.IsKeywordPaneVisible;
            // Only the canvas toolbar and the fill color picker take the isVisible argument. The
            // outline and text color pickers are left as they are.
            this.IsCanvasToolBarEnabled = isVisible;
            this.IsFillColorPickerEnabled = isVisible;
            // Same rule as the keyword line: the check state mirrors
            // IsSimulationManagerPaneVisible, which is not saved, so IsSimulationManagerChecked is
            // the saved record of that pane.
            this.IsSimulationManagerChecked = this.IsSimulationManagerPaneVisible;
        }
    }
}
