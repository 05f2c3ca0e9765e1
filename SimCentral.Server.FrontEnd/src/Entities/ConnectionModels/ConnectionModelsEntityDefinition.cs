/*
 * Describes the connection-model entity to the front end. It says which configuration properties
 * are serialized as which kinds of value, and turns one configuration object into an anonymous
 * object ready for JSON. The Export attributes publish it to the composition container both as an
 * entity definition and, under the "Entity" contract name, as a serializer. The Shared creation
 * policy makes the container hand out one instance for both exports.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.FrontEnd.Entities.ConnectionModels
{
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ConnectionModelsEntityDefinition : IEntitySerializer, IEntityDefinition
    {
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.ConnectionModel;
        public string Name => "ConnectionModel";
        /// <summary>
        /// The entity has no graphical object, so it is never drawn.
        /// </summary>
        public GraphicalObjectDefinition GraphicalObjectDefinition => SimCentral.Server.FrontEnd.Entities.GraphicalObjectDefinition.None;

        /// <summary>
        /// Models is the only property serialized as an array of objects. The other property kinds
        /// are listed in GetStringAndEnumProperties.
        /// </summary>
        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return new List<string> { nameof(ConnectionModelConfiguration.Models) };
        }

        /// <summary>
        /// Each property kind this entity does not use returns null rather than an empty list, so
        /// callers must check for null.
        /// </summary>
        public IReadOnlyCollection<string> GetBoolProperties() => null;

        public IReadOnlyCollection<string> GetDictionaryProperties() => null;

        public IReadOnlyCollection<string> GetDoubleProperties() => null;

        public IReadOnlyCollection<string> GetIntProperties() => null;

        public IReadOnlyCollection<string> GetLongProperties() => null;

        public IReadOnlyCollection<string> GetObjectProperties() => null;

        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            return new List<string>
            {
                nameof(ConnectionModelConfiguration.Name),
                nameof(ConnectionModelConfiguration.PortName),
                nameof(ConnectionModelConfiguration.ConfiguredModel)
            };
        }

        /// <summary>
        /// The cast throws InvalidCastException when simObject is not a
        /// ConnectionModelConfiguration. The handle is taken from HandleKey() rather than from a
        /// stored field, and the member names give the camel-case JSON keys.
        /// </summary>
        public object GetJson(ISimObject simObject)
        {
            var configuration = (ConnectionModelConfiguration) simObject;
            return new
            {
                itemTypeString = configuration.ItemTypeString,
                name = configuration.Name,
                handle = configuration.HandleKey().Handle,
                portName = configuration.PortName,
                models = configuration.Models,
                configuredModel = configuration.ConfiguredModel
            };
        }
    }
}
