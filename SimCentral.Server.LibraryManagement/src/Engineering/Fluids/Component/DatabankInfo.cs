/*
 * Holds a databank's read-only metadata map; the parameterless constructor leaves Metadata null,
 * so callers must allow for it.
 */
using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids.Component
{
    public class DatabankInfo : IDatabankInfo
    {
        public IReadOnlyDictionary<string, string> Metadata { get; }

        public DatabankInfo()
        {
        }

        public DatabankInfo(IReadOnlyDictionary<string, string> metadata)
        {
            Metadata = metadata;
        }
    }
}
