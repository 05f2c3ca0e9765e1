using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using Xunit;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Tests
{
    public class ContractRoundTripTests
    {
        public static IEnumerable<object[]> ServiceContracts()
        {
            yield return new object[] { typeof(Consumers.Runtime.V1.Contracts.IASBIData) };
            yield return new object[] { typeof(Consumers.Runtime.V2.Contracts.IASBIDataV2) };
            yield return new object[] { typeof(Consumers.Browse.V1.Contracts.IASBIBrowse) };
            yield return new object[] { typeof(Consumers.Browse.V2.Contracts.IBrowseHierarchies) };
            yield return new object[] { typeof(Consumers.Browse.V3.Contracts.IBrowseHierarchies) };
            yield return new object[] { typeof(Consumers.Base.V2.Contracts.IArchestrAService) };
            yield return new object[] { typeof(Consumers.Base.V3.Contracts.IArchestrAService) };
        }

        [Theory]
        [MemberData(nameof(ServiceContracts))]
        public void EveryRequestAndResponseOfTheServiceRoundTripsThroughTheDataContractSerializer(Type serviceContract)
        {
            var operations = serviceContract.GetInterfaces().Concat(new[] { serviceContract })
                .SelectMany(t => t.GetMethods())
                .Where(m => m.GetCustomAttributes(typeof(OperationContractAttribute), false).Length > 0 && !m.Name.StartsWith("Begin", StringComparison.Ordinal))
                .ToList();
            Assert.NotEmpty(operations);

            var messages = operations.SelectMany(m => m.GetParameters().Select(p => p.ParameterType).Concat(new[] { m.ReturnType })).Where(t => t != typeof(void)).Distinct();
            foreach (Type message in messages)
            {
                object original = Sample(message, 0);
                string written = Write(original);
                object read = new DataContractSerializer(message).ReadObject(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(written)));
                Assert.Equal(written, Write(read));
            }
        }

        private static string Write(object value)
        {
            var stream = new MemoryStream();
            new DataContractSerializer(value.GetType()).WriteObject(stream, value);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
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
            if (type.IsEnum) return Enum.GetValues(type).Cast<object>().Last();
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(7, type);
            if (depth > 3 || type.IsAbstract || type.IsInterface) return null;

            object instance = Activator.CreateInstance(type, true);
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

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                property.SetValue(instance, Sample(property.PropertyType, depth + 1));
            }

            return instance;
        }
    }
}
