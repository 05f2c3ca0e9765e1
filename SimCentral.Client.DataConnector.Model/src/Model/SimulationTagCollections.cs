/*
 * Gives one simulation a tag-collection object that exposes its tag collections and sends requests
 * to the server about them. Dependency injection creates the instance with an IClientDataAccess,
 * and With then binds it to its simulation. Both request methods read that simulation, so With
 * must run before either is called. CreateTagCollection hands creation to the simulation, while
 * CheckAllTagCollections builds a one-entity JSON script payload addressed to the simulation and
 * pushes it to the server.
 */
namespace SimCentral.Client.DataConnector.Model.Model
{
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.IBrowse;
    using Ixvoto.Utilities.NotificationObjects;
    using Newtonsoft.Json;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;

    // Here we are just using the dependency injection framework to construct our object.  
    // It's not required to derive from NotificationObject, or ISetContext.  We're
    // doing so here because we expect this object to be a one-for-one with the
    // NotificationObject. As such, this object is also
    // both a one-for-one with it's parent, and also usable with the DataBinding framework.
    [Export(typeof(ISimulationTagCollections))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SimulationTagCollections : NotificationObject, ISimulationTagCollections, ISetContext<ISimulationTagCollections, ISimulation>
    {
        private readonly IClientDataAccess clientDataAccess;
        /// <summary>
        /// Null until With runs; CreateTagCollection and CheckAllTagCollections dereference it
        /// without a check.
        /// </summary>
        private ISimulation simulation;
        /// <summary>
        /// Created once and never replaced, so TagCollections hands out the same instance each time
        /// and bindings stay attached to it.
        /// </summary>
        private readonly SimObjectCollection<ITagCollection> dataSets = new SimObjectCollection<ITagCollection>();

        [ImportingConstructor]
        public SimulationTagCollections(IClientDataAccess clientDataAccess)
        {
            this.clientDataAccess = clientDataAccess;
        }

        /// <summary>
        /// Rebinds on every call, replacing any earlier simulation, and returns this so creation
        /// and binding can be chained in one expression.
        /// </summary>
        public ISimulationTagCollections With(ISimulation context)
        {
            this.simulation = context;
            return this;
        }

        public SimObjectCollection<ITagCollection> TagCollections { get { return this.dataSets; } }

        public Task<bool> CreateTagCollection()
        {
            // Passes the injected data access and the entity kind name to the simulation; the bool
            // result is whatever that request reports.
            return this.simulation.RequestCreateChildEntity(this.clientDataAccess, "TagCollection");
        }

        public async Task CheckAllTagCollections()
        {
            // Property named CheckAll with an empty string value; together with the Id property
            // below it forms the command sent in the entity.
            var jsonProperty = new Property()
            {
                nameField = "CheckAll",
                valueField = new Value()
                {
                    dataTypeField = ValueDataType.VT_BSTR,
                    itemField = string.Empty
                }
            };

            // The Id is fixed at long.MaxValue rather than naming one particular tag collection.
            var jsonIdProperty = new Property()
            {
                nameField = "Id",
                valueField = new Value()
                {
                    dataTypeField = ValueDataType.VT_I8,
                    itemField = long.MaxValue
                }
            };

            // Keys the entity by the simulation's ObjectId under the FunBlkDataManager source, so
            // the command is addressed to this simulation.
            var entity = new Entity()
            {
                handleField = new SourceHandle() { sourceIdField = (ushort)Sources.FunBlkDataManager, keyField = new Value() { dataTypeField = ValueDataType.VT_I8, itemField = this.simulation.ObjectId } },
                propertiesField = new Property[] { jsonIdProperty, jsonProperty },
            };

            var jsonEntities = new EntityList()
            {
                entitiesField = new Entity[] { entity }
            };

            // Exactly one entity is sent, so numberRemaining works out to 1 and the state starts
            // as in progress.
            var entityData = new EntityData()
            {
                dataFormatField = EntityDataFormat.EDF_JSON_SCRIPT,
                itemFieldEntityList = jsonEntities,
                operationResultField = new ArchestrAResult(),
                stateField = OperationState.OS_OPERATION_IN_PROGRESS,
                numberRemainingField = jsonEntities.entitiesField.Length
            };

            // Sends through the static ServerFactory.ClientDataAccess; ConfigureAwait(false) lets
            // the continuation run without returning to the caller's context.
            await ServerFactory.ClientDataAccess.SetEntityDataOnServer(new EntityData[] { entityData }).ConfigureAwait(false);
        }
    }
}
