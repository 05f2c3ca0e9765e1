/*
 * Extends the compare request with the selection an apply run is limited to, read as a
 * comma-separated list that is null when absent.
 */
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.FrontEnd.Entities.SnapshotCompare
{
    public class SnapshotApplyData : SnapshotCompareData
    {
        public SnapshotApplyData(ItemMsg msg) : base(msg)
        {
        }

        public string[] SelectedVariableParams => GetString("SelectedVariableParams")?.Split(',');
    }
}
