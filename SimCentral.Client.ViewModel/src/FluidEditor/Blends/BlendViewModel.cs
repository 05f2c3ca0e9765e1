using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.RunScript;

namespace SimCentral.Client.ViewModel.FluidEditor.Blends
{
    /// <summary>
    ///     Wrapper view model for IBlend.  Gives ability for client code to modify properties through the server and also
    ///     respond to server changes.
    /// </summary>
    public class BlendViewModel : DataModelViewModelBase
    {
        /// <summary>
        ///     The system scripts folder path
        /// </summary>
        private const string SystemScriptsFolderPath = "SystemScriptsFolderPath";

        /// <summary>
        ///     The process blend script
        /// </summary>
        private const string ProcessBlendScript = "ProcessBlendScript";

        /// <summary>
        /// (Determines if fluid component is referenced in a sim or case
        /// </summary>
        private const string IsFluidReferenced = "IsFluidReferenced";

        /// <summary>
        ///     Static constructor for BlendViewModel.
        /// </summary>
        static BlendViewModel()
        {
            // Built once per type and shared; it also maps Status to RefreshProcessButtonStatus
            // through its DependsOn attribute.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<BlendViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<BlendViewModel>();
        }

        /// <summary>
        ///     Gets the configuration view models.
        /// </summary>
        /// <value>
        ///     The configuration view models.
        /// </value>
        public ObservableCollection<BlendConfigurationViewModel> ConfigViewModels { get; } = new ObservableCollection<BlendConfigurationViewModel>();

        /// <summary>
        ///     Gets the blend assays view models.
        /// </summary>
        /// <value>
        ///     The blend assays view models.
        /// </value>
        public ObservableCollection<BlendAssayViewModel> BlendAssayViewModels { get; } = new ObservableCollection<BlendAssayViewModel>();

        /// <summary>
        ///     Gets the underlying SimCentral IBlend.
        /// </summary>
        /// <value>
        ///     The Blend.
        /// </value>
        public IBlend Blend { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BlendViewModel" /> class.
        /// </summary>
        /// <param name="blend">Client-side Datamodel object.</param>
        /// <param name="clientDataModel">a reference to the master DataModel.</param>
        /// <param name="scriptRunner">The script runner.</param>
        /// <param name="displayMessageService">The display message service.</param>
        /// <param name="appSettings">Application settings object.</param>
        public BlendViewModel(IBlend blend, IClientDataModel clientDataModel, IScriptRunner scriptRunner, IDisplayMessageService displayMessageService, IAppSettings appSettings) : base(clientDataModel)
        {
            // The assigned Blend is needed by every following step, so it must come first.
            Blend = blend;
            Blend.PropertyChanged += BlendPropertyChanged;
            // The configuration view model wraps the same blend and subscribes to it on its own;
            // it is cleaned up in CleanUp.
            ConfigViewModels.Add(new BlendConfigurationViewModel(Blend, ClientDataModel));
            AddBlendAssayCommand = new DelegateCommand(() => { Blend.CreateBlendAssay(); }, () => true);
            // Exceptions from processing are caught and shown to the user;
            // it can run only while Blend.Status is true.
            ProcessBlendAssayCommand = new DelegateCommand(async () =>
            {
                try
                {
                    await ProcessBlendAssay().ConfigureAwait(true);
                }
                catch (Exception ex)
                {
                    displayMessageService.DisplayMessage(ex.Message, Name, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, () => Blend.Status);
            // The handler is attached before the initial fill, so an assay added meanwhile is
            // caught by the duplicate check in the Add case.
            Blend.BlendAssays.CollectionChanged += BlendAssaysCollectionChanged;
            AddBlendAssayViewModels();
            // These fields are set after the commands exist; the process command only reads them
            // when it runs, not during construction.
            this.scriptRunner = scriptRunner;
            this.displayMessageService = displayMessageService;
            this.appSettings = appSettings;
        }

        #region Properties

        /// <summary>
        ///     Gets the add Blend assay command.
        /// </summary>
        /// <value>
        ///     The add Blend assay command.
        /// </value>
        public ICommand AddBlendAssayCommand { get; private set; }

        /// <summary>
        ///     Gets the process Blend assay command.
        /// </summary>
        /// <value>
        ///     The process Blend assay command.
        /// </value>
        public DelegateCommand ProcessBlendAssayCommand { get; private set; }

        /// <summary>
        ///     Processes the Blend assay.
        /// </summary>
        private async Task ProcessBlendAssay()
        {
            // Set only when the user accepts the script; otherwise processing falls back to the
            // blend's own call.
            bool canExecuteScript = false;
            var fluidType = (IFluidType) Blend.Owner;
            if (Blend.Sim != null)
            {
                // The reference check runs only for blends in a simulation whose fluid has at
                // least one petro component without an error.
                if (fluidType.FluidComponents.Any(a => a.IsPetro && !a.Error))
                {
                    var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "FluidType", fluidType.Name } };
                    // ConfigureAwait(true) resumes on the UI thread, which the message box below
                    // needs.
                    var item = await ClientDataModel.ClientDataAccess.PostExtensionUoW(IsFluidReferenced, ClientDataModel.ActiveSimulation, parameters, null, null, null).ConfigureAwait(true);
                    // A null result or false flag skips the prompt and processes the blend
                    // directly.
                    if (item != null && item.Bools[IsFluidReferenced])
                    {
                        // Ask the user to continue
                        var result = displayMessageService.DisplayMessage(StringResources.ProcessBlendOnSimSpecificFluidMessage, StringResources.ProcessBlendOnSimSpecificFluidCaption, MessageBoxButton.YesNo, MessageBoxImage.Question);
                        // A No answer leaves canExecuteScript false, so the blend is still
                        // processed directly.
                        if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                        {
                            canExecuteScript = true;
                            await ExecuteProcessBlendScript(fluidType).ConfigureAwait(true);
                        }
                    }
                }
            }

            // Exactly one path runs: the system script when accepted, otherwise direct processing.
            if (!canExecuteScript)
            {
                await Blend.ProcessBlendAssays();
            }
        }

        /// <summary>
        ///     Executes the process Blend script.
        /// </summary>
        /// <param name="fluid">The fluid.</param>
        private async Task ExecuteProcessBlendScript(IFluidType fluid)
        {
            var runScriptArgs = new List<string>
            {
                fluid.Name
            };
            // The setting name is passed through environment expansion and made absolute relative
            // to the current directory.
            var systemScriptsFolder = Path.GetFullPath(Helper.ExpandEnvironmentVariables(SystemScriptsFolderPath));
            // The script file name comes from application settings and is joined to the folder
            // above.
            var processBlendScript = appSettings.GetConfigValue(ProcessBlendScript);
            var scriptPath = Path.Combine(systemScriptsFolder, processBlendScript);
            // The fluid name is the only argument passed to the script.
            await scriptRunner.ExecuteScript(scriptPath, false, runScriptArgs).ConfigureAwait(true);
        }

        /// <summary>
        ///     Events handler for BlendAssaysCollectionChanged.
        /// </summary>
        /// <param name="sender">Who is sending the event.</param>
        /// <param name="e">The collection changed event parameters.</param>
        private void BlendAssaysCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IBlendAssay item in e.NewItems)
                    {
                        // Skips assays that already have a wrapper, so one made during the initial
                        // fill is not added twice.
                        if (BlendAssayViewModels.FirstOrDefault(m => m.BlendAssay == item) == null)
                        {
                            BlendAssayViewModels.Add(new BlendAssayViewModel(item, ClientDataModel));
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IBlendAssay item in e.OldItems)
                    {
                        // Not found gives null, and removing null from the collection does
                        // nothing.
                        var model = BlendAssayViewModels.FirstOrDefault(m => m.BlendAssay == item);
                        BlendAssayViewModels.Remove(model);
                    }

                    // There should be a blend ratio equal to 1 if there is only 1 assay
                    if (BlendAssayViewModels.Count == 1)
                    {
                        // With one assay left its ratio is forced to 1.0; the setter sends this
                        // only if the value differs.
                        BlendAssayViewModels[0].BlendRatio = 1.0;
                    }

                    break;
            }
        }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        [DependsOn(nameof(IContainerObject.Name))]
        public string Name
        {
            get => Blend.Name;
            set => Blend.Name = value;
        }

