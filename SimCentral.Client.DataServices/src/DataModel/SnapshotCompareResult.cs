/*
 * One row of a snapshot comparison: model and name, the value and specification flag on the
 * snapshot side and on the simulation side, the units, and an optional numeric difference.
 */
using SimCentral.Client.DataServices.Helpers;

namespace SimCentral.Client.DataServices.DataModel
{
    public class SnapshotCompareResult : ISnapshotCompareResult
    {
        public string Model { get; set; }
        public string Name { get; set; }
        public bool SnapshotSpecification { get; set; }
        public string SnapshotValue { get; set; }
        public bool SimulationSpecification { get; set; }
        public string SimulationValue { get; set; }
        public string Units { get; set; }
        public double? DifferenceValue { get; set; }
    }
}
