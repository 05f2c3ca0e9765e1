/*
 * Payload that wraps an item message and reads its "LongOperationId" string through the base
 * GetString lookup. SimulationName is filled in by the provider, and the runner reads both values.
 */
using SimCentral.Server.Repository;
using SimCentral.Server.Solver.Interfaces;using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.FluidReference
{
    public class FluidReferenceData : ItemMsgBasedSimulationData
    {
        #region Constructors

        public FluidReferenceData(
            [JetBrains.Annotations.NotNull] ItemMsg message)
            : base(message)
        {
        }

        #endregion Constructors

        public string LongOperationId => GetString("LongOperationId");
    }
}
