/*
 * Checks that folding a failed result into a good one makes the target fail and take over the
 * failed result's result code and error messages.
 */
using SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data;
using Xunit;

namespace SimCentral.Client.IConfig.NuGet.ASB.Tests
{
    public class ArchestrAResultTests
    {
        [Fact]
        public void ConcatenatingAFailedResultFailsTheTargetAndAddsItsErrors()
        {
            ArchestrAResult target = ResultFactory.MakeGoodResult();
            // The code 5 is carried over, so the target's final ResultCode must be 5.
            ArchestrAResult failed = ResultFactory.MakeResult(5);
            failed.ErrorMessages = new[] { "broken" };

            target.Concatenate(failed);

            Assert.False(target.Success);
            Assert.Equal(new[] { "broken" }, target.ErrorMessages);
            Assert.Equal(5, target.ResultCode);
        }
    }
}
