/*
 * Keeps a flowsheet's variable-reference collection in step with browse entities, creating,
 * updating or removing a VariableReference for each entity according to its ObjectKey. Adding and
 * updating both apply the entity's GraphicObject data and hand the parser to the reference
 * manager. Removing first releases the object's IData and monitoring subscriptions and then drops
 * it from the parent's collection.
 */
using System.ComponentModel.Composition;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    [BrowseTypeAttributes("VariableReference", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseVariableReferenceAttributes : IBrowseVariableReferenceAttributes, IBrowseTypeAttributes<IFlowsheet>
    {
        public void AddObject(IFlowsheet parent, EntityParser entityParser)
        {
            parent.ThrowIfNullArgument("parent");

            JObject graphicObject;
            // Entities without a GraphicObject property are skipped entirely, so no variable
            // reference is created or added for them.
            if (!entityParser.TryGetRawPropertyValue("GraphicObject", out graphicObject)) return;

            var variableReference = CreateVariableReference(entityParser, parent);
            BrowseItemAttributes.UpdateGraphicalObject(graphicObject, variableReference);
            variableReference.ReferenceManager.ProcessIBrowseUpdate(entityParser);
            // The object joins the parent's collection only after its graphics and references have
            // been filled in.
            parent.GetVariableReferences().Add(variableReference);
        }

        public void UpdateObject(IFlowsheet parent, EntityParser entityParser)
        {
            parent.ThrowIfNullArgument("parent");

            long objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
            var variableReference = (VariableReference)parent.GetVariableReferences().GetSimObject(objectKey);
            // An ObjectKey with no matching object in the parent is ignored, so the update does
            // nothing.
            if (variableReference == null) return;

            JObject graphicObject;
            // Unlike AddObject, a missing GraphicObject does not stop the update; only the
            // graphics step is skipped, and references are still processed.
            if (entityParser.TryGetRawPropertyValue("GraphicObject", out graphicObject))
            {                
                BrowseItemAttributes.UpdateGraphicalObject(graphicObject, variableReference);
            }
            variableReference.ReferenceManager.ProcessIBrowseUpdate(entityParser);
        }

        public void RemoveObject(IFlowsheet parent, EntityParser entityParser)
        {
           parent.ThrowIfNullArgument("parent");

            long objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
            var variableReference = parent.GetVariableReferences().GetSimObject(objectKey);
            // An unknown key returns quietly; otherwise both kinds of subscription are cleared
            // before the object leaves the parent's collection.
            if (variableReference == null) return;
            ((VariableReference)variableReference).ReferenceManager.ClearIDataSubscription();
            variableReference.Monitoring.ClearAllSubscription(variableReference.Sim);
            parent.GetVariableReferences().Remove(variableReference);
        }

        private static VariableReference CreateVariableReference(EntityParser variableReferenceData, IFlowsheet parentModel)
        {
            string name = variableReferenceData.GetPropertyValue<string>("Name");
            long objectKey = variableReferenceData.GetPropertyValue<long>("ObjectKey");
            int revision = variableReferenceData.GetPropertyValue<int>("Revision");

            // ObjectKey becomes ObjectId and Revision becomes ItemId; for example, ObjectKey 42
            // and Revision 3 give ObjectId 42 and ItemId 3.
            return new VariableReference(parentModel, name) { ObjectId = objectKey, ItemId = revision };
        }
    }
}
