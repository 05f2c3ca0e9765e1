/*
 * Packs repository items for IBrowse: a simulation template or a unit-of-measure slate becomes a
 * new ValueCollection holding exactly one TypeString value, which is the JSON of a fixed set of
 * that item's properties. The flag passed to the constructor is read only by the slate overload.
 * It decides whether the slate's VariableTypes go into the JSON. The template overload packs the
 * same fields whatever the flag is.
 */
using Ixvoto.Utilities;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.SimulationBuilding.Interfaces;
using ValueCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ValueCollection;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    internal class RepositoryAttributesObjectFactory
    {
        private readonly bool isVariableTypeDetailsNeeded;
        /// <summary>
        /// The constructor parameter is stored under a different name. With the default of false,
        /// slates are packed without VariableTypes.
        /// </summary>
        public RepositoryAttributesObjectFactory(bool isSlateDetailsNeeded =false)
        {
            isVariableTypeDetailsNeeded = isSlateDetailsNeeded;
        }

        public ValueCollection GetAttributes(ISimulationTemplate simulationTemplate)
        {
            var attributes = new ValueCollection();
            // ItemType is the literal "SimulationTemplate" and is not read from the template.
            // Libraries goes to the JSON serializer exactly as the template exposes it.
            attributes.Add(new Value() { DataType = ValueDataType.TypeString, Item = jsonUtil.GetJsonString(new
            {
                ItemType = "SimulationTemplate",
                Id = simulationTemplate.Id,
                Name = simulationTemplate.Name,
                DisplayOrder = simulationTemplate.DisplayOrder,
                ShowInHomePage = simulationTemplate.ShowInHomePage,
                Description = simulationTemplate.Description,
                Icon = simulationTemplate.Icon,
                Libraries = simulationTemplate.Libraries
            }) });
            return attributes;
        }
        public ValueCollection GetAttributes(UomSlate slate)
        {
            // The two anonymous shapes differ only in VariableTypes. When the flag is false, the
            // property does not exist on the object, so the JSON has no such key rather than a
            // null one. Any field added to one branch must also be added to the other, or the two
            // outputs will drift apart.
            var attributeJsonString = isVariableTypeDetailsNeeded ? jsonUtil.GetJsonString(new
            {
                Name = slate.Name,
                Owner = slate.Owner,
                IsStandardSlate = slate.IsStandardSlate,
                Description = slate.Description,
                Category = slate.Category,
                SlateAction = slate.SlateAction,
                SlateType = slate.SlateType,
                ItemType = slate.ItemType,
                VariableTypes = slate.VariableTypes,
                PBasisDisplayUnit = slate.PBasisDisplayUnit,
                PBasisValue = slate.PBasisValue,
                AnnualBasisValue = slate.AnnualBasisValue

            }) : jsonUtil.GetJsonString(new
            {
                Name = slate.Name,
                Owner = slate.Owner,
                IsStandardSlate = slate.IsStandardSlate,
                Description = slate.Description,
                Category = slate.Category,
                SlateAction = slate.SlateAction,
                SlateType = slate.SlateType,
                ItemType = slate.ItemType,
                PBasisDisplayUnit = slate.PBasisDisplayUnit,
                PBasisValue = slate.PBasisValue,
                AnnualBasisValue = slate.AnnualBasisValue

            });
            var attributes = new ValueCollection();
            attributes.Add(new Value() { DataType = ValueDataType.TypeString, Item = attributeJsonString });
            return attributes;
        }
        /// <summary>
        /// A single static JsonUtil serves every instance and both overloads.
        /// </summary>
        private static readonly JsonUtil jsonUtil = new JsonUtil();
    }
}
