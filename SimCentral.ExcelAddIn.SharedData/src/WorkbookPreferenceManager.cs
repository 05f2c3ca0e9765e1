/*
 * Keeps a WorkbookPreference per workbook name and reads or writes single settings by that name.
 * Every getter and setter throws ArgumentException for a name that AddWorkbook has not registered,
 * so a workbook must be added before any of its settings are touched. Setting the slate, workbook
 * or snapshot identifier stores the value and then raises the matching event. A change of default
 * simulation is announced only when a caller invokes OnSimulationChanged. RenameWorkbook keeps the
 * same preference object under the new key, so its settings and presenter stay with it.
 */
using System;
using System.Collections.Generic;
using SimCentral.ExcelAddIn.SharedData.Properties;

namespace SimCentral.ExcelAddIn.SharedData
{
    using System.Runtime.InteropServices;
    using Ixvoto.Utilities.Logging;

    /// <summary>
    /// The manager's contract, so that callers can depend on it rather than on the concrete class.
    /// </summary>
    public interface IWorkbookPreferenceManager
    {
        IDictionary<string, WorkbookPreference> WorkbookPreferences { get; }

        string GetDefaultUomSlate(string workbookName);

        string GetUomSlateUniqueIdentifier(string workbookName);

        string GetDefaultSimulationName(string workbookName);

        string GetDefaultSnapshotName(string workbookName);

        /// <summary>
        /// Get the currennt UniqueIdentifier of the workbook
        /// </summary>
        /// <param name="workbookName">Name of the workbook</param>
        /// <returns>The current UniqueIdentifier for the workbook</returns>
        string GetUniqueIdentifier(string workbookName);

        string GetSnapshotUniqueIdentifier(string workbookName);

        void SetDefaultUomSlate(string workbookName, string uomSlateName);

        void SetUomSlateUniqueIdentifier(string workbookName, string uomSlateUniqueIdentifier);

        void SetDefaultSimulationName(string workbookName, string simulationName);

        void SetDefaultSnapshotName(string workbookName, string snapshotName);

        void SetUniqueIdentifier(string workbookName, string uniqueIdentifier);

        void SetUniqueIdentifier(string workbookName, string uniqueIdentifier, bool notify);

        void SetSnapshotUniqueIdentifier(string workbookName, string snapshotUniqueIdentifier);

        void SetSnapshotUniqueIdentifier(string workbookName, string snapshotUniqueIdentifier, bool notify);

        void AddWorkbook(string name);

        void RenameWorkbook(string oldName, string newName);

        void RemoveWorkbook(string name);

        void OnSimulationChanged(string workbookName);

        event EventHandler<DefaultSimulationChangedEventArgs> SimulationChanged;

        event EventHandler<UniqueIdentifierChangedEventArgs> UomSlateUniqueIdentifierChanged;

        event EventHandler<UniqueIdentifierChangedEventArgs> UniqueIdentifierChanged;

        event EventHandler<UniqueIdentifierChangedEventArgs> SnapshotUniqueIdentifierChanged;
    }


    /// <summary>
    /// With ClassInterfaceType.None, COM generates no class interface, so COM clients reach only
    /// the members of interfaces the class implements.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [CLSCompliant(false)]
    public class WorkbookPreferenceManager : IWorkbookPreferenceManager
    {
        public event EventHandler<UniqueIdentifierChangedEventArgs> UomSlateUniqueIdentifierChanged;

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers that edit it directly skip both the
        /// name checks and the change events.
        /// </summary>
        public IDictionary<string, WorkbookPreference> WorkbookPreferences { get { return workbookPreferences; } }

        /// <summary>
        /// Each accessor follows one pattern: ContainsKey guards the indexer, which turns an
        /// unknown name into ArgumentException with the MissingWorkbook message. A null name makes
        /// the dictionary throw ArgumentNullException instead.
        /// </summary>
        public string GetDefaultUomSlate(string workbookName) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            return workbookPreferences[workbookName].DefaultUOMSlate;
        }

