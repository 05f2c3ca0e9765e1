/*
 * Extends Newtonsoft's StringEnumConverter so that enum text which cannot be read falls back to a
 * DefaultValueAttribute declared on the enum type itself.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel;
using System.Linq;

namespace Melnovo.Connect.Sdk.Core
{
    /// <summary>
    /// Newtonsoft converter that handles enums using the string enum equivalent,
    /// using DefaultValue when the string fails to deserialize
    /// </summary>
    public class ConnectStringEnumConverter : StringEnumConverter
    {
        public ConnectStringEnumConverter() : base() { }
        public ConnectStringEnumConverter(Type namingStrategyType) : base(namingStrategyType) { }
        /// <summary>
        /// Tries the base read first. On JsonSerializationException it looks for the attribute and
        /// returns its value. Without the attribute, the base read is called again.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (objectType == null)
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }

            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch(JsonSerializationException)
            {
                // For a Nullable<T> of an enum, the attribute is looked up on T rather than on the
                // Nullable wrapper.
                var type = objectType.IsEnum ? objectType : Nullable.GetUnderlyingType(objectType);
                // Only attributes declared on the type itself count, because inherit is false. The
                // first match wins.
                var defaultVaue = type.GetCustomAttributes(typeof(DefaultValueAttribute), false)
                    .Cast<DefaultValueAttribute>().FirstOrDefault()?.Value;
                if (defaultVaue != null)
                {
                    return defaultVaue;
                }
            }
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }
}
