using HydraulicDLL;
using Xunit;

namespace HydraulicDLL.Tests
{
    public class PackingHydraulicTests
    {
        [Fact]
        public void Smoke()
        {
            var p = new PackingHydraulic { Param1 = 0, Param2 = 1.0, Param3 = 1.0, Param4 = 1, Param5 = 1, Param6 = 1, Param7 = 1000, Param8 = 0.01, Param9 = 1, Param10 = 70 };
            p.CalcStart();
            Assert.NotNull(p.Param16);
        }
    }
}
