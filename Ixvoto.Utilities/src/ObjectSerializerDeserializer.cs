using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Turns a serializable object (the series of numbers the server sends as IData data points,
    /// such as a trend's history or a profile's values) into bytes and back.
    /// </summary>
    public static class ObjectSerializerDeserializer
    {
        public static byte[] GetBytes(object value)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The object the bytes hold; the default of T for no bytes.
        /// </summary>
        public static T BytesArrayToObject<T>(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return default(T);
            }

            using (var stream = new MemoryStream(bytes))
            {
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
