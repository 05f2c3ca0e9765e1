/*
 * Describes the shape entity for the MEF-based entity serializers. It gives a fixed identity
 * (ItemTypes.Shape, "Shape") and a default size of 70 by 70. GetJson turns a canvas graphical
 * object into an anonymous object for JSON. Of the property-category lists, only the dictionary
 * category names a property, "GraphicObject"; the other category getters return null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Newtonsoft.Json;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Entities.Shape
{
    [Export(typeof(IGraphicalEntitySerializer)), PartCreationPolicy(CreationPolicy.Shared)]
    [Export("Entity", typeof(IEntitySerializer))]
    [Export(typeof(IEntityDefinition))]
    public class ShapeEntityDefinition : IGraphicalEntitySerializer, IEntityDefinition
    {
        /// <summary>
        /// Returns a read-only reference to the static tuple, so callers get no copy and cannot
        /// change the default size.
        /// </summary>
        public ref readonly (double width, double height) GetDefaultSize() => ref DefaultSize;

        private static readonly (double width, double height) DefaultSize = (70, 70);

        #region Implementation of IEntityDefinition

        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.Shape;

        public string Name => "Shape";

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.GraphicalObject;

        public object GetGraphicalObjects(IGraphicalContainer simObject)
        {
            // Shapes do not support graphical-object enumeration, and any call here throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The type, id, name and graphics are sent, as the client's shape reads them; the graphics
        /// are compared as a whole (GetDictionaryProperties), so a moved, resized or retyped shape
        /// goes to the clients.
        /// </summary>
        public object GetJson(ISimObject simObject)
        {
            // The cast throws an InvalidCastException for any object that is not an
            // ICanvasGraphicalObject.
            var myCGO = (ICanvasGraphicalObject)simObject;
            var id = myCGO.ObjectId;
            return new
            {
                ItemType = myCGO.ItemTypeString,
                ObjectKey = id,
                myCGO.Name,
                GraphicObject = myCGO.Trim(),
            };
        }

        /// <summary>
        /// Null, not an empty list, is returned for every category without shape properties.
        /// </summary>
        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            // A new list is built on each call, so callers cannot change a shared instance.
            return new List<string> { "GraphicObject" };
        }
        #endregion
    }
}
