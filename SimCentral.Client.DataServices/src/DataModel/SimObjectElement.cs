/*
 * Provides the base for simulation-bound elements and for SimObjects backed by server entities.
 * SimObjectElement keeps its owner and, at construction, walks the owner chain to find the nearest
 * ISimulation, which it exposes as both Sim and Container. Its monitoring is built through a lazy
 * provider. SimObjectEntity routes delete and duplicate requests through the owner-chain helpers,
 * using the subclass's entity source id. When it sends changes, it wraps a single entity into an
 * EntityData batch.
 */
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.Abstract;
using System;
using System.Threading.Tasks;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// This class serves as the base class for all elements that must be tied to a simulation.  Each
    /// element needs to be included in SimulationObject in order to capture property updates.
    /// </summary>
    public abstract class SimObjectElement : NotificationObjectMapper, IElement, IDataPointsEntity, IContainerObject
    {
        private readonly ILazyMonitorProvider monitoring;
        private readonly ISimObject owner;

        protected SimObjectElement(ISimObject owner, Type monitorType = null)
        {
            this.owner = owner;
            // This must follow the owner assignment, since the walk starts from the owner field.
            // Sim is found once here and does not follow later owner changes.
            SetSimulation();

            // A given monitorType is instantiated right away with this element as its only
            // constructor argument, and it must implement IMonitoredObject or the cast throws.
            // Without a monitorType, the provider's factory creates a MonitorOwner instead.
            monitoring = monitorType != null
                ? new LazyMonitorProvider((IMonitoredObject)Activator.CreateInstance(monitorType, this))
                : new LazyMonitorProvider(() => new MonitorOwner(this));                      
        }

        void SetSimulation()
        {
            // Walks the owner chain until an owner is an ISimulation, so Sim ends as the nearest
            // simulation owner, or null when no owner in the chain is one.
            for (var curOwner = owner; curOwner != null && Sim == null; curOwner = curOwner.Owner)
            {
                Sim = curOwner as ISimulation;                
            }
        }

        // Interface properties
        /// <summary>
        /// Monitoring.
        /// </summary>
        public IMonitoredObject Monitoring
        {
            get
            {
                return monitoring.Resolve();
            }
        }

        public IContainer Container
        {
            get
            {
                return Sim;
            }
        }

        public string Name { get; set; }

        public ISimulation Sim { get; set; }

        public bool IsMonitoringSet()
        {
            return monitoring != null && monitoring.IsInstantiated;
        }

        public virtual void CleanReferences()
        {
            // The provider receives Sim before Sim is cleared, so this order must be kept. After
            // this call, both Sim and Container are null.
            monitoring.CleanReferences(Sim);
            Sim = null;
        }

        #region IDataPointsEntity Members

        /// <summary>
        /// Empty by default; subclasses override this and UnSubscribeIDataPoints to hook into IData
        /// point subscription.
        /// </summary>
        public virtual void SubscribeIDataPoints()
        {
        }

        public virtual void UnSubscribeIDataPoints()
        {
        }
        
        #endregion
    }

    /// <summary>
    /// Subclasses supply the marshaler, the entity source id and the entity-specific parsing that
    /// the methods below use.
    /// </summary>
    public abstract class SimObjectEntity : SimObject
    {
        protected abstract Marshaler EntityMarshaler { get; }

        protected abstract ushort GetEntitySourceId();
        protected abstract void ParseEntity(EntityParser entityParser);

        protected SimObjectEntity(ISimObject owner, string name, string type, Messages.ItemMsg item, Type monitorType = null)
            : base(owner, name, type, item, monitorType)
        {
        }

        protected SimObjectEntity(ISimObject owner, string name, string type)
            : base(owner, name, type, null, null)
        {
        }

        /// <summary>
        /// Sealed, so every entity is deleted through the owner-chain request, with its own source
        /// id on the last handle.
        /// </summary>
        public sealed override Task<bool> RequestDelete()
        {
            return this.RequestDeleteEntity(ServerFactory.ClientDataAccess, GetEntitySourceId());
        }

        public Task<bool> RequestDuplicate()
        {
            return this.RequestDuplicateEntity(ServerFactory.ClientDataAccess, GetEntitySourceId());
        }
        
        public void ProcessEntity(EntityParser entityParser)
        {
            // Generic IData properties are unmarshaled first, and then the subclass parses the
            // rest from the same parser.
            EntityMarshaler.UnmarshalIDataProperties(entityParser, this);
            ParseEntity(entityParser);
        }

        protected Task<bool> SendEntityData(SimSessionService.Entity entity)
        {          
            var entityList = new SimSessionService.EntityList { entitiesField = new[] { entity } };

            // Each call sends exactly one entity, so numberRemainingField is 1. The result field
            // starts empty and the state starts as Initial.
            var entityData = new SimSessionService.EntityData
            {
                dataFormatField = SimSessionService.EntityDataFormat.Legacy,
                itemFieldEntityList = entityList,
                operationResultField = new SimSessionService.ArchestrAResult(),
                stateField = SimSessionService.OperationState.Initial,
                numberRemainingField = entityList.entitiesField.Length
            };

            return ServerFactory.ClientDataAccess.SetEntityDataOnServer(new[] { entityData });
        }

        /// <summary>
        /// Copies the entity on the server (its duplicate).
        /// </summary>
        public virtual Task<bool> Copy()
        {
            // Subclasses may override this; by default it duplicates the entity through the same
            // owner-chain request that RequestDuplicate uses.
            return this.RequestDuplicate();
        }
    }
}
