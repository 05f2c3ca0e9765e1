using System;
using Newtonsoft.Json;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Writes an object as the JSON string of its <see cref="object.ToString"/> (for objects logged or reported as
    /// JSON that should show as their description, not their members). Reading is not supported.
    /// </summary>
    public class ToStringJsonConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type objectType) => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
