/*
 * Shape is the GraphicalObject subtype tagged ItemTypes.Shape; it is built new, from a library
 * shape, or from another Shape. Shape(owner, name) passes ItemTypes.Shape, so that constructor
 * keeps the object in the primary key dictionary. Its methods apply style updates key by key and
 * hand out the live stores.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Graphical
{
    using System.Collections.Generic;

    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.LibraryManagement.Engineering.Graphical;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public class Shape : GraphicalObject, IShape
    {
        public Shape(ISimObject owner, string name)
            : base(owner, name, ItemTypes.Shape)
        {
        }

        // used by InsertIcons only
        public Shape(ISimObject owner, string name, LmShape source)
            : base(owner, name, source)
        {
        }

        // used by model copy
        public Shape(ISimObject owner, string name, Shape source)
            : base(owner, name, source)
        {
        }

        /// <summary>
        /// Strings go before doubles, and both are merged key by key through SetSValue and
        /// SetDValue, so nothing is cleared and a Route string does not drop bend points.
        /// </summary>
        public void SetGraphicalStyleColorLabel(Dictionary<string, double> doubles, Dictionary<string, string> strings)
        {
            if (this.StringsDictionary != null && strings != null)
            {
                foreach (var pair in strings)
                {
                    this.SetSValue(pair.Key, pair.Value);
                }
            }

            if (doubles != null)
            {
                foreach (var pair in doubles)
                {
                    this.SetDValue(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Gets the graphic property as dictionary.
        /// </summary>
        public Dictionary<string, double> GetGraphicalDoubles()
        {
            // Returns the live doubles store after writing point entries into it, so a caller's
            // changes alter the shape.
            return this.DoublesDictionary;
        }

        /// <summary>
        /// Gets the graphic property as dictionary.
        /// </summary>
        public Dictionary<string, string> GetGraphicalStrings()
        {
            return this.StringsDictionary;
        }
    }
}
