/*
 * Describes an entity type by name and whether it is graphical. It also groups its property names
 * by value kind: string and enum, int, bool, double, long, arrays, objects and dictionaries.
 */
using System.Collections.Generic;

namespace SimCentral.Server.FrontEnd.Entities
{
    public interface IEntityDefinition
    {
        string Name { get; }
        /// <summary>
        /// String and enum properties share one list.
        /// </summary>
        IReadOnlyCollection<string> GetStringAndEnumProperties();
        IReadOnlyCollection<string> GetIntProperties();
        IReadOnlyCollection<string> GetBoolProperties();
        IReadOnlyCollection<string> GetArrayObjectProperties();
        IReadOnlyCollection<string> GetObjectProperties();
        IReadOnlyCollection<string> GetDoubleProperties();
        IReadOnlyCollection<string> GetLongProperties();
        IReadOnlyCollection<string> GetDictionaryProperties();

        GraphicalObjectDefinition GraphicalObjectDefinition { get; }
    }
}
