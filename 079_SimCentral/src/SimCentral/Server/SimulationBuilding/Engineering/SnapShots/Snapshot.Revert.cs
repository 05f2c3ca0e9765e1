using System;
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    /// <summary>
    /// Putting the simulation back to the snapshot's record.
    /// </summary>
    public partial class Snapshot
    {
        // phase 2: the record is taken and applied through the simulation's variables and
        // parameters (ISimulation.FlowsheetVariables/FlowsheetParameters), written once the
        // variable layer binds.
        public void Take(ISimulation simulation)
        {
            throw new NotImplementedException("phase 2");
        }

        public void RevertSnapshot(bool isInvariantDataIncluded = true, bool isNotInvariantParameterIncluded = false, bool isRevertibleParameterIncluded = false)
        {
            throw new NotImplementedException("phase 2");
        }

        public void ResetSnapshot(bool setVariableStale = true)
        {
            throw new NotImplementedException("phase 2");
        }

        public void RevertUpdates(bool setVariableStale = true)
        {
            throw new NotImplementedException("phase 2");
        }

        public void RevertSpecialConditions(IReadOnlyDictionary<string, bool> revertFlags)
        {
            throw new NotImplementedException("phase 2");
        }

        public void SetAllCalculatedVariablesStale()
        {
            throw new NotImplementedException("phase 2");
        }

        public void ApplySnapshot(IReadOnlyDictionary<string, bool> options)
        {
            throw new NotImplementedException("phase 2");
        }
    }
}
