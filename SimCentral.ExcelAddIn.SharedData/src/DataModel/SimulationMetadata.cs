using System;
using System.Collections.Generic;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.ExcelAddIn.SharedData.DataModel
{
    /// <summary>
    /// A simulation of the repository as the simulation namespace's browse lists it: its name,
    /// the fields of the node's user data and the node to browse it by.
    /// </summary>
    public class SimulationMetadata
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Creator { get; set; }

        public string Created { get; set; }

        public string Modified { get; set; }

        public string UniqueIdentifier { get; set; }

        public SourceHandle NodeId { get; set; }

        /// <summary>
        /// Orders simulations by name, ignoring case first; names that differ only in case are
        /// still two simulations.
        /// </summary>
        public class Comparer : IComparer<SimulationMetadata>
        {
            public int Compare(SimulationMetadata x, SimulationMetadata y)
            {
                var byName = string.Compare(x?.Name, y?.Name, StringComparison.OrdinalIgnoreCase);
                return byName != 0 ? byName : string.CompareOrdinal(x?.Name, y?.Name);
            }
        }
    }
}
