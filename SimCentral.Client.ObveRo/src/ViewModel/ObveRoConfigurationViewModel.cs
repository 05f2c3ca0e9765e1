using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.ObveRo.Model;
using SimCentral.Client.ObveRo.Resources;
using SimCentral.Client.ObveRo.Service;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Connect;
using SimCentral.Client.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace SimCentral.Client.ObveRo.ViewModel {
    /// <summary>
    /// ObveRo configuration view model.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ObveRoConfigurationViewModel : NotificationObjectMapper {
        
        // Map of properties of this class to method that gets called when the key property changes.
        private static readonly Dictionary<string, List<string>> PropertiesMapping = GetPropertiesMapping<ObveRoConfigurationViewModel>();
        // Map of properties of this class to methods that get called when the key property changes.
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = GetMethodsMapping<ObveRoConfigurationViewModel>();

        // Calculated Properties.
        public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping = GetCalculatedPropertiesMapping<ObveRoConfigurationViewModel>();
        public static readonly Dictionary<string, List<MethodInfo>> CalculatedMethodsMapping = GetCalculatedMethodsMapping<ObveRoConfigurationViewModel>();

        /// <summary>
        /// The preferences of ObveRo Add In.
        /// </summary>
        private readonly IMelnovoAddinPreferences melnovoAddinPreferences;
        /// <summary>
        /// The instance of melnovo connect to do operations related to product token.
        /// </summary>
        private readonly IAVEVAConnect melnovoConnect;
        /// <summary>
        /// The instance of the Dispatcher
        /// </summary>
        private readonly IDispatcherInvoke dispatcher;
        /// <summary>
        /// Reference to display message service instance.
        /// </summary>
        private readonly IDisplayMessageService displayMessageService;
        /// <summary>
        /// Reference to MelnovoRibbonTabViewModel instance.
        /// </summary>
        private readonly Lazy<MelnovoRibbonTabViewModel> melnovoRibbonTabViewModel;
        /// <summary>
        /// Gets the available server connection types and their display names.
        /// </summary>
        public IDictionary<ServerConnectionType, string> ServerConnections { get; } = MelnovoCommonConstants.ServerConnections;

        // Import Constructor to get an instance of IMelnovoAddinPreferences and IMelnovoConnectionManager
        [ImportingConstructor]
        public ObveRoConfigurationViewModel(IMelnovoAddinPreferences melnovoAddinPreferences,
            IMelnovoConnectionManager melnovoConnectionManager,
            IAVEVAConnect melnovoConnect,
            Lazy<MelnovoRibbonTabViewModel> melnovoRibbonTabViewModel,
            IDispatcherInvoke dispatcher,
            IDisplayMessageService messageService) {
            melnovoAddinPreferences.ThrowIfNullArgument(nameof(melnovoAddinPreferences));
            melnovoConnectionManager.ThrowIfNullArgument(nameof(melnovoConnectionManager));
            melnovoRibbonTabViewModel.ThrowIfNullArgument(nameof(melnovoRibbonTabViewModel));
            melnovoConnect.ThrowIfNullArgument(nameof(melnovoConnect));
            dispatcher.ThrowIfNullArgument(nameof(dispatcher));

            // The message service is the one dependency not null-checked here; it is first needed
            // inside the token error handlers.
            this.displayMessageService = messageService;
            this.melnovoAddinPreferences = melnovoAddinPreferences;
            this.MelnovoConnectionManager = melnovoConnectionManager;
            this.melnovoRibbonTabViewModel = melnovoRibbonTabViewModel;
            this.melnovoConnect = melnovoConnect;
            this.dispatcher = dispatcher;

            this.melnovoAddinPreferences.PropertyChanged += AddinPreferencesPropertyChanged;

        }

        /// <summary>
        /// Gets the MelnovoConnectionManager object.
        /// </summary>
        public IMelnovoConnectionManager MelnovoConnectionManager { get; }

        /// <summary>
        /// Gets the ConnectCommand value.
        /// </summary>
        public ICommand ConnectCommand => new DelegateCommand(melnovoRibbonTabViewModel.Value.ConnectDisconnect, () => true);

        /// <summary>
        /// Gets or sets the ServerConnection property. Change notification is raised by the model.
        /// </summary>
        [DependsOn(nameof(ServerConnection))]
        public ServerConnectionType ServerConnection {
            // The preferences object raises the change notification;
            // AddinPreferencesPropertyChanged forwards it to this property through
            // PropertiesMapping.
            get => melnovoAddinPreferences.ServerConnection;
            set {
                // Writes only on a real change, so preferences don't raise notifications or
                // cascade calculations for the same value.
                if (melnovoAddinPreferences.ServerConnection != value) {
                    melnovoAddinPreferences.ServerConnection = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Connect Solution Token on save to clear Solution Token, that is handled in Calculated Method.
        /// </summary>
        [CalculatedUsing(nameof(ServerConnection))]
        public string ConnectSolutionToken {
            // Every read goes to the token store; for server types other than the token type it
            // returns null without reading the store.
            get => LoadConnectSolutionToken();
            // Any value, including null or empty, is passed straight to the store under the "AIS"
            // key.
            set => SaveConnectSolutionToken(value);
        }

        /// <summary>
        /// Gets or sets the PrivateServiceLocation value. Change notification is raised by the model.
        /// </summary>
        [DependsOn(nameof(PrivateServiceLocation))]
        public string PrivateServiceLocation {
            get => melnovoAddinPreferences.PrivateServiceLocation;
            set {
                // Ordinal comparison, so a change of case alone counts as a change and is stored.
                if (!string.Equals(melnovoAddinPreferences.PrivateServiceLocation, value, StringComparison.Ordinal)) {
                    melnovoAddinPreferences.PrivateServiceLocation = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the ProjectName value. Change notification is raised by the model.
        /// </summary>
        [DependsOn(nameof(ProjectName))]
        public string ProjectName {
            get => melnovoAddinPreferences.ProjectName;
            set {
                if (!string.Equals(melnovoAddinPreferences.ProjectName, value, StringComparison.Ordinal)) {
                    melnovoAddinPreferences.ProjectName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the APSDataSource value. Change notification is raised by the model.
        /// </summary>
        [DependsOn(nameof(APSDataSource))]
        public string APSDataSource {
            get => melnovoAddinPreferences.APSDataSource;
            set {
                if (melnovoAddinPreferences.APSDataSource != value) {
                    melnovoAddinPreferences.APSDataSource = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the EngineeringDataSource value. Change notification is raised by the model.
        /// </summary>
        [DependsOn(nameof(EngineeringDataSource))]
        public string EngineeringDataSource {
            get => melnovoAddinPreferences.EngineeringDataSource;
            set {
                if (melnovoAddinPreferences.EngineeringDataSource != value) {
                    melnovoAddinPreferences.EngineeringDataSource = value;
                }
            }
        }

        /// <summary>
        /// Clears a stored Connect Solution Token when the selected server type does not use it.
        /// </summary>
        [CalculatedUsing(nameof(ConnectSolutionToken))]
        public void ClearSolutionToken() {
            // Runs whenever ConnectSolutionToken changes; a token is cleared only when the server
            // type no longer uses one and a token is stored. Saving null raises
            // ConnectSolutionToken again, but the second pass finds no token and stops.
            if (ServerConnection != ServerConnectionType.MelnovoConnectWithServiceToken && !string.IsNullOrEmpty(GetSolutionToken())) {
                // Goes through the same save path as a user edit, so a failure shows a message box
                // and is logged.
                SaveConnectSolutionToken(null);
            }
        }


        #region Calculated Properties.

        /// <summary>
        /// Re-evaluates the calculated properties and methods.
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void CalculatedFrom(string propertyName) =>
           base.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);

        #endregion

        /// <summary>
        /// This event handler is called whenever a property in the model is changed
        /// so that the correct methods can be called.
        /// </summary>
        /// <param name="sender">The Sender</param>
        /// <param name="e">The PropertyChangedEventArgs</param>
        private void AddinPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Properties are forwarded before mapped methods run, so the methods see bindings that
            // already reflect the new value.
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }


        /// <summary>
        /// Loading Connect Solution Token based on server type selection.
        /// </summary>
        private string LoadConnectSolutionToken() {
            // Null, not empty, means the current server type uses no token.
            string solutionToken = null;
            if (ServerConnection == ServerConnectionType.MelnovoConnectWithServiceToken) {
                solutionToken = GetSolutionToken();
            }
            return solutionToken;
        }

        /// <summary>
        /// Save solution token copied from MELNOVO Connect.
        /// </summary>
        /// <param name="solutionToken">The product token used to Authenticate using IIS Integration Service Server.</param>
        public void SaveConnectSolutionToken(string solutionToken) {
            try {
                // "AIS" must be the same key GetSolutionToken reads, or saved tokens won't be
                // found.
                melnovoConnect.SetSolutionToken("AIS", solutionToken);
                // Raised only after a successful store, so bindings and ClearSolutionToken re-run
                // only when the token really changed.
                OnPropertyChanged(nameof(ConnectSolutionToken));
            } catch (Exception ex) {
                string errorMessage = string.Format(CultureInfo.CurrentCulture, "{0} {1}{2}",
                    ObveRoResources.SaveTokenExceptionMessage, Environment.NewLine, ex.Message);
                // The message box goes through the dispatcher because a save can be triggered from
                // a property-change chain off the UI thread.
                dispatcher.Execute(() => displayMessageService.DisplayMessage(errorMessage,
                    ObveRoResources.SaveTokenExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Error));
                Ixvoto.Utilities.Logging.LogUtilities.LogError(ObveRoResources.SaveTokenExceptionMessage, ex);
            }
        }

        /// <summary>
        /// Gets Solution token value.
        /// </summary>
        /// <returns>Solution token value.</returns>
        private string GetSolutionToken() {
            string solutionToken = null;
            try {
                // A failed read is reported and logged, then treated as no token (null); callers
                // can't tell it apart from an empty store.
                solutionToken = melnovoConnect.GetUserToken("AIS");
            } catch (Exception ex) {
                string errorMessage = string.Format(CultureInfo.CurrentCulture, "{0} {1}{2}",
                    ObveRoResources.FetchTokenExceptionMessage, Environment.NewLine, ex.Message);
                // Because the getter calls this method, each failing read of ConnectSolutionToken,
                // including binding refreshes, shows another message box.
                dispatcher.Execute(() => displayMessageService.DisplayMessage(errorMessage,
                    ObveRoResources.FetchTokenExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Error));
                Ixvoto.Utilities.Logging.LogUtilities.LogError(ObveRoResources.FetchTokenExceptionMessage, ex);
            }
            return solutionToken;
        }
    }
}
