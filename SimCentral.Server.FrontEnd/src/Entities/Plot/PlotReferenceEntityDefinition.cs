/*
 * Shared base for canvas reference items. It serializes any GraphicalContainer into a small JSON
 * shape and builds its graphical objects at a fixed 32 by 32 default size. It declares Name as the
 * only string property and SequenceId as the only int property. Derived classes supply only
 * RelatedType and Name.
 */
using System.Collections.Generic;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.Plot
{
    public abstract partial class PlotReferenceEntityDefinition : IGraphicalEntitySerializer, IEntityDefinition
    {
        /// <summary>
        /// Returns a read-only reference to the static tuple, so callers read the shared default
        /// without copying it and cannot change it.
        /// </summary>
        public ref readonly (double width, double height) GetDefaultSize() => ref DefaultSize;

        public abstract SimObject.ItemTypes RelatedType { get; }
        //Use simobject name for easier mapping since it's text only.
        public abstract string Name { get; }
        private static readonly (double Width, double Height) DefaultSize = (32, 32);

        public object GetGraphicalObjects(IGraphicalContainer simObject)
        {
            // The factory receives the fixed default size rather than a size taken from the item.
            var (width, height) = GetDefaultSize();
            return IBrowseImplementation.ObjectFactories.HierarchyGraphicalAttributesObjectFactory.GetGraphicObjects(
                simObject.GraphicalObjectsDictionary, width, height);
        }

        public object GetJson(ISimObject simObject)
        {
            // Hard cast: a sim object that is not a GraphicalContainer throws InvalidCastException
            // here.
            var container = (Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer)simObject;
            var handle = container.ObjectId;
            // An item with no owner reports OwnerId 0 instead of failing.
            return new
            {
                BrowseObjectType = container.ItemTypeString,
                ObjectId = handle,
                container.Revision,
                container.Name,
                container.SequenceId,
                OwnerId = container.Owner?.ObjectId ?? 0L
            };
        }

        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            return new[] { "Name" };
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            return new[] { "SequenceId" };
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            // Null, not an empty list, means this item has no properties of that kind; the same
            // holds for the other null-returning lists below.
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
            return null;
        }

        public GraphicalObjectDefinition GraphicalObjectDefinition =>
            GraphicalObjectDefinition.GraphicalContainer;
    }
}
