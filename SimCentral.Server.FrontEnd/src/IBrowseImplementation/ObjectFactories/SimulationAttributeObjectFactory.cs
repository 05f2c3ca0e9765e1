/*
 * Turns a sim object into a one-entry IBrowse ValueCollection. The string in that entry is the
 * JSON of whatever the IEntitySerializer registered for the object's ItemType returns. The
 * serializers are MEF exports under the contract name "Simulation". They arrive either through the
 * importing constructor or, when the parameterless constructor is used, from the
 * CompositionContainer that the service provider hands out. With the Shared creation policy, one
 * instance is reused per container. An object whose type has no serializer yields an empty string.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using ValueCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ValueCollection;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    [Export(typeof(SimulationAttributeObjectFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationAttributeObjectFactory : AttributesObjectFactoryBase
    {
        readonly Dictionary<ItemTypes, IEntitySerializer> serializers;

        /// <summary>
        /// With the simulation serializers the server's MEF container exports.
        /// </summary>
        public SimulationAttributeObjectFactory()
            : this(DependencyContainer.ServiceProvider.GetService<System.ComponentModel.Composition.Hosting.CompositionContainer>().GetExportedValues<IEntitySerializer>("Simulation").ToArray())
        {
        }

        [ImportingConstructor]
        public SimulationAttributeObjectFactory([ImportMany("Simulation")]IEntitySerializer[] serializerList)
        {
            // ToDictionary throws when two serializers report the same RelatedType, so each item
            // type may have at most one "Simulation" serializer.
            serializers = serializerList.ToDictionary(a => a.RelatedType);
        }
        public override ValueCollection GetAttributes(SimCentral.Server.Shared.ISimObject simObject, ISimulation simulation, ISimObject optionalOwner = null)
        {
            var attributes = new ValueCollection();
            string objectSpecificAttributes = string.Empty;
            IEntitySerializer serializer;
            // A lookup miss is not an error: the empty string set above is what gets packed.
            if (serializers.TryGetValue(simObject.ItemType, out serializer))
            {
                objectSpecificAttributes = jsonUtil.GetJsonString(serializer.GetJson(simObject));
            }
            attributes.Add(new Value() { DataType = ValueDataType.TypeString, Item = objectSpecificAttributes });
            return attributes;
        }
    }
}
