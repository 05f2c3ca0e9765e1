using System;
using System.Collections.Generic;
using System.IO;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    /// <summary>
    /// A named record of a simulation's variable and parameter values and specifications, which the
    /// simulation can be reverted to. The record is kept as CSV rows (name, value, parameter, set by
    /// user, specified, specification overridden, spec set) in a temporary file while the simulation
    /// is open, and in the .simx when it is saved; <see cref="Names"/> and <see cref="Values"/> hold
    /// it in memory once loaded.
    /// </summary>
    public partial class Snapshot : SimObject, ISnapshot
    {
        private readonly List<ISnapshotTagCollection> tagCollections = new List<ISnapshotTagCollection>();
        private Dictionary<string, int> names;
        private List<string> values;
        private List<bool> isParameterIdentifiers;
        private List<bool> isSetByUserIdentifiers;
        private List<bool> isSpecifiedIdentifiers;
        private List<bool> isSpecifiedOverriddenIdentifiers;
        private List<int> specSetIdentifiers;
        private string tempFileName;

        /// <summary>
        /// Initializes a new, empty snapshot of the simulation with the given actions.
        /// </summary>
        public Snapshot(ISimulation owner, string name, SnapshotActions snapshotActions)
            : base(owner, name, ItemTypes.Snapshot)
        {
            this.SnapshotActions = snapshotActions;
            this.CreatedDate = DateTime.Now;
            this.SimulationMode = owner.CurrentSimulationMode;
            this.OpenSpecSet = -1;
        }

        /// <summary>
        /// Initializes a snapshot under a new name holding the data of another (a renamed snapshot).
        /// </summary>
        public Snapshot(ISimulation owner, string name, Snapshot source)
            : base(owner, name, ItemTypes.Snapshot)
        {
            this.SnapshotActions = source.SnapshotActions;
            this.CreatedDate = source.CreatedDate;
            this.SimulationMode = source.SimulationMode;
            this.OpenSpecSet = source.OpenSpecSet;
            this.Version = source.Version;
            this.Description = source.Description;
            this.Hidden = source.Hidden;
            this.IsAutoSnapshot = source.IsAutoSnapshot;
            this.IsSolved = source.IsSolved;
            this.tagCollections.AddRange(source.tagCollections);
            this.UpdateSnapshotFromSnapshot(source);
        }

        public string Version { get; set; }

        public bool Hidden { get; set; }

        public bool IsAutoSnapshot { get; set; }

        public bool IsSolved { get; set; }

        public SimulationMode SimulationMode { get; set; }

        public SnapshotActions SnapshotActions { get; set; }

        public DateTime CreatedDate { get; set; }

        public int OpenSpecSet { get; set; }

        public bool HasHistory { get; set; }

        public bool SpecError { get; private set; }

        public IDictionary<string, int> Names => this.names;

        public IList<string> Values => this.values;

        public List<bool> IsParameterIdentifiers => this.isParameterIdentifiers;

        public List<bool> IsSetByUserIdentifiers => this.isSetByUserIdentifiers;

        public List<bool> IsSpecifiedIdentifiers => this.isSpecifiedIdentifiers;

        public List<bool> IsSpecifiedOverriddenIdentifiers => this.isSpecifiedOverriddenIdentifiers;

        public List<int> SpecSetIdentifiers => this.specSetIdentifiers;

        /// <summary>The tag collections (historian readings) recorded with the snapshot.</summary>
        public IList<ISnapshotTagCollection> TagCollections => this.tagCollections;

        /// <summary>The file the snapshot's CSV rows are kept in while the simulation is open.</summary>
        public string TempFileName => this.tempFileName;

        /// <summary>The snapshot's CSV rows, as saved with the simulation.</summary>
        public string SnapshotCsvData => string.IsNullOrEmpty(this.tempFileName) || !File.Exists(this.tempFileName) ? string.Empty : File.ReadAllText(this.tempFileName);

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new Snapshot((ISimulation)parent, newName, this);
        }

        /// <summary>
        /// The base visit runs first, then the snapshot's (its state: solved, mode, date, history, actions).
        /// </summary>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            (visitor as ISimObjectVisitor)?.VisitSnapshot(this);
        }

        /// <summary>Forgets the tag collections (before the saved ones are loaded).</summary>
        public void ResetTagCollections()
        {
            this.tagCollections.Clear();
        }

        public void AddNewTagCollection(string name, DateTime startDateTime, TimeSpan span, string data)
        {
            this.tagCollections.Add(new SnapshotTagCollection(name, startDateTime, span, data));
        }

        /// <summary>
        /// The index of a variable or parameter's row, by its full name, or -1.
        /// </summary>
        internal virtual int LookupName(string searchName)
        {
            if (this.names == null || !this.names.TryGetValue(searchName, out int index))
            {
                return -1;
            }

            return index;
        }
    }
}
