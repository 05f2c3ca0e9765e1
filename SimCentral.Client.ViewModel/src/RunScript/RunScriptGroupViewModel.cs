namespace SimCentral.Client.ViewModel.RunScript
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;

    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Telemetry;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using Ixvoto.Utilities.ViewModel.Async;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.Utilities;

    using Helper = Ixvoto.Utilities.Utilities.Helper;

    /// <summary>
    /// Definition of the RunScriptGroupViewModel Class.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RunScriptGroupViewModel : IxvotoViewModelBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// The definition of type User.
        /// </summary>
        private const string UserScriptType = "User";

        /// <summary>
        /// The definition of type System.
        /// </summary>
        private const string SystemScriptType = "System";

        /// <summary>
        /// The definition of GroupingType.
        /// </summary>
        private const string GroupingType = "ScriptType";

        /// <summary>
        /// The definition of FileNamePattern.
        /// </summary>
        private const string FileNamePattern = "*.csx";

        /// <summary>
        /// The definition of Library.
        /// </summary>
        private const string Library = "library";

        /// <summary>
        /// The script path in project settings.
        /// </summary>
        private const string SystemScriptsFolderPath = "SystemScriptsFolderPath";

        /// <summary>
        /// The script path in project settings.
        /// </summary>
        private const string UserScriptsFolderPath = "UserScriptsFolderPath";

        /// <summary>
        /// The selectedScript.
        /// </summary>
        private Script? selectedScript;

        /// <summary>
        /// The status.
        /// </summary>
        private string status;

        /// <summary>
        /// The flag for whether to enable control's.
        /// </summary>
        private bool enableControls;

        /// <summary>
        /// The flag for showing script console window.
        /// </summary>
        private bool showScriptConsoleWindow;

        /// <summary>The IScriptRunner.</summary>
        private readonly IScriptRunner scriptRunner;

        /// <summary>The system environment.</summary>
        private readonly ISystemEnvironment systemEnvironment;

        /// <summary>The telemetry service.</summary>
        private readonly ITelemetryService telemetryService;

        /// <summary> Changes detector for user's scripts folder </summary>
        private readonly FolderChangeDetector userScriptsFolderChangeDetector = new FolderChangeDetector();

        /// <summary> Changes detector for system's scripts folder </summary>
        private readonly FolderChangeDetector systemScriptsFolderChangeDetector = new FolderChangeDetector();

        /// <summary>
        /// The script collection.
        /// </summary>
        private readonly IList<Script> scripts;

        /// <summary>The clientDataModel.</summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>The displayMessageService.</summary>
        private readonly IDisplayMessageService displayMessageService;

        /// <summary>The IDispatcherInvoke.</summary>
        private readonly IDispatcherInvoke dispatcher;

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="RunScriptGroupViewModel"/> class.</summary>
        /// <param name="clientDataModel">The client data access.</param>
        /// <param name="displayMessageService">The displayMessageService.</param>
        /// <param name="dispatcher">The Dispatcher.</param>
        /// <param name="applicationEnvironment">The applicationEnvironment.</param>
        /// <param name="scriptRunner">The IScriptRunner.</param>
        /// <param name="systemEnvironment">The system environment.</param>
        /// <param name="telemetryService">The telemetry service.</param>
        [ImportingConstructor]
        public RunScriptGroupViewModel(IClientDataModel clientDataModel, IDisplayMessageService displayMessageService, IDispatcherInvoke dispatcher, IApplicationEnvironment applicationEnvironment, IScriptRunner scriptRunner, ISystemEnvironment systemEnvironment, [Import(AllowDefault = true)] ITelemetryService telemetryService)
        {
            // The list is created before PopulateSystemAndUserFileNames, which adds to it and
            // binds it as the view source.
            this.scripts = new List<Script>();
            this.clientDataModel = clientDataModel;
            this.displayMessageService = displayMessageService;
            this.dispatcher = dispatcher;
            this.scriptRunner = scriptRunner;
            this.systemEnvironment = systemEnvironment;
            this.telemetryService = telemetryService;

            RunScriptCommand = new AsyncRelayCommand(
                this.dispatcher,
                () => RunScript(),
                () => CanExecute());

            OpenUserScriptsFolderCommand = new DelegateCommand(
                () => OpenUserScriptsFolder(),
                () => true);

            // Order matters: scripts are listed before the selection preference is loaded, so the
            // saved file can be matched against them.
            PopulateSystemAndUserFileNames();
            StartWatchingScriptsFolders();
            LoadPreferences();
        }

        #endregion

        #region Public Properties

        /// <summary>Gets or sets a value indicating whether enable controls.</summary>
        public bool EnableControls
        {
            get
            {
                return this.enableControls;
            }

            set
            {
                // Raised on every set, even when the value is unchanged, because CanExecute
                // assigns this on each query.
                this.enableControls = value;
                this.OnPropertyChanged(nameof(this.EnableControls));
            }
        }

        /// <summary>Gets or sets the script collection bind with Combobox.</summary>
        public CollectionViewSource CollectionView { get; set; }

        /// <summary> Gets or sets a value indicating whether to show the console window </summary>
        public bool ShowScriptConsoleWindow
        {
            get
            {
                return this.showScriptConsoleWindow;
            }

            set
            {
                this.showScriptConsoleWindow = value;
                // Each change is written back to the preferences straight away.
                this.clientDataModel.Preferences.ShowScriptConsoleWindow = value;
                this.OnPropertyChanged(nameof(this.ShowScriptConsoleWindow));
            }
        }

        /// <summary>Gets or sets the selectedScript in Combobox.</summary>
        public Script? SelectedScript
        {
            get
            {
                return this.selectedScript;
            }

            set
            {
                this.selectedScript = value;
                // Choosing another script resets the status, so an old result is not shown against
                // the new script.
                this.SetScriptStatus((int)ScriptStatus.None);
                this.OnPropertyChanged(nameof(this.SelectedScript));
                // Called even while preferences load, which writes the chosen file name back to
                // the preferences.
                this.SetSelectedScriptFileNamePreference(value);
            }
        }

        /// <summary>Gets or sets the script LED status.</summary>
        public string Status
        {
            get
            {
                return this.status;
            }

            set
            {
                SetProperty(ref this.status, value, nameof(this.Status));
            }
        }

        /// <summary>Gets or sets the RunScriptCommand.</summary>
        public AsyncRelayCommand RunScriptCommand { get; set; }

        /// <summary>Gets or sets the OpenUserScriptsFolder.</summary>
        public ICommand OpenUserScriptsFolderCommand { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the current list with the actual list of scripts needed to display
        /// </summary>
        public void UpdateScriptList()
        {
            // The folder change detectors call this, so the work is marshalled through the
            // dispatcher before the collection and bindings are touched.
            this.dispatcher.Execute(() =>
            {
                // Reads Value without a check, so this throws when no script is selected.
                var previousSelectedScriptFileName = this.SelectedScript.Value.FullFileName;
                this.scripts.Clear();
                this.PopulateSystemAndUserFileNames();
                this.OnPropertyChanged(nameof(this.CollectionView));

                // Keeps the previous selection if the file still exists (case-insensitive match),
                // otherwise selects the first script or none.
                this.SelectedScript = this.scripts.Any(a => a.FullFileName.Equals(previousSelectedScriptFileName, StringComparison.OrdinalIgnoreCase))
                    ? this.scripts.FirstOrDefault(a => a.FullFileName.Equals(previousSelectedScriptFileName, StringComparison.OrdinalIgnoreCase))
                    : this.scripts.FirstOrDefault();
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// The CanExecute.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        private Task<bool> CanExecute()
        {
            // Runs only with at least one script and an active simulation; the same result also
            // drives EnableControls.
            var returnValue = Task.FromResult(this.scripts.Any() && this.clientDataModel.ActiveSimulation != null);
            this.EnableControls = returnValue.Result;
            return returnValue;
        }

        /// <summary>The run script.</summary>
        /// <returns>the result of executing the Script.</returns>
        public async Task<int> RunScript()
        {
            // Shows Running before the await so the UI reflects the run while the script executes.
            this.SetScriptStatus((int)ScriptStatus.Running);

            // Telemetry is optional; AllowDefault lets it be null, hence the null-conditional
            // call.
            this.telemetryService?.TrackView($"RunScript.{SelectedScript.Value.ScriptType}");
            // ConfigureAwait(true) resumes on the captured context so the status update after it
            // happens on the UI thread.
            var exitCode = await this.scriptRunner.ExecuteScript(this.SelectedScript.Value.FullFileName, this.ShowScriptConsoleWindow).ConfigureAwait(true);
            // The exit code is mapped onto a status; any value not matched becomes Stop.
            this.SetScriptStatus(exitCode);

            return exitCode;
        }

        /// <summary> Open folder with user's scripts in explorer </summary>
        public void OpenUserScriptsFolder()
        {
            var userScriptFolderPath = GetUserScriptsFolderPath();
            if (this.systemEnvironment.DirectoryExists(userScriptFolderPath))
            {
                this.systemEnvironment.OpenFile(userScriptFolderPath);
            }
            else
            {
                // A missing folder shows a message instead of opening anything.
                this.dispatcher.Execute(() => this.displayMessageService.DisplayMessage(StringResources.UserFolderDoesNotExists, StringResources.UserFolderDoesNotExistCaption, MessageBoxButton.OK, MessageBoxImage.Hand));
            }
        }

        /// <summary>
        /// The Populate System And User FileNames.
        /// </summary>
        private void PopulateSystemAndUserFileNames()
        {
            var userScriptsFolderPath = GetUserScriptsFolderPath();
            var systemScriptsFolderPath = GetSystemScriptsFolderPath();

            // System scripts are added before user scripts, which sets their order in the list and
            // its groups.
            this.AddFileNames(systemScriptsFolderPath, SystemScriptType);
            this.AddFileNames(userScriptsFolderPath, UserScriptType);

            var collectionView = new CollectionViewSource();
            // The view groups entries by the ScriptType property, splitting user and system
            // scripts.
            collectionView.GroupDescriptions.Add(new PropertyGroupDescription(GroupingType));
            collectionView.Source = this.scripts;
            this.CollectionView = collectionView;
        }

        private string GetUserScriptsFolderPath()
        {
            // The setting the constant names is read, its environment variables expanded and made
            // absolute, so a relative result resolves against the current directory.
            return Path.GetFullPath(Helper.ExpandEnvironmentVariables(UserScriptsFolderPath));
        }

        private static string GetSystemScriptsFolderPath()
        {
            return Path.GetFullPath(Helper.ExpandEnvironmentVariables(SystemScriptsFolderPath));
        }

        /// <summary>
        /// Sets the script status.
        /// </summary>
        /// <param name="exitCode">
        /// The exit Code.
        /// </param>
        private void SetScriptStatus(int exitCode)
        {
            switch (exitCode)
            {
                case (int)ScriptStatus.Pass:
                    this.Status = nameof(ScriptStatus.Pass);
                    break;

                case (int)ScriptStatus.Fail:
                    this.Status = nameof(ScriptStatus.Fail);
                    break;

                case (int)ScriptStatus.Running:
                    this.Status = nameof(ScriptStatus.Running);
                    break;

                default:
                    this.Status = nameof(ScriptStatus.Stop);
                    break;
            }
        }

        /// <summary>
        /// The AddFileNames.
        /// </summary>
        /// <param name="scriptsFolderPath">Path to the scripts folder</param>
        /// <param name="scriptType">The script type to add.</param>
        private void AddFileNames(string scriptsFolderPath, string scriptType)
        {
            // A missing folder adds nothing and raises no error.
            if (this.systemEnvironment.DirectoryExists(scriptsFolderPath))
            {
                var filePaths = this.systemEnvironment.GetFiles(scriptsFolderPath, FileNamePattern, SearchOption.AllDirectories);

                foreach (var filePath in filePaths)
                {
                    var dirName = Path.GetDirectoryName(filePath);
                    // Files under any folder named "library" at any depth, case-insensitive, are
                    // left out of the list. The path is split on backslash only.
                    var isInLibrary = dirName.Split('\\').Any(a => a.Equals(Library, StringComparison.OrdinalIgnoreCase));
                    if (!isInLibrary)
                    {
                        // The display name is the path relative to the scripts folder, without its
                        // extension, so files with the same name in different subfolders stay
                        // apart.
                        FileManagement.GetFileNameWithRelativePathAndWithoutExtension(scriptsFolderPath, filePath, out var fileName);
                        this.scripts.Add(new Script { FullFileName = filePath, ScriptType = scriptType, FileName = fileName });
                    }
                }
            }
        }

        private void StartWatchingScriptsFolders()
        {
            var userScriptsFolderPath = GetUserScriptsFolderPath();
            var systemScriptsFolderPath = GetSystemScriptsFolderPath();
            // Only changes to .csx files trigger a refresh, matching the search pattern used when
            // listing.
            this.userScriptsFolderChangeDetector.Initialize(this.UpdateScriptList, userScriptsFolderPath, new[] { ".csx" });
            this.systemScriptsFolderChangeDetector.Initialize(this.UpdateScriptList, systemScriptsFolderPath, new[] { ".csx" });
        }

        private void LoadPreferences()
        {
            // With no saved file, or a saved file that no longer exists, the first script is
            // chosen.
            this.SelectedScript = string.IsNullOrWhiteSpace(this.clientDataModel.Preferences.SelectedScriptFileName)
                || !this.scripts.Any(a => a.FullFileName.Equals(this.clientDataModel.Preferences.SelectedScriptFileName, StringComparison.OrdinalIgnoreCase))
                ? this.scripts.FirstOrDefault()
                : this.scripts.FirstOrDefault(a => a.FullFileName.Equals(this.clientDataModel.Preferences.SelectedScriptFileName, StringComparison.OrdinalIgnoreCase));

            this.ShowScriptConsoleWindow = this.clientDataModel.Preferences.ShowScriptConsoleWindow;
        }

        private void SetSelectedScriptFileNamePreference(Script? value)
        {
            // Reads Value without a check, so a null selection throws here.
            this.clientDataModel.Preferences.SelectedScriptFileName = value.Value.FullFileName;
        }

        public void Dispose()
        {
            // Stops both folder watchers so they no longer call UpdateScriptList after disposal.
            this.userScriptsFolderChangeDetector.Dispose();
            this.systemScriptsFolderChangeDetector.Dispose();
        }

        #endregion
    }
}
