/*
 * Checks that each data-contract message type of the contract assembly survives a
 * DataContractSerializer round trip. Every concrete class marked [DataContract] is found by
 * reflection. Fill gives each of its data members a non-default value, and Sample chooses that
 * value by member type. Sample calls back into Fill for nested messages, with one less level of
 * depth each time. The object is written, read back and written again, and the two byte arrays
 * must match, so a member dropped on reading shows up as a difference in the second write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using NextGenServices.Contract.ISimSessionService.Messages;
using Xunit;

namespace NextGenServices.Contract.ISimSessionService.Tests
{
    public class MessageRoundTripTests
    {
        /// <summary>
        /// Non-public members are included because data members can be private fields or
        /// properties.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Every message kind of the contract, with each data member set to a value other than its
        /// default, comes back from the DataContractSerializer with the same members.
        /// </summary>
        [Fact]
        public void EveryMessageKindRoundTrips()
        {
            // Only types whose own declaration carries [DataContract] are taken, since the inherit
            // flag is false.
            var kinds = typeof(StatusMsg).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(DataContractAttribute), false))
                .ToList();
            // If the scan found nothing, the loop below would pass with no checks; this known type
            // must be among the kinds.
            Assert.Contains(typeof(UnitOfWorkMsg), kinds);

            foreach (var kind in kinds)
            {
                var message = Fill(kind, 1);
                // A serializer is built per kind because the kind is its root type.
                var serializer = new DataContractSerializer(kind);
                var sent = Write(serializer, message);
                object received;
                using (var stream = new MemoryStream(sent))
                {
                    received = serializer.ReadObject(stream);
                }

                // The type name is the failure message, so a failing assertion names the message
                // type.
                Assert.True(sent.SequenceEqual(Write(serializer, received)), kind.Name);
            }
        }

        /// <summary>
        /// ToArray copies the whole buffer whatever the stream's position, so the result is the
        /// complete serialized message.
        /// </summary>
        private static byte[] Write(DataContractSerializer serializer, object message)
        {
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, message);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Depth limits nesting: Fill(kind, 1) fills nested messages through Fill(type, 0), whose
        /// own message-typed members get null.
        /// </summary>
        private static object Fill(Type type, int depth)
        {
            // A message without a parameterless constructor is made the way the serializer makes it.
            var message = type.GetConstructor(Members, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : FormatterServices.GetUninitializedObject(type);
            // Only members with [DataMember] set directly on them are filled.
            foreach (var field in type.GetFields(Members).Where(f => f.IsDefined(typeof(DataMemberAttribute), false)))
            {
                field.SetValue(message, Sample(field.FieldType, field.Name, depth));
            }

            foreach (var property in type.GetProperties(Members).Where(p => p.IsDefined(typeof(DataMemberAttribute), false)))
            {
                var value = Sample(property.PropertyType, property.Name, depth);
                // For a collection property with no setter, the sample's items are added to the
                // list the getter returns. If that is not an IList, the property stays as the
                // constructor left it.
                if (property.CanWrite)
                {
                    property.SetValue(message, value);
                }
                else if (property.GetValue(message) is IList list)
                {
                    foreach (var item in (IEnumerable)value)
                    {
                        list.Add(item);
                    }
                }
            }

            return message;
        }

        private static object Sample(Type type, string name, int depth)
        {
            var nullable = Nullable.GetUnderlyingType(type);
            // A nullable member gets the sample of its underlying type; for example, int? gets 7.
            if (nullable != null) return Sample(nullable, name, depth);
            if (type == typeof(string)) return name + "-value";
            if (type == typeof(bool)) return true;
            if (type == typeof(int)) return 7;
            // The value exceeds int.MaxValue (2147483647), so a member that kept only 32 bits
            // would not come back equal.
            if (type == typeof(long)) return 7000000001L;
            if (type == typeof(double)) return 2.5;
            // The enum's last declared value is used.
            if (type.IsEnum) return Enum.GetValues(type).Cast<object>().Last();
            if (type == typeof(byte[])) return new byte[] { 1, 2, 3 };
            if (type == typeof(MemoryStream)) return new MemoryStream(new byte[] { 4, 5, 6 });
            if (type.IsArray)
            {
                // Arrays get one element, sampled from the element type under the same name and
                // depth.
                var array = Array.CreateInstance(type.GetElementType(), 1);
                array.SetValue(Sample(type.GetElementType(), name, depth), 0);
                return array;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dictionary = (IDictionary)Activator.CreateInstance(type);
                var arguments = type.GetGenericArguments();
                // For example, a Dictionary<string, int> member named "Map" gets the single entry
                // "Map-key-value" → 7.
                dictionary.Add(Sample(arguments[0], name + "-key", depth), Sample(arguments[1], name, depth));
                return dictionary;
            }

            // Any IList type is created with its parameterless constructor and given one element,
            // typed by its first generic argument.
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                list.Add(Sample(type.GetGenericArguments()[0], name, depth));
                return list;
            }

            // A message inside a message (a unit of work's items, a simulation's flowsheet) is
            // filled one level deep.
            return depth > 0 ? Fill(type, depth - 1) : null;
        }
    }
}