        /// <summary>
        ///     Gets or sets the selected flag.
        /// </summary>
        /// <value>
        ///     The selected flag.
        /// </value>
        public bool IsSelected
        {
            get => isSelected;
            // Selection is local view state and is never sent to the server.
            set => SetProperty(ref isSelected, value);
        }

        /// <summary>
        ///     Process button status refresh.
        /// </summary>
        [DependsOn(nameof(IBlendBaseItem.Status))]
        public void RefreshProcessButtonStatus()
        {
            // Called through DependsOn when Status changes, because the process command's
            // can-execute depends on Status.
            ProcessBlendAssayCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Events handler for IBlend PropertyChanged.
        /// </summary>
        /// <param name="sender">Who is sending the event.</param>
        /// <param name="e">The property change event parameters.</param>
        private void BlendPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        ///     Adds the Blend assays view models.
        /// </summary>
        private void AddBlendAssayViewModels()
        {
            // Wraps the assays that exist at construction; later changes arrive through
            // BlendAssaysCollectionChanged.
            foreach (var ba in Blend.BlendAssays)
            {
                var asyVm = new BlendAssayViewModel(ba, ClientDataModel);
                BlendAssayViewModels.Add(asyVm);
            }
        }

        public override void CleanUp()
        {
            // Detached first so no assay wrapper is added or removed while the children below are
            // cleaned up.
            Blend.BlendAssays.CollectionChanged -= BlendAssaysCollectionChanged;
            Blend.PropertyChanged -= BlendPropertyChanged;
            foreach (BlendConfigurationViewModel cvm in ConfigViewModels)
            {
                cvm.CleanUp();
            }

            // Removed wrappers are not cleaned up in the Remove case, so only those still listed
            // are cleaned up here.
            foreach (BlendAssayViewModel amv in BlendAssayViewModels)
            {
                amv.CleanUp();
            }

            base.CleanUp();
        }

        #endregion

        #region Variables

        #region Static Variables

        /// <summary>
        ///     Property Changed event mapping.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        /// <summary>
        ///     Method Invoked event mapping.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        #endregion

        /// <summary>
        /// Backing field for IsSelected.
        /// </summary>
        private bool isSelected;
        private readonly IScriptRunner scriptRunner;
        private readonly IDisplayMessageService displayMessageService;
        private readonly IAppSettings appSettings;

        #endregion
    }
}
