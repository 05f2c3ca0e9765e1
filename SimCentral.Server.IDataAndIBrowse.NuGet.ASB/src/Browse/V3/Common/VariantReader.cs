namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Common
{
    /// <summary>
    /// Reads a browse V1 variant with the runtime variant reader; both carry a value the same way,
    /// as its data type, length and bytes.
    /// </summary>
    public class VariantReader : Runtime.V2.Common.VariantReader
    {
        public VariantReader(Browse.V1.Contracts.Variant value)
            : base(new Runtime.V2.Contracts.Variant { Type = value.Type, Length = value.Length, Payload = value.Payload })
        {
        }
    }
}
