/*
 * Applies browse add, update and remove messages for shapes to a flowsheet's shape collection.
 * Adds look shapes up by name, updates by object key, and removes by name through
 * BrowseItemAttributes, so a shape is only found on update if its key matches the one it was
 * created with. The class holds no state of its own.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Ixvoto.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Shape attributes used for browsing shape payload items.
    /// </summary>
    [BrowseTypeAttributes("Shape", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseShapeAttributes : IBrowseShapeAttributes, IBrowseTypeAttributes<IFlowsheet>
    {
        /// <summary>
        /// Updates the object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="shapeData">The shape data.</param>
        public void UpdateObject(IFlowsheet flowsheet, EntityParser shapeData)
        {
            var key = shapeData.GetPropertyValue<long>("ObjectKey");
            
            // If no object has this key, or the object is not an ISimShape, the update is skipped
            // without notice.
            var item = flowsheet.GetShapes().GetSimObject(key) as ISimShape;
            if (item != null)
            {
                // Only the graphics are refreshed here; the shape's name and key stay as they
                // were.
                if (shapeData.TryGetRawPropertyValue("GraphicObject", out JObject graphicObject))
                {
                    BrowseItemAttributes.UpdateGraphicalObject(graphicObject, item);
                }
            }
        }

        /// <summary>
        /// Adds the object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="shapeData">The shape data.</param>
        public void AddObject(IFlowsheet flowsheet, EntityParser shapeData)
        {
            AssertUtilities.IsNotNull(flowsheet);
            var name = shapeData.GetPropertyValue<string>("Name");
            var key = shapeData.GetPropertyValue<long>("ObjectKey");
            // An add message without a GraphicObject creates no shape at all.
            if (shapeData.TryGetRawPropertyValue("GraphicObject", out JObject graphicObject))
            {
                var item = flowsheet.GetShapes().GetSimObject(name);
                // A repeated add for a name already present leaves that shape untouched, so no
                // duplicate is made.
                if (item == null)
                {
                    item = new Shape(flowsheet, name)
                    {
                        ObjectId = key
                    };

                    // Graphics are set before the shape is added, so it already carries them when
                    // it enters the collection.
                    BrowseItemAttributes.UpdateGraphicalObject(graphicObject, item);

                    flowsheet.GetShapes().Add(item);
                }
            }
        }

        /// <summary>
        /// Removes the object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="entityParser">The shape data.</param>
        public void RemoveObject(IFlowsheet flowsheet, EntityParser entityParser)
        {
            var name = entityParser.GetPropertyValue<string>("Name");
            BrowseItemAttributes.RemoveSimObject(flowsheet.GetShapes(), name, false);
        }
    }
}
