/*
 * Drives the editor pane for a single case study: whichever case study the active simulation's
 * editor context marks as active. When the client data model reports a new active simulation, it
 * first detaches every handler from the previous simulation, its snapshots and its case study,
 * then attaches them to the new one. A null simulation or a null case study hides the editor pane
 * instead. Snapshot adds, removes, renames and mode changes keep a local snapshot list in step and
 * re-raise AllSnapshots. The entity's variable parameters are mirrored as VarParamViewModel
 * wrappers, and the run command toggles the entity's RunState and records it as the case study
 * selected for running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Entity;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.ViewModel.CaseStudy
{
    /// <summary>
    /// The NonShared creation policy gives every import its own editor instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CaseStudyEditorViewModel : EntityViewModel<ICaseStudy>
    {
        private readonly ISharedPaneManagerServices paneManagerService;
        /// <summary>
        /// Mirrors Entity.VariableParameters. SetupVariableParameters fills it,
        /// VariablesParametersCollectionChanged keeps it in step, and CleanUpVariableParameters
        /// empties it.
        /// </summary>
        public ObservableRangeCollection<VarParamViewModel> VariableParameters { get; } = new ObservableRangeCollection<VarParamViewModel>();
        /// <summary>
        /// Local copy of the active simulation's snapshots, each with SnapshotPropertyChanged
        /// attached, so those handlers can be detached again on a simulation switch.
        /// </summary>
        private readonly ObservableCollection<ISnapshot> simSnapshots;
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// The simulation the current handlers are attached to. It keeps the old value until
        /// ChangeActiveSimulation reassigns it, which lets cleanup reach the previous simulation's
        /// objects.
        /// </summary>
        private ISimulation activeSimulation;
        /// <summary>
        /// The base receives a null entity; Entity is only set once an active simulation exists.
        /// </summary>
        [ImportingConstructor]
        public CaseStudyEditorViewModel(IClientDataModel clientDataModel, ISharedPaneManagerServices paneManagerService, IMonitoringService monitoringService)
            : base(null, clientDataModel.ClientDataAccess, monitoringService)
        {
            this.clientDataModel = clientDataModel;
            clientDataModel.PropertyChanged += ClientDataModelPropertyChanged;
            this.paneManagerService = paneManagerService;
            // The command leaves VariableParameters alone; that list only changes through the
            // entity's VariableParameters collection events.
            AddVariableParemeterCommand = new DelegateCommand(_ => { Entity.AddCaseStudyVariableParameter(); });
            DeleteCommand = new DelegateCommand<VarParamViewModel>(a => a.Delete());
            RunCommand = new DelegateCommand(StopOrRunCaseStudy, CanStopOrRunCaseStudy);
            ShowPlotCommand = new DelegateCommand(ShowCaseStudyPlotPane, CanShowCaseStudyPlotPane);
            // Must be created before the ChangeActiveSimulation call below, because that call
            // fills it through LoadSnapShots.
            simSnapshots = new ObservableCollection<ISnapshot>();
            if (this.clientDataModel.ActiveSimulation != null)
            {
                ChangeActiveSimulation();
            }
        }

        public ICommand AddVariableParemeterCommand { get; }
        public ICommand DeleteCommand { get; }
        /// <summary>
        /// Looked up from activeSimulation on every read, so during cleanup it still returns the
        /// previous simulation's context.
        /// </summary>
        private ICaseStudyEditorContext EditorContext => CaseStudyContextHelper.GetCaseStudyEditorContext(activeSimulation);
        public ICommand RunCommand { get; }
        public ICommand ShowPlotCommand { get; }

        [DependsOn(nameof(Entity.RunState))]
        public CaseStudyRunState RunState
        {
            get
            {
                // Falls back to Edit while no case study is loaded.
                return Entity?.RunState ?? CaseStudyRunState.Edit;
            }
        }

        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            // Passes the changed name through the static PropertiesMapping table so that mapped
            // dependent properties can be notified as well.
            MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(clientDataModel.ActiveSimulation))
            {
                ChangeActiveSimulation();
            }
        }

        private void ChangeActiveSimulation()
        {
            // Cleanup has to run before the field is reassigned, because it unsubscribes from the
            // old simulation through activeSimulation and EditorContext.
            CleanUpOnSimulationSwitch();
            activeSimulation = clientDataModel.ActiveSimulation;
            SetupOnSimulationSwitch();
        }

        private void CleanUpOnSimulationSwitch()
        {
            if (activeSimulation != null)
            {
                // Runs while Entity still holds the old case study, so its handlers and monitors
                // can be removed before Entity is nulled.
                CleanCaseStudy();
                AllSnapshots.Clear();
                foreach (var item in simSnapshots)
                {
                    // Each snapshot handler is detached before the list is cleared; otherwise
                    // renames on the old simulation's snapshots would keep raising AllSnapshots.
                    item.PropertyChanged -= SnapshotPropertyChanged;
                }
                simSnapshots.Clear();
                Entity = null;
                EditorContext.PropertyChanged -= ActiveCaseStudyChanged;
                activeSimulation.Snapshots.CollectionChanged -= SnapshotsCollectionChanged;
            }
        }

        private void SetupOnSimulationSwitch()
        {
            if (activeSimulation != null)
            {
                // Snapshots are subscribed before they are loaded, so one added from now on goes
                // through SnapshotsCollectionChanged.
                activeSimulation.Snapshots.CollectionChanged += SnapshotsCollectionChanged;
                EditorContext.PropertyChanged += ActiveCaseStudyChanged;
                Entity = EditorContext.ActiveCaseStudy;
                LoadSnapShots();
                // When the context has no active case study, SetupCaseStudy hides the editor pane.
                SetupCaseStudy();
            }
            else
            {
                simSnapshots.Clear();
                // With no simulation there is nothing to edit, so the pane is hidden.
                CloseEditor();
            }
            // Raised in both branches so that bindings drop or refresh the snapshot names.
            OnPropertyChanged(nameof(AllSnapshots));
        }

        /// <summary>
        /// Snapshots loaded here get the same PropertyChanged handler as those added later through
        /// SnapshotsCollectionChanged. Renaming a snapshot loaded here therefore refreshes
        /// AllSnapshots.
        /// </summary>
        private void LoadSnapShots()
        {
            foreach (var item in activeSimulation.Snapshots)
            {
                item.PropertyChanged += SnapshotPropertyChanged;
                simSnapshots.Add(item);
            }
        }

        private void SnapshotsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change simSnapshots and its handlers; every action re-raises
            // AllSnapshots.
            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    foreach (var item in e.NewItems.Cast<ISnapshot>())
                    {
                        item.PropertyChanged += SnapshotPropertyChanged;
                        simSnapshots.Add(item);
                    }
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    foreach (var item in e.OldItems.Cast<ISnapshot>())
                    {
                        item.PropertyChanged -= SnapshotPropertyChanged;
                        simSnapshots.Remove(item);
                    }
                    break;
                }
                default:
                    break;
            }
            OnPropertyChanged(nameof(AllSnapshots));
        }

        private void SnapshotPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                // Name and SimulationMode are the two snapshot fields AllSnapshots reads, one for
                // the projection and one for the filter.
                case nameof(ISnapshot.Name):
                case nameof(ISnapshot.SimulationMode):
                {
                    OnPropertyChanged(nameof(AllSnapshots));
                    break;
                }
                default:
                    break;
            }
        }

        private void ActiveCaseStudyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ICaseStudyEditorContext.ActiveCaseStudy))
            {
                // The previous case study is cleaned up before Entity is replaced, so its handlers
                // and wrappers do not outlive the switch.
                CleanCaseStudy();
                Entity = EditorContext.ActiveCaseStudy;
                SetupCaseStudy();
            }
        }

        private void SetupCaseStudy()
        {
            if (Entity != null)
            {
                Entity.PropertyChanged += OnEntityPropertyChanged;
                // Paired with UnsubscribeMonitoForCaseStudyVariableParameter in CleanCaseStudy.
                MonitoringService.SetupMonitorForCaseStudyVariableParameter(Entity);
                Entity.VariableParameters.CollectionChanged += VariablesParametersCollectionChanged;
                SetupVariableParameters();
                // Raises the editor's bound properties by name after the entity swap.
                OnPropertyChanged("Entity");
                OnPropertyChanged("Name");
                OnPropertyChanged("Description");
                OnPropertyChanged("Snapshot");
            }
            else
            {
                CloseEditor();
            }
        }

        private void CleanCaseStudy()
        {
            if (Entity != null)
            {
                // Wrappers are cleaned before the collection handler is removed, leaving
                // VariableParameters empty for the next SetupCaseStudy.
                CleanUpVariableParameters();
                Entity.VariableParameters.CollectionChanged -= VariablesParametersCollectionChanged;
                MonitoringService.UnsubscribeMonitoForCaseStudyVariableParameter(Entity);
                Entity.PropertyChanged -= OnEntityPropertyChanged;
                // An empty property name tells WPF bindings that every property may have changed.
                OnPropertyChanged(string.Empty);
            }
        }

        public string Snapshot
        {
            // Reads as an empty string when no case study is loaded.
            get => Entity != null ? Entity.Snapshot : string.Empty;

            set
            {
                // Skips the server write when there is no entity or the value is unchanged.
                if (Entity != null && Entity.Snapshot != value)
                {
                    SetServerProperty(nameof(Entity.Snapshot), value);
                }
            }
        }

        private void CloseEditor()
        {
            // This is the pane name the manager shows in EditCaseStudy.
            paneManagerService.HidePane("CaseStudyEditorView");
        }

        public List<string> AllSnapshots
        {
            // Builds a new list on each read, excluding Ghost-mode snapshots: snapshots "A"
            // (normal) and "B" (Ghost) yield ["A"].
            get => simSnapshots.Where(s => s.SimulationMode != CommonConstants.SimulationMode.Ghost).Select(s => s.Name).ToList();
}

        private void VariablesParametersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored into VariableParameters.
            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    VariableParameters.AddRange(e.NewItems.OfType<ICaseStudyVarParamData>().Select(a => new VarParamViewModel(a, MonitoringService)));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveDataItem(e);
                    break;
            }
        }

        private void RemoveDataItem(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            foreach (ICaseStudyVarParamData variable in notifyCollectionChangedEventArgs.OldItems)
            {
                // Wrappers are matched by Name, and the first match is taken; with no match
                // varToDelete is null and CleanUp is skipped.
                var varToDelete = VariableParameters.FirstOrDefault(c => c.Name == variable.Name);

                varToDelete?.CleanUp();
                VariableParameters.Remove(varToDelete);
            }
        }

        private void SetupVariableParameters()
        {
            // OfType skips any item that is not an ICaseStudyVarParamData.
            VariableParameters.AddRange(Entity.VariableParameters.OfType<ICaseStudyVarParamData>().Select(a=>new VarParamViewModel(a, MonitoringService)));
        }

        private void StopOrRunCaseStudy()
        {
            // Toggles the run state and passes the current OS user name. A case study not in Run
            // is set to Update, and one in Run is set to DeActivate.
            Entity.Update(nameof(Entity.RunState), Entity.RunState != CaseStudyRunState.Run ? CaseStudyRunState.Update : CaseStudyRunState.DeActivate, Environment.UserName);
            // The same context is also updated by the group and manager view models.
            CaseStudyContextHelper.GetCaseStudyEditorContext(activeSimulation).UpdateSelectedCaseStudyForRunning(Entity);
        }

        private bool CanStopOrRunCaseStudy()
        {
            // Enabled only with a loaded case study that is either running, so it can be stopped,
            // or when no case study in the active simulation is running.
            return Entity != null
                && (Entity.RunState == CaseStudyRunState.Run || (activeSimulation != null && !CaseStudyAddInHelper.GetSimulationCaseStudies(activeSimulation).IsAnyCaseStudyRunning));
        }

        private void ShowCaseStudyPlotPane()
        {
            paneManagerService.ShowPane("CaseStudy", Entity);
        }

        private bool CanShowCaseStudyPlotPane()
        {
            // The plot pane only opens once the case study has aggregate data.
            return Entity?.CaseStudyAggregateData != null;
        }

        private void CleanUpVariableParameters()
        {
            foreach (var t in VariableParameters)
            {
                t.CleanUp();
            }

            VariableParameters.Clear();
        }

        protected override void OnEntityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnEntityPropertyChanged(sender, e);
            if (e.PropertyName == nameof(Entity.CaseStudyAggregateData))
            {
                // Re-raising Entity refreshes bindings that read aggregate data through Entity.
                OnPropertyChanged(nameof(Entity));
            }
        }

        /// <summary>
        /// Built once for the whole type and shared by every instance.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<CaseStudyEditorViewModel>();
    }
}
