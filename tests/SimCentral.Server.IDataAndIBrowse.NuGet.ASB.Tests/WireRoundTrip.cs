using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Tests
{
    /// <summary>
    /// Sends a message contract through a SOAP text encoder with the serializer its operation
    /// declares, and a data contract through the DataContractSerializer, and reads each back.
    /// </summary>
    internal static class WireRoundTrip
    {
        public static T Message<T>(T message, string action)
        {
            var converter = TypedMessageConverter.Create(typeof(T), action, new XmlSerializerFormatAttribute());
            MessageEncoder encoder = new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8).CreateMessageEncoderFactory().Encoder;
            BufferManager buffers = BufferManager.CreateBufferManager(0, 1 << 20);
            var bytes = encoder.WriteMessage(converter.ToMessage(message, MessageVersion.Soap11), 1 << 20, buffers);
            return (T)converter.FromMessage(encoder.ReadMessage(bytes, buffers));
        }

        public static T Data<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }
    }
}
