/*
 * Ties a data-reference owner to runtime values of a named sim item, and turns browse updates and
 * GUI edits into reference-object state and server units of work. Setting ReferenceName or
 * ReferenceType drops the subscription held under the old pair. Once both are non-empty, it
 * subscribes under the new pair and asks for runtime monitoring. Runtime values enter through
 * ProcessIDataUpdate and reach a matching simulation variable and the owner's ServerValue. Browse
 * updates enter through ProcessIBrowseUpdate and create or refresh the owner's reference object.
 * GenerateUowAndSendToUpdateReferenceObject packs attribute dictionaries into one dirty item and
 * sends it through the owner.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using Interfaces;
    using SimCentral.Client.DataServices.Helpers;
    using static Ixvoto.Utilities.Utilities.Extensions;
    using Newtonsoft.Json.Linq;
    using NextGenServices.Proxy.ISimSessionService;
    using static SimCentral.Client.DataServices.Helpers.CommonConstants;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class ReferenceManager : IPublishable
    {
        private readonly IDataReference owner;

        private string referenceName;
        private string referenceType;
        
        public ReferenceManager(IDataReference owner)
        {
            // The owner is checked first because nearly every member dereferences it or its Sim.
            owner.ThrowIfNullArgument(nameof(owner), "");
            this.owner = owner;
        }

        /// <summary>
        /// This is separate from owner.ReferenceObject; the unit-of-work builders below read this
        /// property, so it must be set before they are called.
        /// </summary>
        public IReferenceObject ReferenceObject { get; set; }

        public string ReferenceName
        {
            get
            {
                return referenceName;
            }
            set
            {
                if (referenceName != value)
                {
                    // Unsubscribes only if the old pair was complete. The call reads
                    // ReferenceName, which still holds the old name because the assignment comes
                    // after it. Example: with name "T1" and type "Variable", setting "T2"
                    // unsubscribes "T1" and then subscribes "T2".
                    if (!string.IsNullOrEmpty(referenceName) && !string.IsNullOrEmpty(referenceType))
                    {
                        UnregisterIDataForReference();
                    }

                    referenceName = value;
                    // If the type is still empty, nothing is subscribed; the subscription happens
                    // later, when ReferenceType is set.
                    if (!string.IsNullOrEmpty(referenceName) && !string.IsNullOrEmpty(referenceType))
                    {
                        SubscribeIDataForReference();
                    }
                }
            }
        }

        public string ReferenceType
        {
            get
            {
                return referenceType;
            }
            set
            {
                if (referenceType != value)
                {
                    // Same order as ReferenceName: drop the subscription under the old type first,
                    // then subscribe once name and type are both non-empty.
                    if (!string.IsNullOrEmpty(referenceName) && !string.IsNullOrEmpty(referenceType))
                    {
                        UnregisterIDataForReference();
                    }

                    referenceType = value;
                    if (!string.IsNullOrEmpty(referenceName) && !string.IsNullOrEmpty(referenceType))
                    {
                        SubscribeIDataForReference();
                    }
                }
            }
        }

        /// <summary>
        /// Enum.Parse throws if referenceType is null or is not an EngineeringType member name.
        /// </summary>
        public EngineeringType VariableEngType => (EngineeringType)Enum.Parse(typeof(EngineeringType), referenceType);
        
        public virtual void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            // The variable is updated before the filter below, so it receives every attribute key,
            // not just the value.
            UpdateSimulationVariables(runtimeData);
            // Only a non-null update of the Value attribute is copied into the owner's
            // ServerValue.
            if (runtimeData.Value == null || runtimeData.AttributeKey != RuntimeAttributeKeys.Value)
            {
                return;
            }

            owner.ServerValue = runtimeData.Value;
        }

        private void UpdateSimulationVariables(RuntimeData<object> runtimeData)
        {
            IVariable variable;
            // Forwards only when the update is for a variable, the simulation has a variable under
            // the reference name, and that variable's ObjectId equals the update's ObjectKey. A
            // same-named variable with a different id is ignored.
            if (runtimeData.ObjectType == EngineeringType.Variable && owner.Sim
                .AllVariablesInSimulationDictionary.TryGetValue(referenceName, out variable)
                && variable?.ObjectId == runtimeData.ObjectKey)
            {
                variable.ProcessIDataUpdate(runtimeData);
            }
        }

        private void SubscribeIDataForReference()
        {
            // Registration comes first, so the monitoring call below covers the new subscription.
            RegisterIDataForReference();
            EnsureMonitoring();
        }

        protected virtual void RegisterIDataForReference()
        {
            // "Variable" and "Parameter" limit the subscription to that engineering type; any
            // other text subscribes by name without a type argument.
            switch (referenceType)
            {
                case "Variable":
                    owner.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValuesWithObjectName(referenceName, this, EngineeringType.Variable);
                    break;
                case "Parameter":
                    owner.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValuesWithObjectName(referenceName, this, EngineeringType.Parameter);
                    break;
                default:
                    owner.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValuesWithObjectName(referenceName, this);
                    break;
            }
        }

        protected virtual void UnregisterIDataForReference()
        {
            owner.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItemsByName(ReferenceName, this);
        }

        /// <summary>
        /// Drops the subscription without changing name or type, so a later setter change will
        /// still try to unsubscribe and resubscribe.
        /// </summary>
        public void ClearIDataSubscription()
        {
            owner.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItemsByName(referenceName, this);
        }

        private void EnsureMonitoring()
        {
            var monitor = owner.Sim.MainFlowsheet.Monitoring.GetMonitorForType(Ixvoto.Utilities.IBrowse.IBrowseMonitors.Runtime);
            // Monitoring is switched on only when the owner itself has an owner and the main
            // flowsheet has a runtime monitor. Otherwise the subscription stays registered with no
            // monitor call.
            if (owner.Owner != null && monitor != null)
            {
                owner.Sim.ContainerMonitoring.DataModelAttributes.MonitorObjectValues(monitor.MonitorId, true);
            }
        }

        public void ProcessIBrowseUpdate(EntityParser entityParser)
        {
            // The type read here goes to owner.ReferencesType, not to this manager's
            // ReferenceType, so no resubscription follows.
            var referenceType = entityParser.GetPropertyValue<string>("ReferenceType");
            var ownerInfo = entityParser.GetRawPropertyValue<JObject>("ReferenceObject");

            owner.ReferencesType = referenceType;

            ProcessIBrowseUpdate(ownerInfo);
        }

        private void ProcessIBrowseUpdate(JObject ownerInfo)
        {
            // A null object clears the owner's reference; an object with no values leaves the
            // current one untouched.
            if (ownerInfo == null)
            {
                owner.ReferenceObject = null;
            }
            else
            {
                if (ownerInfo.HasValues)
                {
                    var refObjEntityParser = new EntityParser();
                    refObjEntityParser.Parse(ownerInfo);

                    var objectKey = refObjEntityParser.GetPropertyValue<long>("ObjectKey");
                    // A new object replaces the current one when none exists or the key differs.
                    // Example: current id 42 with incoming key 43 creates a new object, while key
                    // 42 populates the existing instance in place.
                    if (owner.ReferenceObject == null || owner.ReferenceObject.ObjectId != objectKey)
                    {
                        this.owner.ReferenceObject = CreateReferenceObject(refObjEntityParser);
                    }
                    else
                    {
                        UpdateReferenceObject(refObjEntityParser);
                    }
                }
            }
        }

        private ReferenceObject CreateReferenceObject(EntityParser entityParser)
        {
            // Key and name go to the constructor; Populate then fills the remaining properties
            // from the same parser.
            var refObject = new ReferenceObject(
                entityParser.GetPropertyValue<long>("ObjectKey"),
                entityParser.GetPropertyValue<string>("Name"));

            entityParser.Populate(refObject);

            ProcessIBrowseUpdateOfArrayElement(entityParser, refObject);

            return refObject;
        }

        private void UpdateReferenceObject(EntityParser entityParser)
        {
            entityParser.Populate(owner.ReferenceObject);
            ProcessIBrowseUpdateOfArrayElement(entityParser, owner.ReferenceObject);
        }

        private void ProcessIBrowseUpdateOfArrayElement(EntityParser entityParser, IReferenceObject referenceObject)
        {
            // Array flags apply only to non-scalar objects, and only when a reference name exists
            // to match elements against.
            if (!entityParser.GetPropertyValue<bool>("IsScalar") && !string.IsNullOrEmpty(ReferenceName))
            {
                var requestedElement = this.referenceName;

                // For each element, if it is the same as the request, set specified and locked
                var vElements = entityParser.GetRawPropertyValue<JArray>("VariableElements");
                SetReferenceObjectElementsProperties(vElements, requestedElement, referenceObject);
            }
        }

        private static void SetReferenceObjectElementsProperties(JArray vElements, string referenceName, IReferenceObject referenceObject)
        {
            if (vElements == null || referenceObject == null)
            {
                return;
            }

            // Assumes the concrete ReferenceObject type; any other IReferenceObject implementation
            // makes this cast throw InvalidCastException.
            var accessor = (ReferenceObject)referenceObject;

            // Each array entry must be a JSON object for this cast to succeed.
            foreach (JObject jo in vElements)
            {
                var entityParser = new EntityParser();
                entityParser.Parse(jo);

                var objName = entityParser.GetPropertyValue<string>("ObjectName");

                // Ordinal comparison, so case must match exactly. Only the first matching element
                // sets the two flags, and the loop stops there.
                if (objName.Equals(referenceName, StringComparison.Ordinal))
                {
                    accessor.IsSpecifiedOverridden = entityParser.GetPropertyValue<bool>("IsSpecifiedOverridden");
                    accessor.IsSpecificationLockedAsLastOneInArray = entityParser.GetPropertyValue<bool>("IsSpecificationLockedAsLastOneInArray");

                    break;
                }
            }
        }

        /// <summary>
        /// Transforms the given attribute values (which come from the GUI) into a UnitOfWork and calls the DataServer to execute its updates.
        /// </summary>
        /// <param name="strings">String attribute values to set.</param>
        /// <param name="doubles">Double attribute values to set.</param>
        /// <param name="bools">Boolean attribute values to set.</param>
        /// <param name="ints">Integer attribute values to set.</param>
        /// <param name="uowOwner">Which object the unit of work is created for.</param>
        /// <returns>The result of the server update request.</returns>
        public async Task<bool> GenerateUowAndSendToUpdateReferenceObject(
            IDictionary<string, string> strings, IDictionary<string, double> doubles,
            IDictionary<string, bool> bools, IDictionary<string, int> ints,
            UowOwner uowOwner = UowOwner.OwnerAncestor)
        {
            var uow = GenerateUowToUpdateReferenceObject(strings, doubles, bools, ints, uowOwner);
            // ConfigureAwait(false) lets the continuation run off the caller's context; the result
            // is whatever the owner's server request reports.
            return await owner.RequestServerUpdate(uow).ConfigureAwait(false);
        }

        /// <summary>
        /// Generates Unit of work for given parameters
        /// </summary>
        /// <param name="strings">String attribute values to set.</param>
        /// <param name="doubles">Double attribute values to set.</param>
        /// <param name="bools">Boolean attribute values to set.</param>
        /// <param name="ints">Integer attribute values to set.</param>
        /// <param name="uowOwner">Which object the unit of work is created for.</param>
        /// <returns>The generated unit of work.</returns>
        private Messages.UnitOfWorkMsg GenerateUowToUpdateReferenceObject(
            IDictionary<string, string> strings, IDictionary<string, double> doubles, IDictionary<string, bool> bools, IDictionary<string, int> ints,
            UowOwner uowOwner)
        {
            // Create Item Message
            var itemToSend = GenerateItemMsgForConfigurationChange(strings, doubles, bools, ints);

            // Create Unit of Work
            Messages.UnitOfWorkMsg uow;
            // Self builds the unit of work from the owner with ObjectId zeroed; the default
            // OwnerAncestor asks the owner's owner to build it.
            if (uowOwner == UowOwner.Self)
            {
                uow = owner.CreateUowMsg();
                uow.ObjectId = 0;
            }
            else
            {
                // Get Owner of IDataReference
                uow = owner.Owner.CreateUowMsg();
            }

            // The model name comes from this manager's ReferenceObject. DirtyItems is replaced
            // with exactly one item, discarding any the builder added.
            uow.NameKey = ReferenceObject.ModelName;
            uow.DirtyItems = new[] { itemToSend };
            return uow;
        }

        /// <summary>
        /// Generates item message for given parameters
        /// </summary>
        /// <param name="strings">String attribute values to set.</param>
        /// <param name="doubles">Double attribute values to set.</param>
        /// <param name="bools">Boolean attribute values to set.</param>
        /// <param name="ints">Integer attribute values to set.</param>
        /// <returns>The generated item message.</returns>
        private Messages.ItemMsg GenerateItemMsgForConfigurationChange(
            IDictionary<string, string> strings, IDictionary<string, double> doubles, IDictionary<string, bool> bools, IDictionary<string, int> ints)
        {
            // The item's identity comes from ReferenceObject, and its type is the raw
            // ReferenceType text.
            var itemToSend = new Messages.ItemMsg { ObjectId = ReferenceObject.ObjectId, ItemType = referenceType, Name = ReferenceObject.Name };
            
            // Each non-null dictionary is copied, so later changes by the caller do not alter the
            // message; a null one leaves that field at its default.
            if (strings != null)
            {
                itemToSend.Strings = new Dictionary<string, string>(strings);
            }

            if (doubles != null)
            {
                itemToSend.Doubles = new Dictionary<string, double>(doubles);
            }

            if (bools != null)
            {
                itemToSend.Bools = new Dictionary<string, bool>(bools);
            }

            if (ints != null)
            {
                itemToSend.Ints = new Dictionary<string, int>(ints);
            }

            return itemToSend;
        }
    
        /// <summary>
        /// A reference takes its object's values only, no data points.
        /// </summary>
        public virtual void ProcessIDataUpdate(RuntimeData<byte[]> runtimeData)
        {
        }
    }
}
