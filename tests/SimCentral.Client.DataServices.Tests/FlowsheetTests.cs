/*
 * Builds the unit of work that the flowsheet makes when a model is dropped onto an existing
 * connector, with no server involved. A mocked data access is registered in ServerFactory and
 * captures the message; the asserts then read the connector geometry from it.
 */
using System.Collections.Generic;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Interfaces;
using Xunit;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>
    /// A model dropped on a connector, as the flowsheet sends it (one class with the other jobs that set the
    /// client's data access).
    /// </summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_model_dropped_on_a_connector_with_a_target_port_length_ends_the_old_connector_at_it_and_starts_the_new_one_there()
        {
            UnitOfWorkMsg sent = null;
            var access = new Mock<IClientDataAccess>();
            // Only the last message sent is kept, and the asserts expect the drop to produce
            // exactly the one they read.
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(u => sent = u);
            // The model mock returns the same access, so flowsheet code that reaches the access
            // through the model also sends to the capture.
            ServerFactory.Register(access.Object, Mock.Of<IClientDataModel>(m => m.ClientDataAccess == access.Object), Mock.Of<IClientCallbacks>());
            try
            {
                var simulation = new Simulation("Sim1", 7, null);
                var flowsheet = new Flowsheet(simulation, "Main");
                simulation.MainFlowsheet = flowsheet;
                var connector = new ConnectorInstance(flowsheet, "S1");
                var canvas = new ConnectorGraphicalObject(connector, "ParentCanvas");
                connector.GraphicalObjects.Add(canvas);
                // The old connector ends at X 100 and has a target port length of 25; both values
                // must move to the new connector.
                canvas.SetDValue("EndPointPositionX", 100);
                canvas.SetDValue("TargetPortLength", 25);
                flowsheet.Connectors.Add(connector);

                // Dirty binds the model's In to the existing S1 and New asks for a connector from
                // its Out to Sink1.In. With the model at X 50, S1's end is pulled back to 50.
                flowsheet.CreateModelAndConnector("Model", "Lib.Valve", new Dictionary<string, double> { ["X"] = 50, ["Y"] = 0 }, null, new List<string>(),
                    new Dictionary<string, string> { ["Dirty"] = "In&S1", ["New"] = "Out&Sink1.In" });

                Assert.Equal(50, sent.DirtyItems[0].Doubles["EndPointPositionX"]);
                // The new connector is read at index 1. It starts at the drop's 50 and ends at
                // S1's old 100, and it carries the 25 under its graphics-prefixed key.
                Assert.Equal((50.0, 100.0, 25.0), (sent.NewItems[1].Doubles["StartPointPositionX"], sent.NewItems[1].Doubles["EndPointPositionX"], sent.NewItems[1].Doubles["GD:ParentCanvas:TargetPortLength"]));
            }
            finally
            {
                // ServerFactory is static, so the mocks are cleared here or later tests of the
                // class would see them.
                ServerFactory.Reset();
            }
        }
    }
}
