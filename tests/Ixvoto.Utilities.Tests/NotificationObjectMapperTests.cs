using System.Collections.Generic;
using Ixvoto.Utilities.NotificationObjects;
using Xunit;

namespace Ixvoto.Utilities.Tests
{
    public class NotificationObjectMapperTests
    {
        private sealed class Mapped : NotificationObjectMapper
        {
            [DependsOn("A")]
            [DependsOn("B", "C")]
            public int Total => 0;

            public static Dictionary<string, List<string>> Mapping => GetPropertiesMapping<Mapped>();
        }

        [Fact]
        public void EveryDependsOnOfAPropertyMapsItsSources()
        {
            var mapping = Mapped.Mapping;
            Assert.Equal(new[] { "Total" }, mapping["A"]);
            Assert.Equal(new[] { "Total" }, mapping["B"]);
            Assert.Equal(new[] { "Total" }, mapping["C"]);
        }
    }
}
