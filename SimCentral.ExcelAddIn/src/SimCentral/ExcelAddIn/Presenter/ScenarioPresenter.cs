using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.View;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.ExcelAddIn.SharedData;
using SimCentral.ExcelAddIn.SharedData.DataModel;
using SimCentral.ExcelAddIn.Resources;
using SimCentral.ExcelAddIn.View;
using Microsoft.Office.Tools.Ribbon;
using SimCentral.ExcelAddIn.Helpers;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using System.Collections.Generic;

namespace SimCentral.ExcelAddIn.Presenter
{
    /// <summary>
    /// Mirrors the default simulation's scenarios into the ribbon dropdown for one workbook, and
    /// keeps the status button and Run button in step with the selected scenario's run state.
    /// </summary>
    public class ScenarioPresenter : IScenarioPresenter
    {
        private ReportPresenter reportPresenter;

        private readonly IScenarioView simCentralRibbon;

        private string workbookName;

        internal ObservableCollection<Scenario> Scenarios {
            get
            {
                    return this.scenarios;
            }
        }

        /// <summary>
        /// Holds only scenarios this presenter subscribed to; each entry must have
        /// ScenarioPropertyChanged attached, and removal must detach it.
        /// </summary>
        private readonly ObservableCollection<Scenario> scenarios = new ObservableCollection<Scenario>();

        internal string WorkbookName
        {
            get
            {
                return workbookName;
            }
        }

        /// <summary>
        /// Gets or sets the selected scenario.
        /// </summary>
        /// <value>The selected scenario.</value>
        public Scenario SelectedScenario { get; set; }

        /// <summary>
        /// Gets or sets the default simulation.
        /// </summary>
        /// <value>The default simulation.</value>
        public Simulation DefaultSimulation {
            get
            {
                return this.defaultSimulation;
            }
            // Also writes through to the workbook's stored preference, but only when a preference
            // exists under the current workbook name.
            private set
            {
                    this.defaultSimulation = value;
                    // Set the Value
                    if(WorkbookPreferenceManager.WorkbookPreferences.ContainsKey(workbookName))
                    {
                        WorkbookPreferenceManager.WorkbookPreferences[workbookName].DefaultSimulation = value;
                    }
            }
        }

        private readonly IExcelIBrowseManager excelIBrowseManager;

        private Simulation defaultSimulation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioPresenter" /> class.
        /// </summary>
        /// <param name="simCentralRibbon">The sim central ribbon.</param>
        /// <param name="workbookName">The workbook name.</param>
        /// <param name="excelIBrowseManager">The excel browse manager.</param>
        /// <param name="presenter">The report presenter.</param>
        public ScenarioPresenter (IScenarioView simCentralRibbon, string workbookName, IExcelIBrowseManager excelIBrowseManager, ReportPresenter presenter)
        {
            this.workbookName = workbookName;
            this.simCentralRibbon = simCentralRibbon;
            this.reportPresenter = presenter;

            // When Settings changed on Other Workbooks
            WorkbookPreferenceManager.SimulationChanged += WorkbookPreferenceManagerSimulationChanged;
            this.excelIBrowseManager = excelIBrowseManager;


            // Starts disabled with a "never ran" status until a simulation supplies scenarios.
            SetDefaultStatus();
        }

        /// <summary>
        /// To enable / Disable Run buton based on Simulation Status
        /// </summary>
        private void WorkbookPreferenceManagerSimulationChanged(object sender, DefaultSimulationChangedEventArgs e)
        {
            // On Other workbooks events
            if(e.WorkbookName != workbookName)
                return;

            // disable reset button
            SetEnabledStatus(false);
            // subscribe to report if it is 
            SetupSimulationMonitor(WorkbookPreferenceManager.WorkbookPreferences[workbookName].DefaultSimulationName);

        }

