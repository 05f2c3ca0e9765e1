/*
 * Applies add, update and remove records for sub-models and ports, each read through an
 * EntityParser, to an in-memory model tree. AddObject finds the owner by OwnerObjectKey. It then
 * either creates or refreshes a sub-model through AddModelInstance, which looks it up by ObjectKey
 * under BrowseItemAttributes.SyncRoot and otherwise builds a new Model, or hands ports to
 * BrowseItemAttributes.AddPortInstance. UpdateObject finds its target among the direct sub-models,
 * or among the ports of a direct sub-model, handles a rename, and then copies whichever optional
 * properties the record carries. RemoveObject resolves the owner, then removes a matching port, or
 * tears down the named sub-model by searching down from the owner.
 */
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// This class is for adding \ updating \ removing submodels sent by engine
    /// </summary>
    public class BrowseSubModelAttributes : IBrowseSubModelAttributes
    {
        /// <summary>
        /// The owner is searched recursively from parentModel, so a record can target a model at
        /// any depth; when no owner matches, actualParentModel is null and the top-level model is
        /// used instead.
        /// </summary>
        public void AddObject(IModel parentModel, EntityParser modelData)
        {
            var name = modelData.GetPropertyValue<string>("Name");
            var ownerObjectKey = modelData.GetPropertyValue<long>("OwnerObjectKey");
            var actualParentModel = BrowseItemAttributes.FindModelRecursively(parentModel, ownerObjectKey);

            // A record with a null or empty Name is ignored entirely, whether it describes a port
            // or a sub-model.
            if (!string.IsNullOrEmpty(name))
            {
                var isPortInstance = modelData.GetPropertyValue<bool>("IsPortInstance");
                // Ports and sub-models fall back to the top-level model when the owner is missing.
                var modelInstance = !isPortInstance ? AddModelInstance(modelData, actualParentModel ?? parentModel, parentModel) : BrowseItemAttributes.AddPortInstance(modelData, actualParentModel ?? parentModel);
                // Only sub-models register their properties with the owner, and this happens both
                // for a newly created instance and for one found and refreshed.
                if (!isPortInstance)
                {
                    ((IInternalModel)(actualParentModel ?? parentModel)).RegisterModelProperties((IInternalModel)modelInstance);
                }
            }
        }

        /// <summary>
        /// Returns the existing direct sub-model whose ObjectId matches, refreshed, or a newly
        /// created one. It returns null when actualParentModel is null.
        /// </summary>
        public static IModel AddModelInstance(EntityParser modelData, IModel actualParentModel, IModel parentModel)
        {
            var instanceName = modelData.GetPropertyValue<string>("Name");
            var objectid = modelData.GetPropertyValue<long>("ObjectKey");
            var modelType = modelData.GetPropertyValue<string>("ModelType");

            // Matching is by ObjectKey, not by name, so a renamed sub-model is updated in place
            // rather than duplicated, and a model that the owner's unit of work brought first
            // (Model.ProcessNewItemsForModelModel, which looks up and adds under the same lock)
            // is this one.
            IModel modelInstance;
            lock (BrowseItemAttributes.SyncRoot)
            {
                // Only the direct sub-models of actualParentModel are searched, not deeper levels.
                modelInstance = actualParentModel?.Submodels.FirstOrDefault(t => t.ObjectId == objectid);
                // The else branch covers two cases: an instance that was found, which is
                // refreshed, and a null parent, where ModifyModelInstance does nothing and null is
                // returned.
                if (modelInstance == null && actualParentModel != null)
                {
                    modelInstance = CreateModelInstance(modelData, actualParentModel, instanceName, objectid, modelType);
                    // Description and the two template flags are set only on creation; an existing
                    // instance keeps its values here, and ParseModelUpdates is what changes them
                    // later.
                    modelInstance.Description = modelData.GetPropertyValue<string>("Description");
                    modelInstance.HasFluidInTemplate = modelData.GetPropertyValue<bool>("HasFluidInTemplate");
                    modelInstance.HasCurveInTemplate = modelData.GetPropertyValue<bool>("HasCurveInTemplate");
                }
                else
                {
                    ModifyModelInstance(modelInstance, modelType, modelData);
                }
            }

            return modelInstance;
        }

        private static Model CreateModelInstance(EntityParser modelData, IModel parent, string name, long objectid, string modelType)
        {
            // For a replacing record, the first sibling with the same name (ignoring case) is
            // removed before the new model is added. For example, an existing "Pump1" is dropped
            // when a replacing record named "PUMP1" with a new ObjectKey arrives.
            if (modelData.GetPropertyValue<bool>("IsReplacedModel"))
            {
                var replaceInstance = parent.Submodels.FirstOrDefault(s => s.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase));
                if (replaceInstance != null)
                {
                    parent.Submodels.Remove(replaceInstance);
                }
            }
            // The model is given its key, flags, type and graphical data before it is added to
            // parent.Submodels, so it is fully populated once it appears in that collection.
            var modelInstance = new Model(parent, name) { ObjectId = objectid };
            modelInstance.ExtensionModel = modelData.GetPropertyValue<bool>("ExtensionModel");
            modelInstance.PedroCanAddSubmodel = modelData.GetPropertyValue<bool>("PedroCanAddSubmodel");
            modelInstance.ExtensionSubmodelNames = modelData.GetPropertyValue<string>("ExtensionSubmodelNames");
            ModifyModelInstance(modelInstance, modelType, modelData);
            parent.Submodels.Add(modelInstance);
            return modelInstance;
        }

        /// <summary>
        /// Null-tolerant, so AddModelInstance can call it without checking whether a sub-model was
        /// found.
        /// </summary>
        private static void ModifyModelInstance(IModel modelInstance, string modelType, EntityParser modelData)
        {
            if (modelInstance == null)
            {
                return;
            }

            modelInstance.FullModelType = modelType;
            BrowseItemAttributes.UpdateSimObjectGraphicalData(modelData, modelInstance);
        }

        /// <summary>
        /// The target is first looked up among the direct sub-models of model by ObjectKey, and
        /// then among the ports of the owning sub-model.
        /// </summary>
        public void UpdateObject(IModel model, EntityParser entityParser)
        {
            var objectid = entityParser.GetPropertyValue<long>("ObjectKey");
            var instanceWithNormalQuery = model.Submodels.FirstOrDefault(x => x.ObjectId == objectid);
            var instanceToUpdate = instanceWithNormalQuery ?? FindDataModelInstanceWithPortQuery(model, entityParser, objectid);

            if (instanceToUpdate != null)
            {
                // A rename refreshes the keys of the model and all below it (its submodels, variables and ports).
                var oldName = instanceToUpdate.Name;
                BrowseItemAttributes.UpdateName(instanceToUpdate, entityParser);
                // RenamePostProcess runs only when UpdateName actually changed the name and the
                // instance is a SimObject.
                if (instanceToUpdate.Name != oldName && instanceToUpdate is SimObject renamed)
                {
                    renamed.RenamePostProcess(oldName, renamed.Name);
                }

                // The name is updated first, then the other properties, then the graphical data.
                ParseModelUpdates(entityParser, instanceToUpdate);
                BrowseItemAttributes.UpdateSimObjectGraphicalData(entityParser, instanceToUpdate);
            }
        }

        /// <summary>
        /// Each property is applied only when the record carries it, so a partial update leaves
        /// every other field unchanged. Port-only properties are ignored for plain models.
        /// </summary>
        public static void ParseModelUpdates(EntityParser entityParser, IModel modelInstance)
        {
            if (modelInstance is PortInstance port && entityParser.TryGetPropertyValue<bool>("IsMultiple", out var isMultiple))
            {
                port.IsMultiPort = isMultiple;
            }

            if (modelInstance is PortInstance portToUpdate && entityParser.TryGetPropertyValue<bool>("IsPortElement", out var isPortElement))
            {
                portToUpdate.IsPortElement = isPortElement;
            }

            if (entityParser.TryGetPropertyValue<string>("Description", out string description))
            {
                modelInstance.Description = description;
            }

            // ConnectionCount, ModelType and Direction are handled as exclusive alternatives. For
            // example, a record on a plain model carrying ConnectionCount 2 and ModelType "X"
            // changes neither, because ConnectionCount takes the branch and is then dropped for
            // non-ports.
            if (entityParser.TryGetPropertyValue<int>("ConnectionCount", out var connectionCount))
            {
                if (modelInstance is PortInstance portInst)
                {
                    portInst.ConnectionCount = connectionCount;
                }
            }
            else if (entityParser.TryGetPropertyValue<string>("ModelType", out var modelType))
            {
                modelInstance.FullModelType = modelType;
            }
            else if (entityParser.TryGetPropertyValue<string>("Direction", out var direction) && modelInstance is PortInstance portDir)
            {
                portDir.Direction = direction;
            }

            // Orientation is checked on its own, outside the chain above, so it applies alongside
            // any of those three.
            if (modelInstance is PortInstance portInstance && entityParser.TryGetPropertyValue<string>("Orientation", out var orientation))
            {
                portInstance.Orientation = orientation;
            }

            if (entityParser.TryGetPropertyValue<bool>("HasFluidInTemplate", out var hasFluid))
            {
                modelInstance.HasFluidInTemplate = hasFluid;
            }

            if (entityParser.TryGetPropertyValue<bool>("HasCurveInTemplate", out var hasCurve))
            {
                modelInstance.HasCurveInTemplate = hasCurve;
            }

            if (entityParser.TryGetPropertyValue<string>("ExtensionSubmodelNames", out var extensionSubModelNames))
            {
                modelInstance.ExtensionSubmodelNames = extensionSubModelNames;
            }
        }

        /// <summary>
        /// Looks just one level down: the owner must be a direct sub-model of model, and the port
        /// must be one of that owner's ports. An OwnerObjectKey of zero or below returns null
        /// straight away.
        /// </summary>
        private static IModel FindDataModelInstanceWithPortQuery(IModel model, EntityParser entityParser, long objectid)
        {
            var ownerKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");
            if (ownerKey <= 0)
            {
                return null;
            }

            IModel dataModelToUpdate = null;

            var parentInstance = model.Submodels.FirstOrDefault(s => s.ObjectId == ownerKey);
            if (parentInstance != null)
            {
                dataModelToUpdate = parentInstance.PortInstances.FirstOrDefault(p => p.ObjectId == objectid);
            }
            return dataModelToUpdate;
        }

        /// <summary>
        /// The search starts at the direct sub-model keyed by OwnerObjectKey, or at parentModel
        /// when there is none. FetchParentModel then narrows it using OriginalSubModelName.
        /// </summary>
        public void RemoveObject(IModel parentModel, EntityParser modelData)
        {
            var name = modelData.GetPropertyValue<string>("Name");
            var objectid = modelData.GetPropertyValue<long>("ObjectKey");
            var originalSubModelName = modelData.GetPropertyValue<string>("OriginalSubModelName");
            var ownerObjectKey = modelData.GetPropertyValue<long>("OwnerObjectKey");
            var isPortInstance = modelData.GetPropertyValue<bool>("IsPortInstance");

            var parentModelFound = parentModel.Submodels.FirstOrDefault(x => x.ObjectId == ownerObjectKey);
            var modelToStartSearch = parentModelFound ?? parentModel;
            var modelToDelete = BrowseItemAttributes.FetchParentModel(modelToStartSearch, originalSubModelName, ownerObjectKey);
            if (modelToDelete == null)
            {
                return;
            }

            // A port whose ObjectId matches is removed and the method returns, whatever the
            // IsPortInstance flag says.
            var portInstance = modelToDelete.PortInstances.FirstOrDefault(port => port.ObjectId == objectid);
            if (portInstance != null)
            {
                BrowseItemAttributes.RemovePort(modelToDelete, portInstance);
                return;
            }

            // A record flagged as a port, with no matching port, removes nothing.
            if (!isPortInstance)
            {
                if (modelToDelete == parentModel)
                {
                    RemoveModelAndItsChildren(parentModel.Submodels, name, ownerObjectKey);
                    return;
                }
                RemoveModelAndItsChildren(modelToDelete.Submodels, name, ownerObjectKey);
            }
        }

        /// <summary>
        /// Looks for the name in the given collection. When it is absent, the search moves into the
        /// child whose ObjectId equals ownerObjectKey and repeats there with that same key, and it
        /// stops when no such child exists.
        /// </summary>
        private static void RemoveModelAndItsChildren(SimObjectCollection<IModel> simObjectCollection, string nameOfObjectToDelete, long ownerObjectKey)
        {
            var filteredObject = simObjectCollection.GetSimObject(nameOfObjectToDelete);
            if (filteredObject != null)
            {
                // Teardown order: IData/IBrowse subscriptions are dropped, references are cleaned,
                // PreDelete runs and children are cleared, all while the object is still in its
                // collection.
                BrowseItemAttributes.UnsubscribeIDataIBrowse(filteredObject);
                BrowseItemAttributes.CleanReferences(filteredObject);
                filteredObject.PreDelete();
                filteredObject.ClearChildren();
                // this list modification should be done after removing sim-objects in above lines, otherwise, 
                // these sim-objects could not be found later as the containing list is changed 
                simObjectCollection.Remove(filteredObject);
                // Graphical objects are cleared only after the object has left the collection.
                filteredObject.ClearGraphicalObjects();
            }
            else
            {
                var child = simObjectCollection.GetSimObject(ownerObjectKey);
                if (child != null)
                {
                    RemoveModelAndItsChildren(child.Submodels, nameOfObjectToDelete, child.ObjectId);
                }
            }
        }
    }
}
