/*
 * Describes the simulation entity for the MEF-based entity serializers. It has no graphical
 * definition, and GetJson projects an ISimulation into an anonymous object with its identity
 * fields and its settings. The property-category getters sort the setting fields by type: the
 * library-name array, the booleans, the integer history option, and the string or enum values. The
 * identity fields type, id and name appear in no category.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Entities.Simulation
{
    [Export(typeof(IEntityDefinition)), Export("Simulation", typeof(IEntitySerializer)), PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationEntityDefinition : IEntityDefinition, IEntitySerializer
    {
        #region Implementation of IEntityDefinition
        public string Name => "Simulation";

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;

        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.Simulation;
        #endregion

        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            // AssociatedLibraryNames is emitted as a list, so it is listed under array properties.
            return new List<string>() { "AssociatedLibraryNames" };
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            // These three names match the boolean fields that GetJson emits.
            return new List<string>() { "IsAllLibraryReferenced", "IsFastTime", "IsExtendedManualMode" };
        }

        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            // HistorySnapshotVariablesOption is read from the history configurations but is
            // exposed as a top-level integer field.
            return new List<string>() { "HistorySnapshotVariablesOption" };
        }

        public object GetJson([NotNull] ISimObject simObject)
        {
            // The cast throws for any object that is not an ISimulation.
            ISimulation mySimulation = (ISimulation)simObject;

            // The library names are copied into a list at serialization time, and
            // SolveSufficiencyMode is sent as its enum name text, which is why it is listed among
            // the string and enum properties.
            return new
            {
                type = mySimulation.ItemTypeString,
                id = mySimulation.ObjectId,
                name = mySimulation.Name,
                HistorySnapshotVariablesOption = mySimulation.HistoryConfigurations.HistorySnapshotVariablesOption,
                AssociatedLibraryNames = mySimulation.AssociatedLibraryNames.ToList(),
                IsAllLibraryReferenced = mySimulation.IsAllLibraryReferenced,
                SolveSufficiencyMode = mySimulation.SolveSufficiencyMode.ToString(),
                LastSavedOrRevertedSnapshotName = mySimulation.LastSavedOrRevertedSnapshotName,
                IsFastTime = mySimulation.IsFastTime,
                IsExtendedManualMode = mySimulation.IsExtendedManualMode,
            };
        }

        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            // Both names match string-valued fields in GetJson; the enum counts here because it is
            // serialized through ToString.
            return new List<string>() { "SolveSufficiencyMode", "LastSavedOrRevertedSnapshotName" };
        }
    }
}