        /// <summary>
        /// A null or empty name empties the dropdown; a name equal to the current simulation's does
        /// nothing, so monitors are not rebuilt needlessly.
        /// </summary>
        private void SetupSimulationMonitor(string simulationName)
        {
            // Simulation exists what to do now
            if(!string.IsNullOrEmpty(simulationName))
            {
                // check preferences
                var preference = WorkbookPreferenceManager.WorkbookPreferences[workbookName];
                // Compared by name, so two simulations with the same name count as unchanged.
                var defaultSimName = DefaultSimulation == null? null : DefaultSimulation.Name;
                // The Preference.defaultSimId was purely chosen based on a filter,not by browse controls
                if (simulationName != defaultSimName)
                {
                    // Cleanup Old Monitors/Listeners
                    CleanupOldSimulation();

                    // Cleanup old scenarios
                    if (DefaultSimulation != null)
                        CleanupScenario();

                    // set new DefaultSimulation
                    SetDefaultSimulationProperties(simulationName, preference);
                }

            }
            else
                ClearDropDown();


        }

        /// <summary>
        /// Set Simulation to the new one
        /// </summary>
        /// <param name="simulationName"></param>
        /// <param name="preference"></param>
        private void SetDefaultSimulationProperties(string simulationName, WorkbookPreference preference)
        {
            // Assigning through the property also stores the new simulation in the workbook
            // preference before the preference's simulation is monitored below.
            DefaultSimulation = new Simulation(simulationName);


            // Clear Existing Runs
            ClearDropDown();

            // Status will be reset to Not Run
            SetStatusImage(this.simCentralRibbon.Resources.GetObject("notRun.Image", CultureInfo.CurrentCulture), ExcelResources.NeverRan);
            // Subscribed before the monitor is set up so scenarios the monitor adds reach the
            // dropdown.
            DefaultSimulation.Scenarios.CollectionChanged += ScenariosCollectionChanged;

            // Get the monitor reference
            excelIBrowseManager.SetupMonitorForSimulationInExcel(preference.DefaultSimulation);
        }




        /// <summary>
        /// Clears the drop down.
        /// </summary>
        private void ClearDropDown()
        {
            // Clearing always leaves a blank placeholder, unless another workbook is active (see
            // AddDummyItem), in which case the dropdown stays empty.
            this.simCentralRibbon.ScenarioDropDown.Items.Clear();
            AddDummyItem();
        }

        /// <summary>
        /// Adds the dummy item (so user can't select first item)
        /// </summary>
        private void AddDummyItem()
        {

            
                // The ribbon dropdown is shared by all workbooks, so only the active workbook's
                // presenter may touch it.
                if (this.reportPresenter.ActiveWorkbookName != WorkbookName)
                    return;

                // Add dummy as the first item (so user can't select first item)
                RibbonDropDownItem dummyScenario = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                // An empty label marks the placeholder; RemoveDummyItem recognises it by that
                // label.
                dummyScenario.Label = string.Empty;

                // Add dummy item
                this.simCentralRibbon.ScenarioDropDown.Items.Add(dummyScenario);

                // Ensure dummy is selected
                this.simCentralRibbon.ScenarioDropDown.SelectedItem = dummyScenario;


        }

        /// <summary>
        /// Cleans up Scenario.
        /// </summary>
        private void CleanupScenario()
        {
            // Handlers must be removed before Clear, since Clear drops the references needed to
            // unsubscribe.
            foreach (Scenario sc in scenarios)
            {
                sc.PropertyChanged -= ScenarioPropertyChanged;
            }
            scenarios.Clear();
        }

        /// <summary>
        /// Cleans up Old simulation.
        /// </summary>
        private void CleanupOldSimulation()
        {
            // unsubscribe old events
            if (DefaultSimulation != null)
            {
                // Monitors are disposed before the collection handler is detached so no late event
                // reaches a torn-down simulation.
                foreach (var monitor in DefaultSimulation.MonitorList)
                   monitor.Dispose();
                DefaultSimulation.Scenarios.CollectionChanged -= ScenariosCollectionChanged;
            }

        }

