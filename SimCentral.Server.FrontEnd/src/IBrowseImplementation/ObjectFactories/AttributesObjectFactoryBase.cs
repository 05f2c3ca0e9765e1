/*
 * Base for factories that turn a simulation object into a ValueCollection holding one JSON string
 * value. DefaultSerializer registers the ReferenceObjectConverter and PrimaryKeyConverter, and
 * subclasses serialize through jsonUtil built on it. GetAttributesFromDiffObject serves
 * AttributesComparer, wrapping a diff object the same way but with a JsonUtil created without
 * those converters.
 */
using Ixvoto.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Scripting.Interface;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    public abstract class AttributesObjectFactoryBase
    {
        public static readonly JsonSerializer DefaultSerializer = new JsonSerializer
        {
            Converters =
            {
                new ReferenceObjectConverter(),
                new PrimaryKeyConverter()
            }
        };

        protected readonly JsonUtil jsonUtil = new JsonUtil(DefaultSerializer);

        /// <summary>
        /// optionalOwner defaults to null, so callers may omit it.
        /// </summary>
        public abstract ValueCollection GetAttributes(ISimObject simObject, ISimulation simulation,
            ISimObject optionalOwner = null);

        public static ValueCollection GetAttributesFromDiffObject(object simObject)
        {
            var attributes = new ValueCollection();
            // A fresh JsonUtil is built on every call, and the custom converters are not applied
            // to diff objects.
            var simObjectString = new JsonUtil().GetJsonString(simObject);
            attributes.Add(new Value
            {
                DataType = ValueDataType.TypeString,
                Item = simObjectString
            });
            return attributes;
        }

        /// <summary>
        /// Smallest attribute shape: type, id and name only.
        /// </summary>
        protected static object GetDefaultAttributes(ISimObject simObject)
        {
            return new
            {
                simObject.ItemTypeString,
                simObject.ObjectId,
                simObject.Name,
            };
        }
    }
}