        public string GetUomSlateUniqueIdentifier(string workbookName) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            return workbookPreferences[workbookName].UomSlateUniqueIdentifier;
        }

        public string GetDefaultSimulationName(string workbookName) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            return workbookPreferences[workbookName].DefaultSimulationName;
        }

        public string GetDefaultSnapshotName(string workbookName) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            return workbookPreferences[workbookName].DefaultSnapshotName;
        }

        /// <summary>
        /// Get the currennt UniqueIdentifier of the workbook
        /// </summary>
        /// <param name="workbookName">Name of the workbook</param>
        /// <returns>The current UniqueIdentifier for the workbook</returns>
        public string GetUniqueIdentifier(string workbookName) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            return workbookPreferences[workbookName].UniqueIdentifier;
        }

        public string GetSnapshotUniqueIdentifier(string workbookName) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            return workbookPreferences[workbookName].SnapshotUniqueIdentifier;
        }

        public void SetDefaultUomSlate(string workbookName, string uomSlateName) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            workbookPreferences[workbookName].DefaultUOMSlate = uomSlateName;
        }

        public void SetUomSlateUniqueIdentifier(string workbookName, string uomSlateUniqueIdentifier) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            // The value is stored before the event is raised, so a handler that calls
            // GetUomSlateUniqueIdentifier sees the new value. The event fires on every call, even
            // when the value has not changed, and its sender is null.
            workbookPreferences[workbookName].UomSlateUniqueIdentifier = uomSlateUniqueIdentifier;
            UomSlateUniqueIdentifierChanged?.Invoke(null, new UniqueIdentifierChangedEventArgs() {WorkbookName = workbookName});
        }

        public void SetDefaultSimulationName(string workbookName, string simulationName) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }
            // Raises no event. Callers follow this with OnSimulationChanged when subscribers must
            // be told.
            workbookPreferences[workbookName].DefaultSimulationName = simulationName;
        }

        public void OnSimulationChanged(string workbookName)
        {
            // The delegate is copied to a local, so a handler removed between the null check and
            // the call cannot lead to a null invocation.
            var eventHandler = SimulationChanged;
            // GetDefaultSimulationName runs whether or not anyone is subscribed, so an unknown
            // workbook throws here. Unlike the identifier events, the sender is this manager.
            var eventArgs = new DefaultSimulationChangedEventArgs(GetDefaultSimulationName(workbookName),workbookName);
            eventHandler?.Invoke(this,eventArgs);
        }

        public event EventHandler<DefaultSimulationChangedEventArgs> SimulationChanged;

        public void SetDefaultSnapshotName(string workbookName, string snapshotName) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            // Stores the name only. Whoever needs to learn of the change must go through
            // SnapshotUniqueIdentifier instead.
            workbookPreferences[workbookName].DefaultSnapshotName = snapshotName;
        }

        public event EventHandler<UniqueIdentifierChangedEventArgs> UniqueIdentifierChanged;

        public void SetUniqueIdentifier(string workbookName, string uniqueIdentifier) {
            // The two-argument form always notifies subscribers.
            SetUniqueIdentifier(workbookName, uniqueIdentifier, true);
        }

        public void SetUniqueIdentifier(string workbookName, string uniqueIdentifier, bool notify) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            workbookPreferences[workbookName].UniqueIdentifier = uniqueIdentifier;
            // Both conditions are evaluated. The event is raised only if a handler is attached and
            // notify is true. With notify false the identifier still changes, but silently.
            if (UniqueIdentifierChanged != null & notify) {
                UniqueIdentifierChanged(null, new UniqueIdentifierChangedEventArgs() {WorkbookName = workbookName});
            }
        }

        public event EventHandler<UniqueIdentifierChangedEventArgs> SnapshotUniqueIdentifierChanged;

        public void SetSnapshotUniqueIdentifier(string workbookName, string snapshotUniqueIdentifier) {
            SetSnapshotUniqueIdentifier(workbookName, snapshotUniqueIdentifier, true);
        }

        /// <summary>
        /// Works like SetUniqueIdentifier: it stores the value, then raises
        /// SnapshotUniqueIdentifierChanged with a null sender only when notify is true.
        /// </summary>
        public void SetSnapshotUniqueIdentifier(string workbookName, string snapshotUniqueIdentifier, bool notify) {
            if (!workbookPreferences.ContainsKey(workbookName)) {
                throw new ArgumentException(NonLocalizableResources.MissingWorkbook);
            }

            workbookPreferences[workbookName].SnapshotUniqueIdentifier = snapshotUniqueIdentifier;
            if (SnapshotUniqueIdentifierChanged != null & notify) {
                SnapshotUniqueIdentifierChanged(null, new UniqueIdentifierChangedEventArgs() { WorkbookName = workbookName });
            }
        }

        public void AddWorkbook(string name) {
            // Adding a name twice leaves the existing preferences untouched and writes no log
            // entry.
            if (workbookPreferences.ContainsKey(name)) {
                return;
            }
            LogUtilities.LogInfo(name + " workbook added");
            workbookPreferences.Add(name, new WorkbookPreference() );
        }

        public void RenameWorkbook(string oldName, string newName) {
            if (!workbookPreferences.ContainsKey(oldName)) {
                throw new ArgumentException(NonLocalizableResources.MissingOldWorkbook);
            }

            // The object is taken before its key is removed, so nothing is lost between Remove and
            // Add.
            WorkbookPreference workbookPreference = workbookPreferences[oldName];
            workbookPreferences.Remove(oldName);
            // A workbook may have no presenter. When one is set, it is told the new name before
            // the entry is stored under that name.
            if (workbookPreference.ScenarioPresenter != null)
                workbookPreference.ScenarioPresenter.RenameWorkbook(newName);
            workbookPreferences.Add(newName, workbookPreference);
            LogUtilities.LogInfo("Workbook renamed from " + oldName + " to " + newName);
        }

        public void RemoveWorkbook(string name) {
            // An unknown name is ignored rather than raising an error, unlike the setters. No
            // event is raised for the removal.
            if (workbookPreferences.ContainsKey(name)) {
                workbookPreferences.Remove(name);
                LogUtilities.LogInfo(name + " workbook removed");
            }
        }

        /// <summary>
        /// This uses the default string comparer, so workbook names are matched case-sensitively:
        /// "Book1" and "book1" are separate entries.
        /// </summary>
        private readonly IDictionary<string, WorkbookPreference> workbookPreferences =
            new Dictionary<string, WorkbookPreference>();
    }
}
