/*
 * Records variables changed by users as pairs of flattened index and original value, and decides
 * whether a homotopy run is allowed. Trim compares each entry with the simulation's current solved
 * values. It drops entries whose value is back at the original, and entries whose variable is now
 * bound. IsHomotopyAllowed calls Trim itself, so reading that property can shrink the list.
 * Homotopy is allowed only when no full solve is pending and exactly one change survives trimming;
 * GetSavedVariableInfo returns that change.
 */
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding
{
    /// <summary> This class holds information about variables changed by users </summary>
    [DebuggerDisplay("{Count}")]
    public class VariablesChangedSinceLastRun : IVariablesChangedSinceLastRun
    {
        #region Members
        /// <summary>
        /// Each pair holds the flattened variable index and the value before the change; repeated
        /// changes to the same index are kept as separate entries.
        /// </summary>
        private readonly List<(int, double)> varsChanged;
        public IList<(int, double)> ChangedValues => this.varsChanged;
        public int Count { get { return varsChanged.Count; } }

        /// <summary>
        /// Starts as true, so a new instance reports no homotopy until a caller sets it to false.
        /// </summary>
        private bool needsFullSolve = true;
        private readonly ISimulation simulation;

        /// <summary>
        /// True if it is known that a full solution is required, otherwise false.
        /// Should generally be false in operation, set true by code when full initialization is
        /// needed.
        /// </summary>
        public bool NeedsFullSolve
        {
            get
            {
                return this.needsFullSolve;
            }
            set
            {
                if (value != this.needsFullSolve)
                {
                    this.needsFullSolve = value;
                }
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public VariablesChangedSinceLastRun(ISimulation simulation)
        {
            this.varsChanged = new List<(int, double)>();
            this.simulation = simulation;
        }
        #endregion

        #region Methods
        public void Add(int flattenIndex, double originalValue)
        {
            varsChanged.Add((flattenIndex, originalValue));
        }

        /// <summary>
        /// Throws unless exactly one entry is stored, which matches the single-change condition in
        /// IsHomotopyAllowed.
        /// </summary>
        public (int, double) GetSavedVariableInfo()
        {
            if (Count != 1)
                throw new IndexOutOfRangeException("GetSavedVariableInfo(): Expected 1 item in VariablesChangedSinceLastRun");

            var item = this.varsChanged.First();
            return (item.Item1, item.Item2);
        }

        /// <summary>
        /// Clears the VariablesChangedSinceLastRun store
        /// </summary>
        public void Clear()
        {
            if (this.Count > 0)
                this.varsChanged.Clear();
        }

        internal void Trim()
        {
            if (Count == 0)
                return;

            List<int> removeIndexList = new List<int>();
            // Walks backwards so the indices collected are in descending order; removing them in
            // that order below keeps the remaining indices valid, e.g. entries 3 and 1 are removed
            // as 3 then 1.
            for (int i = varsChanged.Count - 1; i >= 0; i--)
            {
                (int, double) item = this.varsChanged[i];
                // An entry is dropped when its current value is within 1e-12 of the original, e.g.
                // original 5.0 and current 5.0 + 1e-13, or when the variable's status is Bound.
                if (Math.Abs(simulation.SolnSimulation.Analyzable.VariableValue[item.Item1] - item.Item2) < 1e-12 ||
                    simulation.SolnSimulation.Analyzable.AllVariablesStatus[item.Item1] == VariableStatus.Bound)
                {
                    removeIndexList.Add(i);
                    continue;
                }
            }

            foreach (var item in removeIndexList)
            {
                this.varsChanged.RemoveAt(item);
            }
        }

        public bool IsHomotopyAllowed
        {
            get
            {
                if (NeedsFullSolve)
                    return false;

                if (Count == 0)
                    return false;

                // Trim runs only after the cheaper checks have passed, and it changes the stored
                // list as a side effect.
                Trim();

                // HomotopyFlag
                if (Count != 1)
                    return false;

                return true;
            }
        }
        #endregion
    }
}
