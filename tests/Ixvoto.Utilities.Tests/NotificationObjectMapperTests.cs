/*
 * Checks that DependsOn attributes become a map from each source property to the properties that
 * depend on it. It also checks that a change event naming no property raises nothing through the
 * mappings, while a change of a mapped source raises its dependant.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixvoto.Utilities.NotificationObjects;
using Xunit;

namespace Ixvoto.Utilities.Tests
{
    public class NotificationObjectMapperTests
    {
        private sealed class Mapped : NotificationObjectMapper
        {
            /// <summary>
            /// Two attributes on one property, one of them naming two sources, all map to the same
            /// dependant.
            /// </summary>
            [DependsOn("A")]
            [DependsOn("B", "C")]
            public int Total => 0;

            public static Dictionary<string, List<string>> Mapping => GetPropertiesMapping<Mapped>();

            public void Map(PropertyChangedEventArgs args)
            {
                // All three mapping calls run for each change, yet a change of A must raise Total
                // only once in all.
                MappedPropertyChanged(Mapping, args);
                MappedMethodInvoke(GetMethodsMapping<Mapped>(), args);
                DynamicMappedPropertyChanged(Mapping, args, "Valve");
            }
        }

        [Fact]
        public void EveryDependsOnOfAPropertyMapsItsSources()
        {
            var mapping = Mapped.Mapping;
            Assert.Equal(new[] { "Total" }, mapping["A"]);
            Assert.Equal(new[] { "Total" }, mapping["B"]);
            Assert.Equal(new[] { "Total" }, mapping["C"]);
        }

        [Fact]
        public void AChangeOfAllPropertiesIsIgnoredByTheMappings()
        {
            var mapped = new Mapped();
            var changed = new List<string>();
            mapped.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // A null name means all properties changed; the mappings raise nothing for it.
            mapped.Map(new PropertyChangedEventArgs(null));
            mapped.Map(new PropertyChangedEventArgs("A"));

            Assert.Equal(new[] { "Total" }, changed);
        }
    }
}
