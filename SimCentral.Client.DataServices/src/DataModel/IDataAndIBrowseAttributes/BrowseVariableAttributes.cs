/*
 * Keeps the client's variable objects in step with browse entities. AddObject finds or builds the
 * owning model, then either creates and registers a new variable or, when the entity's revision is
 * newer, updates the existing one. UpdateObject and RemoveObject find the owner only by its owner
 * key. Removal also drops the variable from the simulation-wide list and dictionary that AddObject
 * filled, using the same key suffix. UpdateVariable applies the name, string properties, entity
 * properties, a verification monitor for non-scalar variables and finally the sequence id. When an
 * entity carries an owner chain, AddModelsHierarchyToFlowsheet walks it and finds or creates each
 * submodel, port or connector along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.DataModel.Instances;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;
using SimCentral.Client.Utilities;
using System.Collections.Concurrent;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    internal class BrowseVariableAttributes : IBrowseVariableAttributes
    {
        #region Properties
        /// <summary>
        /// Gets or sets the variable element browse object.
        /// </summary>
        /// <value>The browse object.</value>
        public IBrowseVariableElementAttributes VariableElementAttributes { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseVariableAttributes"/> class with the parent model object.
        /// </summary>
        public BrowseVariableAttributes() : this(new BrowseVariableElementAttributes())
        {
        }

        /// <summary>
        /// Element handling, including monitor setup in UpdateVariable, goes to this object. The
        /// parameterless constructor supplies a default BrowseVariableElementAttributes.
        /// </summary>
        public BrowseVariableAttributes(IBrowseVariableElementAttributes variableElementAttributes)
        {
            VariableElementAttributes = variableElementAttributes;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// A null or empty value maps to None. Any other text must be a SpecificationLockOptions
        /// member name or numeric value, because Enum.Parse throws otherwise and this overload
        /// matches names case-sensitively.
        /// </summary>
        private static SpecificationLockOptions ParseSpecificationLockInCurrentMode(string specLock)
        {
            if (!string.IsNullOrEmpty(specLock))
            {
                return (SpecificationLockOptions)Enum.Parse(typeof(SpecificationLockOptions), specLock);
            }
            return SpecificationLockOptions.None;
        }

        /// <summary>
        /// Each property is applied only when the entity contains it, so absent fields keep their
        /// current values. Setting Group casts to Variable, so a Group value requires the concrete
        /// Variable type.
        /// </summary>
        public void ParseVariableStrings(EntityParser entityParser, IVariable variable)
        {
            string description;
            string specLock;
            string group;
            if (entityParser.TryGetPropertyValue("Description", out description))
                variable.Description = description;
            if (entityParser.TryGetPropertyValue("SpecificationLockInCurrentMode", out specLock))
                variable.SpecificationLockInCurrentMode = ParseSpecificationLockInCurrentMode(specLock);
            if (entityParser.TryGetPropertyValue("Group", out group))
                ((Variable)variable).Group = group;
            
        }

        public void ParseVariableInts(EntityParser entityParser, IVariable variable)
        {
            int seqId;
            if (entityParser.TryGetPropertyValue("SequenceId", out seqId))
                variable.SequenceId = seqId;
        }

        /// <summary>
        /// Entities without a name are ignored. The method does nothing when neither the owner
        /// chain nor the owner key finds an owner.
        /// </summary>
        public void AddObject(IModel parentModel, EntityParser entityParser)
        {
            string name = entityParser.GetPropertyValue<string>("Name");
            long objectId = entityParser.GetPropertyValue<long>("ObjectKey");

            if (string.IsNullOrEmpty(name)) 
            {
                return;
            }

            IModel ownerParentModel = null;

            var owner = entityParser.GetPropertyValue<object>("OwnerInfo");
            // An empty owner chain prints as "[]" and is treated like no chain, so the lookup by
            // OwnerObjectKey below is used instead.
            if (owner != null && owner.ToString() != "[]")
            {
                // The 'as Model' cast yields null for any owner that is not a Model. Such owners
                // also fall through to the key lookup.
                ownerParentModel = AddModelsHierarchyToFlowsheet(parentModel, owner) as Model;
                AssertUtilities.IsNotNull(ownerParentModel);
            }
            if (ownerParentModel==null)
            {
                long ownerParentModelKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");
                ownerParentModel = BrowseItemAttributes.FindModelOrPortOrConnector(parentModel, ownerParentModelKey);
            }

            if (ownerParentModel != null)
            {
                // Lookups and additions below go to the resolved model, not to the one found
                // above.
                ownerParentModel = ownerParentModel.Resolve();

                IVariable variable = ownerParentModel.Variables.GetSimObject(objectId);
                // A new variable is registered in three places: the owner's Variables, the
                // simulation-wide list and the dictionary keyed by the primary-key suffix.
                // RemoveObject undoes all three with the same key.
                if (variable == null)
                {
                    variable = CreateVariable(entityParser, name, objectId, ownerParentModel);

                    ownerParentModel.Variables.Add(variable);
                    parentModel.Sim.AllVariablesInSimulation.Add(variable);
                    parentModel.Sim.AllVariablesInSimulationDictionary[variable.PrimaryKeyInfo.GetOriginalPrimaryKeySuffix(2)] = variable;
                }
                else
                {
                    var revision = entityParser.GetPropertyValue<int>("Revision");
                    // Revision acts as a version stamp. With ItemId 3, a Revision of 5 stores 5
                    // and reapplies the entity, while a Revision of 3 or lower leaves the variable
                    // untouched.
                    if (revision > variable.ItemId)
                    {
                        variable.ItemId = revision;
                        UpdateVariable(variable, entityParser);
                    }
                }

                // This runs for both new and existing variables and copies the simulation's
                // loading flag onto the variable.
                variable.IsLoading = variable.Sim.IsLoading;
            }
        }

        /// <summary>
        /// Identity fields and the revision are set first, then ServerVarType (null becomes empty),
        /// the description and the lock. ProcessEntity runs last for the remaining entity
        /// properties. The variable is not added to any collection here; AddObject does that.
        /// </summary>
        public Variable CreateVariable(EntityParser entityParser, string variableName, long objectId, IModel model)
        {
            Variable variable = new Variable(model, variableName)
            {
                ObjectId = objectId,
                SequenceId = entityParser.GetPropertyValue<int>("SequenceId"),
                ItemId = entityParser.GetPropertyValue<int>("Revision")
            };

            variable.ServerVarType = entityParser.GetPropertyValue<string>("ServerVarType") ?? string.Empty;
            variable.Description = entityParser.GetPropertyValue<string>("Description");
            variable.SpecificationLockInCurrentMode = ParseSpecificationLockInCurrentMode(entityParser.GetPropertyValue<string>("SpecificationLockInCurrentMode"));
            variable.ProcessEntity(entityParser);

            return variable;
        }

        /// <summary>
        /// Updates the variable.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The updated data.</param>
        public void UpdateObject(IModel parent, EntityParser entityParser)
        {
            // Unlike AddObject, the owner is found only by key. The OwnerInfo chain is not
            // consulted, so no owners are created here.
            long ownerObjectKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");
            IModel variableOwner=BrowseItemAttributes.FindModelOrPortOrConnector(parent, ownerObjectKey);
            if (variableOwner != null)
            {
                long objectKey = entityParser.GetPropertyValue<long>("ObjectKey");

                // A variable that is not found reaches UpdateVariable as null, which returns
                // without changes.
                IVariable variable = variableOwner.Resolve().GetVariable(objectKey);
                UpdateVariable(variable, entityParser);
            }
            else
            {
                string name = entityParser.GetPropertyValue<string>("Name");
                LogUtilities.WriteLine("Variable {0} with relative owner {1} is not found in simulation {2}", name, parent.Name, parent.SimName);
            }
        }

        public void UpdateVariable(IVariable variable, EntityParser entityParser)
        {
            if (variable == null)
                return;

            BrowseItemAttributes.UpdateName(variable, entityParser);
            
            ParseVariableStrings(entityParser, variable);

            variable.ProcessEntity(entityParser);

            if (!variable.IsScalar)
            {
                // This check keeps repeated updates from subscribing a second verification monitor
                // for the same variable.
                if (!variable.Monitoring.HasMonitorForType(Ixvoto.Utilities.IBrowse.IBrowseMonitors.Verifications))
                {
                    VariableElementAttributes.SetupMonitor(variable, Ixvoto.Utilities.IBrowse.IBrowseMonitors.Verifications);
                }
            }

            // SequenceId changes only when the entity carries it.
            ParseVariableInts(entityParser, variable);
        }

        public void RemoveObject(IModel parentModel, EntityParser entityParser)
        {
            long objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            long ownerModelKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");

            IModel ownerModel = BrowseItemAttributes.FindModelOrPortOrConnector(parentModel, ownerModelKey);
            IVariable variable = ownerModel != null ? ownerModel.GetVariable(objectId) : null;

            if (variable != null)
            {
                string variableName = entityParser.GetPropertyValue<string>("Name");
                // Connector ownership is passed on to both removal steps. The element helper then
                // leaves monitoring subscriptions in place, and the flag is also used when the
                // variable is removed from its owner by name.
                bool isOwnerPortConnector = ownerModel.Implementation == "Connector";

                // The returned simulation is the one the variable held before its elements were
                // removed. It is used below for the simulation-wide cleanup.
                ISimulation sim = BrowseVariableElementAttributes.UnsubscribeAndRemoveVariableElement(variable, isOwnerPortConnector);
                BrowseItemAttributes.RemoveSimObject(ownerModel.Variables, variableName, isOwnerPortConnector);

                sim.AllVariablesInSimulation.Remove(variable);
                sim.AllVariablesInSimulationDictionary.Remove(variable.PrimaryKeyInfo.GetOriginalPrimaryKeySuffix(2));
            }
        }

        /// <summary>
        /// This method adds the hierarchy in the model to flowsheet tree view
        /// </summary>
        /// <param name="parentModel">The parent model</param>
        /// <param name="ownerInfo">The owner information </param>
        /// <returns>ISimObject - owner object</returns>
        public static ISimObject AddModelsHierarchyToFlowsheet(IModel parentModel, object ownerInfo)
        {
            IModel ownerParentModel = null;
            // An ownerInfo value that is not a JArray yields null.
            var owner = ownerInfo as Newtonsoft.Json.Linq.JArray;
            if (owner != null)
            {
                // The chain is walked from its last entry to its first. A "Flowsheet" entry
                // restarts at parentModel, and every other entry is found or created beneath the
                // model produced by the previous step. Example: [A, B, Flowsheet] builds
                // Flowsheet, then B under it, then A under B, and returns A.
                foreach (var item in owner.Reverse<Newtonsoft.Json.Linq.JToken>())
                {
                    // Any entry that is not a JSON object abandons the whole chain with a null
                    // result.
                    if (item as Newtonsoft.Json.Linq.JObject == null)
                        return null;

                    var entityPramater = new EntityParser();
                    entityPramater.Parse(item as Newtonsoft.Json.Linq.JObject);
                    var implementation = entityPramater.GetPropertyValue<string>("Implementation");
                    if (implementation == "Flowsheet")
                    {
                        ownerParentModel = parentModel;
                    }
                    else
                    {
                        ownerParentModel = AddOwnerSimObject(ownerParentModel, implementation, entityPramater);
                    }
                }
            }
            return ownerParentModel;
        }

        /// <summary>
        /// This method add the owner to flowsheet object tree
        /// </summary>
        /// <param name="parentModel">The parent model</param>
        /// <param name="implementation">The model type</param>
        /// <param name="entityParser">The named parameter object</param>
        /// <returns>IModel - owner object</returns>
        private static IModel AddOwnerSimObject(IModel parentModel, string implementation, EntityParser entityParser)
        {
            // Each of the three handled kinds is matched by ObjectKey in the parent's matching
            // collection and created there only when absent, so repeated chains reuse existing
            // objects. Any other implementation value returns null.
            long objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            string name = entityParser.GetPropertyValue<string>("Name");
            string modelType = entityParser.GetPropertyValue<string>("ModelType");
            int itemId = entityParser.GetPropertyValue<int>("Revision");

            IModel ownerSimObject = null;

            switch (implementation)
            {
                case "ModelInstance":
                    ownerSimObject = parentModel.Submodels.FirstOrDefault(s => s.ObjectId == objectId);
                    if (ownerSimObject == null)
                    {
                        // A created owner takes the entity's name, model type and Revision as its
                        // ItemId.
                        Model model = new Model(parentModel, name) { ObjectId = objectId, FullModelType = modelType, ItemId = itemId };
                        parentModel.Submodels.Add(model);
                        ownerSimObject = model;
                    }
                    break;
                case "PortInstance":
                    ownerSimObject = parentModel.PortInstances.FirstOrDefault(s => s.ObjectId == objectId);
                    if (ownerSimObject == null)
                    {
                        PortInstance portInstance = new PortInstance(parentModel, name) { ObjectId = objectId, FullModelType = modelType, ItemId = itemId };
                        parentModel.PortInstances.Add(portInstance);
                        ownerSimObject = portInstance;
                    }
                    break;
                case "Connector":
                    ownerSimObject = parentModel.Connectors.FirstOrDefault(s => s.ObjectId == objectId);
                    if (ownerSimObject == null)
                    {
                        ConnectorInstance connectorInstance = new ConnectorInstance(parentModel, name) { ObjectId = objectId, FullModelType = modelType, ItemId = itemId };
                        parentModel.Connectors.Add(connectorInstance);
                        ownerSimObject = connectorInstance;
                    }
                    break;
            }

            return ownerSimObject;
        }

        #endregion

    }
}