        #region Event subscription
        /// <summary>
        /// Scenarios the collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void ScenariosCollectionChanged(object sender , NotifyCollectionChangedEventArgs e) {
            try
            {
                switch (e.Action)
                {
                    // A new scenario is created
                    case NotifyCollectionChangedAction.Add:
                        AddScenarioItem(e);
                        break;
                    // A scenario is deleted
                    case NotifyCollectionChangedAction.Remove:
                        RemoveScenario(e);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        ResetScenario();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                // Logged then rethrown, so the failure still reaches the code raising the
                // collection event.
                throw;
            }

           
        }

        /// <summary>
        /// Resets the scenario.
        /// </summary>
        private void ResetScenario()
        {
            // Order matters: the dropdown goes first, then handlers, then the buttons are disabled
            // while nothing is selected.
            this.ClearDropDown();
            this.CleanupScenario();
            this.SetEnabledStatus(false);
            // when reset , remove the selected scenario otherwise during removal exception arises
            SelectedScenario = null;
        }

        /// <summary>
        /// Removes the scenario.
        /// </summary>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void RemoveScenario( NotifyCollectionChangedEventArgs e)
        {
            // Each removed scenario is matched to its ribbon item by label, so duplicate names
            // match the first item only.
            foreach (Scenario oldItem in e.OldItems)
            {

                var rdi = GetSelectedScenario(oldItem);

                // remove the scenario
                if (rdi != null)
                    RemoveScenario(rdi, oldItem);
            }

            // as we will run always on simulation , thats why default simulation is set as start
            SetSelectedScenarioOnRemove();
            SetScenarioStatus();
        }

        /// <summary>
        /// Removes the scenario.
        /// </summary>
        /// <param name="rdi">The rdi.</param>
        /// <param name="oldItem">The old item.</param>
        private void RemoveScenario(RibbonDropDownItem rdi, Scenario oldItem)
        {
            // The ribbon item is left alone for an inactive workbook, but the scenario is still
            // unsubscribed and dropped from the list.
            if(this.reportPresenter.ActiveWorkbookName == WorkbookName)
                simCentralRibbon.ScenarioDropDown.Items.Remove(rdi);
            // UnSubscribe old events
            oldItem.PropertyChanged -= ScenarioPropertyChanged;

            scenarios.Remove(oldItem);
            //if its empty, add a dummy item
            if (simCentralRibbon.ScenarioDropDown.Items.Count == 0)
                AddDummyItem();
        }
        #endregion

        /// <summary>
        /// Gets the selected scenario.
        /// </summary>
        /// <param name="oldItem">The old item.</param>
        /// <returns>RibbonDropDownItem.</returns>
        private RibbonDropDownItem GetSelectedScenario(Scenario oldItem)
        {
            return  simCentralRibbon.ScenarioDropDown.Items.FirstOrDefault(i => i.Label == oldItem.Name);
        }

        /// <summary>
        /// Sets the selected scenario on remove.
        /// </summary>
        private void SetSelectedScenarioOnRemove() {


            // Re-derives the selection from the dropdown after removal; if the placeholder is
            // selected, no scenario matches and this becomes null.
            this.SelectedScenario = this.simCentralRibbon.ScenarioDropDown.SelectedItem != null ?
                this.scenarios.FirstOrDefault(s => this.simCentralRibbon.ScenarioDropDown.SelectedItem.Label == s.Name): null;
        }

        /// <summary>
        /// Adds the scenario item.
        /// </summary>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void AddScenarioItem(NotifyCollectionChangedEventArgs e) {

