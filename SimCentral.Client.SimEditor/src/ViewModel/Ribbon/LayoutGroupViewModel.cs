/*
 * Ribbon view model for the layout group, with commands to save the current layout as the default,
 * restore that default, or return to the factory layout. Each command publishes a
 * LayoutRequestEvent on the message bus for the layout owners and then brings preferences into
 * line. Saving asks for confirmation and then writes the client data model's preferences as the
 * defaults. Restoring and factory reset reload preferences from their own files, and a factory
 * reset also hides all imported panes. Restore is only available while the default layout file
 * exists.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Ixvoto.Utilities.Messaging;
using static Ixvoto.Utilities.Utilities.Extensions;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.MenuBar;
using SimCentral.Client.ViewModel.Utilities;
using System.IO;
using System.Windows.Input;

namespace SimCentral.Client.SimEditor.ViewModel.Ribbon
{
    [Export]
    public class LayoutGroupViewModel : IxvotoViewModelBase
    {
        #region Private fields

        private readonly PreferencesViewModel preferencesViewModel;
        private readonly IMessageBus messageBus;
        private readonly IDisplayMessageService displayMessageService;
        private readonly IClientDataModel clientDataModel;
        private readonly ISharedPaneManagerServices sharedPaneManagerService;
        private readonly IResourceManager resourceManager;

        #endregion

        #region Ctor

        [ImportingConstructor]
        public LayoutGroupViewModel(PreferencesViewModel preferencesViewModel, IMessageBus messageBus, IDisplayMessageService displayMessageService,
            IClientDataModel clientDataModel, ISharedPaneManagerServices sharedPaneManagerService, IResourceManager resourceManager)
        {
            preferencesViewModel.ThrowIfNullArgument(nameof(preferencesViewModel), string.Empty);
            messageBus.ThrowIfNullArgument(nameof(messageBus), string.Empty);
            displayMessageService.ThrowIfNullArgument(nameof(displayMessageService), string.Empty);
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel), string.Empty);
            resourceManager.ThrowIfNullArgument(nameof(resourceManager), string.Empty);

            this.preferencesViewModel = preferencesViewModel;
            this.messageBus = messageBus;
            this.displayMessageService = displayMessageService;
            this.clientDataModel = clientDataModel;
            this.sharedPaneManagerService = sharedPaneManagerService;
            this.resourceManager = resourceManager;

            FactoryLayoutCommand = new DelegateCommand(ExecuteFactoryLayout);
            // CanRestoreLayout is passed as the availability check, so the restore button is
            // disabled while no default layout file exists.
            RestoreLayoutCommand = new DelegateCommand(ExecuteRestoreLayout, CanRestoreLayout);
            SaveLayoutCommand = new DelegateCommand(ExecuteSaveLayout);
        }

        #endregion

        #region Properties

        public ICommand FactoryLayoutCommand { get; private set; }

        public ICommand RestoreLayoutCommand { get; private set; }
        
        public ICommand SaveLayoutCommand { get; private set; }


        #endregion

        #region Command availability

        private bool CanRestoreLayout(object obj)
        {
            // Checks the disk each time availability is queried, so the result follows the file
            // appearing or being deleted.
            return File.Exists(ApplicationUtilities.DefaultLayoutFilePath);
        }

        #endregion

        #region Action

        private void ExecuteSaveLayout(object obj)
        {
            MessageBoxResult result = displayMessageService.DisplayMessage(Resources.UI.SimEditor.strMsgPromptChangeDefaultLayout,
                Resources.UI.SimEditor.strLayout, MessageBoxButton.OKCancel, 
                MessageBoxImage.Question, Resources.UI.SimEditor.strSave);
            // Cancel or any other result leaves both the layout and the saved default preferences
            // unchanged.
            if (result == MessageBoxResult.OK)
            {
                // The layout save is published before the preferences are written, so both
                // defaults are written together only after OK.
                messageBus.Publish(new LayoutRequestEvent(LayoutRequestEvent.RequestType.Save));
                ApplicationUtilities.SaveDefaultPreferencesToXml(clientDataModel.Preferences);
            }
        }

        private void ExecuteRestoreLayout(object obj)
        {
            // The layout restore is published first; preferences are then reloaded from the saved
            // default file, flagged as not the product defaults.
            messageBus.Publish(new LayoutRequestEvent(LayoutRequestEvent.RequestType.Restore));

            // Update preference
            UpdatePreferences(ApplicationUtilities.DefaultPreferenceFile, false);

        }

        private void ExecuteFactoryLayout(object obj)
        {
            messageBus.Publish(new LayoutRequestEvent(LayoutRequestEvent.RequestType.Factory));
            // Imported panes are hidden only on a factory reset, not on restore.
            sharedPaneManagerService.HideAllImportedPanes();

            // Update Preference
            UpdatePreferences(ApplicationUtilities.SimCentralDefaultPreferencesPath, true);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Does nothing when the file is missing or cannot be read into preferences; the flag is
        /// passed through to tell the product defaults apart from the user's saved defaults.
        /// </summary>
        private void UpdatePreferences(string preferencesFilePath, bool isSimCentralDefaultPreferences)
        {
            if (File.Exists(preferencesFilePath))
            {
                var userPreferences = ApplicationUtilities.ReadUserPreferences(preferencesFilePath, resourceManager);

                if (userPreferences != null)
                {
                    preferencesViewModel.UpdatePreferences(userPreferences, isSimCentralDefaultPreferences);
                }                
            }
        }
        #endregion
    }
}
