namespace SimCentral.Client.ViewModel.Scenarios
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    using Ixvoto.Utilities.NotificationObjects;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Helpers;

    /// <summary>
    /// Pane for Scenario Editor.
    /// </summary>
    public class ScenarioEditorContext : NotificationObject, IScenarioEditorContext
    {
        #region Private Fields

        /// <summary>
        /// Active Scenario backing member.
        /// </summary>
        private IScenario activeScenario;

        /// <summary>
        /// Selected Scenario for Running.
        /// </summary>
        private IScenario selectedScenarioForRunning;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioEditorContext"/> class.
        /// </summary>
        /// <param name="context">Simulation context.</param>
        public ScenarioEditorContext(ISimulationScenario context)
        {
            // Get scenarios
            this.ActiveScenario = context.Scenarios.FirstOrDefault();

            // The context subscribes to the simulation's scenario list and never unsubscribes, so
            // it stays attached for as long as that list lives.
            context.Scenarios.CollectionChanged += this.ScenariosChanged;
        }

        /// <summary>
        /// Changes the active scenario when the current active scenario is deleted
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void ScenariosChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // The cast assumes the sender implements IList<IScenario>; any other collection type
            // throws here.
            IList<IScenario> scenarios = (IList<IScenario>)sender;
            // && binds tighter than ||, so this reads as (Remove and the active scenario was
            // removed) or (Reset and it is gone). If the list is empty, FirstOrDefault gives null.
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(this.activeScenario) ||
                e.Action == NotifyCollectionChangedAction.Reset && !scenarios.Contains(this.activeScenario))
            {
                ActiveScenario = scenarios.FirstOrDefault();
            }

            // This applies the same rule to the running selection independently, so the two
            // selections can end up pointing at different scenarios.
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(this.selectedScenarioForRunning) ||
                e.Action == NotifyCollectionChangedAction.Reset && !scenarios.Contains(this.selectedScenarioForRunning))
            {
                SelectedScenarioForRunning = scenarios.FirstOrDefault();
            }

            // The first scenario added to a list that had no running selection becomes the
            // selection, so the run target is filled again after the list is emptied.
            if (e.Action == NotifyCollectionChangedAction.Add && this.selectedScenarioForRunning == null)
            {
                SelectedScenarioForRunning = scenarios.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets or sets the instance for the selected scenario in the pane.
        /// </summary>
        public IScenario ActiveScenario
        {
            get
            {
                return this.activeScenario;
            }

            set
            {
                this.SetProperty(ref this.activeScenario, value, "ActiveScenario");
            }
        }

        /// <summary>
        /// Gets or sets the instance for the selected running scenario in the pane.
        /// </summary>
        public IScenario SelectedScenarioForRunning
        {
            get
            {
                return this.selectedScenarioForRunning;
            }

            set
            {
                this.SetProperty(ref this.selectedScenarioForRunning, value, "SelectedScenarioForRunning");
            }
        }
    }
}
