/*
 * Packs unit-of-measure slates for IBrowse as a ValueCollection with one string value.
 * GetAttributes first filters on ItemType and only sends the three slate item types to
 * GetAttributesForUomSlate. The helper then branches on the runtime type. An object that really is
 * a Slate gets its full slate fields. Any other object gets only its item type string, id and
 * name.
 */
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

using Ixvoto.Utilities;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.Shared;
using ValueCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ValueCollection;


namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    internal class UOMSlateAttributesFactory : AttributesObjectFactoryBase
    {
        /// <summary>
        /// This GetAttritubes function takes/maps SimCentral object attribute and convert it to IBrowse attributes object.
        /// </summary>
        /// <returns></returns>
        public override ValueCollection GetAttributes(SimCentral.Server.Shared.ISimObject simObject, SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation, Shared.ISimObject optionalOwner = null)
        {
            var attributes = new ValueCollection();
            string uomSlateSpecificAttributes = string.Empty;
            switch (simObject.ItemType)
            {

                // Simulation slates (a simulation's own are Slate) and standard slates are packed the
                // same way; every other item type yields an empty Json string.
                case ItemTypes.Slate:
                case ItemTypes.SimulationSlate:
                case ItemTypes.StandardSlate:
                    uomSlateSpecificAttributes = jsonUtil.GetJsonString(GetAttributesForUomSlate(simObject));
                    break;
            }

            // The entry is added even when the string is empty, so callers always receive exactly
            // one value.
            attributes.Add(new Value() { DataType = ValueDataType.TypeString, Item = uomSlateSpecificAttributes });
            return attributes;
        }

        private static object GetAttributesForUomSlate(SimCentral.Server.Shared.ISimObject simObject)
        {
            // The as cast yields null for an object that is not a Slate instead of throwing. That
            // sends objects whose ItemType says slate but whose class is not Slate to the reduced
            // shape below.
            var simObjectSlate = simObject as Slate; 
            if(simObjectSlate !=null) { 
                // ItemType is the literal "SimulationSlate" for every Slate instance. A Slate
                // whose item type is StandardSlate or Slate is therefore reported to the client as
                // "SimulationSlate".
                var attributeList = new
                {
                    ItemType = "SimulationSlate",
                    Id = simObjectSlate.ObjectId,
                    Name = simObjectSlate.Name,
                    Description = simObjectSlate.Description,
                    SlateType = simObjectSlate.SlateType,
                    Category = simObjectSlate.Category,
                    VariableTypes = simObjectSlate.VariableTypes,
                    PBasisDisplayUnit = simObjectSlate.PBasisDisplayUnit,
                    PBasisValue = simObjectSlate.PBasisValue,
                    AnnualBasisValue = simObjectSlate.AnnualBasisValue
                    
                };
                return attributeList;
            }
            else
            {
                // The fallback keeps ItemTypeString, so the client can still tell the item's real
                // type even though no slate fields are sent.
                var attributeList = new
                {
                    ItemType = simObject.ItemTypeString,
                    Id = simObject.ObjectId,
                    Name = simObject.Name,
                };
                return attributeList;
            }
        }
    }
    
}
