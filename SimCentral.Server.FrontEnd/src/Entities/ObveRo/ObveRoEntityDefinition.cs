/*
 * Presents a simulation's ObveRoInfo extension to the browse layer as at most one entity.
 * ProcessEntities only reads the extension, so a simulation that never got one yields an empty
 * collection. PlantArea is the only property declared, matching the one member GetJson adds beside
 * the item type, id and name. GetEntities and GetEntitiesForExcel both return nothing, so the info
 * never appears in the simulation's ordinary entity lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.FrontEnd.Entities.ObveRo
{
    /// <summary>
    /// A simulation's integration data as its clients browse it: the simulation's extension data (the monitor the
    /// ObveRo add-in, 036, sets up on its active simulation) holds its ObveRo entity, with the plant area, once one is set;
    /// a change of the plant area goes out as the entity's update.
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export(typeof(IEntityProvider<ISimulation>))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ObveRoEntityDefinition : IEntityDefinition, IEntityProvider<ISimulation>, IEntitySerializer
    {
        /// <summary>
        /// Name under which this definition is registered as an entity.
        /// </summary>
        public string Name => "ObveRo";

        public IBrowseMonitors ProvidingEntities => IBrowseMonitors.SimulationExtensionData;

        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.ObveRo;

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;

        /// <summary>
        /// nameof keeps this entry tied to the property name, so renaming PlantArea keeps the
        /// declared property and GetJson's member in step.
        /// </summary>
        public IReadOnlyCollection<string> GetStringAndEnumProperties() => new[] { nameof(ObveRoInfo.PlantArea) };

        /// <summary>
        /// Each of the remaining property kinds returns null.
        /// </summary>
        public IReadOnlyCollection<string> GetIntProperties() => null;

        public IReadOnlyCollection<string> GetBoolProperties() => null;

        public IReadOnlyCollection<string> GetArrayObjectProperties() => null;

        public IReadOnlyCollection<string> GetObjectProperties() => null;

        public IReadOnlyCollection<string> GetDoubleProperties() => null;

        public IReadOnlyCollection<string> GetLongProperties() => null;

        public IReadOnlyCollection<string> GetDictionaryProperties() => null;

        public EntityInfoCollection ProcessEntities(ISimulation objectContext, IFilterInfo context, AttributesObjectFactoryBase attributesObjectFactory)
        {
            var entities = new EntityInfoCollection();
            // GetExtension does not create the info, unlike GetObveRoInfo, so browsing never adds
            // an empty extension to the simulation.
            var info = objectContext.GetExtension<ObveRoInfo>();
            if (info != null)
            {
                entities.Add(new EntityInfo
                {
                    UniqueKey = info.ObjectId.ToString(CultureInfo.InvariantCulture),
                    ValueCollection = attributesObjectFactory.GetAttributes(info, objectContext),
                    Revision = info.Revision,
                });
            }

            // Holds zero or one entity.
            return entities;
        }

        /// <summary>The integration data is browsed only as the simulation's extension data.</summary>
        public IEnumerable<ISimObject> GetEntities(ISimulation objectContext) => Array.Empty<ISimObject>();

        /// <summary>
        /// Never offered for Excel export.
        /// </summary>
        public IEnumerable<ISimObject> GetEntitiesForExcel(ISimulation objectContext) => Array.Empty<ISimObject>();

        /// <summary>
        /// The cast throws for any object other than ObveRoInfo; the item type string is published
        /// under ItemType.
        /// </summary>
        public object GetJson(ISimObject simObject) => new
        {
            ItemType = simObject.ItemTypeString,
            simObject.ObjectId,
            simObject.Name,
            ((ObveRoInfo)simObject).PlantArea,
        };
    }
}
