/*
 * Builds a plain, serialisable snapshot of a canvas graphical object. It copies the object's
 * doubles and strings dictionaries into new dictionaries, optionally adds default size entries,
 * and wraps them in an anonymous object tagged GraphicObject.
 */
using System.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    internal static class GraphicalObjectExtensions
    {
        public static object Trim(
            this ICanvasGraphicalObject graphicalObject,
            double defaultWidth = double.NaN,
            double defaultHeight = double.NaN)
        {
            var doublesDictionary = graphicalObject.DoublesDictionary
                .ToDictionary(doubleEntry => doubleEntry.Key, doubleEntry => doubleEntry.Value);
            var stringDictionary = graphicalObject.StringsDictionary
                .ToDictionary(stringsEntry => stringsEntry.Key, stringsEntry => stringsEntry.Value);

            // NaN means no default was given. Dictionary.Add throws if the object already has a
            // DefaultWidth or DefaultHeight key.
            if (!double.IsNaN(defaultWidth))
                doublesDictionary.Add("DefaultWidth", defaultWidth);
            if (!double.IsNaN(defaultHeight))
                doublesDictionary.Add("DefaultHeight", defaultHeight);

            // The ints dictionary is not included.
            return new
            {
                GraphicObject = "GraphicObject",
                DoublesDictionary = doublesDictionary,
                StringsDictionary = stringDictionary,
            };
        }
    }
}
