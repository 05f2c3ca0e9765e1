namespace SimCentral.Client.DataServices.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using DataAccess;
    using DataModel;
    using DataModel.Abstract;
    using Helpers;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// The ISimulation interface.
    /// </summary>
    public interface ISimulation : IModelElement, IDataExtension, ISimulationSlate, DataModel.Abstract.IContainer, ISimulationScenario, ISimulationSnapshots, ISimulationConnectionModel, ISimulationUndoRedo, ISimulationLibraries, ISimulationDynamic, ISimulationSolver, ISimulationStatus
    {
        /// <summary>
        /// Event handler for simulation delete message.
        /// </summary>
        event EventHandler SimulationDeleted;

        /// <summary>
        /// This method is called before simulation is deleted. This is used specifically in the
        /// case of Simulation Banner component.
        /// </summary>
        void PreDelete();

        /// <summary>
        /// Invoke the SimulationDeleted event
        /// </summary>
        void OnSimulationDeleted();

        /// <summary>
        /// Method to export simulation.
        /// </summary>
        /// <param name="nameWithPathAndExtension">The file name with path and extension.</param>
        /// <returns>True or false if export operation was successful or not.</returns>
        Task<ExportError> Export(string nameWithPathAndExtension);

        /// <summary>
        /// Closes the simulation.
        /// </summary>
        /// <param name="isRevert">isRevert as parameter to simulation close event.</param>
        void Close(bool isRevert);

        /// <summary>
        /// Sets the simulation to deleted state.
        /// </summary>
        void SetDeleted();

        /// <summary>
        /// Gets or sets a value indicating whether is simulation active.
        /// </summary>
        bool IsSimulationActive { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether is type suppressed.
        /// </summary>
        bool IsTypeSuppressed { get; set; }

        /// <summary>
        /// Gets working mode of the simulation. Any actions which requires extra work from
        /// current mode can change working mode.
        /// </summary>
        CommonConstants.SimulationMode CurrentSimulationMode { get; }

        /// <summary>
        /// Gets the Modified Date/Time of the simulation.
        /// </summary>
        DateTime Modified { get; }

        /// <summary>
        /// Gets a value indicating whether the simulation was deleted.
        /// </summary>
        bool IsDeleted { get; }

        /// <summary>
        /// Gets or sets a value indicating whether simulation is initialized or
        /// the initialization is completed.
        /// </summary>
        /// <remarks>Set this to true after successfully updating main flowsheet, model types
        /// and simulation status.</remarks>
        bool IsReadyCompleted { get; set; }

        /// <summary>
        /// Gets a value indicating the simulation main flowsheet.
        /// </summary>
        IFlowsheet MainFlowsheet { get; }

        /// <summary>
        /// Gets the dictionary of all the luids, names for the parameters defined in the loaded simulation.
        /// We may need this info to filter the datasource list box items.
        /// </summary>
        Dictionary<long, string> AllParametersNamesInSimulation { get; }

        /// <summary>
        /// Gets the dictionary of all the luids, names for the real non-array parameters defined in the loaded simulation.
        /// </summary>
        Dictionary<long, string> AllRealParametersNamesInSimulation { get; }

        /// <summary>
        /// Gets the dictionary of all the connector names defined in the loaded simulation.
        /// </summary>
        List<string> AllConnectorsInSimulation { get; }

        /// <summary>
        /// Gets a value indicating whether the main flowsheet has model errors.
        /// </summary>
        bool MainFlowsheetModelError { get; }

        /// <summary>
        /// Gets the collection of variables.
        /// </summary>
        SimObjectCollection<IVariable> AllVariablesInSimulation { get; }

        /// <summary>
        /// Gets the collection of all variables and parameters found in the simulation used for table plots.
        /// </summary>
        ObservableCollection<string> AllVariablesAndParametersNamesInSimulationForPlots { get; }

        /// <summary>
        /// Gets the dictionary of all the luids, names for the variables defined in the loaded simulation.
        /// </summary>
        Dictionary<long, string> AllVariablesAndParametersNamesInSimulation { get; }

        /// <summary>
        /// Gets the dictionary of all the luids, to Icon for the variables defined in the loaded simulation.
        /// </summary>
        Dictionary<string, IVariable> AllVariablesInSimulationDictionary { get; }

        /// <summary>
        /// Asynchronously updates a key value on the server.
        /// </summary>
        /// <param name="key">The key for the item.</param>
        /// <param name="value">The new value of the item.</param>
        /// <returns>The asynchronous task with boolean flag true if the value was successfully updated on the server.</returns>
        Task<bool> UpdateStringKeyValue(string key, string value);

        /// <summary>
        /// Create a new object.
        /// </summary>
        /// <param name="objType">The object type.</param>
        /// <param name="modelType">The model type.</param>
        /// <param name="graphicDoubles">Associated graphic doubles of the object being created.</param>
        /// <param name="graphicStrings">Associated graphic strings of the object being created.</param>
        /// <param name="name">An optional param specifying if the object being created also has to have its name set.</param>
        /// <returns>True when the object was successfully created, else false.</returns>
        bool CreateObject(
            string objType,
            string modelType,
            Dictionary<string, double> graphicDoubles,
            Dictionary<string, string> graphicStrings,
            string name);

        /// <summary>
        /// Create a new object.
        /// </summary>
        /// <param name="objType">The object type.</param>
        /// <param name="modelType">The model type.</param>
        /// <param name="graphicDoubles">Associated graphic doubles of the object being created.</param>
        /// <param name="graphicStrings">Associated graphic strings of the object being created.</param>
        /// <param name="bools">Associated bools of object being created.</param>
        /// <returns>True when the object was successfully created, else false.</returns>
        bool CreateObject(
            string objType,
            string modelType,
            Dictionary<string, double> graphicDoubles,
            Dictionary<string, string> graphicStrings,
            Dictionary<string, bool> bools);

        /// <summary>
        /// Loads the children.
        /// </summary>
        void LoadChildren();

        /// <summary>
        /// Loads the iData update into a simulation.
        /// </summary>
        /// <param name="key">The dataKey.</param>
        /// <param name="payLoad">The data value.</param>
        void LoadIDataUpdate(IDataKey key, string payLoad);

        /// <summary>
        /// Updates the current simulation mode and updates all of the child simulation objects with the
        /// new state.
        /// </summary>
        /// <param name="selectedMode">Selected simulation mode from UI.</param>
        Task<bool> SwitchMode(CommonConstants.SimulationMode selectedMode);

        /// <summary>
        /// Sets the external subscription property changed event.
        /// </summary>
        /// <param name="propertyChanged">The external subscription property changed event.</param>
        void SetExternalSubscriptionPropertyChangedEvent(EventHandler<PropertyChangedEventArgs> propertyChanged);

        /// <summary>
        /// Holds the jSim property name as string for the various properties that need to be callback manually.
        /// </summary>
        public enum ExplicitPropertyChangedEvents
        {
            /// <summary>
            /// The DynamicsMode.
            /// </summary>
            DynamicsMode,

            /// <summary>
            /// The IsSnapshotCollectionChanged.
            /// </summary>
            IsSnapshotCollectionChanged
        }
    }
}
