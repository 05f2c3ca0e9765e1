/*
 * Routes JSON serialization and deserialization through Newtonsoft's JsonConvert with one shared
 * settings object: camel-cased property names, ISO dates normalized to UTC, nulls omitted on
 * write, and enums handled by ConnectStringEnumConverter. The overloads that take extra converters
 * build a new settings object through AddConverters, placing the caller's converters after the
 * enum converter, so the shared settings stay unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Melnovo.Connect.Sdk.Core
{
    /// <summary>
    /// Wrapper for Newtonsoft JsonConvert that always uses an Melnovo Data Services compatible serialization settings
    /// </summary>
    public static class ConnectJsonConvert
    {
        private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            Converters = new List<JsonConverter> { new ConnectStringEnumConverter() },
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            NullValueHandling = NullValueHandling.Ignore
        };

        public static T DeserializeObject<T>(string value, IEnumerable<JsonConverter> converters) => JsonConvert.DeserializeObject<T>(value, AddConverters(converters));

        public static T DeserializeObject<T>(string value) => JsonConvert.DeserializeObject<T>(value, _jsonSerializerSettings);

        public static string SerializeObject(object value, IEnumerable<JsonConverter> converters) => JsonConvert.SerializeObject(value, AddConverters(converters));

        public static string SerializeObject(object value) => JsonConvert.SerializeObject(value, _jsonSerializerSettings);

        /// <summary>
        /// Each shared setting is copied field by field into a new instance, so any setting left
        /// out here falls back to the Newtonsoft default in the converter-taking overloads. A null
        /// converters argument makes Concat throw ArgumentNullException.
        /// </summary>
        private static JsonSerializerSettings AddConverters(IEnumerable<JsonConverter> converters)
        {
            return new JsonSerializerSettings()
            {
                Converters = _jsonSerializerSettings.Converters.Concat(converters).ToList(),
                ContractResolver = _jsonSerializerSettings.ContractResolver,
                DateFormatHandling = _jsonSerializerSettings.DateFormatHandling,
                DateTimeZoneHandling = _jsonSerializerSettings.DateTimeZoneHandling,
                NullValueHandling = _jsonSerializerSettings.NullValueHandling,
                DefaultValueHandling = _jsonSerializerSettings.DefaultValueHandling,
            };
        }

    }
}
