/*
 * Describes the three slate item kinds to the entity layer. An abstract base lists which
 * serialized properties are dictionaries, doubles, or strings and enums, and projects an object to
 * JSON; each exported subclass supplies only a name and an item type. Every subclass is exported
 * once as a shared part, both as an entity definition and as a serializer under the "Simulation"
 * contract. All three therefore share the same property lists and JSON shape.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using JetBrains.Annotations;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;

using ItemTypes = SimCentral.Server.Shared.SimObject.ItemTypes;

namespace SimCentral.Server.FrontEnd.Entities.Slates
{
    public abstract class GenericSlateEntityDefinition : IEntityDefinition, IEntitySerializer
    {
        public abstract string Name { get; }

        public abstract ItemTypes RelatedType { get; }

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;
        /// <summary>
        /// Kinds that slates don't use return null rather than an empty list, so callers must
        /// handle null for arrays, bools, ints, longs and objects.
        /// </summary>
        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            // VariableTypes is the only dictionary property, and GetJson doesn't project it.
            return new List<string> { "VariableTypes" };
        }

        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            // These names match the double members that GetJson projects in its slate branch.
            return new List<string> { "PBasisValue", "AnnualBasisValue" };
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            return null;
        }

        public object GetJson([NotNull] ISimObject simObject)
        {
            // A Slate gets the three common fields plus its slate-specific ones; each member name
            // of the anonymous type becomes a JSON key, e.g. PBasisValue.
            if (simObject is Slate slate)
            {
                return new
                {
                    simObject.ItemTypeString,
                    simObject.ObjectId,
                    simObject.Name,
                    slate.SlateType,
                    slate.Category,
                    slate.CreatedDate,
                    slate.Description,
                    slate.PBasisDisplayUnit,
                    slate.PBasisValue,
                    slate.AnnualBasisValue,
                };
            }

            // Any object that isn't a Slate gets only its type string, id and name.
            return new
            {
                simObject.ItemTypeString,
                simObject.ObjectId,
                simObject.Name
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
            return new List<string> { "Name", "SlateType", "Category", "Description", "PBasisDisplayUnit" };
        }
    }

    [Export(typeof(IEntityDefinition)), Export("Simulation", typeof(IEntitySerializer)), PartCreationPolicy(CreationPolicy.Shared)]
    public class SlateEntityDefinition : GenericSlateEntityDefinition
    {
        /// <inheritdoc />
        public override string Name => "Slate";

        /// <inheritdoc />
        public override ItemTypes RelatedType => ItemTypes.Slate;
    }

    [Export(typeof(IEntityDefinition)), Export("Simulation", typeof(IEntitySerializer)), PartCreationPolicy(CreationPolicy.Shared)]
    public class UomSlateEntityDefinition : GenericSlateEntityDefinition
    {
        /// <inheritdoc />
        public override string Name => "UomSlate";

        /// <inheritdoc />
        public override ItemTypes RelatedType => ItemTypes.UomSlate;
    }

    [Export(typeof(IEntityDefinition)), Export("Simulation", typeof(IEntitySerializer)), PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationSlateEntityDefinition : GenericSlateEntityDefinition
    {
        /// <inheritdoc />
        public override string Name => "SimulationSlate";

        /// <inheritdoc />
        public override ItemTypes RelatedType => ItemTypes.SimulationSlate;
    }
}
