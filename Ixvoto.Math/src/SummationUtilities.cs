using Ixvoto.Utilities;

namespace Ixvoto.Math
{
    public static class SummationUtilities
    {
        public static int SumOf1ToN(int n)
        {
            // The bound keeps n*(n+1) well inside int range. For example, n = 999 gives 999000.
            AssertUtilities.IsTrue(n < 1000); // just to make sure it doesn't blow up
            // For example, n = 4 gives 4*5/2 = 10.
            return (n * (n + 1)) / 2;
        }
    }
}
