namespace SimCentral.Client.ViewModel.Advanced
{
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.Utilities;

    /// <summary>
    /// TDM stands for Transient Data Manager and is a thin client chart application exposed by SimCentral that provides the 
    /// ability to visualize historical and runtime trending data. This ModelView handles the ribbon logic for launching the chart
    /// application. There is no logic here to manage communication between the chart application and SimCentral
    /// </summary>
    [Export(typeof(TdmRibbonGroupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SimCentralStartServerAtStartupSetting]
    public class TdmRibbonGroupViewModel
    {
        /// <summary>
        /// Stays null when no path can be determined; File.Exists then returns false and the launch
        /// reports setup missing.
        /// </summary>
        private string tdmExecutablePath;
        private readonly IDisplayMessageService displayMessageService;

        /// <summary>
        /// Initializes a new instance of the <see cref="TdmRibbonGroupViewModel"/> class
        /// </summary>
        /// <param name="messageService">Message display service</param>
        [ImportingConstructor]
        public TdmRibbonGroupViewModel(IDisplayMessageService messageService)
        {
            // Runs before the message service is stored, so InitializeMembers must not use
            // displayMessageService.
            this.InitializeMembers();
            this.displayMessageService = messageService;
        }

        private void InitializeMembers()
        {
            // The TDMPath setting wins; otherwise it is the parent of the folder holding this
            // assembly, for example C:\App\Bin\X.dll gives C:\App.
            string tdmPath = ConfigurationManager.AppSettings["TDMPath"] ?? Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            const string filePath = "TDM\\Bin\\TDMServer.exe";

            // Path.GetDirectoryName can return null for a root path, and Path.Combine throws on
            // null.
            if (tdmPath != null)
            {
                this.tdmExecutablePath = Path.Combine(tdmPath, filePath);
            }

            this.LaunchTdmCommand = new DelegateCommand(this.LaunchTdm);
        }

        /// <summary>
        /// Gets the command for launching the TDM client side chart application
        /// </summary>
        public ICommand LaunchTdmCommand { get; private set; }

        private void LaunchTdm(object parameter)
        {
            // Checked on each click, so installing the tool after startup is picked up without a
            // restart.
            if (File.Exists(this.tdmExecutablePath))
            {
                // Starts a separate process with no handle kept, so nothing here tracks or stops
                // it.
                Process.Start(this.tdmExecutablePath)?.Dispose();
            }
            else
            {
                this.displayMessageService.DisplayMessage(StringResources.TDMSetUpMissingMessage, StringResources.TDMMessageTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
    }
}
