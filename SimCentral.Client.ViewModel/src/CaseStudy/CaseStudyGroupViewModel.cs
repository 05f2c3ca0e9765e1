/*
 * Supplies case study commands at the simulation level: one shows the case study manager pane, and
 * one runs or stops the case study the editor context has selected for running. It listens weakly
 * for ActiveSimulation changes on the client data model and moves a weak collection-changed
 * subscription to the new simulation's case study collection. Case studies added to that
 * collection get a weak RunState handler. When a watched case study's RunState changes, it becomes
 * the context's selection for running, which the stop-or-run command then toggles.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.ViewModel.CaseStudy
{
    /// <summary>
    /// The Shared creation policy makes every import receive the same instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CaseStudyGroupViewModel : IxvotoViewModelBase
    {
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// The collection currently subscribed to, kept so its handler can be removed when the
        /// active simulation changes.
        /// </summary>
        private SimObjectCollection<ICaseStudy> subscribedCaseStudies;

        [ImportingConstructor]
        public CaseStudyGroupViewModel(ISharedPaneManagerServices sharedPaneManagerServices, IClientDataModel clientDataModel)
        {
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.clientDataModel = clientDataModel;
            // The weak event manager, filtered to ActiveSimulation, does not keep this view model
            // alive through the data model's event.
            PropertyChangedEventManager.AddHandler(clientDataModel, ClientDataModelPropertyChanged, nameof(clientDataModel.ActiveSimulation));
            InitializeCommands();
        }

        public ISimulation SelectedSimulation => clientDataModel.ActiveSimulation;

        public ICommand CaseStudyManagerCommand { get; private set; }

        public ICommand StopOrRunCommand { get; private set; }

        public bool HasOpenFlowsheet
        {
            // True whenever any simulation is active.
            get { return (clientDataModel.ActiveSimulation != null); }
        }

        private void InitializeCommands()
        {
            CaseStudyManagerCommand = new DelegateCommand(sender =>
                                                          {
                                                              sharedPaneManagerServices.ShowPane("CaseStudyManagerView");
                                                          });

            StopOrRunCommand = new DelegateCommand(StopOrRunCaseStudy, CanStopOrRunCaseStudy);
        }

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var selectedSimulation = SelectedSimulation;

            if (selectedSimulation != null)
            {
                CaseStudyContextHelper.GetCaseStudyEditorContext(selectedSimulation);
            }

            OnPropertyChanged(nameof(HasOpenFlowsheet));
            OnPropertyChanged(nameof(SelectedSimulation));
            // The old collection's handler is removed before the new one is attached, so only one
            // collection feeds OnCaseStudyCollectionChanged.
            if (subscribedCaseStudies != null)
            {
                CollectionChangedEventManager.RemoveHandler(subscribedCaseStudies, OnCaseStudyCollectionChanged);
                subscribedCaseStudies = null;
            }
            if (SelectedSimulation != null)
            {
                subscribedCaseStudies = CaseStudyAddInHelper.GetSimulationCaseStudies(SelectedSimulation).CaseStudies;
                CollectionChangedEventManager.AddHandler(subscribedCaseStudies, OnCaseStudyCollectionChanged);
            }
        }

        private void OnCaseStudyCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch(args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    // Each added case study gets a handler filtered to RunState changes only.
                    foreach (var newItem in args.NewItems)
                    {
                        var caseStudy = ((ICaseStudy)newItem);
                        PropertyChangedEventManager.AddHandler(caseStudy, CaseStudyPropertyChanged, nameof(caseStudy.RunState));
                    }
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    // Removed case studies lose their RunState handler, mirroring the Add branch.
                    foreach (var oldItem in args.OldItems)
                    {
                        var caseStudy = ((ICaseStudy)oldItem);
                        PropertyChangedEventManager.RemoveHandler(caseStudy, CaseStudyPropertyChanged, nameof(caseStudy.RunState));
                    }
                    break;
                }
                default:
                    break;
            }
        }

        private void CaseStudyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var selectedSimulation = SelectedSimulation;
            var caseStudy = sender as ICaseStudy;
            // RunState handlers on case studies are not removed when the simulation changes, so
            // events from case studies outside the current collection are ignored here.
            if (selectedSimulation == null || subscribedCaseStudies == null || !subscribedCaseStudies.Contains(caseStudy))
            {
                return;
            }

            CaseStudyContextHelper.GetCaseStudyEditorContext(selectedSimulation).UpdateSelectedCaseStudyForRunning(caseStudy);
        }

        private void StopOrRunCaseStudy()
        {
            var selectedSimulation = SelectedSimulation;
            // Does nothing when no simulation is active or the context has no case study selected
            // for running.
            var selectedCaseStudy = selectedSimulation == null ? null : CaseStudyContextHelper.GetCaseStudyEditorContext(selectedSimulation).SelectedCaseStudyForRunning;
            // Same toggle as the editor: a case study not in Run goes to Update, and one in Run
            // goes to DeActivate.
            selectedCaseStudy?.Update(nameof(selectedCaseStudy.RunState), selectedCaseStudy.RunState != CaseStudyRunState.Run ? CaseStudyRunState.Update : CaseStudyRunState.DeActivate);
        }

        private bool CanStopOrRunCaseStudy()
        {
            if (SelectedSimulation == null)
            {
                return false;
            }

            var selectedCaseStudy = CaseStudyContextHelper.GetCaseStudyEditorContext(SelectedSimulation).SelectedCaseStudyForRunning;
            // Enabled when the selected case study is running, so it can be stopped, or when
            // nothing in the simulation is running.
            return selectedCaseStudy != null && (selectedCaseStudy.RunState == CaseStudyRunState.Run || !CaseStudyAddInHelper.GetSimulationCaseStudies(SelectedSimulation).IsAnyCaseStudyRunning);
        }
    }
}
