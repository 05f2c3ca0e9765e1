/*
 * Drives a variable reference on a flowsheet canvas against a live server and checks what other
 * readers see. The first test drops a reference to a valve's DP, moves it through the canvas
 * writer, and reads the new place from a second session in its own AppDomain and from the exported
 * simulation. The second test builds the drag text of a tree row, drops it as a reference, and
 * checks its unit before and after the simulation is closed and opened again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.Service;
using SimCentral.Client.ViewModel.SimManager;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>A variable reference on the flowsheet canvas: moved by its node, and dropped from the simulation manager's tree.</summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_variable_reference_moved_on_the_canvas_reads_its_new_place_in_the_exported_simulation_and_in_a_second_session()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string valve = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                // The drop point: X 240 and Y 60 are what the second session is expected to read
                // before the move.
                var dropped = new Dictionary<string, double> { { "X", 240 }, { "Y", 60 }, { "Z", 0 }, { "Rotation", 0 } };
                Assert.True(flowsheet.CreateReference(dropped, new Dictionary<string, string>(), valve + ".DP", "kPa"));
                // Only a reference with a positive ObjectId is taken, so the wait ends once the
                // created reference has an id.
                var reference = await Until(() => Task.FromResult(flowsheet.GetVariableReferences().FirstOrDefault(r => r.ObjectId > 0)));
                // A separate AppDomain with this domain's setup information gives a second client
                // session in the same process; only strings pass between the two.
                var domain = AppDomain.CreateDomain("second session", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    var second = (SecondSession)domain.CreateInstanceAndUnwrap(typeof(SecondSession).Assembly.FullName, typeof(SecondSession).FullName);
                    // Checked before the move, so the later read shows that the change travelled
                    // rather than that the session started at the new place.
                    Assert.Equal("240,60", second.Reference(sim, "240,60"));

                    // As the reference's node (SimVarRefViewModel) moves it: queued on the canvas's writer, not awaited.
                    (reference.OffsetX, reference.OffsetY) = (410, 220);
                    // The returned task is discarded; whether the queued change reached the server
                    // is judged only by what the second session reads next.
                    _ = new ServerWriter(flowsheet, new ItemMsgGeneratorForGraphicalUpdates()).QueueModelForGraphicalChange(reference);

                    Assert.Equal("410,220", second.Reference(sim, "410,220"));
                }
                finally
                {
                    // Unloaded in finally, so a failed assert inside does not leave the second
                    // session's domain loaded.
                    AppDomain.Unload(domain);
                }

                // Matched by LocalName so the export's namespace does not matter; Single fails if
                // the export holds no Reference element or more than one.
                var exported = (await Exported(sc, sim)).Descendants().Single(e => e.Name.LocalName == "Reference");
                // X and Y are joined as "X,Y", the same shape the second session returns, so 410
                // and 220 give "410,220".
                Assert.Equal("410,220", $"{exported.Elements().Single(e => e.Name.LocalName == "X").Value},{exported.Elements().Single(e => e.Name.LocalName == "Y").Value}");
            });
        }

        [Fact]
        public async Task A_valves_DP_dropped_from_the_simulation_managers_tree_shows_kPa_and_does_after_the_simulation_is_opened_again()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                string sim = await simulations.CreateSim("tester", null, 120000);
                string valve = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;

                // The tree's row of DP, with its data points subscribed as the tree shows them.
                var model = flowsheet.Submodels.Single(m => m.Name == valve);
                var monitoring = Monitoring();
                monitoring.SetupMonitorForModel(model, IBrowseMonitors.IBrowse, true);
                var dp = (Variable)await Until(() => Task.FromResult(model.Variables.FirstOrDefault(v => v.Name == "DP")));
                monitoring.GenericSubscribeIDataPoints(dp);
                await Until(() => Task.FromResult(dp.GuiDisplayUnits));
                var row = new VariableViewModel(dp, ServerFactory.ClientDataModel, null, null);

                // As 051's DoDragDropBehavior drags the row and 048's DropItemAsReferenceFromSimManagerHandler drops it.
                string text = DragDropService.GetVariableDragContent(dp, row.OriginalPrimaryKey, row.Value ?? "");
                // The drag text is parsed back into the owning model and the variable that
                // CreateReference is then given.
                var dropped = VariableReferenceHelper.GetReferenceData(text, flowsheet).Value;
                var point = new Dictionary<string, double> { { "X", 150 }, { "Y", 60 }, { "Z", 0 }, { "Rotation", 0 } };
                Assert.True(flowsheet.CreateReference(point, new Dictionary<string, string>(), dropped.owningModelInfo, dropped.variable));

                // The unit its box shows, and its own unit as each session's copy of it carries it.
                Assert.Equal(("kPa", "kPa"), await Until(() => Task.FromResult((ShownUnit(flowsheet), flowsheet.GetVariableReferences().FirstOrDefault()?.GetSValue("VarRefUnit"))), units => units.Item1 == "kPa"));

                Assert.True(await simulations.CloseSimulation(sim, false, 120000));
                Assert.True(await simulations.OpenSimulation(sim, 120000));
                // The flowsheet is looked up again after the reopen rather than reused, so the
                // unit is read from the reopened simulation.
                Assert.Equal("kPa", await Until(() => Task.FromResult(ShownUnit(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet)), unit => unit == "kPa"));
            });
        }

        /// <summary>The unit the box of the flowsheet's variable reference shows (048's VariableReferenceViewModel).</summary>
        private static string ShownUnit(IFlowsheet flowsheet)
        {
            // Returns null until a reference with a positive ObjectId exists, which keeps a unit
            // check waiting rather than failing on a missing reference.
            var reference = flowsheet.GetVariableReferences().FirstOrDefault(r => r.ObjectId > 0);
            return reference == null ? null : new VariableReferenceViewModel(reference, null, null).SelectedUnit;
        }

        public sealed partial class SecondSession
        {
            /// <summary>The place of the main flowsheet's variable reference as this session reads it, once it reads <paramref name="expected"/> (or after two minutes).</summary>
            public string Reference(string sim, string expected) => Read(sim, flowsheet =>
            {
                // Single throws if this session sees no reference or more than one, so a read only
                // succeeds on the flowsheet's one reference.
                var reference = flowsheet.GetVariableReferences().Single();
                // Formatted as "X,Y", for example "240,60", so it compares as text with expected.
                return $"{reference.OffsetX},{reference.OffsetY}";
            }, expected);
        }
    }
}
