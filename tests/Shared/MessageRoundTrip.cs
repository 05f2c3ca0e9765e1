/*
 * Checks that each message type of a service contract survives a write-read-write cycle.
 * Operations are gathered by reflection. For each parameter and return type, a
 * `TypedMessageConverter` is built and fed an instance that `Sample` fills recursively. Message
 * bodies are compared through the `ToMessage` and `Body` helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml;
using System.Xml.Serialization;
using Xunit;

namespace SimCentral.Client.Tests.Shared
{
    /// <summary>
    /// Writes a sample of every request and response of a service contract as a message, with the
    /// serializer its operation declares (XmlSerializerFormat, else the DataContractSerializer), reads
    /// it back and checks that it writes the same body again. Headers are not compared: Mono's
    /// XmlSerializerFormat writes them with the DataContractSerializer and does not read them back.
    /// </summary>
    internal static class MessageRoundTrip
    {
        public static void CheckService(Type serviceContract)
        {
            // GetMethods on an interface does not return the methods of the interfaces it extends,
            // so those are added. Methods whose names start with "Begin" (ordinal) are dropped.
            var operations = serviceContract.GetInterfaces().Concat(new[] { serviceContract })
                .SelectMany(t => t.GetMethods())
                .Where(m => m.GetCustomAttributes(typeof(OperationContractAttribute), false).Length > 0 && !m.Name.StartsWith("Begin", StringComparison.Ordinal))
                .ToList();
            // Without this, a type with no operation contracts would pass with nothing checked.
            Assert.NotEmpty(operations);

            foreach (MethodInfo operation in operations)
            {
                // Only an attribute placed on the method itself is found. When it is null, the
                // DataContractSerializer overload is used.
                var format = (XmlSerializerFormatAttribute)operation.GetCustomAttributes(typeof(XmlSerializerFormatAttribute), false).FirstOrDefault();
                // Each parameter type and the return type is treated as a message, except void.
                foreach (Type message in operation.GetParameters().Select(p => p.ParameterType).Concat(new[] { operation.ReturnType }).Where(t => t != typeof(void)))
                {
                    // The action URI only has to match between writing and reading.
                    TypedMessageConverter converter = format != null
                        ? TypedMessageConverter.Create(message, "urn:test/" + message.Name, format)
                        : TypedMessageConverter.Create(message, "urn:test/" + message.Name);
                    // The message is written to a string and parsed afresh each time it is needed,
                    // because a Message body can be read only once.
                    string written = converter.ToMessage(Sample(message, 0)).ToString();
                    object read = converter.FromMessage(ToMessage(written));
                    // The first write is compared with the write of the read-back object, so any
                    // value lost on reading shows up as a changed body.
                    Assert.Equal(Body(ToMessage(written)), Body(ToMessage(converter.ToMessage(read).ToString())));
                }
            }
        }

        private static string Body(Message message)
        {
            // Reading from the body contents leaves the headers out of the comparison.
            return message.GetReaderAtBodyContents().ReadOuterXml();
        }

        private static Message ToMessage(string written)
        {
            return Message.CreateMessage(XmlReader.Create(new StringReader(written)), int.MaxValue, MessageVersion.Default);
        }

        /// <summary>
        /// An instance with every public field and settable property set to a value that is not
        /// the default, collections holding one element, three levels deep.
        /// </summary>
        private static object Sample(Type type, int depth)
        {
            if (type == typeof(string) || type == typeof(object)) return "sample";
            if (type == typeof(byte[])) return new byte[] { 1, 2, 3 };
            if (type == typeof(bool)) return true;
            if (type == typeof(Guid)) return new Guid("6c5a2a1e-0b9e-4f5e-9b1a-2f1d3c4b5a69");
            if (type == typeof(DateTime)) return new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            if (type == typeof(TimeSpan)) return TimeSpan.FromSeconds(90);
            // Takes the value Enum.GetValues lists last.
            if (type.IsEnum) return Enum.GetValues(type).Cast<object>().Last();
            // Gives 7 converted to the primitive type, e.g. 7 for int and 7.0 for double.
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(7, type);
            // Leaf types are handled above this cap, so they are always set. An object reached at
            // depth 4 is null, so objects are built at depths 0 through 3.
            if (depth > 3 || type.IsAbstract || type.IsInterface) return null;
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), 1);
                array.SetValue(Sample(type.GetElementType(), depth + 1), 0);
                return array;
            }

            // Passing true allows a non-public parameterless constructor.
            object instance = Activator.CreateInstance(type, true);
            // A type implementing ICollection<T> gets one sampled element through IList, and its
            // own members are left unset.
            Type element = type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>)).Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
            if (element != null)
            {
                ((IList)instance).Add(Sample(element, depth + 1));
                return instance;
            }

            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(instance, Sample(field.FieldType, depth + 1));
            }

            // Only writable, non-indexer properties are set, after the public fields.
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                property.SetValue(instance, Sample(property.PropertyType, depth + 1));
            }

            // A value chosen among typed elements names its element in the member the choice identifier gives.
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.IsDefined(typeof(XmlChoiceIdentifierAttribute), false)))
            {
                // An object-typed member was given the string "sample", so the identifier is set
                // to the enum member named after the element declared for string. This runs after
                // the property loop and so overwrites the identifier's earlier value.
                string choice = property.GetCustomAttributes(typeof(XmlElementAttribute), false).Cast<XmlElementAttribute>().First(e => e.Type == typeof(string) && string.IsNullOrEmpty(e.DataType)).ElementName;
                PropertyInfo identifier = type.GetProperty(((XmlChoiceIdentifierAttribute)property.GetCustomAttributes(typeof(XmlChoiceIdentifierAttribute), false)[0]).MemberName);
                identifier.SetValue(instance, Enum.Parse(identifier.PropertyType, choice));
            }

            return instance;
        }
    }
}
