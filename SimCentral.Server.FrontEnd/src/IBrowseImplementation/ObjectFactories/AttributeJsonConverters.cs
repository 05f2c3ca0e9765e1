namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    using System;
    using Newtonsoft.Json;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Writes a sim object that an attribute record refers to as its full name, not as the object
    /// (whose owners and children would be written with it).
    /// </summary>
    public class ReferenceObjectConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type objectType) => typeof(ISimObject).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
            writer.WriteValue(((ISimObject)value).OriginalFullName);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// Writes a primary key as its full name and reads it back from that string.
    /// </summary>
    public class PrimaryKeyConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(PrimaryKey).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
            writer.WriteValue(((NameKey)value).FullName);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
            reader.Value == null ? null : new PrimaryKey((string)reader.Value);
    }
}
