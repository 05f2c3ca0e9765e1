/*
 * Applies browse entities for graphical objects to the submodels of a flowsheet. Each entity names
 * its owner by OwnerObjectKey, and the matching submodel in Submodels receives the change; an
 * entity whose owner is not found there is ignored. Add and update notifications take the same
 * path. An object with that name on the owner is updated from the entity's GraphicObject data;
 * otherwise a new one is created, filled and added. Removal drops the named object from its owner
 * when both exist.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.ComponentModel.Composition;
    using System.Linq;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IBrowse;
    
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    [BrowseTypeAttributes("GraphicalObject", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseGraphicalObjectAttributes : IBrowseGraphicalObjectAttributes, IBrowseTypeAttributes<IFlowsheet>
    {
        /// <summary>
        /// The on New Graphical Object Add.
        /// </summary>
        /// <param name="parentModel">
        /// The parent model.
        /// </param>
        /// <param name="graphicalObjectData">
        /// The graphical object data.
        /// </param>
        public void AddObject(IFlowsheet parentModel, EntityParser graphicalObjectData)
        {
            var name = graphicalObjectData.GetPropertyValue<string>("Name");
            var ownerObjectKey = graphicalObjectData.GetPropertyValue<long>("OwnerObjectKey");
            // Only the direct Submodels are searched, by ObjectId, and the first match is used.
            var ownerModel = parentModel.Submodels.FirstOrDefault(t => t.ObjectId == ownerObjectKey);

            if (ownerModel != null)
            {
                // An add for an object that already exists updates it rather than adding a
                // duplicate.
                AddOrUpdateGraphicalObject(ownerModel, name, graphicalObjectData);
            }
        }

        /// <summary>
        /// The on Graphical Object Update.
        /// </summary>
        /// <param name="parentModel">
        /// The parent model.
        /// </param>
        /// <param name="graphicalObjectData">
        /// The graphical object data.
        /// </param>
        public void UpdateObject(IFlowsheet parentModel, EntityParser graphicalObjectData)
        {
            var name = graphicalObjectData.GetPropertyValue<string>("Name");
            var ownerObjectKey = graphicalObjectData.GetPropertyValue<long>("OwnerObjectKey");
            var ownerModel = parentModel.Submodels.FirstOrDefault(t => t.ObjectId == ownerObjectKey);
            if (ownerModel != null)
            {
                // An update for an object that is not yet present creates it.
                AddOrUpdateGraphicalObject(ownerModel, name, graphicalObjectData);
            }
        }

        private static void AddOrUpdateGraphicalObject(IModel model, string name, EntityParser entityParser)
        {
            var existingGraphicalObject = model.GetGraphicalObject(name);

            if (existingGraphicalObject == null)
            {
                AddGraphicalObjectToModel(model, name, entityParser);
            }
            else
            {
                UpdateGraphicalObject(entityParser, existingGraphicalObject);
            }
        }

        private static void UpdateGraphicalObject(EntityParser entityParser, IGraphicalObject graphicalObject)
        {
            // With no GraphicObject entry, the object keeps its current graphical data.
            if (entityParser.TryGetRawPropertyValue("GraphicObject", out Newtonsoft.Json.Linq.JObject graphicObject))
            {
                BrowseItemAttributes.UpdateGraphicalObject(graphicObject, graphicalObject, "");
            }
        }

        private static void AddGraphicalObjectToModel(IModel model, string name, EntityParser entityParser)
        {
            // The object is filled before it is added, so it enters the model's collection already
            // populated.
            var graphicalObject = new GraphicalObject(model, name);
            UpdateGraphicalObject(entityParser, graphicalObject);
            model.GraphicalObjects.Add(graphicalObject);
        }

        /// <summary>
        /// The on Graphical Object Remove.
        /// </summary>
        /// <param name="parentModel">
        /// The parent model.
        /// </param>
        /// <param name="graphicalObjectData">
        /// The graphical object data.
        /// </param>
        public void RemoveObject(IFlowsheet parentModel, EntityParser graphicalObjectData)
        {
            var name = graphicalObjectData.GetPropertyValue<string>("Name");
            var ownerObjectKey = graphicalObjectData.GetPropertyValue<long>("OwnerObjectKey");
            var model = parentModel.Submodels.FirstOrDefault(t => t.ObjectId == ownerObjectKey);
            // The null-conditional covers a missing owner; a missing owner or object leaves the
            // model unchanged.
            var graphicalObject = model?.GetGraphicalObject(name);

            if (graphicalObject != null)
            {
                model.GraphicalObjects.Remove(graphicalObject);
            }
        }
    }
}