            foreach (Scenario newItem in e.NewItems)
                AddItem(newItem);

        }

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="newItem">The new item.</param>
        /// <param name="addItemToScenario">if set to <c>true</c> [add item to scenario].</param>
        /// <param name="setSelectedScenario">if set to <c>true</c> [set selected scenario].</param>
        private void AddItem(Scenario newItem, bool addItemToScenario = true , bool setSelectedScenario = true)
        {

            // Remove Dummy
            this.RemoveDummyItem();

            // Display new Scenario
            RibbonDropDownItem rdi = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
            rdi.Label = newItem.Name;
            // Adds to the ribbon and, when asked, to the tracked list; rebuilding on workbook
            // change passes false to avoid duplicates and double subscriptions.
            this.AddScenario(newItem, addItemToScenario, rdi);

            // select the new item
            if(setSelectedScenario)
                this.SetSelectedScenario();
        }

        /// <summary>
        /// Removes the dummy item.
        /// </summary>
        private void RemoveDummyItem()
        {
            // The placeholder is cleared only while it is selected; Items.Clear removes every
            // item, which relies on the placeholder being alone then.
            if (this.reportPresenter.ActiveWorkbookName != WorkbookName)
                return;


                // users can't select dummy
                if (this.simCentralRibbon.ScenarioDropDown.SelectedItem != null && string.IsNullOrEmpty(this.simCentralRibbon.ScenarioDropDown.SelectedItem.Label))
                   this.simCentralRibbon.ScenarioDropDown.Items.Clear();
        
        }

        /// <summary>
        /// Adds the scenario.
        /// </summary>
        /// <param name="newItem">The new item.</param>
        /// <param name="addItemToScenario">if set to <c>true</c> [add item to scenario].</param>
        /// <param name="rdi">The rdi.</param>
        private void AddScenario(Scenario newItem, bool addItemToScenario, RibbonDropDownItem rdi)
        {
            // To draw dropdown,needn't to hit database,sometime dataContext is not set but Excel raises the event
            if (this.reportPresenter.ActiveWorkbookName == WorkbookName)
                this.simCentralRibbon.ScenarioDropDown.Items.Add(rdi);

            // Skipped when rebuilding the ribbon from scenarios already tracked.
            if(addItemToScenario)
            {
                // Add it to the selected scenarios
                this.scenarios.Add(newItem);
                newItem.PropertyChanged += ScenarioPropertyChanged;

            }
         
        }

        /// <summary>
        /// Runs the scenario.
        /// </summary>
        public void RunScenario() {

            // Obvious Case
            if (this.simCentralRibbon.ScenarioDropDown.SelectedItem != null &&
                this.DefaultSimulation != null) {
                // highlight selected scenario
                this.SelectedScenario = CurrentScenario;

                // Execute it
                RunScenarioExecute(SelectedScenario);

               
            }
        }

        #region WorkbookPreference

        private IWorkbookPreferenceManager WorkbookPreferenceManager
        {
            get
            {
                    // Read on every use, so it fails with a null reference after CleanUp sets
                    // reportPresenter to null.
                    return this.reportPresenter.DataContext.WorkbookManager;
            }
        }
        #endregion

        /// <summary>
        /// Sets the selected scenario.
        /// </summary>
        public void SetSelectedScenario() {
            try
            {
                // Bit of Hack to show validation message
                if (null != Globals.Report)
                {
                    // Shows any queued message before the selection changes.
                    Globals.Report.ShowPendingMessageIfAny();
                }


                // Obvious Case
                if (this.simCentralRibbon.ScenarioDropDown.SelectedItem != null &&
                    this.DefaultSimulation != null)
                    this.SelectedScenario = CurrentScenario;

                // Runs even when nothing matched, so the status falls back to the default when
                // SelectedScenario is null.
                SetScenarioStatus();
            }
            catch (InterrupWorkflowException)
            {
                LogUtilities.LogError("Receive InterrupWorkflowException");
            }
        }

        /// <summary>
        /// Matches by label against the simulation's scenarios; callers must ensure a selected item
        /// and a default simulation exist.
        /// </summary>
        private Scenario CurrentScenario {
            get {
                return this.DefaultSimulation.Scenarios.FirstOrDefault(s => s.Name == this.simCentralRibbon.ScenarioDropDown.SelectedItem.Label);
            }
        }



