/*
 * Exposes isolated block groups as nested read-only lists of ints, plus a Count.
 */
using System.Collections.Generic;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IIsolatedBlockCollection
    {
        IReadOnlyList<IReadOnlyList<int>> IsolatedBlockGroups { get; }

        int Count { get; }
    }
}
