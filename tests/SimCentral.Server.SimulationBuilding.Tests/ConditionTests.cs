/*
 * Adds a Switch model to a Process-template simulation and sets its Mode parameter. It registers
 * variable X's IsT alternative as referenced by the IsT condition. It then runs the condition's
 * update with a mocked handler in the static ModelHelpers.ModelEventHandlers and verifies which
 * variable slot was reported as added.
 */
using System.Linq;
using Moq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    /// <summary>A model of the test's library (Data/conditions.libx) whose variable X takes another type when its condition turns.</summary>
    public class ConditionTests : Session
    {
        public ConditionTests()
            : base("conditions.libx")
        {
        }

        [Fact]
        public void TurnedOnAlternativeReportsTheSlotItRetyped()
        {
            var simulation = (NewCode.Simulation)NewSimulation();
            var flowsheet = (NewCode.Flowsheet)simulation.MainIFlowsheet;
            flowsheet.AddModelInstance("Lib:conditions.Switch", new GraphicalProperties(), SessionId, "S1");
            // The first element of S1's model array is the instance whose parameters and
            // conditions are driven.
            var model = flowsheet.Model.Models.Single(m => m.Name == "S1").Arr.Element[0];
            // Mode is set to 1 before the condition is re-evaluated.
            flowsheet.FindParameter("S1.Mode").UpdateInstanceValue(1, simulation, model);
            var isT = (NewCode.Condition)model.Conditions.Single(c => c.Name == "IsT");
            var temperatureX = ((LmModelBase)model.SourceModelType).VariableDictionary["X"].Single(v => v.ConditionName == "IsT");
            // Without this reference, the condition's type would not link to X's alternative.
            isT.Type.AddReferencedBy(temperatureX.ObjectId, ReferenceByType.ConditionVariableReference);
            var handler = new Mock<IModelEventHandler>();
            // This hook is static and shared, so it is cleared right after the update to keep
            // other tests from notifying the mock.
            ModelHelpers.ModelEventHandlers = new[] { handler.Object };

            isT.UpdateValueAndReference(model, simulation);
            ModelHelpers.ModelEventHandlers = null;

            handler.Verify(h => h.OnVariableAdded(model, 0), Times.Once()); // X, not the last slot Y
        }
    }
}
