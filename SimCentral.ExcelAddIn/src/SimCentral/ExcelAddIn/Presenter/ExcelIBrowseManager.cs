namespace SimCentral.ExcelAddIn.Presenter
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading;

    using Ixvoto.Utilities.IBrowse;
    using Ixvoto.Utilities.Tasks;


    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
    using SimCentral.ExcelAddIn.SharedData;
    using SimCentral.ExcelAddIn.SharedData.DataModel;

    using Monitor = SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Monitor;

    /// <summary>
    /// Handles creating / managing IBrowse monitors and processing monitor result data.
    /// </summary>
    public class ExcelIBrowseManager : IExcelIBrowseManager
    {
        /// <summary>
        /// Contains all of the loaded data from the active excel sheet.
        /// </summary>
        private readonly ISimulationDataContext simulationDataContext;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelIBrowseManager"/> class.
        /// </summary>
        /// <param name="simulationDataContext">
        /// The simulation data context
        /// </param>
        public ExcelIBrowseManager(ISimulationDataContext simulationDataContext)
        {
            this.simulationDataContext = simulationDataContext;
        }

        /// <summary>
        /// The set up monitor for simulation in excel.
        /// </summary>
        /// <param name="simulation">
        /// The simulation.
        /// </param>
        public void SetupMonitorForSimulationInExcel(Simulation simulation)
        {
            // The monitor comes back already browsed and filtered by GetIBrowseData; the entity
            // collection it also returns is not needed here.
            var iBrowseData = this.GetIBrowseData(simulation, IBrowseMonitors.SimulationHierarchyInExcel);
            var viewModelMonitor = iBrowseData.Key;
            // This attaches the change handler and starts the monitor, so scenario updates reach
            // the simulation only after this call.
            this.SetupIBrowseMonitor(viewModelMonitor, simulation);
        }

        /// <summary>
        /// For the specified simulation, reads the monitor data for ObjectId
        /// and populates the ObjectId property of the simulation object
        /// </summary>
        /// <param name="simulation">Specified simulation</param>
        /// <param name="entityParser">
        /// The EntityInfo for Simulation that has been parsed
        /// </param>
        private static void UpdateSimulation(Simulation simulation, EntityParser entityParser)
        {
            // ObjectKey is read as required, while Name is optional and only overwrites the
            // current name when the entity carries one.
            var objectKey = entityParser.GetPropertyValue<long>("ObjectKey");

            simulation.ObjectId = objectKey;
            
            string name;
            if (entityParser.TryGetPropertyValue("Name", out name))
            {
                simulation.Name = name;
            }
        }

        /// <summary>
        /// Removes the specified scenario from the simulation
        /// </summary>
        /// <param name="simulation">The simulation object.</param>
        /// <param name="entityParser">
        /// The EntityInfo for Scenario that has been parsed
        /// </param>
        private static void RemoveScenario(Simulation simulation, EntityParser entityParser)
        {
            // Scenarios are matched by ObjectKey here, the same key used when they are added.
            var objectId = entityParser.GetPropertyValue<long>("ObjectKey");

            var scenarioToDelete = simulation.Scenarios.FirstOrDefault(scenario => scenario.ObjectId == objectId);
            
            if (scenarioToDelete != null)
            {
                // When no scenario has this key, nothing is removed and no error is raised.
                simulation.Scenarios.Remove(scenarioToDelete);
            }
        }

        /// <summary>
        /// Sets up the IBrowse monitor for the specified simulation
        /// </summary>
        /// <param name="viewModelMonitor">The view model monitor.</param>
        /// <param name="simulation">The simulation.</param>
        private void SetupIBrowseMonitor(Monitor viewModelMonitor, Simulation simulation)
        {
            // The monitor is stored on the simulation before it starts, so anything reading
            // ModelMonitor sees the running instance.
            simulation.ModelMonitor = viewModelMonitor;
            // The lambda captures the simulation, so every change event from this monitor updates
            // this one simulation; the handler is never detached here.
            viewModelMonitor.Entities.CollectionChanged += (_, e) => this.EntitiesCollectionChanged(simulation, e);
            // Start comes after the handler is attached so that no entity change raised during
            // start-up is missed.
            viewModelMonitor.Start("Excel", null);
        }

        /// <summary>
        /// Handles the monitor collection changed event
        /// </summary>
        /// <param name="simulation">The simulation</param>
        /// <param name="e">The event args.</param>
        private void EntitiesCollectionChanged(Simulation simulation, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                    // Replace is handled like Add because AddOrUpdateScenario finds an existing
                    // scenario by ObjectKey and updates it rather than duplicating it.
                    case NotifyCollectionChangedAction.Replace:
                        foreach (var entity in e.NewItems)
                        {
                            // NewItems must hold EntityInfo objects; any other item type throws
                            // InvalidCastException, which the catch below logs and rethrows.
                            this.UpdateSimulationChildren(simulation, (EntityInfo)entity);
                        }

                        break;

                    case NotifyCollectionChangedAction.Remove:
                        foreach (var entity in e.OldItems)
                        {
                            RemoveSimulationChildren(simulation, (EntityInfo)entity);
                        }

                        break;

                    case NotifyCollectionChangedAction.Reset:
                        // Reset clears only the scenarios; the simulation's own ObjectId and Name
                        // keep their last values until the next Add.
                        simulation.Scenarios.Clear();

                        break;
                }
            }
            catch (Exception exception)
            {
                // Log and rethrow, likely an exception from IBrowse
                Ixvoto.Utilities.Logging.LogUtilities.LogError(exception);
                // Rethrowing keeps the failure visible to the monitor that raised the event
                // instead of silently dropping the change.
                throw;
            }
        }

        /// <summary>
        /// The update simulation children.
        /// </summary>
        /// <param name="simulation">
        /// The simulation.
        /// </param>
        /// <param name="addedEntity">
        /// The added entity.
        /// </param>
        private void UpdateSimulationChildren(Simulation simulation, EntityInfo addedEntity)
        {
            var entityParser = new EntityParser();

            entityParser.Parse(addedEntity);

            var itemType = entityParser.GetPropertyValue<string>("ItemType");
            // Item types other than Scenario and Simulation are ignored.
            switch (itemType)
            {
                case "Scenario":
                    this.AddOrUpdateScenario(simulation, entityParser);
                    break;

                case "Simulation":
                    UpdateSimulation(simulation, entityParser);
                    break;
            }
        }

        /// <summary>
        /// Creates a new scenario, or updates an existing one in the model if it already exists.
        /// </summary>
        /// <param name="simulation">The simulation to add the scenarios to.</param>
        /// <param name="entityParser">The EntityInfo for scenario that has been parsed</param>
        private void AddOrUpdateScenario(Simulation simulation, EntityParser entityParser)
        {
            var objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            // Scenarios are keyed by ObjectKey, so repeated Add or Replace events for the same key
            // update one scenario instead of adding duplicates.
            var scenario = simulation.Scenarios.FirstOrDefault(item => item.ObjectId == objectId);

            if (scenario == null)
            {
                // The name is read only for a new scenario; later name changes on an existing one
                // are left to ProcessEntity.
                var name = entityParser.GetPropertyValue<string>("Name");
                scenario = new Scenario(simulation, name, this.simulationDataContext) { ObjectId = objectId };
                simulation.Scenarios.Add(scenario);
            }
            
            // ProcessEntity runs for both new and existing scenarios so every event's data is
            // applied.
            scenario.ProcessEntity(entityParser);
        }

        /// <summary>
        /// Remove the descendents of the simulation (scenario etc.,).
        /// </summary>
        /// <param name="simulation">The simulation to remove the scenarios from.</param>
        /// <param name="removedEntity">The entity.</param>
        private static void RemoveSimulationChildren(Simulation simulation, EntityInfo removedEntity)
        {
            var entityParser = new EntityParser();
            entityParser.Parse(removedEntity);

            // Only Scenario removals are handled; a removed Simulation entity leaves the model
            // unchanged.
            if (entityParser.GetPropertyValue<string>("ItemType") == "Scenario")
            {
                RemoveScenario(simulation, entityParser);
            }
        }

        /// <summary>
        /// Gets the IBrowse data.
        /// </summary>
        /// <param name="simObject">The Sim object.</param>
        /// <param name="modelKey">The model key.</param>
        /// <param name="monitor">Filter variables currently showing.</param>
        /// <param name="datatype">The IBrowse monitors data type.</param>
        /// <returns>A key value pair containing the model monitor, and the entity collection.</returns>
        private KeyValuePair<Monitor, EntityCollection> GetIBrowseData(SimObject simObject, IBrowseMonitors datatype, long modelKey = -1, Monitor monitor = null)
        {
            // A modelKey of -1 builds a filter with ObjectKey = -1, which the server reads as no
            // object key.
            var filter = BuildIBrowseFilter(simObject.SimName, datatype, modelKey);

            if (monitor == null)
            {
                // A fresh Guid gives each new monitor its own identity on the browse service.
                monitor = new Monitor(simulationDataContext.BrowseClient.ProxyWrapper, filter, Guid.NewGuid(), null);
            }

            simObject.ModelMonitor = monitor;

            // Registration skips duplicates, so reusing a passed-in monitor does not list it
            // twice.
            AddMonitorToMonitorList(simObject, monitor);

            var task = monitor.BrowseAsync();

            // This blocks the calling thread until the browse completes, waiting up to 600000 ms,
            // which is 10 minutes.
            TaskHelper.WaitInfinite(task, 600000);
            var entityCollection = task.Result;
            // The filter is applied again after the first browse with a new Guid, using the same
            // filter the monitor was created with.
            monitor.ApplyFilter(filter, Guid.NewGuid());

            return new KeyValuePair<Monitor, EntityCollection>(monitor, entityCollection);
        }

        private static void AddMonitorToMonitorList(SimObject simObject, Monitor monitor)
        {
            // Both lists are checked separately because a monitor may already be in one list but
            // not the other.
            if (!simObject.Sim.MonitorList.Contains(monitor))
            {
                simObject.Sim.MonitorList.Add(monitor);
            }

            if (!simObject.SimObjectMonitorList.Contains(monitor))
            {
                simObject.SimObjectMonitorList.Add(monitor);
            }
        }

        /// <summary>
        /// "Builds" the IBrowse filter.
        /// Any service that we want to monitor needs it's own filter shape similar to the following:
        /// 
        /// (SimName = R150IZisomerization and 
        ///  DataType = IBrowseMonitors.Data) and 
        ///      ObjectKey = 117440516| 117440517
        /// 
        /// </summary>
        /// <param name="simName">The friendly name of the simulation.</param>
        /// <param name="dataType">The Data Type of the monitor, these are specific to ISim and what data we can monitor.</param>
        /// <param name="objectId">The objectKey of the monitored item.</param>
        /// <returns>Returns the built filter.</returns>
        private static Filter BuildIBrowseFilter(string simName, IBrowseMonitors dataType, long objectId = -1)
        {
            var filter = new Filter();
            
            var simNameSearch = new InequalityExpression { Attribute = "SimName", Operator = Operator.Equals, Operand = simName };
            var dataTypeSearch = new InequalityExpression { Attribute = "DataType", Operator = Operator.Equals, Operand = dataType.ToString() };
            // The ObjectKey condition is always added: the server expects this shape and reads the
            // default of -1 as no object key.
            var objectKeySearch = new InequalityExpression { Attribute = "ObjectKey", Operator = Operator.Equals, Operand = objectId };
           
            var nameAndDataTypeSearch = new CompoundExpression { Left = simNameSearch, Operator = BinaryOperator.And, Right = dataTypeSearch };
            
            // The resulting shape is (SimName AND DataType) AND ObjectKey, so all three conditions
            // must match.
            filter.FilterCriteria = new CompoundExpression { Left = nameAndDataTypeSearch, Operator = BinaryOperator.And, Right = objectKeySearch };
            
            return filter;
        }
    }
}
