/*
 * Data-free payload used through the static Instance. The protected constructor stops outside code
 * from creating copies, although subclasses can still construct one.
 */
using SimCentral.Server.Repository;using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility
{
    public class GenericDeletePayload : BaseSimulationData
    {
        #region Constructors

        protected GenericDeletePayload()
        {
            // preserve a singleton property
        }

        #endregion Constructors

        #region Properties

        public static readonly IBaseSimulationData Instance = new GenericDeletePayload();

        #endregion Properties
    }
}
