namespace SimCentral.Client.ViewModel.Scenarios
{
    using System.Windows.Input;

    using Ixvoto.Utilities.ViewModel;

    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Class defines all the delegate commands.
    /// </summary>
    public static class ScenarioDelegateCommands
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="ScenarioDelegateCommands"/> class.
        /// </summary>
        static ScenarioDelegateCommands()
        {
            // The static constructor runs before any member is first used, so both commands always
            // exist by the time a view binds to them.
            InitializeCommand();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the RunScenarioCommand command.
        /// </summary>
        public static ICommand RunScenarioCommand { get; private set; }

        /// <summary>
        /// Gets the RecordScenarioCommand command.
        /// </summary>
        public static ICommand RecordScenarioCommand { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Method inititalizes the delegate commands.
        /// </summary>
        private static void InitializeCommand()
        {
            // Run and Record share one predicate, so both are disabled only when no scenario is
            // passed; run-state checks happen elsewhere.
            RunScenarioCommand = new DelegateCommand<IScenario>(RunScenarioExecute, ScenarioCanExecute);
            RecordScenarioCommand = new DelegateCommand<IScenario>(RecordScenarioExecute, ScenarioCanExecute);
        }

        /// <summary>
        /// Can execute scenario command predicate.
        /// </summary>
        /// <param name="scenario"><see cref="IScenario"/> to check.</param>
        /// <returns><see cref="bool"/> value indicating if the method needs to be executed or not.</returns>
        private static bool ScenarioCanExecute(IScenario scenario)
        {
            // scenario is not null, then go ahead to execute the command.
            return scenario != null;
        }

        /// <summary>
        /// Execute the Run Scenario command.
        /// </summary>
        /// <param name="selectedScenario"> Selected Scenario object</param>
        private static void RunScenarioExecute(IScenario selectedScenario)
        {
            // Kept even though the predicate rejects null, because Execute can be called directly
            // without checking CanExecute first.
            if (selectedScenario == null)
            {
                return;
            }

            // The run target is recorded on the simulation's shared editor context, so every pane
            // for that simulation sees the same running scenario.
            var scenarioEditorContext = Helpers.ScenarioContextHelper.GetScenarioEditorContext(selectedScenario.Sim);
            scenarioEditorContext.SelectedScenarioForRunning = selectedScenario;

            // This is a toggle: a scenario in Running is asked to Stop, and any other state,
            // including Record or Recording, is asked to Run.
            var newRunState = selectedScenario.RunState == DataServices.Interfaces.ScenarioRunState.Running ? DataServices.Interfaces.ScenarioRunState.Stop :
                                                                                                                       DataServices.Interfaces.ScenarioRunState.Run;
            // The change is requested through Update by property name rather than by setting
            // RunState directly; the states Running and Recording are only read here, never
            // written.
            selectedScenario.Update("RunState", newRunState);            
        }

        /// <summary>
        /// Execute the Record Scenario command.
        /// </summary>
        /// <param name="selectedScenario"> Selected Scenario object</param>
        private static void RecordScenarioExecute(IScenario selectedScenario)
        {
            if (selectedScenario == null)
            {
                return;
            }

            // Record is the default request; both Record and Recording become StopRecord, so a
            // second press ends a recording even before it reaches Recording.
            var newRecordState = DataServices.Interfaces.ScenarioRunState.Record;
            if (selectedScenario.RunState == DataServices.Interfaces.ScenarioRunState.Recording)
            {
                newRecordState = DataServices.Interfaces.ScenarioRunState.StopRecord;
            }
            else if (selectedScenario.RunState == DataServices.Interfaces.ScenarioRunState.Record)
            {
                newRecordState = DataServices.Interfaces.ScenarioRunState.StopRecord;
            }

            selectedScenario.Update("RunState", newRecordState);
        }

        #endregion
    }
}
