/*
 * Builds the single-value ValueCollection describing a databank as a JSON string whose ItemType is
 * "Databank", either from a bare name or with the databank info and component list taken from a
 * repository.
 */
using Ixvoto.Utilities;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.LibraryManagement.Engineering.Fluids.Component;
using SimCentral.Server.Repository.Interfaces;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    internal class DatabankAttributesObjectFactory
    {
        private readonly JsonUtil jsonUtil = new JsonUtil();

        /// <summary>
        /// Only the name and item type are written, with no description or component data.
        /// </summary>
        public ValueCollection GetAttributes(string databank)
        {
            var attributes = new ValueCollection();
            var simObjectString = jsonUtil.GetJsonString(new
            {
                Name = databank,
                ItemType = "Databank"
            });
            attributes.Add(new Value
            {
                DataType = ValueDataType.TypeString,
                Item = simObjectString
            });
            return attributes;
        }

        /// <summary>
        /// databankName must be a key of databank.Databanks; the entry is looked up twice, with
        /// Item1 written as DatabankInfo and Item2.Value as ComponentInfos, while Description is
        /// always an empty string.
        /// </summary>
        public ValueCollection GetAttributes(ILibraryComponentBankRepository databank, string databankName)
        {
            var attributes = new ValueCollection();
            var simObjectString = jsonUtil.GetJsonString(new
            {
                Name = databankName,
                Description = "",
                ItemType = "Databank",
                DatabankInfo = databank.Databanks[databankName].Item1,
                ComponentInfos = databank.Databanks[databankName].Item2.Value
            });
            attributes.Add(new Value
            {
                DataType = ValueDataType.TypeString,
                Item = simObjectString
            });
            return attributes;
        }
    }
}
