/*
 * Drives the simulation-mode ribbon commands, each acting on the data model's active simulation:
 * switching mode, toggling dynamics run and pause, single stepping, resetting time, changing solve
 * sufficiency or extended manual mode, and starting or interrupting a solve. MEF shares one
 * instance of this export because of CreationPolicy.Shared. The constructor subscribes to the data
 * model's PropertyChanged. When ActiveSimulation changes, that handler moves a second subscription
 * to the new simulation, so a SolveSufficiencyMode change can re-query ExtendedManualModeCommand.
 * Most actions need both a non-null ActiveSimulation and at least one entry in OpenSims, and do
 * nothing otherwise.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Windows.Ribbon;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.MenuBar
{
    /// <summary>
    /// Simulation Mode View Model
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationModeViewModel
    {
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// DataModelPropertyChanged sets this to the active simulation so that it can later remove
        /// its handler from it. It is null until the first ActiveSimulation change, and
        /// CanExecuteSolve also writes it.
        /// </summary>
        private ISimulation currentSimulation;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clientDataModel"></param>
        [ImportingConstructor]
        public SimulationModeViewModel(IClientDataModel clientDataModel)
        {
            Extensions.ThrowIfNullArgument(clientDataModel, "clientDataModel", "");
            this.clientDataModel = clientDataModel;
            // The subscription only reacts to later changes, so a simulation already active before
            // construction is not tracked until ActiveSimulation next changes.
            this.clientDataModel.PropertyChanged += DataModelPropertyChanged;

            InitializeCommands();
        }

        public ICommand UpdateModeCommand { get; set; }

        public ICommand ToggleRunPauseCommand { get; set; }

        public ICommand DynamicsSingleStepCommand { get; set; }

        public ICommand DynamicsResetTimeCommand { get; set; }

        public ICommand SolveSufficiencyCommand { get; set; }

        public DelegateCommand ExtendedManualModeCommand { get; set; }

        public ICommand DynamicsSolveToSteadyStateCommand { get; set; }

        public ICommand SolveCommand { get; set; }

        public ICommand StopCommand { get; set; }

        private void InitializeCommands()
        {
            // Only ToggleRunPause, SolveSufficiency and ExtendedManualMode get a can-execute
            // check; the other commands test the active simulation inside their actions instead.
            UpdateModeCommand = new DelegateCommand(UpdateSimulationMode);
            ToggleRunPauseCommand = new DelegateCommand(ToggleRunPause, CanToggleRunPause);
            DynamicsSingleStepCommand = new DelegateCommand(UpdateDynamicsSingleStep);
            DynamicsResetTimeCommand = new DelegateCommand(ResetSimulationTime);
            SolveSufficiencyCommand = new DelegateCommand(UpdateSolveSufficiencyMode, CanExecuteSolveSufficiency);
            ExtendedManualModeCommand = new DelegateCommand(UpdateEMMode, CanChangeManualMode);
            SolveCommand = new DelegateCommand(UpdateSolve);
            StopCommand = new DelegateCommand(StopSolve);
            DynamicsSolveToSteadyStateCommand = new DelegateCommand(UpdateDynamicsSolveToSteadyState);
        }

        private void UpdateEMMode()
        {
            // Requests the opposite of the current IsExtendedManualMode, so a simulation at false
            // gets a request for true.
            clientDataModel.ActiveSimulation.RequestUpdateExtendedManualMode(
                !clientDataModel.ActiveSimulation.IsExtendedManualMode);
        }

        private bool CanChangeManualMode()
        {
            var simulation = clientDataModel.ActiveSimulation;

            if (simulation == null)
                return false;

            // Manual mode can change only outside Dynamic mode and with solve sufficiency On.
            // ActiveSimulationPropertyChanged re-raises this check when SolveSufficiencyMode
            // changes.
            return simulation.CurrentSimulationMode != CommonConstants.SimulationMode.Dynamic &&
                   simulation.SolveSufficiencyMode == CommonConstants.SolveSufficiencyEnabled.On;
        }

        /// <summary>
        /// function to update simulation mode
        /// </summary>
        /// <param name="parameter"></param>
        private void UpdateSimulationMode(object parameter)
        {
            // The ribbon tab is selected before the assertion and before the simulation checks, so
            // the tab switches even when no simulation is open.
            ActivateSpecifictab(parameter);
            AssertUtilities.IsNotNull(parameter);

            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0)
            {
                var simulation = clientDataModel.ActiveSimulation;
                // A ToggleButtonTool's caption carries the mode name. Any other parameter type
                // switches nothing and skips SetModeVisibility.
                var button = parameter as ToggleButtonTool;

                if (button != null)
                {
                    UpdateSimulationMode(button.Caption, simulation);

                    // This runs after any SwitchMode request, and also when the caption already
                    // matched the current mode.
                    clientDataModel.SetModeVisibility();
                }
            }
            else
            {
                // With no active simulation or no open sims, the modes are reset instead of
                // switched.
                clientDataModel.ResetSimulationModes();
            }
        }

        private void UpdateSimulationMode(string selectedText, ISimulation simulation)
        {
            CommonConstants.SimulationMode sMode;

            // "Fluid Flow" contains a space, which no enum member name can hold, so it is mapped
            // by hand. Other captions such as "Dynamic" are parsed case-sensitively by name, and a
            // failed parse leaves sMode at the enum's default value.
            if (selectedText == "Fluid Flow")
                sMode = CommonConstants.SimulationMode.FluidFlow;
            else
                Enum.TryParse(selectedText, out sMode);

            // The request is compared with the data model's SimulationMode, not the simulation's
            // CurrentSimulationMode, and SwitchMode is skipped when they are equal.
            if (sMode != clientDataModel.SimulationMode) simulation.SwitchMode(sMode);
        }

        /// <summary>
        /// Function to switch the individual tab in an instance.
        /// </summary>
        /// <param name="parameter"></param>
        private static void ActivateSpecifictab(object parameter)
        {
            // Walks up the parents from button to wrap panel, ribbon group, tab item and ribbon.
            // If any parent is not of the expected type, no tab is selected.
            var btnMode = parameter as ToggleButton;

            if (btnMode != null)
            {
                var btnPanel = btnMode.Parent as ToolVerticalWrapPanel;

                if (btnPanel != null)
                {
                    var rbnGrp = btnPanel.Parent as RibbonGroup;

                    if (rbnGrp != null)
                    {
                        var rbnTab = rbnGrp.Parent as RibbonTabItem;

                        if (rbnTab != null)
                        {
                            var rbn = rbnTab.Parent as XamRibbon;

                            if (rbn != null)
                            {
                                // The button's TabIndex is used as a position in the ribbon's
                                // Tabs, so it must equal the index of the tab to bring into view.
                                var tab = rbn.Tabs[btnMode.TabIndex];

                                // This is to bring the intended Tab under view.
                                tab.IsSelected = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// toggle the run/pause of the dynamics algorithm
        /// </summary>
        private void ToggleRunPause()
        {
            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0)
            {
                var sim = clientDataModel.ActiveSimulation;

                if (sim.CurrentSimulationMode == CommonConstants.SimulationMode.Dynamic)
                {
                    // A simulation in RealTime dynamics sends "Running" under the DynamicsMode
                    // key; any other dynamics mode sends "Paused".
                    var updateVal = sim.CurrentDynamicsMode == DynamicsMode.RealTime ? "Running" : "Paused";
                    sim.UpdateStringKeyValue("DynamicsMode", updateVal);
                }
            }
        }

        /// <summary>
        /// Variable to decide the dynamic simulation run/pause state
        /// </summary>
        /// <returns></returns>
        private bool CanToggleRunPause()
        {
            // These are the same conditions ToggleRunPause checks again inside, so the command is
            // enabled only in Dynamic mode with an active simulation and at least one open sim.
            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0 &&
                clientDataModel.ActiveSimulation.CurrentSimulationMode == CommonConstants.SimulationMode.Dynamic)
                return true;

            return false;
        }

        private void DataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ActiveSimulation changes matter here. The handler is removed from the
            // previously tracked simulation, then added to the new one if it is not null.
            if (e.PropertyName == "ActiveSimulation")
            {
                if (currentSimulation != null)
                    currentSimulation.PropertyChanged -= ActiveSimulationPropertyChanged;
                currentSimulation = clientDataModel.ActiveSimulation;

                if (currentSimulation != null)
                    currentSimulation.PropertyChanged += ActiveSimulationPropertyChanged;
            }
        }

        private void ActiveSimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ExtendedManualModeCommand is refreshed, because CanChangeManualMode is the
            // check that reads SolveSufficiencyMode.
            if (e.PropertyName == "SolveSufficiencyMode")
                ExtendedManualModeCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// function to update dynamics simulation single step
        /// </summary>
        /// <param name="parameter"></param>
        private void UpdateDynamicsSingleStep(object parameter)
        {
            // Single step, like time reset below, acts only in Dynamic mode; in any other mode the
            // command runs but does nothing.
            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0)
            {
                var simulation = clientDataModel.ActiveSimulation;

                // Invoke this code only in dynamic mode
                if (simulation.CurrentSimulationMode == CommonConstants.SimulationMode.Dynamic)
                    simulation.RunSingleStep();
            }
        }

        /// <summary>
        /// function to reset dynamics simulation time
        /// </summary>
        /// <param name="parameter"></param>
        internal void ResetSimulationTime(object parameter)
        {
            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0)
            {
                var simulation = clientDataModel.ActiveSimulation;

                // Invoke this code only in dynamic mode
                if (simulation.CurrentSimulationMode == CommonConstants.SimulationMode.Dynamic)
                    simulation.ResetTimeVariable();
            }
        }

        /// <summary>
        /// function to update solve sufficiency mode
        /// </summary>
        /// <param name="parameter"></param>
        private void UpdateSolveSufficiencyMode(object parameter)
        {
            AssertUtilities.IsNotNull(parameter);

            // The default is On, so a parameter that is not a defined member name ends in a
            // request for Off.
            var solveSufficiency = CommonConstants.SolveSufficiencyEnabled.On;

            // The member name arrives as a string and is inverted below, so "Off" requests On and
            // "On" requests Off. A value whose type is not string, the enum or its underlying type
            // makes Enum.IsDefined throw.
            if (Enum.IsDefined(typeof(CommonConstants.SolveSufficiencyEnabled), parameter))
                solveSufficiency =
                    (CommonConstants.SolveSufficiencyEnabled)
                    Enum.Parse(typeof(CommonConstants.SolveSufficiencyEnabled), parameter.ToString());

            // Update Solve Mode via command
            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0)
                clientDataModel.ActiveSimulation.RequestUpdateSolveSufficient(solveSufficiency ==
                    CommonConstants.SolveSufficiencyEnabled.Off
                        ? CommonConstants.SolveSufficiencyEnabled.On
                        : CommonConstants.SolveSufficiencyEnabled.Off);
        }

        public bool CanExecuteSolveSufficiency(object parameter)
        {
            // Unlike the manual-mode check, this ignores the simulation mode.
            return clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0;
        }

        /// <summary>
        /// function to update solve
        /// </summary>
        /// <param name="parameter"></param>
        private void UpdateSolve(object parameter)
        {
            AssertUtilities.IsNotNull(parameter);

            // Update Solve Mode via command
            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0)
            {
                var simulation = clientDataModel.ActiveSimulation;

                // A manual solve is triggered only when the parameter's text is exactly "Solve"
                // and solve sufficiency is On; otherwise the command does nothing.
                if (parameter.ToString() == "Solve" && simulation.SolveSufficiencyMode ==
                    CommonConstants.SolveSufficiencyEnabled.On)
                    simulation.TriggerManualSolve();
            }
        }

        /// <summary>
        /// Stop the Solver.
        /// </summary>
        /// <param name="parameter"></param>
        private void StopSolve(object parameter)
        {
            // Unlike the other actions this does not check OpenSims, and the null-conditional call
            // skips InterruptSolver when there is no active simulation.
            clientDataModel.ActiveSimulation?.InterruptSolver();
        }

        /// <summary>
        /// function to switch on/switch off dynamic simulation solveto steady state
        /// </summary>
        /// <param name="parameter"></param>
        private void UpdateDynamicsSolveToSteadyState(object parameter)
        {
            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0)
            {
                var simulation = clientDataModel.ActiveSimulation;

                // Invoke this code only in dynamic mode
                if (simulation.CurrentSimulationMode == CommonConstants.SimulationMode.Dynamic)
                {
                    // Sends the fixed text "value" under the DynamicsSolveToSS key, whatever the
                    // command parameter is.
                    simulation.UpdateStringKeyValue("DynamicsSolveToSS", "value");
                }
            }
        }

        /// <summary>
        /// Returns true only with an active simulation, at least one open sim and solve sufficiency
        /// On. It also stores the active simulation in currentSimulation, which
        /// DataModelPropertyChanged reads when it next removes its handler.
        /// </summary>
        public bool CanExecuteSolve(object parameter)
        {
            var enableExManualMode = false;
            AssertUtilities.IsNotNull(parameter);

            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0)
            {
                currentSimulation = clientDataModel.ActiveSimulation;
                enableExManualMode = clientDataModel.ActiveSimulation.SolveSufficiencyMode ==
                                     CommonConstants.SolveSufficiencyEnabled.On;
            }

            return enableExManualMode;
        }
    }
}
