/*
 * Describes a databank solely through a read-only map of string metadata keyed by string.
 */
using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids.Component
{
    public interface IDatabankInfo
    {
        IReadOnlyDictionary<string, string> Metadata { get; }
    }
}
