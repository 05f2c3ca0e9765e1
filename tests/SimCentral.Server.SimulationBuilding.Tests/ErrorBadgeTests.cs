/*
 * Drives ErrorBadgeSvc directly with a default Variable and a callback that counts parent errors
 * up on true and down on false.
 */
using NewCode;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    /// <summary>A model's error badges: one flag per element of each variable, counted on the model's parent.</summary>
    public class ErrorBadgeTests
    {
        [Fact]
        public void AnErrorPastTheStoredElementsIsKeptAtItsElementAndCountedOnceOnTheParent()
        {
            var badges = new ErrorBadgeSvc(null);
            var variable = default(Variable);
            var parentErrors = 0;

            // Each flagged element calls back with true once: element 0 brings the count to 1, and
            // element 2, beyond the stored elements, brings it to 2.
            badges.PropagateVariableError(true, ref variable, 0, 0, hasError => parentErrors += hasError ? 1 : -1);
            badges.PropagateVariableError(true, ref variable, 0, 2, hasError => parentErrors += hasError ? 1 : -1);

            Assert.True(badges.IsVariableElementInError(0, 2));
            Assert.Equal(2, parentErrors);
            // Reset calls back with false for each flagged element, so the count returns to 0.
            badges.ResetVariableError(ref variable, hasError => parentErrors += hasError ? 1 : -1);
            Assert.Equal(0, parentErrors);
        }
    }
}
