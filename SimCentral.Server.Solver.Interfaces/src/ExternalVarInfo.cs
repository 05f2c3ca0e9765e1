/*
 * Carries, for an external equation set, the local indexes of known and fixed variables and pairs
 * of assigned indexes, and merges another instance into itself.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.Solver.Interfaces
{
    public struct ExternalVarInfo
    {
        public List<int> KnownAndFixedVarsLocalIndex;
        public List<Tuple<int, int>> AssignedIndexes;

        public ExternalVarInfo(List<int> knownAndFixedVarsLocalIndex, List<Tuple<int, int>> assignedIndexes = null)
        {
            KnownAndFixedVarsLocalIndex = knownAndFixedVarsLocalIndex;
            AssignedIndexes = assignedIndexes;
        }

        /// <summary>
        /// The struct holds list references, so this merge changes the lists shared by every copy
        /// of the value; AssignedIndexes defaults to null in the constructor.
        /// </summary>
        public void AddRangeUnique(ExternalVarInfo evi)
        {
            KnownAndFixedVarsLocalIndex.AddRangeUnique(evi.KnownAndFixedVarsLocalIndex);
            AssignedIndexes.AddRangeUnique(evi.AssignedIndexes);
        }
    }
}
