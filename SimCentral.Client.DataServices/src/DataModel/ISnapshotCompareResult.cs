/*
 * Declares one comparison row between a snapshot and the simulation: model and name, the
 * specification and value on each side, units, and a nullable difference that can be absent.
 */
using System;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface ISnapshotCompareResult
    {
        string Model { get; }
        string Name { get; }
        bool SnapshotSpecification { get; }
        string SnapshotValue { get; }
        bool SimulationSpecification { get; }
        string SimulationValue { get; }
        string Units { get; }
        Double? DifferenceValue { get; }
    }
}
