namespace SimCentral.Client.ViewModel.MenuBar
{
   using SimCentral.Client.DataServices;
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Globalization;
   using System.Windows;
   using System.Windows.Input;
   using Ixvoto.Utilities;
   using Ixvoto.Utilities.Messaging;
   using Ixvoto.Utilities.Utilities;
   using Ixvoto.Utilities.ViewModel;
   using SimCentral.Client.DataServices.DataModel;
   using SimCentral.Client.DataServices.Helpers;
   using SimCentral.Client.DataServices.Interfaces;
   using SimCentral.Client.IUIServices.UILayout;
   using SimCentral.Client.Utilities;
   using SimCentral.Client.ViewModel.Utilities;
   using SimCentral.Shared;
   using SimCentral.Client.ViewModel.Factory;
   using Ixvoto.Utilities.Telemetry;
   using SimCentral.Client.ViewModel.SimulationTemplates;
   using System.Windows.Data;

   /// <summary>
   /// The PreferencesViewModel class.
   /// </summary>
   public class PreferencesViewModel : IxvotoViewModelBase
   {
      /// <summary>
      /// Empty color
      /// </summary>
      private const string EmptyColor = "#00000000";

      /// <summary>
      /// The command for Preferences menu item.
      /// </summary>
      private readonly ICommand preferencesCommand;

      /// <summary>
      /// Persisted Preferences
      /// </summary>
      private static readonly ISet<string> PersistedPreferences = new HashSet<string>
      {
         "IsSnapshotRealParameterValuesChecked",
         "IsSnapshotVariableSpecificationStatusChecked",
         "IsSnapshotVariableSpecifiedValuesChecked",
         "IsSnapshotVariableCalculatedValuesChecked",
         "IsSnapshotVariableStateValuesChecked",
         "IsSnapshotLoadHistoryChecked",
         "IsInvariantDataChecked",
         "IsSnapshotExternalTagDataChecked",
         "ShowGridLines",
         "SnapToGrid",
         "HelpMode",
         "SelectedScriptFileName",
         "ShowGuidelines",
         "ShowRulers",
         "IsMiniInspectorChecked",
         "IsHomePageChecked",
         "IsAlarmPanelChecked",
         "IsLogChecked",
         "IsShowingBalloonMessageChecked",
         "ShowScriptConsoleWindow"
      };

      /// <summary>
      /// Preferences Properties
      /// </summary>
      private static readonly ISet<string> PreferencesProperties = new HashSet<string>
      {
         "IsKeywordViewChecked",
         "IsModelLibraryChecked",
         "IsSimulationManagerChecked",
         "IsStatusBarChecked",
         "IsMiniInspectorChecked",
         "IsHomePageChecked",
         "IsRequiredBadgesVisible",
         "IsAlarmPanelChecked",
         "IsLogChecked",
         "IsShowingBalloonMessageChecked"
      };

      /// <summary>
      /// Event aggregator instance to publish an event if preferences changes.
      /// </summary>
      private readonly IMessageBus eventAggregator;

      /// <summary>
      /// Whether saving preferences is skipped during a restore.
      /// </summary>
      private bool skipSavePreferencesDuringRestore;


      /// <summary>
      /// Resource Manager used to apply a theme
      /// </summary>
      private readonly IResourceManager resourceManager;

      /// <summary>
      /// Telemetry service instance.
      /// </summary>
      private readonly ITelemetryService telemetryService;

      /// <summary>
      /// The experimentalFeatures.
      /// </summary>
      private readonly IExperimentalFeatures experimentalFeatures;

      /// <summary>
      /// Initializes a new instance of the <see cref="PreferencesViewModel"/> class.
      /// </summary>
      /// <param name="preferences">The preferences.</param>
      /// <param name="eventAggregator">The event aggregator.</param>
      /// <param name="clientDataModel">The client data model.</param>
      public PreferencesViewModel(IUserPreferences preferences, IMessageBus eventAggregator, IClientDataModel clientDataModel, IResourceManager resourceManager, ITelemetryService telemetryService, IExperimentalFeatures experimentalFeatures)
      {
         eventAggregator.ThrowIfNullArgument(nameof(eventAggregator));
         clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));

         this.eventAggregator = eventAggregator;
         this.ClientDataModel = clientDataModel;
         this.resourceManager = resourceManager;
         this.telemetryService = telemetryService;
         this.experimentalFeatures = experimentalFeatures;
         this.InitializeThemesCollection();

         if (preferences != null)
         {
            this.Preferences = preferences;
            this.preferencesCommand = new DelegateCommand(_ => this.ExecutePreferencesCommand());
            this.RolesCommand = new DelegateCommand(this.ExecuteRolesCommand);
            this.BackgroundColorCommand = new DelegateCommand(this.ExecuteBackgroundColorCommand);
            ClientDataModel.PropertyChanged += this.DataModelPropertyChanged;
            this.ClientDataModel.Roles.CollectionChanged += this.RolesCollectionChanged;
            this.ClientDataModel.Preferences.PropertyChanged += this.PreferencesPropertyChanged;

            this.SimulationTemplateViewModel = new SimulationTemplateViewModel(this.ClientDataModel);
         }

