/*
 * Backs the Help ribbon tab with a help-mode toggle, a license-expiry warning, and commands that
 * open help or the About dialog. The client data model comes from the service provider. When it is
 * not available yet, both refreshes wait for a ClientConnectedEvent. The offline flag lives in
 * IHelpService and is mirrored as text in the data model's preferences, so both follow the
 * HelpModeEnum names.
 */
using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.Shared.License;
using SimCentral.Client.Shell.Resources;
using SimCentral.Client.View.HelpAbout;

namespace SimCentral.Client.Shell.MenuBar
{
    /// <summary>
    /// Exported to MEF as shared, so every importer, such as the ribbon tab, receives the same
    /// instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "FXCop False Positive")]
    public class HelpMenuViewModel : NotificationObject
    {
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// Not readonly because the ClientConnectedEvent handler may assign it later; both update
        /// methods dereference it, so they run only once it is set.
        /// </summary>
        private IClientDataModel clientDataModel;

        private readonly IHelpService helpService;

        /// <summary>
        /// The offline and online states of the help mode.
        /// </summary>
        public enum HelpModeEnum
        {
            Offline = 0,
            Online = 1,
        };


        /// <summary>
        /// How many days before license expiry should we show a warning
        /// </summary>
        private const int LicenseExpiryWarningBufferDays = 14;

        /// <summary>
        /// The help menu view model constructor
        /// </summary>
        [ImportingConstructor]
        public HelpMenuViewModel(IServiceProvider serviceProvider,
          IMessageBus messageBus,
          LicenseConfigurationViewModel licenseConfigViewModel,
          IHelpService helpService)
        {
            // Commands are built before the fields are assigned; their handlers read
            // serviceProvider and helpService only when executed.
            InitializeCommands();
            this.serviceProvider = serviceProvider;
            this.helpService = helpService;
            this.clientDataModel = ServiceProvider.GetService<IClientDataModel>(serviceProvider);

            if (this.clientDataModel == null)
            {
                // Deferred path: each ClientConnectedEvent re-resolves the data model, then
                // refreshes the warning and the help mode.
                messageBus.Subscribe<ClientConnectedEvent>(_ =>
                {
                    this.clientDataModel = ServiceProvider.GetService<IClientDataModel>(serviceProvider);
                    UpdateSimSuiteExpiryWarning(licenseConfigViewModel);
                    UpdateHelpMode();
                });
            }
            else
            {
                UpdateSimSuiteExpiryWarning(licenseConfigViewModel);
                UpdateHelpMode();

            }            
        }

        /// <summary>
        /// Recomputes the warning from scratch. Example: LicenseExpiresIn "10" with no app setting
        /// uses a buffer of 14, and 10 &lt;= 14, so the warning shows; "20" leaves it off. Zero or
        /// negative counts also warn, while empty or non-numeric text never does.
        /// </summary>
        private void UpdateSimSuiteExpiryWarning(LicenseConfigurationViewModel licenseConfigViewModel)
        {
            //Clear out the warning properties
            this.WarnUserOnLicenseExpiry = false;
            this.LicenseExpiryWarningMessage = string.Empty;

            //Get the days until the license expires
            string expiryDays = this.clientDataModel.ClientDataAccess.LicenseExpiresIn;
            int expiresIn;
            if (!string.IsNullOrEmpty(expiryDays) && int.TryParse(expiryDays, out expiresIn))
            {
                // The app setting overrides the 14-day default only when it parses as an integer.
                string expiryWarningBufferDaysSetting = ConfigurationManager.AppSettings["LicenseExpiryWarningBufferDays"];
                int expiryWarningBufferDays;
                int expiryWarningBufferVal = !string.IsNullOrEmpty(expiryWarningBufferDaysSetting) && int.TryParse(expiryWarningBufferDaysSetting, out expiryWarningBufferDays)
                    ? expiryWarningBufferDays
                    : LicenseExpiryWarningBufferDays;

                this.WarnUserOnLicenseExpiry = expiresIn <= expiryWarningBufferVal;
                if (this.WarnUserOnLicenseExpiry)
                {
                    this.LicenseExpiryWarningMessage = string.Format(CultureInfo.CurrentCulture, StringResources.LicenseExpiryTooltip, licenseConfigViewModel.LicenseTypeDisplayName, expiresIn);
                }
            }

            // Raised unconditionally because the private setters of these auto-properties raise no
            // notifications themselves.
            this.OnPropertyChanged("WarnUserOnLicenseExpiry");
            this.OnPropertyChanged("LicenseExpiryWarningMessage");
        }

        /// <summary>
        /// Empty mode text counts as Offline, and any text other than exactly "Offline" (ordinal,
        /// case-sensitive) counts as Online. Assigning the property also writes the normalized text
        /// back to preferences.
        /// </summary>
        private void UpdateHelpMode()
        {
            string helpMode = this.clientDataModel.Preferences.HelpMode;
            if (string.IsNullOrEmpty(helpMode))
            {
                helpMode = HelpModeEnum.Offline.ToString();
            }

            this.IsHelpModeOffline = helpMode.Equals(HelpModeEnum.Offline.ToString(), StringComparison.Ordinal);
        }

        #region public properties

        public static string SetStateText
        {
            get
            {
                return HelpModeEnum.Offline.ToString();
            }
        }

        public static string ResetStateText
        {
            get
            {
                return HelpModeEnum.Online.ToString();
            }
        }

        /// <summary>
        /// Gets if the context is set to "Offline" or "Online"
        /// </summary>
        public bool IsHelpModeOffline
        {
            get { return this.helpService.IsHelpModeOffline; }

            set
            {
                // The service flag and notifications change only on a real change; HelpModeToolTip
                // is notified too because it derives from this flag.
                if (value != this.helpService.IsHelpModeOffline)
                {
                    this.helpService.IsHelpModeOffline = value;
                    this.OnPropertyChanged("IsHelpModeOffline");
                    this.OnPropertyChanged("HelpModeToolTip");
                }

                // The preference is written on every set, even when the flag did not change.
                this.clientDataModel.Preferences.HelpMode = value ? HelpModeEnum.Offline.ToString() : HelpModeEnum.Online.ToString();
            }
        }

        public string HelpModeToolTip
        {
            get
            {
                // Returns the resource named for the opposite mode: the offline tooltip while
                // online, and the online tooltip while offline.
                return !this.IsHelpModeOffline ? StringResources.HelpModeOfflineToolTip : StringResources.HelpModeOnlineToolTip;
            }
        }

        public DelegateCommand HelpAboutCommand { get; set; }

        public DelegateCommand HelpCommand { get; set; }

        public bool WarnUserOnLicenseExpiry { get; private set; }

        public string LicenseExpiryWarningMessage { get; private set; }

        public Task LastShowAlertTask { get; private set; }
        #endregion public properties

        #region private commands

        private void InitializeCommands()
        {
            this.HelpAboutCommand = new DelegateCommand(this.LaunchHelpAbout);

            this.HelpCommand = new DelegateCommand(
                _ =>
                {
                    // The command parameter is ignored, and LaunchHelp always receives an empty
                    // string.
                    this.helpService.LaunchHelp(string.Empty);
                });
        }

        private void LaunchHelpAbout(object parameter)
        {
            // Resolved from the service provider on each execution and shown modally.
            Window helpAbout = ServiceProvider.GetService<HelpAboutBox>(this.serviceProvider);
            helpAbout.ShowDialog();
        }
        #endregion
    }
}
