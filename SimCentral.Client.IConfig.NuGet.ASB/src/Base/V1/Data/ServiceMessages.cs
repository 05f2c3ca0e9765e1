using System.ServiceModel;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    [MessageContract]
    public class ServiceMessage
    {
    }

    /// <summary>
    /// A message on an open connection, stamped with its ConnectionValidator.
    /// </summary>
    [MessageContract]
    public class ConnectedRequest : ServiceMessage
    {
    }

    [MessageContract]
    public class ConnectedResponse : ConnectedRequest
    {
    }

    /// <summary>
    /// The element a ResultVariant item is written as.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "http://asb.contracts.data/20111111", IncludeInSchema = false)]
    public enum ResultVariantDataType
    {
        Blob,
        Boolean,
        Byte,
        Date,
        DateTime,
        Decimal,
        Double,
        Duration,
        Float,
        Guid,
        Hex,
        Int,
        Integer,
        Long,
        Short,
        String,
        Time,
        UnsignedByte,
        UnsignedInt,
        UnsignedLong,
        UnsignedShort
    }
}
