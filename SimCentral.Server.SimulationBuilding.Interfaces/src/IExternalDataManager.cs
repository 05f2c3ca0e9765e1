/*
 * Declares a simulation object that owns tag collections and unit-of-measure mappings. It adds,
 * updates and deletes tag collections, checks variables and parameters, and reacts to simulation
 * or model renames.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JetBrains.Annotations;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface IExternalDataManager : ISimObject
    {
        /// <summary>
        /// Gets the tag collections.
        /// </summary>
        Collection<ITagCollection> TagCollections { get; }

        IReadOnlyDictionary<string, string> UOMMappings { get; }

        /// <summary>
        /// Adds a new tag collection.
        /// </summary>
        void Add();

        void Update(long tagCollectionId, PropertyCollection propertyCollection);

        /// <summary>
        /// This overload targets one tag mapping inside a tag collection, while the overload above
        /// addresses only the collection. Both apply a PropertyCollection.
        /// </summary>
        void Update(long tagCollectionId, long tagMappingId, PropertyCollection propertyCollection);

        void Delete(long tagCollectionId);

        void CheckVariablesParameters();

        void UpdateOnSimRename();

        void UpdateOnModelRename(string oldName, string newName);
    }
}
