/*
 * Manages the active simulation's case studies through the generic entity manager. It lists,
 * creates and deletes them, opens the selected one in the editor pane, and runs or stops it.
 * Command availability follows the selected entity's RunState. Row selection and RunState changes
 * re-raise RunState and ask WPF to requery command states. Editing works by setting the editor
 * context's ActiveCaseStudy and then showing the editor pane.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Entity;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.ViewModel.CaseStudy
{
    public class CaseStudyManagerViewModel : EntityManagerViewModel<ICaseStudy>
    {
        private readonly IDisplayMessageService displayMessageService;

        public ICommand RunCommand { get; set; }

        public ICommand EditCommand { get; set; }

        public CaseStudyRunState RunState
        {
            // Uses the enum's default value when no row is selected.
            get { return SelectedEntityViewModel?.Entity?.RunState ?? default(CaseStudyRunState);}

        }
        
        public CaseStudyManagerViewModel(IClientDataModel clientDataModel, IDisplayMessageService displayMessageService, 
            ISharedPaneManagerServices paneManagerService, IMonitoringService monitoringService)
            : base(clientDataModel, monitoringService, paneManagerService, "CaseStudyManagerView")
        {
            this.displayMessageService = displayMessageService;
            Initialize();
        }

        private void Initialize()
        {
            // Editing is disabled while the selected case study is running.
            EditCommand = new DelegateCommand(EditCaseStudy, () => CanExecuteCommand() && RunState != CaseStudyRunState.Run);
            RunCommand = new DelegateCommand(RunCasestudy, CanExecuteCaseStudyRunOrStop);
        }

        protected override EntityViewModel<ICaseStudy> GetEntityViewModel(ICaseStudy entity)
        {
            // Each listed case study is wrapped in its own CaseStudyViewModel.
            return new CaseStudyViewModel(entity,DataModel.ClientDataAccess, MonitoringService);
        }

        private void RunCasestudy()
        {
           // Toggles the selected entity: a case study not in Run becomes Update, and one in Run
           // becomes DeActivate.
           SelectedEntityViewModel.Entity.Update(nameof(SelectedEntityViewModel.Entity.RunState), SelectedEntityViewModel.Entity.RunState != CaseStudyRunState.Run ? CaseStudyRunState.Update : CaseStudyRunState.DeActivate);
            CaseStudyContextHelper.GetCaseStudyEditorContext(ActiveSimulation).UpdateSelectedCaseStudyForRunning(SelectedEntityViewModel.Entity);
        }

        private bool CanExecuteCaseStudyRunOrStop()
        {
            // Also disabled while RunState is Update, the value RunCasestudy writes to start a
            // run, so a pending start cannot be toggled again.
            return CanExecuteCommand() && (RunState != CaseStudyRunState.Update &&
                                           (RunState == CaseStudyRunState.Run ||
                                            !CaseStudyAddInHelper.GetSimulationCaseStudies(ActiveSimulation).IsAnyCaseStudyRunning));
        }

        private void EditCaseStudy()
        {
            // The context is set before the pane is shown, so the editor, which listens to
            // ActiveCaseStudy, already has the case study.
            CaseStudyContextHelper.GetCaseStudyEditorContext(ActiveSimulation).ActiveCaseStudy = SelectedEntityViewModel.Entity;
            PaneManagerService.ShowPane("CaseStudyEditorView");
        }

        protected override SimObjectCollection<ICaseStudy> GetEntities()
        {
            return CaseStudyAddInHelper.GetSimulationCaseStudies(ActiveSimulation).CaseStudies;
        }

        protected override void DeleteEntity()
        {
            base.DeleteEntity();
            // Hides the editor after deletion.
            PaneManagerService.HidePane("CaseStudyEditorView");
        }

        protected override void AddEntity(object parameter)
        {
            CaseStudyAddInHelper.GetSimulationCaseStudies(ActiveSimulation).CreateCaseStudy();
        }

        protected override MessageBoxResult ConfirmationResultToDeleteEntity()
        {
            int count = SelectedEntityViewModels.Count;
            // Picks the singular text with the entity's name for one selection, and otherwise the
            // plural text with the count.
            string message = count == 1 ? string.Format(CultureInfo.CurrentCulture, CaseStudyResources.DeleteSingleEntityMessageBoxText, SelectedEntityViewModels[0].Name) : string.Format(CultureInfo.CurrentCulture, CaseStudyResources.DeleteMultipleEntitiesMessageBoxText, count);
            return displayMessageService.DisplayMessage(message, CaseStudyResources.DeleteMessageBoxCaption, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        protected override void OnRowsSelected()
        {
            OnPropertyChanged(nameof(RunState));
            // Forces WPF to re-evaluate CanExecute on all commands after the selection changes.
            CommandManager.InvalidateRequerySuggested();
        }

        protected override void OnEntityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only RunState changes are handled here; other property changes are ignored.
            if (e.PropertyName == nameof(ICaseStudy.RunState))
            {
                OnPropertyChanged(nameof(RunState));
                // Raised by name for bindings to IsAnyCaseStudyRunning.
                OnPropertyChanged("IsAnyCaseStudyRunning");
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
