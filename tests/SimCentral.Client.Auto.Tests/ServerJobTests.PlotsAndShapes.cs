/*
 * Drives the flowsheet's plot and shape features the way the palette and plot windows do. A
 * reference object or shape is created at the Dropped layout, and the test waits until it has a
 * positive ObjectId. Monitors and plot subscriptions are set up before variables are added or a
 * run starts. The trend and profile tests then check the points that arrive after a steady solve
 * or during a short dynamic run. The text box tests check the shape's text and layout after it is
 * created and after edits in this session. They also read it from a second session in its own
 * AppDomain and after the simulation is closed and opened again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>A flowsheet's trend, profile and shape, made as the desktop's palette and plot windows make them.</summary>
    public partial class ServerJobTests
    {
        /// <summary>
        /// Every drop in these tests is given this one static dictionary, so a call that changed it
        /// would change the layout of later drops.
        /// </summary>
        private static readonly Dictionary<string, double> Dropped = new Dictionary<string, double> { { "X", 200 }, { "Y", 50 }, { "Z", 0 }, { "Width", 36 }, { "Height", 32 }, { "Rotation", 0 } };

        [Fact]
        public async Task A_trends_pen_gets_points_from_a_dynamic_run()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                // The palette's trend drop; the trend window's monitor, a variable dropped on it and its points' subscription.
                Assert.True(flowsheet.CreateReferenceObject("TrendReference", Dropped, new Dictionary<string, string>(), new Dictionary<string, bool> { { "IsReference", true } }));
                // The wait is for a trend with a positive ObjectId, the server's key, before it is
                // monitored.
                var trend = await Until(() => Task.FromResult(flowsheet.Trends.FirstOrDefault(t => t.ObjectId > 0)));
                // The order matters: the trend is monitored, then the pen is added and waited for,
                // and only then is the plot subscription made, once the pen exists.
                monitoring.SetupMonitorForTrends(trend);
                Assert.True(trend.AddTrendTimeSeries(sim + ".Main." + valve + ".Out.P"));
                var pen = await Until(() => Task.FromResult(trend.TrendTimeSeriesCollection.FirstOrDefault(s => s.ObjectId > 0)));
                monitoring.SubscribeIDataForPlot(trend);

                var simulations = sc.GetService<ISimulationManager>();
                // After the switch to Dynamics the valve is specified again and the solve is
                // stopped before the 2 s run starts.
                await simulations.UpdateSimulationMode(sim, "Dynamics", 120000);
                await Specify(variables, sim, valve, 500, 10, 100);
                Assert.True(await simulations.TriggerStopSolve(sim, 60000));
                Assert.True(await simulations.RunDynamics(sim, 2.0, "s", new { Timeout = 120000 }));

                // Its points (0 to 2 s, a step of 0.1 s) come while it runs, and again from the history read.
                Assert.Equal(21, await Until(() => Task.FromResult(pen.Data.Count), n => n == 21));
                // The history read must not add points to the live ones: afterwards there must be
                // exactly 21 values, all 400.
                trend.ReadHistoryDataPoints();
                Assert.Equal(Enumerable.Repeat(400.0, 21), pen.Data.Select(p => p.Value));
            });
        }

        [Fact]
        public async Task A_profile_item_takes_a_variable()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, _) = await SpecifiedValve(sc, 500, 10, 100);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                // The palette's profile drop; the profile window's monitor gives the item a new profile has.
                Assert.True(flowsheet.CreateReferenceObject("ProfileReference", Dropped, new Dictionary<string, string>(), new Dictionary<string, bool> { { "IsReference", true } }));
                var profile = await Until(() => Task.FromResult(flowsheet.Profiles.FirstOrDefault(p => p.ObjectId > 0)));
                ServiceProvider.GetService<IMonitoringService>().SetupMonitorForProfiles(profile);
                // A new profile comes with an item of its own, so the test waits for that item
                // instead of creating one.
                var item = await Until(() => Task.FromResult(profile.ProfileItems.FirstOrDefault(i => i.ObjectId > 0)));

                // A variable dropped on the item in the profile window.
                item.SendUowMessageToCreateVariableItem(sim + ".Main." + valve + ".Out.P", "VariableItem");

                var variable = await Until(() => Task.FromResult(item.VariableItems.FirstOrDefault()));
                // The key and IsValidSimObject are compared as one tuple through ?. so a missing
                // item fails the equality check instead of throwing.
                Assert.Equal((sim + ".Main." + valve + ".Out.P", true), (variable?.VariableKey, variable?.IsValidSimObject));
            });
        }

        [Fact]
        public async Task A_profile_item_gets_a_point_per_variable_after_a_solve_and_in_Dynamics()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                // The profile window's monitor and its points' subscription; two variables dropped on the item.
                Assert.True(flowsheet.CreateReferenceObject("ProfileReference", Dropped, new Dictionary<string, string>(), new Dictionary<string, bool> { { "IsReference", true } }));
                var profile = await Until(() => Task.FromResult(flowsheet.Profiles.FirstOrDefault(p => p.ObjectId > 0)));
                monitoring.SetupMonitorForProfiles(profile);
                // The plot subscription is made before the variables are dropped on the item, so
                // their points can arrive once they are added.
                monitoring.SubscribeIDataForPlot(profile);
                var item = await Until(() => Task.FromResult(profile.ProfileItems.FirstOrDefault(i => i.ObjectId > 0)));
                item.SendUowMessageToCreateVariableItem(sim + ".Main." + valve + ".In.P", "VariableItem");
                item.SendUowMessageToCreateVariableItem(sim + ".Main." + valve + ".Out.P", "VariableItem");
                // Points renders the item's data as (X,Value) pairs joined by a semicolon. In.P is
                // added before Out.P, so (1,600);(2,500) reads In.P at 600 and Out.P at 500.
                Task<string> Points() => Task.FromResult(string.Join(";", item.Data.Select(p => $"({p.XValue},{p.Value})")));

                Assert.True(await variables.SetVariableValue(sim, valve + ".In.P", 600));
                // After In.P is set to 600 on the solved valve, the item must show the new inlet
                // point and the outlet at 500.
                Assert.Equal("(1,600);(2,500)", await Until(Points, p => p == "(1,600);(2,500)"));

                var simulations = sc.GetService<ISimulationManager>();
                await simulations.UpdateSimulationMode(sim, "Dynamics", 120000);
                await Specify(variables, sim, valve, 700, 10, 100);
                Assert.True(await simulations.TriggerStopSolve(sim, 60000));
                Assert.True(await simulations.RunDynamics(sim, 1.0, "s", new { Timeout = 120000 }));
                // After one second of Dynamics with the inlet specified at 700, only the first
                // point is checked exactly; the second point only has to be present.
                Assert.StartsWith("(1,700);(2,", await Until(Points, p => p.StartsWith("(1,700);(2,")));
            });
        }

        [Fact]
        public async Task A_text_box_dropped_on_the_canvas_is_listed_with_its_text()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;

                // As the palette's text box drop (048's DragDropTextboxInstantiator).
                Assert.True(flowsheet.CreateObject("Shape", "Textbox_Content", Dropped, new Dictionary<string, string> { { "Text", "Enter Text here" } }));

                // With the server's key, by which the canvas's changes of it are applied.
                var shape = await Until(() => Task.FromResult(flowsheet.GetShapes().FirstOrDefault()));
                // A positive ObjectId shows that the shape carries the server's key. Both values
                // are read through ?. so a missing shape fails the assertion.
                Assert.Equal((true, "Enter Text here"), (shape?.ObjectId > 0, shape?.GetSValue("Text")));
            });
        }

        [Fact]
        public async Task A_text_box_moved_resized_and_retyped_on_the_canvas_reads_so_in_its_session_and_a_second_one()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                Assert.True(flowsheet.CreateObject("Shape", "Textbox_Content", Dropped, new Dictionary<string, string> { { "Text", "Enter Text here" } }));
                var shape = await Until(() => Task.FromResult(flowsheet.GetShapes().FirstOrDefault(s => s.ObjectId > 0)));
                // The second session runs in a separate AppDomain created with this domain's
                // setup, so it keeps its own static client state. The domain is unloaded in
                // finally even if an assertion fails.
                var domain = AppDomain.CreateDomain("second session", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    var second = (SecondSession)domain.CreateInstanceAndUnwrap(typeof(SecondSession).Assembly.FullName, typeof(SecondSession).FullName);
                    // Before any edit, both sessions must read the shape the same way; the
                    // expected string is passed so that OpenedShape can wait for it.
                    Assert.Equal(Read(shape), second.OpenedShape(sim, Read(shape)));

                    // As the text box's node does it: its place and size set and sent by 048's ServerWriter (the
                    // shape's item of the flowsheet's unit of work), its text by the shape's update.
                    (shape.OffsetX, shape.OffsetY, shape.Width, shape.Height) = (260, 90, 150, 40);
                    var layout = new Dictionary<string, double> { { "X", 260 }, { "Y", 90 }, { "Width", 150 }, { "Height", 40 }, { "Rotation", 0 } };
                    // The style-change message, built from the layout with a null first argument,
                    // is the only item of the unit of work the flowsheet sends.
                    await flowsheet.RequestServerUpdate(flowsheet.CreateUow(new[] { shape.GenerateItemMsgForStyleChange(null, layout, new Dictionary<string, string>()) }));
                    shape.UpdateShape(new Dictionary<string, string> { { "Text", "Pump area" } }, null);

                    // Read formats a shape as X,Y then WidthxHeight then Text, so 260, 90, 150, 40
                    // and Pump area read as this string.
                    const string moved = "260,90 150x40 Pump area";
                    Assert.Equal(moved, await Until(() => Task.FromResult(Read(shape)), read => read == moved));
                    // The second session must reach the same string, which shows that both the
                    // layout and the text edits were stored on the server.
                    Assert.Equal(moved, second.OpenedShape(sim, moved));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            });
        }

        [Fact]
        public async Task A_text_box_is_listed_with_its_text_once_its_simulation_is_opened_again()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                string sim = await simulations.CreateSim("tester", null, 120000);
                Assert.True(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.CreateObject("Shape", "Textbox_Content", Dropped, new Dictionary<string, string> { { "Text", "Enter Text here" } }));
                // Named as a text box, which the canvas (048's MonitorShapes) shows as one.
                Assert.Contains("Textbox_", (await Until(() => Task.FromResult(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.GetShapes().FirstOrDefault(s => s.ObjectId > 0)))).Name);

                // The simulation is closed and opened again, so the shape is read from the
                // reopened simulation.
                Assert.True(await simulations.CloseSimulation(sim, false, 120000));
                Assert.True(await simulations.OpenSimulation(sim, 120000));
                // OpenSims is searched again on each try instead of reusing the flowsheet object
                // from before the close.
                var shape = await Until(() => Task.FromResult(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.GetShapes().FirstOrDefault()));
                Assert.Equal("Enter Text here", shape?.GetSValue("Text"));
            });
        }

        /// <summary>A shape's place, size and text as a session reads them.</summary>
        private static string Read(ISimShape shape) => $"{shape.OffsetX},{shape.OffsetY} {shape.Width}x{shape.Height} {shape.GetSValue("Text")}";

        public sealed partial class SecondSession
        {
            /// <summary>The shape as this session reads it, once it reads <paramref name="expected"/> (or after two minutes).</summary>
            public string OpenedShape(string sim, string expected) => Read(sim, flowsheet => ServerJobTests.Read(flowsheet.GetShapes().Single()), expected);
        }
    }
}