         this.InitializePanelCollection();
      }

      /// <summary>
      /// Gets the panels.
      /// </summary>
      /// <value>The panels.</value>
      public ObservableCollection<PanelViewModel> Panels { get; } = new();

      /// <summary>
      /// Gets the theme values.
      /// </summary>
      /// <value>The theme values.</value>
      public ObservableCollection<string> ThemeValues { get; } = new();

      /// <summary>
      /// Gets the roles.
      /// </summary>
      /// <value>The roles.</value>
      public ObservableCollection<Role> Roles { get; } = new();

      /// <summary>
      /// Initializes the panel collection.
      /// </summary>
      private void InitializePanelCollection()
      {
         this.Panels.Add(new PanelViewModel
         {
            Name = "chkSimManagerView",
            AutomationId = "Simulation Manager",
            Caption = StringResources.SimulationManagerCaption,
            IsCheckedPath = "IsSimulationManagerChecked",
            Tooltip = StringResources.RibbonSimulationManagerCheckBoxToolTip,
            RowPosition = 0,
            ColumnPosition = 0
         });

         this.Panels.Add(new PanelViewModel
         {
            Name = "chkModelLibraryView",
            AutomationId = "Model Library",
            Caption = StringResources.ModelLibraryCaption,
            IsCheckedPath = "IsModelLibraryChecked",
            Tooltip = StringResources.RibbonModelLibraryCheckBoxToolTip,
            RowPosition = 0,
            ColumnPosition = 1
         });

         if (this.experimentalFeatures.IsExperimentalFeatureOn("KeywordView"))
         {
            this.Panels.Add(new PanelViewModel
            {
               Name = "chkKeywordView",
               AutomationId = "Keyword View",
               Caption = StringResources.KeywordViewCaption,
               IsCheckedPath = "IsKeywordViewChecked",
               Tooltip = StringResources.RibbonKeywordViewCheckBoxToolTip,
               RowPosition = 2,
               ColumnPosition = 1
            });
         }

         this.Panels.Add(new PanelViewModel
         {
            Name = "chkStatusBarView",
            AutomationId = "Status Bar",
            Caption = StringResources.StatusBarCaption,
            IsCheckedPath = "IsStatusBarChecked",
            Tooltip = StringResources.RibbonStatusBarCheckBoxToolTip,
            RowPosition = 1,
            ColumnPosition = 1
         });

         this.Panels.Add(new PanelViewModel
         {
            Name = "chkMiniInspectorView",
            AutomationId = "Mini-Inspector",
            Caption = StringResources.MiniInspectorCaption,
            IsCheckedPath = "IsMiniInspectorChecked",
            Tooltip = StringResources.RibbonMiniInspectorCheckBoxToolTip,
            RowPosition = 2,
            ColumnPosition = 0
         });

         this.Panels.Add(new PanelViewModel
         {
            Name = "chkAlarmPanelView",
            AutomationId = "Messages",
            Caption = StringResources.AlarmPanelCaption,
            IsCheckedPath = "IsAlarmPanelChecked",
            Tooltip = StringResources.RibbonAlarmPanelCheckBoxToolTip,
            RowPosition = 1,
            ColumnPosition = 0
         });

         this.Panels.Add(new PanelViewModel
         {
            Name = "chkLogView",
            AutomationId = "Log",
            Caption = StringResources.LogCaption,
            IsCheckedPath = "IsLogChecked",
            Tooltip = StringResources.RibbonLogCheckBoxToolTip,
            RowPosition = 0,
            ColumnPosition = 2
         });
      }

      private void PreferencesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {

         // Only the panel and visibility keys in PreferencesProperties are re-raised on this view
         // model. The two sets overlap, so one change can raise a notification and also trigger a
         // save.
         if (PreferencesProperties.Contains(e.PropertyName))
         {
            this.OnPropertyChanged(e);
         }

         // Each persisted key is copied on its own from the data model's preferences into the
         // local Preferences by reflection, and then the whole object is written to XML.
         if (PersistedPreferences.Contains(e.PropertyName))
         {
            this.SavePreference(e.PropertyName);
         }

         // The alarm and log toggles also open or close their docked panes. Only these two keys do
         // this here. The other panel keys are handled elsewhere.
         if (e.PropertyName.Equals("IsAlarmPanelChecked", StringComparison.Ordinal))
         {
            ShowHidePanel(this.IsAlarmPanelChecked, "ErrorList");
         }

         if (e.PropertyName.Equals("IsLogChecked", StringComparison.Ordinal))
         {
            ShowHidePanel(this.IsLogChecked, "LogView");
         }
      }

      private void SavePreference(string propertyName)
      {
         var source = this.ClientDataModel.Preferences;
         SetValue(propertyName, source, this.Preferences);
         ApplicationUtilities.SavePreferencesToXml(this.Preferences);
      }

      /// <summary>
      /// The property is looked up on the concrete UserPreferences type, not on the interface.
      /// Every name in PersistedPreferences must therefore be a public property of UserPreferences,
      /// or GetProperty returns null and the next line throws.
      /// </summary>
      private static void SetValue(string propertyName, IUserPreferences source, IUserPreferences target)
      {
         // The same PropertyInfo is used to read from source and to write to target. Both objects
         // must be UserPreferences instances, or GetValue and SetValue throw a TargetException.
         var sourceProperty = typeof(UserPreferences).GetProperty(propertyName);

#pragma warning disable S3011 // Use of reflection in the preferences view model is required for this code to function correctly
         var value = sourceProperty.GetValue(source);

         sourceProperty.SetValue(target, value, null);
#pragma warning restore S3011
      }

      private void DataModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         // A role change is mirrored into both preference objects by name, so it survives a
         // restart. A null role only raises the notification and saves nothing.
         if (e.PropertyName == "SelectedRole")
         {
            this.OnPropertyChanged("SelectedRole");
            if (this.ClientDataModel.SelectedRole != null)
            {
               this.Preferences.SelectedRoleName = this.ClientDataModel.SelectedRole.Name;
               this.ClientDataModel.Preferences.SelectedRoleName = this.ClientDataModel.SelectedRole.Name;
               // If the keyword or simulation pane is already visible, its check is turned on
               // before saving, so the saved check state matches the visibility.
               this.SetKeywordAndSimulationPaneVisibilityState();
               ApplicationUtilities.SavePreferencesToXml(this.Preferences);
            }
         }
         else if (e.PropertyName == "DefaultSimulationTemplate")
         {
            this.SimulationTemplateViewModel.OnPropertyChanged("DefaultSimulationTemplate");
            // The sender is cast, not this.ClientDataModel. If the event comes from something
            // other than an IClientDataModel, nothing is updated or saved.
            this.UpdateDefaultSimulationTemplate(sender as IClientDataModel);
         }
      }

      private void UpdateDefaultSimulationTemplate(IClientDataModel dataModel)
      {
         if (dataModel != null)
         {
            // A null template gives a null name in both preference objects, so clearing the
            // default is persisted as well.
            this.Preferences.DefaultSimulationTemplateName = dataModel.DefaultSimulationTemplate?.Name;
            this.ClientDataModel.Preferences.DefaultSimulationTemplateName = dataModel.DefaultSimulationTemplate?.Name;

            ApplicationUtilities.SavePreferencesToXml(this.Preferences);
         }
      }

      private void SetKeywordAndSimulationPaneVisibilityState()
      {
         // This only ever turns a check on to match a visible pane. It never turns one off, so a
         // hidden pane leaves the user's check unchanged.
         if (this.Preferences.IsKeywordPaneVisible && !this.Preferences.IsKeywordViewChecked)
         {
            this.Preferences.IsKeywordViewChecked = this.Preferences.IsKeywordPaneVisible;
         }

         if (this.Preferences.IsSimulationManagerPaneVisible && !this.Preferences.IsSimulationManagerChecked)
         {
            this.Preferences.IsSimulationManagerChecked = this.Preferences.IsSimulationManagerPaneVisible;
         }
      }

      private void RolesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
      {
         // Only the first item of an Add or Remove is handled. Replace, Move and Reset are ignored
         // and leave Roles out of step with the data model.
         switch (e.Action)
         {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
               var newRole = (Role)e.NewItems[0];
               // The handler is hooked so that renaming a role refreshes the default collection
               // view. It is not unhooked on removal.
               newRole.PropertyChanged += this.RoleNamePropertyChanged;
               this.Roles.Add(newRole);
               break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
               var oldRole = (Role)e.OldItems[0];
               this.Roles.Remove(oldRole);
               break;
         }
      }

      private void RoleNamePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName == "Name")
         {
            // Refresh re-applies any sort or filter bound to Roles, so a renamed role takes its
            // new place in the list.
            CollectionViewSource.GetDefaultView(this.Roles).Refresh();
         }
      }

      /// <summary>
      /// Gets the user preferences.
      /// </summary>
      /// <value>
      /// The user preferences.
      /// </value>
      internal IUserPreferences Preferences { get; }

      /// <summary>
      /// Gets or sets the Roles Command.
      /// </summary>
      public DelegateCommand RolesCommand { get; set; }

      /// <summary>
      /// Gets the background color command.
      /// </summary>
      /// <value>
      /// The background color command.
      /// </value>
      public DelegateCommand BackgroundColorCommand { get; private set; }

      /// <summary>
      /// Gets or sets the selected role.
      /// </summary>
      /// <value>
      /// The selected role.
      /// </value>
      public Role SelectedRole
      {
         get { return this.ClientDataModel.SelectedRole; }

         set
         {
            // The data model is set before ExecuteSetSelectedRole, which asserts the value is not
            // null and sets it again. Setting null therefore reaches the data model before the
            // assertion runs.
            if (this.SelectedRole != value)
            {
               this.ClientDataModel.SelectedRole = value;
               this.ExecuteSetSelectedRole(value);
               this.OnPropertyChanged("SelectedRole");
            }
         }
      }

      public SimulationTemplateViewModel SimulationTemplateViewModel { get; }

      /// <summary>
      /// Gets or sets the selected theme.
      /// </summary>
      /// <value>
      /// The selected theme.
      /// </value>
      public string SelectedTheme
      {
         // The theme setter does not save or apply the theme. That happens only when
         // PreferencesCommand runs.
         get { return this.Preferences.SelectedTheme; }

         set
         {
            if (this.Preferences.SelectedTheme != value)
            {
               this.Preferences.SelectedTheme = value;
               this.OnPropertyChanged("SelectedTheme");
            }
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is data value border visible.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is data value border visible; otherwise, <c>false</c>.
      /// </value>
      public bool IsDataValueBorderVisible
      {
         get
         {
            return this.Preferences.IsDataValueBorderVisible;
         }

         set
         {
            // Both preference objects are updated before publishing, so subscribers of
            // PreferencesChangedEventArguments read the new value from either one.
            if (this.Preferences.IsDataValueBorderVisible != value)
            {
               this.Preferences.IsDataValueBorderVisible = value;
               this.ClientDataModel.Preferences.IsDataValueBorderVisible = value;
               this.PublishPreference("IsDataValueBorderVisible");
               this.OnPropertyChanged("IsDataValueBorderVisible");
               this.SavePreferences();
            }
         }
      }

      private void PublishPreference(string propertyName)
      {
         this.eventAggregator.Publish(new PreferencesChangedEventArguments(propertyName));
      }

      /// <summary>
      /// Gets or sets a value indicating whether Bridging is set or not
      /// </summary>
      public bool IsBridgingChecked
      {
         get { return this.Preferences.IsBridgingChecked; }

         set
         {
            if (this.Preferences.IsBridgingChecked != value)
            {
               this.Preferences.IsBridgingChecked = value;
               this.ClientDataModel.Preferences.IsBridgingChecked = value;
               this.OnPropertyChanged("IsBridgingChecked");
               this.SavePreferences();
            }
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether status bar is checked
      /// </summary>
      public bool IsStatusBarChecked
      {
         get { return this.Preferences.IsStatusBarChecked; }

         set
         {
            if (this.Preferences.IsStatusBarChecked != value)
            {
               this.Preferences.IsStatusBarChecked = value;
               this.ClientDataModel.Preferences.IsStatusBarChecked = value;
               this.OnPropertyChanged("IsStatusBarChecked");
               this.SavePreferences();
            }
         }
      }

      /// <summary>
      /// Gets or sets the background color.
      /// </summary>
      /// <value>
      /// The background color.
      /// </value>
      public System.Windows.Media.Color BackgroundColor
      {
         get
         {
            // An invalid or missing stored colour falls back to fully transparent black,
            // #00000000. The view always gets a usable Color.
            if (ApplicationUtilities.IsValidColor(this.Preferences.BackgroundColor))
            {
               return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(this.Preferences.BackgroundColor);
            }
            else
            {
               return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(EmptyColor);
            }
         }

         set
         {
            // The colour is stored as its invariant string form, for example "#FF102030".
            // Comparing strings avoids raising a change when the same colour is picked again.
            if (this.Preferences.BackgroundColor != value.ToString(CultureInfo.InvariantCulture))
            {
               this.Preferences.BackgroundColor = value.ToString(CultureInfo.InvariantCulture);
               // Only the local Preferences gets the colour here. The data model and the XML file
               // are updated later, through BackgroundColorCommand or PreferencesCommand.
               this.OnPropertyChanged("BackgroundColor");
            }
         }
      }

      /// <summary>
      /// Gets the Preferences command.
      /// </summary>
      /// <value>
      /// The Preferences command.
      /// </value>
      public ICommand PreferencesCommand
      {
         get { return this.preferencesCommand; }
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is custom.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is custom; otherwise, <c>false</c>.
      /// </value>
      public bool IsCustom
      {
         get
         {
            // IsCustom and IsFromTheme are the two sides of one stored flag. Each setter raises
            // only its own notification, so the other bound value is not refreshed.
            return !this.Preferences.IsFromTheme;
         }

         set
         {
            this.Preferences.IsFromTheme = !value;
            this.OnPropertyChanged("IsCustom");
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether this instance is from theme.
      /// </summary>
      /// <value>
      /// <c>true</c> if this instance is from theme; otherwise, <c>false</c>.
      /// </value>
      public bool IsFromTheme
      {
         get
         {
            return this.Preferences.IsFromTheme;
         }

         set
         {
            this.Preferences.IsFromTheme = value;
            this.OnPropertyChanged("IsFromTheme");
         }
      }

      public IClientDataModel ClientDataModel { get; private set; }

      /// <summary>
      /// Gets a value indicating whether simulation manager is checked in IPesistPreferences
      /// </summary>
      public bool IsSimulationManagerChecked
      {
         get
         {
            // The getters return false while the data model has no preferences object. The setters
            // assume it exists and dereference it without a check.
            return ClientDataModel.Preferences != null && ClientDataModel.Preferences.IsSimulationManagerChecked;
         }

         set
         {
            if (this.ClientDataModel.Preferences.IsSimulationManagerChecked != value)
            {
               // The check, the shared check and the pane visibility move together, so
               // SetKeywordAndSimulationPaneVisibilityState later sees a matching pane state.
               this.Preferences.IsSimulationManagerChecked = value;
               this.ClientDataModel.Preferences.IsSimulationManagerChecked = value;
               this.ClientDataModel.Preferences.IsSimulationManagerPaneVisible = value;
               this.OnPropertyChanged("IsSimulationManagerChecked");
               this.SavePreferences();
            }
         }
      }

      public bool IsModelLibraryChecked
      {
         get
         {
            return this.ClientDataModel.Preferences != null && this.ClientDataModel.Preferences.IsModelLibraryChecked;
         }

         set
         {
            // Only the data model is updated here, and nothing is saved. The local copy is synced
            // later, in GetCheckedPreferences during a restore.
            if (this.ClientDataModel.Preferences.IsModelLibraryChecked != value)
            {
               this.ClientDataModel.Preferences.IsModelLibraryChecked = value;
               this.OnPropertyChanged("IsModelLibraryChecked");
            }
         }
      }

      /// <summary>
      /// Gets a value indicating whether keyword view is checked in IPesistPreferences
      /// </summary>
      public bool IsKeywordViewChecked
      {
         get
         {
            return ClientDataModel.Preferences != null && ClientDataModel.Preferences.IsKeywordViewChecked;
         }

         set
         {
            if (this.ClientDataModel.Preferences.IsKeywordViewChecked != value)
            {
               this.Preferences.IsKeywordViewChecked = value;
               this.ClientDataModel.Preferences.IsKeywordViewChecked = value;
               this.ClientDataModel.Preferences.IsKeywordPaneVisible = value;
               this.OnPropertyChanged("IsKeywordViewChecked");
               this.SavePreferences();
            }
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether mandatory variables red dot is shown
      /// </summary>
      public bool IsRequiredBadgesVisible
      {
         get
         {
            return ClientDataModel.Preferences != null && ClientDataModel.Preferences.IsRequiredBadgesVisible;
         }

         set
         {
            if (this.ClientDataModel.Preferences.IsRequiredBadgesVisible != value)
            {
               this.Preferences.IsRequiredBadgesVisible = value;
               this.ClientDataModel.Preferences.IsRequiredBadgesVisible = value;
               // Here the save runs before the notification, unlike the sibling setters. Listeners
               // of either event see the new value already written.
               this.PublishPreference("IsRequiredBadgesVisible");
               this.SavePreferences();
               this.OnPropertyChanged("IsRequiredBadgesVisible");
            }
         }
      }

      /// <summary>
      /// Gets a value indicating whether mini inspector is checked in IPesistPreferences
      /// </summary>
      public bool IsMiniInspectorChecked
      {
         get
         {
            return this.ClientDataModel.Preferences != null && this.ClientDataModel.Preferences.IsMiniInspectorChecked;
         }

         set
         {
            // Mini-inspector, alarm and home-page setters do not call SavePreferences. Persisting
            // them relies on the data-model change handler, because these keys are in
            // PersistedPreferences.
            if (this.ClientDataModel.Preferences.IsMiniInspectorChecked != value)
            {
               this.Preferences.IsMiniInspectorChecked = value;
               this.ClientDataModel.Preferences.IsMiniInspectorChecked = value;
               this.OnPropertyChanged("IsMiniInspectorChecked");
            }
         }
      }

      public bool IsAlarmPanelChecked
      {
         get
         {
            return this.ClientDataModel.Preferences != null && this.ClientDataModel.Preferences.IsAlarmPanelChecked;
         }

         set
         {
            if (this.ClientDataModel.Preferences.IsAlarmPanelChecked != value)
            {
               this.Preferences.IsAlarmPanelChecked = value;
               this.ClientDataModel.Preferences.IsAlarmPanelChecked = value;
               this.OnPropertyChanged("IsAlarmPanelChecked");
            }
         }
      }

      public bool IsLogChecked
      {
         get
         {
            return this.ClientDataModel.Preferences != null && this.ClientDataModel.Preferences.IsLogChecked;
         }

         set
         {
            if (this.ClientDataModel.Preferences.IsLogChecked != value)
            {
               this.Preferences.IsLogChecked = value;
               this.ClientDataModel.Preferences.IsLogChecked = value;
               this.OnPropertyChanged("IsLogChecked");
               this.SavePreferences();
            }
         }
      }

      public bool IsShowingBalloonMessageChecked
      {
         get
         {
            return this.ClientDataModel.Preferences != null && this.ClientDataModel.Preferences.IsShowingBalloonMessageChecked;
         }

         set
         {
            if (this.ClientDataModel.Preferences.IsShowingBalloonMessageChecked != value)
            {
               // The telemetry event is recorded before the value changes. A missing telemetry
               // service is tolerated.
               this.telemetryService?.TrackView(value ? "EnableBalloonMessage" : "DisableBalloonMessage");

               this.Preferences.IsShowingBalloonMessageChecked = value;
               this.ClientDataModel.Preferences.IsShowingBalloonMessageChecked = value;
               this.OnPropertyChanged("IsShowingBalloonMessageChecked");
               this.SavePreferences();
            }
         }
      }

      private static void ShowHidePanel(bool show, string paneName)
      {
         // The pane manager is resolved from the global container on every call. The result is not
         // null-checked.
         var paneManagerServices = Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<ISharedPaneManagerServices>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance);

         if (show)
         {
            paneManagerServices.ShowPane(paneName);
         }
         else
         {
            paneManagerServices.HidePane(paneName);
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether to show Help Page
      /// </summary>
      public bool IsHomePageChecked
      {
         get
         {
            return this.ClientDataModel.Preferences != null && this.ClientDataModel.Preferences.IsHomePageChecked;
         }

         set
         {
            if (this.ClientDataModel.Preferences.IsHomePageChecked != value)
            {
               this.Preferences.IsHomePageChecked = value;
               this.ClientDataModel.Preferences.IsHomePageChecked = value;
               this.OnPropertyChanged("IsHomePageChecked");
            }
         }
      }

      /// <summary>
      /// Initializes ThemesCollection.
      /// </summary>
      public void InitializeThemesCollection()
      {
         var theCollection = ThemeValues;

         // One entry per Theme enum name, in declaration order. ExecutePreferencesCommand later
         // parses the selected name back with Enum.TryParse.
         foreach (var item in Enum.GetNames(typeof(CommonConstants.Theme)))
         {
            theCollection.Add(item);
         }
      }

      /// <summary>
      /// Executes the Preferences command.
      /// </summary>
      private void ExecutePreferencesCommand()
      {
         // Enum.TryParse also accepts numeric strings and comma-joined names, so any value that
         // parses is applied. Anything else throws instead of being ignored.
         if (Enum.TryParse(SelectedTheme, out CommonConstants.Theme themeValue))
         {
            var window = Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<Window>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance);

            // Applying the theme and saving are queued on the main window's dispatcher. If no
            // Window is registered, nothing happens and nothing is saved.
            window?.Dispatcher.BeginInvoke(new Action(() =>
            {
               this.resourceManager.ApplyTheme(themeValue);
               this.ApplyPreferencesAndSaveToXml();
            }));
         }
         else
         {
            throw new ArgumentException("Invalid Theme");
         }
      }

      /// <summary>
      /// Executes the BackgroundColorCommand.
      /// </summary>
      /// <param name="parameter">The parameter.
      /// </param>
      private void ExecuteBackgroundColorCommand(object parameter)
      {
         this.ApplyPreferencesAndSaveToXml();
      }

      /// <summary>
      /// Applies the preferences and save to XML.
      /// </summary>
      public void ApplyPreferencesAndSaveToXml()
      {
         if (this.IsFromTheme)
         {
            // A theme-derived background is recomputed from the applied theme, so it replaces any
            // colour picked earlier.
            this.Preferences.BackgroundColor = this.resourceManager.ThemeBackground().ToString(CultureInfo.InvariantCulture);
            this.OnPropertyChanged("BackgroundColor");
         }

         this.NotifyUserPreferences();
         this.SavePreferences();
      }

      /// <summary>
      /// Notifies the user preferences.
      /// </summary>
      public void NotifyUserPreferences()
      {
         // This creates a default preferences object when none exists, so the copy below always
         // has a target.
         if (ClientDataModel.Preferences == null)
         {
            // Note - This should only be triggered when the user logs in and the preferences are reset to defaults.
            // In its current design, the ApplicationController would need to know all the preferences keys so that
            // they were all updated on the client data model.  Creating the preferences object if it does not exist
            // will support ease of interactivity and debugging.
            // This preference object will be completely rebuilt once the user logs in and this channel will almost
            // never be null again
            ClientDataModel.Preferences = new UserPreferences();
         }

         var preferences = this.ClientDataModel.Preferences;
         preferences.BackgroundColor = this.Preferences.BackgroundColor;
         preferences.SelectedTheme = this.Preferences.SelectedTheme;
         // Reassigning the same instance lets the data model's setter run, which may raise its
         // change notification.
         this.ClientDataModel.Preferences = preferences;
      }

      /// <summary>
      /// Updates the preferences.
      /// </summary>
      /// <param name="preferences">The preferences.</param>
      /// <param name="isSimCentralDefaultPreferences">if set to <c>true</c>
      /// [is sim central default preferences].</param>
      public void UpdatePreferences(IUserPreferences preferences, bool isSimCentralDefaultPreferences)
      {
         // Unhook the data-model listener first. Otherwise every assignment below would raise
         // PreferencesPropertyChanged, and it would copy and save each persisted key to XML one at
         // a time while the restore is still half done.
         this.ClientDataModel.Preferences.PropertyChanged -= this.PreferencesPropertyChanged;

         // While this flag is true, SavePreferences does nothing. The property setters called by
         // the helpers below therefore only update state, and nothing is written to disk midway
         // through the restore.
         this.skipSavePreferencesDuringRestore = true;
         // Order matters. Editor settings go to the data model first. The visibility step then
         // reads ActiveSimulation and may set the keyword and simulation manager checks before the
         // remaining panel, data-entry, snapshot and grid values are copied.
         this.UpdateEditorSetting(preferences);
         this.UpdateVisibilityPreferences(preferences, isSimCentralDefaultPreferences);
         this.GetCheckedPreferences(preferences);
         this.UpdateDataEntrySectionPreferences(preferences);
         this.SetSnapshotPreferences(preferences);
         this.UpdateSnapshotPreferences(preferences);
         this.UpdateGridPreferences(preferences);
         this.ClientDataModel.Preferences.GlobalThresholdDisplayValue = preferences.GlobalThresholdDisplayValue;
         // The flag has to be cleared before the single save below, or that save would also be
         // skipped and the restored values would never reach the XML file.
         this.skipSavePreferencesDuringRestore = false;

         // Do after setting this.skipSavePreferencesDuringRestore to false.
         // The preferences will not save to XML since this.skipSavePreferencesDuringRestore is true.
         // We don't want to save preferences to XML during a reset.
         this.SavePreferences();

         // Re-hook only after the save, so the values written during the restore do not come back
         // through the change handler.
         this.ClientDataModel.Preferences.PropertyChanged += this.PreferencesPropertyChanged;
      }

      /// <summary>
      /// Updates the grid preferences.
      /// </summary>
      /// <param name="preferences">The browse pane and behavior preferences.</param>
      private void UpdateGridPreferences(IUserPreferences preferences)
      {
         this.Preferences.ShowGridLines = preferences.ShowGridLines;
         this.Preferences.ShowGuidelines = preferences.ShowGuidelines;
         this.Preferences.ShowRulers = preferences.ShowRulers;
         this.Preferences.SnapToGrid = preferences.SnapToGrid;
      }

      /// <summary>
      /// Gets the checked preferences.
      /// </summary>
      /// <param name="preferences">The preferences.</param>
      private void GetCheckedPreferences(IUserPreferences preferences)
      {
         // The model library check is copied from the data model, not from the incoming
         // preferences. A restore keeps its current value.
         this.Preferences.IsModelLibraryChecked = this.ClientDataModel.Preferences.IsModelLibraryChecked;
         // These go through the view-model setters so that notifications fire. The alarm and log
         // setters also reach ShowHidePanel, but only through the data-model handler, which is
         // unhooked during a restore.
         this.IsStatusBarChecked = preferences.IsStatusBarChecked;
         this.IsMiniInspectorChecked = preferences.IsMiniInspectorChecked;
         this.IsHomePageChecked = preferences.IsHomePageChecked;
         this.IsAlarmPanelChecked = preferences.IsAlarmPanelChecked;
         this.IsLogChecked = preferences.IsLogChecked;
         this.IsShowingBalloonMessageChecked = preferences.IsShowingBalloonMessageChecked;
      }

      /// <summary>
      /// Updates the visibility preferences.
      /// </summary>
      /// <param name="preferences">The preferences.</param>
      /// <param name="isSimCentralDefaultPreferences">if set to <c>true</c>
      /// [is sim central default preferences].</param>
      private void UpdateVisibilityPreferences(IUserPreferences preferences, bool isSimCentralDefaultPreferences)
      {
         this.Preferences.IsKeywordPaneVisible = preferences.IsKeywordPaneVisible;
         this.Preferences.IsSimulationManagerPaneVisible = preferences.IsSimulationManagerPaneVisible;
         this.SetKeywordAndSimulationPaneVisibilityState(isSimCentralDefaultPreferences);
      }

      /// <summary>
      /// Updates the data entry section preferences.
      /// </summary>
      /// <param name="preferences">The preferences.
      /// </param>
      private void UpdateDataEntrySectionPreferences(IUserPreferences preferences)
      {
         this.IsDataValueBorderVisible = preferences.IsDataValueBorderVisible;
         this.IsRequiredBadgesVisible = preferences.IsRequiredBadgesVisible;
      }

      /// <summary>
      /// Updates the editor settings.
      /// </summary>
      /// <param name="editorSetting">The editor setting.
      /// </param>
      private void UpdateEditorSetting(IEditorSetting editorSetting)
      {
         this.ClientDataModel.Preferences.ShowRulers = editorSetting.ShowRulers;
         this.ClientDataModel.Preferences.ShowGridLines = editorSetting.ShowGridLines;
         this.ClientDataModel.Preferences.SnapToGrid = editorSetting.SnapToGrid;
         this.ClientDataModel.Preferences.ShowGuidelines = editorSetting.ShowGuidelines;
         this.ClientDataModel.Preferences.IsBridgingChecked = editorSetting.IsBridgingChecked;
      }

      /// <summary>
      /// Sets the snapshot preferences.
      /// </summary>
      /// <param name="preferences">The preferences.
      /// </param>
      private void SetSnapshotPreferences(IUserPreferences preferences)
      {
         this.ClientDataModel.Preferences.IsSnapshotRealParameterValuesChecked = preferences.IsSnapshotRealParameterValuesChecked;
         this.ClientDataModel.Preferences.IsSnapshotLoadHistoryChecked = preferences.IsSnapshotLoadHistoryChecked;
         this.ClientDataModel.Preferences.IsSnapshotVariableSpecificationStatusChecked = preferences.IsSnapshotVariableSpecificationStatusChecked;
         this.ClientDataModel.Preferences.IsSnapshotVariableSpecifiedValuesChecked = preferences.IsSnapshotVariableSpecifiedValuesChecked;
         this.ClientDataModel.Preferences.IsSnapshotVariableCalculatedValuesChecked = preferences.IsSnapshotVariableCalculatedValuesChecked;
         this.ClientDataModel.Preferences.IsSnapshotVariableStateValuesChecked = preferences.IsSnapshotVariableStateValuesChecked;
         this.ClientDataModel.Preferences.IsSnapshotExternalTagDataChecked = preferences.IsSnapshotExternalTagDataChecked;
      }

      /// <summary>
      /// Updates the snapshot preferences.
      /// </summary>
      /// <param name="preferences">The preferences.
      /// </param>
      private void UpdateSnapshotPreferences(IUserPreferences preferences)
      {
         this.Preferences.IsSnapshotRealParameterValuesChecked = preferences.IsSnapshotRealParameterValuesChecked;
         this.Preferences.IsSnapshotLoadHistoryChecked = preferences.IsSnapshotLoadHistoryChecked;
         this.Preferences.IsSnapshotVariableSpecificationStatusChecked = preferences.IsSnapshotVariableSpecificationStatusChecked;
         this.Preferences.IsSnapshotVariableSpecifiedValuesChecked = preferences.IsSnapshotVariableSpecifiedValuesChecked;
         this.Preferences.IsSnapshotVariableCalculatedValuesChecked = preferences.IsSnapshotVariableCalculatedValuesChecked;
         this.Preferences.IsSnapshotVariableStateValuesChecked = preferences.IsSnapshotVariableStateValuesChecked;
         this.Preferences.IsSnapshotExternalTagDataChecked = preferences.IsSnapshotExternalTagDataChecked;
      }

      /// <summary>
      /// Sets the keyword and simulation pane visibility state.
      /// </summary>
      /// <param name="isSimCentralDefaultPreferences">
      /// if set to true the preferences will be set to the SimCentral default preferences.
      /// </param>
      private void SetKeywordAndSimulationPaneVisibilityState(bool isSimCentralDefaultPreferences)
      {
         // With a simulation open and defaults requested, both checks are forced on through the
         // setters, which also mark the panes visible. Saving is held back by the restore flag.
         if (this.ClientDataModel.ActiveSimulation != null && isSimCentralDefaultPreferences)
         {
            // On second load there should be default preferences set to SimCentral defaults
            this.IsKeywordViewChecked = true;
            this.IsSimulationManagerChecked = true;
         }
         else if (this.ClientDataModel.ActiveSimulation == null)
         {
            // On a new window the keyword view is set to false
            this.Preferences.IsKeywordViewChecked = false;
            // Without a simulation, the checks are cleared on both objects directly, bypassing the
            // setters, so the panes are not marked hidden. Both are then set visible for when a
            // simulation opens.
            this.ClientDataModel.Preferences.IsKeywordViewChecked = false;
            this.OnPropertyChanged("IsKeywordViewChecked");
            this.Preferences.IsSimulationManagerChecked = false;
            this.ClientDataModel.Preferences.IsSimulationManagerChecked = false;
            this.OnPropertyChanged("IsSimulationManagerChecked");
            // Alarm and log panes are hidden without changing their stored checks, so
            // GetCheckedPreferences can still reopen them.
            ShowHidePanel(false, "ErrorList");
            ShowHidePanel(false, "LogView");
            this.ClientDataModel.Preferences.IsKeywordPaneVisible = true;
            this.ClientDataModel.Preferences.IsSimulationManagerPaneVisible = true;
         }
         else
         {
            this.SetKeywordAndSimulationPaneVisibilityState();
         }
      }

      /// <summary>
      /// Executes the Roles command.
      /// </summary>
      /// <param name="parameter">The command parameter.
      /// </param>
      private void ExecuteRolesCommand(object parameter)
      {
         var paneManagerServices = Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<ISharedPaneManagerServices>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance);
         paneManagerServices.ShowPane("RolesView");
      }

      /// <summary>
      /// Executes the SetSelectedRole command
      /// </summary>
      /// <param name="selectedRole">Selected role which needs to be set </param>
      private void ExecuteSetSelectedRole(Role selectedRole)
      {
         // An assertion only. Callers must not pass null. See the SelectedRole setter for the
         // order in which this runs.
         AssertUtilities.IsNotNull(selectedRole);
         this.ClientDataModel.SelectedRole = selectedRole;
      }

      /// <summary>
      /// Save the user preferences to XML unless a restore is in progress.
      /// </summary>
      private void SavePreferences()
      {
         if (!this.skipSavePreferencesDuringRestore)
         {
            this.SavePreferencesToXml();
         }
      }

      /// <summary>
      /// Method to save preferences to XML.
      /// </summary>
      public virtual void SavePreferencesToXml()
      {
         // Virtual so a subclass can replace or suppress the disk write. SavePreferences and
         // restores call this, but some handlers call ApplicationUtilities directly.
         ApplicationUtilities.SavePreferencesToXml(this.Preferences);
      }
   }
}
