namespace SimCentral.Client.ViewModel.Advanced
{
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Windows.Input;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.Utilities;

    /// <summary>
    /// Handle the execution of commands for opening powerpoint reports that documents sim central code and models.
    /// </summary>
    /// <remarks>
    /// These are manually generated reports that document the major modules of SimCentral. To date these are stored
    /// in the examples folder of a SimCentral installation as powerpoint srcX files (Example.srcX). The naming convention is used 
    /// to signal to the HDS server that it should open a special view tailored for viewing manually generated reports and also to identify
    /// which specific report should be opened.
    /// </remarks>
    [Export(typeof(ModelReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ModelReportViewModel
    {
        /// <summary>
        /// Both dependencies are checked for null in the constructor, so they are always set.
        /// </summary>
        private readonly ISystemEnvironment systemEnvironment;
        private readonly IApplicationEnvironment applicationEnvironment;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelReportViewModel"/> class
        /// </summary>
        /// <param name="systemEnvironment">An instance of the system environment</param>
        /// <param name="applicationEnvironment">An instance of the application environment</param>
        [ImportingConstructor]
        public ModelReportViewModel(ISystemEnvironment systemEnvironment, IApplicationEnvironment applicationEnvironment)
        {
            // Null arguments throw here, before any field or command is assigned.
            systemEnvironment.ThrowIfNullArgument(nameof(systemEnvironment), string.Empty);
            applicationEnvironment.ThrowIfNullArgument(nameof(applicationEnvironment), string.Empty);

            this.systemEnvironment = systemEnvironment;
            this.applicationEnvironment = applicationEnvironment;
            // The command has no CanExecute logic, so it is always enabled.
            OpenModelReportCommand = new DelegateCommand(this.ExecuteOpenModelReport);
        }

        /// <summary>
        /// Gets the command to open a powerpoint report that has been copied into the examples folder
        /// </summary>
        public ICommand OpenModelReportCommand { get; }

        private void ExecuteOpenModelReport(object parameter)
        {
            // The parameter is the report file name, resolved under the "Tools and Reports"
            // subfolder of the examples folder; a null parameter throws on ToString.
            string fullyQualifiedModelReport = Path.Combine(applicationEnvironment.SimulationsExampleFolder, "Tools and Reports", parameter.ToString());
            // Opening is delegated to the system environment, which decides what program handles
            // the file.
            systemEnvironment.OpenFile(fullyQualifiedModelReport);
        }
    }
}
