/*
 * Checks that a model's input error is cleared when a variable reports an input error and then
 * withdraws it.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    public class VariableStateTests : Session
    {
        [Fact]
        public void TheModelIsClearedWhenTheLastInputErrorOfAVariableThatNeedsNoChangeGoes()
        {
            var model = new ModelInstance(null, "M1", (NameKey)null, null);
            var variable = new VariableInstance(model, "H", "Real");

            // The true then false pair raises and then removes the variable's only child input
            // error, and the model built with no owner must end with no input error.
            variable.ChildInputErrorChanged(true);
            variable.ChildInputErrorChanged(false);

            Assert.False(model.ErrorState.HasInputError);
        }
    }
}
