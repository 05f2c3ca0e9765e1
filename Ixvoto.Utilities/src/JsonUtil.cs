using System.IO;
using Newtonsoft.Json;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Turns objects into JSON text with one serializer (Json.NET defaults when none is given).
    /// </summary>
    public class JsonUtil
    {
        private readonly JsonSerializer serializer;

        public JsonUtil() : this(null)
        {
        }

        public JsonUtil(JsonSerializer serializer)
        {
            this.serializer = serializer ?? JsonSerializer.CreateDefault();
        }

        public string GetJsonString(object value)
        {
            return GetJsonString(value, serializer);
        }

        /// <summary>
        /// With no serializer given (null), this one's own serializer writes the value.
        /// </summary>
        public string GetJsonString(object value, JsonSerializer jsonSerializer)
        {
            using (var writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                (jsonSerializer ?? serializer).Serialize(writer, value);
                return writer.ToString();
            }
        }
    }
}
