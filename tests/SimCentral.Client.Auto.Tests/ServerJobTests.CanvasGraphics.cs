using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.Service;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>A model's block and a connector's route on the flowsheet canvas, as the canvas's nodes draw and change them.</summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_valve_dropped_on_the_flowsheet_has_its_block_where_dropped_and_moved_it_reads_so_in_a_second_session()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                // As the palette's drop of a valve.
                flowsheet.RequestCreate(new GraphicalContainerInfo
                {
                    FullName = "Lib:process.Valve",
                    Type = "Model",
                    GraphicalDoubles = new Dictionary<string, double> { { "X", 120 }, { "Y", 60 }, { "Z", 0 }, { "Rotation", 0 }, { "Width", 50 }, { "Height", 68 }, { "InitialWidth", 100 }, { "InitialHeight", 118 } },
                    Strings = new Dictionary<string, string>(),
                });

                // The block's graphic (048's MonitorModels makes the node from it).
                var block = await Until(() => Task.FromResult(flowsheet.Submodels.FirstOrDefault(m => m.ObjectId > 0)?.GetGraphicalObject("ParentCanvas")));
                Assert.Equal("120,60 50x68 0", Block(block));
                var domain = AppDomain.CreateDomain("second session", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    var second = (SecondSession)domain.CreateInstanceAndUnwrap(typeof(SecondSession).Assembly.FullName, typeof(SecondSession).FullName);
                    Assert.Equal("120,60 50x68 0", second.Block(sim, "120,60 50x68 0"));

                    // As the block's node moves, sizes and turns it, over the canvas's writer.
                    var node = new ModelReferenceViewModel(block, new ServerWriter(flowsheet, new ItemMsgGeneratorForGraphicalUpdates()), null, null, null);
                    (node.OffsetX, node.OffsetY, node.UnitWidth, node.UnitHeight, node.RotateAngle) = (333, 177, 80, 90, 90);

                    Assert.Equal("333,177 80x90 90", second.Block(sim, "333,177 80x90 90"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            });
        }

        [Fact]
        public async Task A_connectors_bend_point_is_on_its_graphic_in_a_second_session_and_after_the_simulation_is_opened_again()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                string sim = await simulations.CreateSim("tester", null, 120000);
                var models = sc.GetService<IModelManager>();
                await models.AddModel(sim, null, "Lib:process.Feed", 0, 0, 60000);
                await models.AddModel(sim, null, "Lib:process.Valve", 200, 0, 60000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                // As the canvas's connector drawn from port to port (the info 046's DiagramConnectorUtilities gives).
                flowsheet.RequestCreate(new GraphicalContainerInfo
                {
                    Type = "Model",
                    GraphicalDoubles = new Dictionary<string, double>(),
                    Strings = new Dictionary<string, string> { { "Implementation", "Connector" }, { "FromPort", "Feed1.Out" }, { "ToPort", "Valve1.In" } },
                });
                var connector = await Until(() => Task.FromResult(flowsheet.Connectors.FirstOrDefault(c => c.ObjectId > 0)));
                var domain = AppDomain.CreateDomain("second session", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    var second = (SecondSession)domain.CreateInstanceAndUnwrap(typeof(SecondSession).Assembly.FullName, typeof(SecondSession).FullName);
                    // Open, with the connector listed.
                    second.Route(sim, null);

                    // As its node gives it the route that keeps bend points (048's UpdateConnectorRoute, over the canvas's
                    // writer), then stores the one the user made on its graphic (SaveIntermediatePoints).
                    var graphic = ((IGraphicalContainer)connector).GetGraphicalObject("ParentCanvas");
                    graphic.GraphicStylePair["Route"] = "DamBuster";
                    await new ServerWriter(flowsheet, new ItemMsgGeneratorForGraphicalUpdates()).QueueModelForGraphicalChange(graphic);
                    await graphic.UpdateGraphicalObject(null, null, new Dictionary<string, double> { { "IntermediatePointPositionX0", 120 }, { "IntermediatePointPositionY0", 80 } });

                    Assert.Equal("DamBuster 120,80", second.Route(sim, "DamBuster 120,80"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }

                Assert.True(await simulations.CloseSimulation(sim, false, 120000));
                Assert.True(await simulations.OpenSimulation(sim, 120000));
                Assert.Equal("DamBuster 120,80", await Until(() => Task.FromResult(Route(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet)), route => route == "DamBuster 120,80"));
            });
        }

        /// <summary>A block's place, size and rotation as a session reads them from its graphic.</summary>
        private static string Block(IGraphicalObject block) => $"{block.OffsetX},{block.OffsetY} {block.Width}x{block.Height} {block.RotateAngle}";

        /// <summary>The route and bend points of the flowsheet's connector, as a session reads them from its graphic.</summary>
        private static string Route(IFlowsheet flowsheet)
        {
            var graphic = (IConnectorGraphicalObject)((IGraphicalContainer)flowsheet.Connectors.Single()).GetGraphicalObject("ParentCanvas");
            return $"{graphic.Route} {string.Join(",", graphic.ConnectorProperties.IntermediatePointsCoordinates)}";
        }

        public sealed partial class SecondSession
        {
            /// <summary>The valve's block as this session reads it, once it reads <paramref name="expected"/> (or after two minutes).</summary>
            public string Block(string sim, string expected) => Read(sim, flowsheet => ServerJobTests.Block(flowsheet.Submodels.Single().GetGraphicalObject("ParentCanvas")), expected);

            /// <summary>The connector's route and bend points as this session reads them, once they are <paramref name="expected"/> (or after two minutes).</summary>
            public string Route(string sim, string expected) => Read(sim, ServerJobTests.Route, expected);
        }
    }
}
