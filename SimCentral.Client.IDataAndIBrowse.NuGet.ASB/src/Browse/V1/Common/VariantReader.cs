namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common
{
    /// <summary>
    /// Reads a browse variant. Browse and runtime variants share their layout (type, length,
    /// payload), so this is the runtime reader over the same bytes.
    /// </summary>
    public class VariantReader : Runtime.V2.Common.VariantReader
    {
        public VariantReader(Contracts.Variant value)
            : base(new Runtime.V2.Contracts.Variant { Type = value.Type, Length = value.Length, Payload = value.Payload })
        {
        }
    }
}