        /// <summary>
        /// Cleans up the scenario on reset.
        /// </summary>
        public void CleanUp()
        {
            // CleanUp order: reset items, dispose monitors, clear state, then detach from the
            // shared preference event before dropping the report presenter.
            ResetScenario();
            CleanupOldSimulation();
            SelectedScenario = null;
            DefaultSimulation = null;
            SetStatusImage(this.simCentralRibbon.Resources.GetObject("notRun.Image", CultureInfo.CurrentCulture), ExcelResources.NeverRan);
            // Desubscribe events
            WorkbookPreferenceManager.SimulationChanged -= WorkbookPreferenceManagerSimulationChanged;
            // After this, any method reading the report presenter or preferences throws.
            reportPresenter = null;
        }

        /// <summary>
        /// Reinitializes the scenario on tab change of the workbook.
        /// </summary>
        public void ReinitializeOnWorkbookChange()
        {
            // clear old items
            ClearDropDown();

            // With no scenarios the placeholder stays and the status reverts to default.
            if(Scenarios.Count == 0)
            {
                SetScenarioStatus();
                return;
            }

            // show  items
            foreach(Scenario scenario in Scenarios)
            {
                // false, false: the scenarios are already tracked and subscribed, and selection is
                // restored afterwards from SelectedScenario.
                this.AddItem(scenario, false, false);
            }

            // set same stuff again
            this.SetDropDownSelectionFromPresenter();
            this.SetScenarioStatus();
        }

        /// <summary>
        /// Sets the drop down selection from presenter.
        /// </summary>
        private void SetDropDownSelectionFromPresenter()
        {
            // Reselect same item
            if (this.SelectedScenario != null)
            {
                var itemToSelect = simCentralRibbon.ScenarioDropDown.Items.FirstOrDefault(i => i.Label == this.SelectedScenario.Name);
                if(itemToSelect!= null)
                    this.simCentralRibbon.ScenarioDropDown.SelectedItem = itemToSelect;
            }
        }

        /// <summary>
        /// Renames the workbook for reset operation.
        /// </summary>
        /// <param name="newName">The new name.</param>
        public void RenameWorkbook(string newName)
        {
            // Later preference lookups and SimulationChanged filtering use this name, so it must
            // follow a workbook rename.
            workbookName = newName;
        }

