/*
 * Turns pipe messages into length-prefixed UTF-8 JSON frames and back. Write sends one frame and
 * flushes it. ReadFrame returns one whole frame's text, or null when the stream ends first.
 * Deserialize restores the message. Type names are written only for members declared as object,
 * such as PipeMessage.Content, so the content keeps its CLR type. On reading, the binder resolves
 * each type name and rejects any type outside the allowed set.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Melnovo.Connect.Sdk.Pipe
{
    /// <summary>
    /// Frames are a 4-byte little-endian length followed by that many bytes of UTF-8 JSON. Members
    /// declared as object (the message content, for one) carry their type name, and only the SDK's
    /// own types, exceptions, collections and simple values are read back.
    /// </summary>
    internal static class PipeSerializer
    {
        /// <summary>
        /// One settings object is shared by Write and Deserialize, so both sides use the same
        /// contract resolver and binder.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            SerializationBinder = new Binder()
        };

        public static void Write(Stream stream, PipeMessage message)
        {
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message, Settings));
            // BitConverter uses the host byte order; on a little-endian host a 300-byte body is
            // prefixed 2C 01 00 00.
            stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        /// <summary>
        /// Returns null when the other end closed the pipe before a new frame.
        /// </summary>
        public static string ReadFrame(Stream stream)
        {
            var length = ReadExactly(stream, 4);
            // If the stream ends before or inside the 4-byte prefix, the result is null. If it
            // ends inside the body, EndOfStreamException is thrown.
            return length == null ? null : Encoding.UTF8.GetString(ReadExactly(stream, BitConverter.ToInt32(length, 0)) ?? throw new EndOfStreamException());
        }

        public static PipeMessage Deserialize(string frame)
        {
            return JsonConvert.DeserializeObject<PipeMessage>(frame, Settings);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            // A pipe read can return fewer bytes than asked for, so reading repeats until count
            // bytes have arrived or a read returns 0.
            for (var read = 0; read < count;)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }

        private class Resolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                // TypeNameHandling.Auto adds a type name only to objects. Plain JSON values such
                // as strings and numbers travel bare, so an int content is read back as a long.
                if (property.PropertyType == typeof(object))
                {
                    property.TypeNameHandling = TypeNameHandling.Auto;
                }
                return property;
            }
        }

        private class Binder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The base binder loads the named type first; the check runs only on a type it
                // could resolve.
                var type = base.BindToType(assemblyName, typeName);
                return IsAllowed(type) ? type : throw new JsonSerializationException($"Type '{typeName}' is not accepted on the pipe");
            }

            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    // Arrays follow their element type: string[] passes, object[] does not.
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    // Generics pass only from System.Collections.Generic, and only when every type
                    // argument passes. List<BatchToken> and Dictionary<string, string> pass;
                    // Nullable<int> does not, because its namespace is System.
                    return type.Namespace == "System.Collections.Generic" && Array.TrueForAll(type.GetGenericArguments(), IsAllowed);
                }
                // Guid and decimal are neither primitive nor listed, so values of those types are
                // rejected when named.
                return type.Namespace?.StartsWith("Melnovo.", StringComparison.Ordinal) == true
                    || typeof(Exception).IsAssignableFrom(type)
                    || type.IsPrimitive || type == typeof(string) || type == typeof(Uri) || type == typeof(DateTime);
            }
        }
    }
}
