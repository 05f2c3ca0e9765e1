/*
 * Typed view over a snapshot-compare item message: each property reads one named entry, and the
 * nullable results leave defaults to the runners.
 */
using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.ApplicationServices.UoWProcessor;

namespace SimCentral.Server.FrontEnd.Entities.SnapshotCompare
{
    public class SnapshotCompareData : ItemMsgBasedSimulationData
    {
        public SnapshotCompareData(ItemMsg msg) : base(msg)
        {
        }

        public string Snapshot => GetString("Snapshot");

        public bool? IsValueMismatchOpted => GetBool("IsValueMismatchOpted");

        public bool? IsSpecificationMismatchOpted => GetBool("IsSpecificationMismatchOpted");

        public double? Tolerance => GetDouble("Tolerance");

        /// <summary>
        /// Kept as text; the runners parse it to a long with the invariant culture.
        /// </summary>
        public string LongOperationId => GetString("LongOperationId");

        public bool? IsIncludeOrphansOpted => GetBool("IsIncludeOrphansOpted");
        
        public bool? IsIncludeCalculatedOpted => GetBool("IsIncludeCalculatedOpted");
    }
}