        /// <summary>
        /// Runs the scenario execute.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        private void RunScenarioExecute(Scenario scenario) {
            if (scenario != null) {
                // A scenario already running is asked to refresh; otherwise it is queued as
                // pending.
                scenario.UpdateAsync("RunState", scenario.RunState != Scenario.ScenarioRunState.Running ?
                    Scenario.ScenarioRunState.Pending :
                    Scenario.ScenarioRunState.Refreshing)
                    .ContinueWith(PostScenarioUpdate);
            }
        }

        /// <summary>
        /// Runs on a worker thread after the update; CurrentScenario reads the dropdown's current
        /// selection, which may differ from the scenario that was run.
        /// </summary>
        private void PostScenarioUpdate(Task<StatusMsg> statusMsg)
        {

            // Server to License Error
            CurrentScenario.LicenseError =  reportPresenter.DataContext.GetNewSimulationLicenseError(DefaultSimulation.Name);
            

            // Nothing to show when the server reports no licence error.
            if(string.IsNullOrEmpty(CurrentScenario.LicenseError))
                return; 
              
            // show license error if supercessful
            Globals.Report.UiDispatcher.InvokeIfRequired(() => {
                // block UI , one at any point of time
                if(showing)
                return;

                // The flag blocks a second dialog while one is open; a lock would not help because
                // the modal dialog re-enters on the same UI thread.
                try
                {
                    // signal other thread to wait , lock not usable cause modal form will be re-entrant everytime
                    showing = true;

                    this.reportPresenter.ViewServices.Show(CurrentScenario.LicenseError, Properties.Resources.LicenseNotification, MessageBoxButton.OK, MessageBoxImage.Asterisk);

                }
                finally
                {
                    // signal other thread to wait , lock not usable cause modal form will be re-entrant everytime
                    showing = false;
                }

                
                // Cleared after the dialog so the same error is not shown twice.
                CurrentScenario.LicenseError = string.Empty;
            });
        }

        /// <summary>
        /// Only read and written on the UI dispatcher, so it needs no lock.
        /// </summary>
        private bool showing;

        /// <summary>
        /// Scenarios the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void ScenarioPropertyChanged(object sender, PropertyChangedEventArgs e) {
            try
            {
                // A sender that is not a Scenario gives null, which the handlers below do not
                // check.
                var sc = (sender as Scenario);
                switch (e.PropertyName)
                {
                    case "Name":
                        RenameScenario(sc);
                        break;
                    case "RunState":
                        UpdateRunningScenario(sc);
                        break;
                    // Error flags only change the status when they belong to the selected
                    // scenario.
                    case "IsParserError":
                        SetParseErrorStatus();
                        break;
                    case "IsSolverError":
                        SetSolverErrorStatus();
                        break;
                }
            }
            catch (Exception ex)
            {
                
                LogUtilities.LogError(ex);
                throw;
            }
            

        }

        /// <summary>
        /// Sets the solver error status.
        /// </summary>
        private void SetSolverErrorStatus() {
            if (SelectedScenario == null)
                return;

            if (SelectedScenario.IsSolverError) // solver Error
                this.SetStatusImage(this.simCentralRibbon.Resources.GetObject("error.Image", CultureInfo.CurrentCulture), ExcelResources.Failed);
        }



        /// <summary>
        /// Renames the scenario.
        /// </summary>
        /// <param name="sc">The sc.</param>
        private void RenameScenario(Scenario sc)
        {
            // name change
            var rdi = simCentralRibbon.ScenarioDropDown.Items.FirstOrDefault(i => i.Label == sc.LastValueString);
            // LastValueString holds the old name, which is how the ribbon item is found after a
            // rename.
            if (rdi != null)
                rdi.Label = sc.Name;
        }

        /// <summary>
        /// Sets the selected scenario on run.
        /// </summary>
        /// <param name="sc">The sc.</param>
        private void SetSelectedScenarioOnRun(Scenario sc) {
            // Switches selection only for a different scenario belonging to this presenter's
            // default simulation.
            if (SelectedScenario == null || sc.ObjectId != SelectedScenario.ObjectId) {
                if(defaultSimulation.ObjectId == sc.Sim.ObjectId) {
                    SelectedScenario = sc;
                    // The selection is kept even for an inactive workbook; the ribbon is synced
                    // later by ReinitializeOnWorkbookChange.
                    if(this.reportPresenter.ActiveWorkbookName != WorkbookName)
                        return;
                    // Set the selected item
                    var item = simCentralRibbon.ScenarioDropDown.Items.FirstOrDefault(i => i.Label == SelectedScenario.Name);
                    if (item != null)
                        simCentralRibbon.ScenarioDropDown.SelectedItem = item;
                }
            }
        }



        /// <summary>
        /// Sets the parse error status.
        /// </summary>
        private void SetParseErrorStatus() {
            if (SelectedScenario == null)
                return;

            if (SelectedScenario.IsParserError) // parser Error
                this.SetStatusImage(this.simCentralRibbon.Resources.GetObject("error.Image", CultureInfo.CurrentCulture), ExcelResources.Failed);
        }

        /// <summary>
        /// Updates the running scenario.
        /// </summary>
        /// <param name="currentScenario">The current scenario.</param>
        private void UpdateRunningScenario(Scenario currentScenario) {

            // Child runs never move the selection; a new top-level run takes it only when the
            // selected one is not itself running.
            if (currentScenario.IsChildRun == false)
            {
                // Yes set the running scenario for initial invoke
                if ((object)SelectedScenario != currentScenario &&
                    (SelectedScenario == null || SelectedScenario.RunState != Scenario.ScenarioRunState.Running))
                {
                    // If session get refreshed
                    if (currentScenario.RunState == Scenario.ScenarioRunState.Pending ||
                        currentScenario.RunState == Scenario.ScenarioRunState.Running ||
                        currentScenario.RunState == Scenario.ScenarioRunState.Ran)
                    {
                        SetSelectedScenarioOnRun(currentScenario);
                    }
                }
            }

            
            
                // update status , if its not null and active workbook is same as presenter
                if(this.reportPresenter.ActiveWorkbookName == WorkbookName)
                    SetScenarioStatus();



        }

        /// <summary>
        /// Sets the scenario status.
        /// </summary>
        private void SetScenarioStatus() {
            // fix the scenario drop down highlighting color
            if (SetEnabledStatusWithRunningValue())
                return;

            // States not listed here leave the status image unchanged.
            if (this.SelectedScenario.RunState == Scenario.ScenarioRunState.Running)
                SetStatusImage(this.simCentralRibbon.Resources.GetObject("running.Image", CultureInfo.CurrentCulture), ExcelResources.Running);
            else if (this.SelectedScenario.RunState == Scenario.ScenarioRunState.NotRun)
                SetStatusImage(this.simCentralRibbon.Resources.GetObject("notRun.Image", CultureInfo.CurrentCulture), ExcelResources.NeverRan);
            else if (this.SelectedScenario.RunState == Scenario.ScenarioRunState.Ran || this.SelectedScenario.RunState == Scenario.ScenarioRunState.Clean)
                SetPostRunStatus();
        }

        /// <summary>
        /// Sets the enabled status with running value.
        /// </summary>
        private bool SetEnabledStatusWithRunningValue()
        {
            // empty sim
            if(SelectedScenario == null || Scenarios.Count ==0)
            {
                SetDefaultStatus();
                return true;

            }
            // This expression is always true, so the controls are enabled whatever the run state.
            SetEnabledStatus(SelectedScenario.RunState != Scenario.ScenarioRunState.Running || !(SelectedScenario.RunState == Scenario.ScenarioRunState.Running));

            return false;


            

        }

        /// <summary>
        /// Sets the default status.
        /// </summary>
        private void SetDefaultStatus() {

            this.SetStatusImage(this.simCentralRibbon.Resources.GetObject("notRun.Image", CultureInfo.CurrentCulture), ExcelResources.NeverRan);
            this.SetEnabledStatus(false);

        }

        /// <summary>
        /// Sets the post run status.
        /// </summary>
        private void SetPostRunStatus() {
            // Any of the four error flags marks a finished run as failed; otherwise it passed.
            if (SelectedScenario.IsParserError || SelectedScenario.IsSolverError || SelectedScenario.IsInputError || SelectedScenario.IsStaleError)
                this.SetStatusImage(this.simCentralRibbon.Resources.GetObject("error.Image", CultureInfo.CurrentCulture), ExcelResources.Failed);
            else
                this.SetStatusImage(this.simCentralRibbon.Resources.GetObject("ran.Image", CultureInfo.CurrentCulture), ExcelResources.Passed);

        }

        /// <summary>
        /// Sets the enabled status.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        private void SetEnabledStatus(bool enabled) {
            simCentralRibbon.RunScenarioButton.Enabled = enabled;
            simCentralRibbon.ScenarioDropDown.Enabled = enabled;
        }

        /// <summary>
        /// Sets the status image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="status">The status.</param>
        protected virtual void SetStatusImage(object image, string status)
        {
            // The resource must be a System.Drawing.Image or this cast throws.
            simCentralRibbon.ScenarioStatusButton.Image = (System.Drawing.Image)image;
            simCentralRibbon.ScenarioStatusButton.SuperTip = status;
        }
    }
}
