/*
 * Contract for types that serialize themselves, singly or as arrays, to a BinaryWriter and read
 * back through a BinaryReader in the same order.
 */
using System.IO;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Serialization
{
    public interface IASBCustomSerializableType
    {
        void WriteToStream(BinaryWriter writer);

        void InitializeFromStream(BinaryReader reader);

        object InitializeArrayFromStream(BinaryReader reader, int arrayCount);

        void WriteArrayToStream(object graph, ref BinaryWriter bw);
    }
}
