using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    /// <summary>
    /// The type codes a runtime variant carries in its Type, for comparing with it.
    /// </summary>
    public static class VariantType
    {
        public const ushort VariantTypeString = (ushort)DataType.TypeString;
    }
}
