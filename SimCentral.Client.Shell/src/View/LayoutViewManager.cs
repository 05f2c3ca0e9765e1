/*
 * Restores, loads and saves the dock layout of the main window and keeps pane visibility
 * consistent around each load. Layout requests arrive as LayoutRequestEvent messages and go either
 * to Restore or to CreateAndSavePreferences. Restore closes mini inspector panes, re-seats panes
 * when the path is the shipped default layout, loads the file and then updates pane bookkeeping.
 * CreateAndSavePreferences makes sure the preference folder exists before the dock manager
 * settings are written. LoadLayout captures the visibility of the model editor and library views
 * before the dock manager replaces the layout, and re-applies it afterwards. Preference changes
 * are also watched, so toggling two options activates the matching pane.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shell.Helpers;
using SimCentral.Client.Shell.Properties;
using SimCentral.Client.ViewModel.Utilities;
using Ixvoto.Utilities.Messaging;

namespace SimCentral.Client.Shell.View
{
    /// <summary>
    /// With the shared creation policy there is one instance per container, so the subscriptions
    /// made in the constructor are made once per container.
    /// </summary>
    [Export(typeof(IPersistLayoutPreferences))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LayoutViewManager : IPersistLayoutPreferences
    {
        #region Fields

        private readonly IMainLayoutView mainLayoutView;

        private readonly ISharedPaneManagerServices paneManagerServices;

        private readonly IDisplayMessageService displayMessageService;

        private readonly IClientDataModel clientDataModel;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public LayoutViewManager(
            IClientDataModel clientDataModel,
            IMainLayoutView mainLayoutView,
            ISharedPaneManagerServices paneManagerServices,
            IMessageBus messageBus,
            IDisplayMessageService displayMessageService)
        {
            this.clientDataModel = clientDataModel;
            this.clientDataModel.Preferences.PropertyChanged +=
                this.PreferencesPropertyChanged;
            this.mainLayoutView = mainLayoutView;
            this.paneManagerServices = paneManagerServices;
            this.displayMessageService = displayMessageService;

            // LayoutRequestEvent messages are the entry point for restore and persist requests
            // from elsewhere in the client.
            messageBus.Subscribe<LayoutRequestEvent>(this.OnLayoutRequestChange);
        }

        #endregion

        #region Public Methods and Operators

        private void OnLayoutRequestChange(LayoutRequestEvent request)
        {
            // Request types other than the three handled here are ignored.
            switch (request.Request)
            {
                case LayoutRequestEvent.RequestType.RestoreDefaultLayout:
                    this.Restore("SimCentralDefaultLayout");
                    break;
                case LayoutRequestEvent.RequestType.RestoreAutoSaveLayout:
                    this.Restore("DefaultLayout");
                    break;
                case LayoutRequestEvent.RequestType.PersistPreferences:
                    this.CreateAndSavePreferences(
                        ApplicationUtilities.DefaultLayoutFilePath);
                    break;
            }
        }

        /// <summary>
        /// Returns true only when the file opened and the dock manager loaded it; any exception,
        /// including a missing file, yields false, and callers then skip their post-load steps.
        /// </summary>
        private bool LoadLayout(string layoutFilePath, bool canCollapseOpenView)
        {
            try
            {
                using (Stream stream = new FileStream(
                    layoutFilePath, // next
                    FileMode.Open,
                    FileAccess.Read))
                {
                    // These visibilities are read before the dock manager loads because loading
                    // replaces them with whatever the file stores.
                    var editorPreviousVisibilityState = this.mainLayoutView.ModelEditorView.Visibility;
                    var panePreviousVisibleState = this.mainLayoutView.ModelEditorView.ContentPaneView.Visibility;
                    var libraryPreviousVisibleState = this.mainLayoutView.ShowHideLibraryView.Visibility;
                    this.mainLayoutView.MainDockManager.LoadLayout(stream);

                    this.SetVisibleStateOfModelEditor(layoutFilePath, canCollapseOpenView, editorPreviousVisibilityState, panePreviousVisibleState);
                    // With canCollapseOpenView false, as Restore passes, the library view is
                    // collapsed only if it was collapsed before the load; with true, as at
                    // startup, it always ends up collapsed.
                    this.CollapseOpenView(this.mainLayoutView.ShowHideLibraryView, canCollapseOpenView, libraryPreviousVisibleState);
                }

                return true; // Load complete layout
            }
            #pragma warning disable CA1031
            // DotNet Types.  Cant control 3rd party control types.
            // Types as specified by MSDN
            // http://msdn.microsoft.com/en-us/library/b6dxzx55.aspx
            catch (Exception)
            {
                return false; // Not an Error.
                              // Just means file layouttype does not exists for e.g. UserLayoutFile
            }
            #pragma warning restore CA1031
        }

        /// <summary>
        /// Never makes a view visible: it collapses only when forced or when the view was collapsed
        /// before, and does nothing for a null view.
        /// </summary>
        private void CollapseOpenView(UIElement view, bool canCollapseOpenView, Visibility previousVisibleState)
        {
            if (view != null)
            {
                if (canCollapseOpenView || previousVisibleState == Visibility.Collapsed)
                {
                    view.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Exceptions from any step are logged and not rethrown, so callers never see a failure.
        /// </summary>
        public void Restore(string layoutType)
        {
            try
            {
                string layoutFilePathToRestore = MainLayoutViewHelper.GetLayoutFilePathToRestore(layoutType);

                // Note ::Caution:: Dont ever change the order of closing the editors and file dependencies
                this.paneManagerServices.RemoveAllPanes("MiniInspector");

                // A null or empty path skips loading entirely; by then only the mini inspector
                // panes have been removed.
                if (!string.IsNullOrEmpty(layoutFilePathToRestore))
                {
                    // Runs before the load and acts only when the path names the shipped default
                    // layout file.
                    this.UpdateTabGroupsForPanes(layoutFilePathToRestore);

                    if (this.LoadLayout(
                        layoutFilePathToRestore, // next
                        false))
                    {
                        // These bookkeeping calls run only after a successful load: they record
                        // this file as the last activated layout and set the next pane layout to
                        // PropertyInspector.
                        this.paneManagerServices.UpdatePanesWhichDoesNotHaveRestoreLayoutInformation(
                            layoutFilePathToRestore); // Load complete layout
                        this.paneManagerServices.SettingLastActivatedLayout(layoutFilePathToRestore);
                        this.paneManagerServices.SetNextPaneLayout("PropertyInspector");
                    }
                }
            }
            #pragma warning disable CA1031
            // Can't control exceptions from 3rd Party component
            catch (Exception exception)
            {
                LogUtilities.WriteLine(exception);
            }
            #pragma warning restore CA1031
        }

        private void UpdateTabGroupsForPanes(string layoutFilePath)
        {
            // The suffix match is ordinal and therefore case-sensitive, and it needs a backslash
            // before the file name, so a bare file name without a directory never matches.
            if (layoutFilePath.EndsWith(
                @"\" + Properties.Resources.SimCentralDefaultLayoutFileName,
                StringComparison.Ordinal))
            {
                var paneManager = this.paneManagerServices;
                paneManager.UpdateContentPaneLocationInDocManager(this.mainLayoutView.SimulationManager);
                paneManager.UpdateContentPaneLocationInDocManager(this.mainLayoutView.KeywordView);
                paneManager.UpdateContentPaneLocationInDocManager(this.mainLayoutView.ModelLibrary);
                paneManager.UpdateContentPaneLocationInDocManager(this.mainLayoutView.SimManagerFilterView);
                paneManager.UpdateContentPaneLocationInDocManager(this.mainLayoutView.HelpView);
                paneManager.UpdateContentPaneLocationInDocManager(this.mainLayoutView.LibraryPropertiesView);
                // Model editor panes are removed only for the default layout, after the six named
                // panes have been moved.
                this.paneManagerServices.RemoveAllPanes("ModelEditor");
            }
        }

        private void SetVisibleStateOfModelEditor(
            string layoutFilePath,
            bool canCollapseView,
            Visibility modelEditorPreviousVisibleState,
            Visibility panePreviousVisibleState)
        {
            // Acts only for paths ending in the default dock layout or dock layout file names; for
            // any other file the model editor keeps whatever state the loaded layout gave it.
            if (layoutFilePath.EndsWith(
                @"\" + Properties.Resources.DefaultDockLayoutFileName,
                StringComparison.Ordinal)
                || layoutFilePath.EndsWith(
                @"\" + Properties.Resources.DockLayoutFileName,
                StringComparison.Ordinal))
            {
                // If the editor was collapsed before the load but the file made it visible, the
                // collapsed state is put back; an editor that was visible and is hidden by the
                // file is not reopened.
                if (modelEditorPreviousVisibleState == Visibility.Collapsed
                    && this.mainLayoutView.ModelEditorView.Visibility != Visibility.Collapsed)
                {
                    this.mainLayoutView.ModelEditorView.Visibility
                        = modelEditorPreviousVisibleState;
                }
                
                // The editor's content pane follows the same collapse rule as the library view.
                this.CollapseOpenView(
                        this.mainLayoutView.ModelEditorView.ContentPaneView, 
                        canCollapseView, 
                        panePreviousVisibleState);
            }
        }

        /// <summary>
        /// Loads the saved dock layout if the file exists, then hides the fixed side panes and the
        /// imported panes, and last shows the error list and log panes when their preferences are
        /// checked.
        /// </summary>
        public void UpdateLayoutOnStartup()
        {
            var layoutFilePath = ApplicationUtilities.DockLayoutFilePath;

            // If the file is missing, loading is skipped but the hide and show steps below still
            // run.
            if (File.Exists(layoutFilePath))
            {
                // Note  :: Dont ever change the order of resetting the layout
                if (this.LoadLayout(layoutFilePath,
                    true)) // Load complete layout
                {
                    this.paneManagerServices.SettingLastActivatedLayout(layoutFilePath);
                }
            }

            // Hiding comes before ShowPanelsOnStartup, so the preference-driven ShowPane calls are
            // the last to act on visibility.
            this.SetPaneWindowHide();
            this.ShowPanelsOnStartup();
        }

        public void HidePanesOnExitApplication()
        {
            this.SetPaneWindowHide();
        }

        private void ShowPanelsOnStartup()
        {
            if (this.clientDataModel.Preferences.IsAlarmPanelChecked)
            {
                this.paneManagerServices.ShowPane("ErrorList");
            }

            if (this.clientDataModel.Preferences.IsLogChecked)
            {
                this.paneManagerServices.ShowPane("LogView");
            }
        }

        /// <summary>
        /// Collapses five panes of the main layout view, leaving the model library and the model
        /// editor as they are, and then asks the pane manager to hide all imported panes.
        /// </summary>
        private void SetPaneWindowHide()
        {
            this.mainLayoutView.SimulationManager.Visibility = Visibility.Collapsed;
            this.mainLayoutView.KeywordView.Visibility = Visibility.Collapsed;
            this.mainLayoutView.SimManagerFilterView.Visibility = Visibility.Collapsed;
            this.mainLayoutView.HelpView.Visibility = Visibility.Collapsed;
            this.mainLayoutView.LibraryPropertiesView.Visibility = Visibility.Collapsed;
            this.paneManagerServices.HideAllImportedPanes();
        }

        public void SaveLayout(string layoutFilePath)
        {
            this.paneManagerServices.SaveDockManagerSettings(layoutFilePath);
        }

        /// <summary>
        /// Only FileNotFoundException is caught, and it is shown to the user as an information
        /// message; any other exception from creating the folder or saving reaches the caller.
        /// </summary>
        public void CreateAndSavePreferences(string layoutFilePath)
        {
            try
            {
                CreateSimCentralPreferenceFolder();
                this.SaveLayout(layoutFilePath);
            }
            catch (FileNotFoundException exception)
            {
                this.displayMessageService.DisplayMessage(
                    exception.Message,
                    Properties.Resources.SimCentral,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Saves to the dock layout path, the same file UpdateLayoutOnStartup loads, while the
        /// PersistPreferences request saves to the default layout path.
        /// </summary>
        public void PersistDockManagerLayoutSettings()
        {
            this.CreateAndSavePreferences(ApplicationUtilities.DockLayoutFilePath);
        }

        #endregion

        private static void CreateSimCentralPreferenceFolder()
        {
            if (!Directory.Exists(ApplicationUtilities.SimCentralPreferenceFolderPath))
            {
                Directory.CreateDirectory(ApplicationUtilities.SimCentralPreferenceFolderPath);
            }
        }
        #region Event Handling
        /// <summary>
        /// Reacts only to the two preference names below; each one brings its pane forward with
        /// Activate, whatever the new value of the preference is.
        /// </summary>
        private void PreferencesPropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSimulationManagerChecked":
                    this.mainLayoutView.SimulationManager.Activate();
                    break;
                case "IsShowHideLibraryViewEnabled":
                    this.mainLayoutView.ShowHideLibraryView.Activate();
                    break;
            }
        }
        #endregion
    }
}
