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
    /// <summary>A variable dropped on the canvas, and a sub-flowsheet's and a phase envelope's block moved by their nodes.</summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_variable_dropped_on_the_canvas_is_listed_among_the_flowsheets_variable_references()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string valve = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;

                // As 048's DropItemAsReferenceFromSimManagerHandler drops a variable (the drop point's doubles).
                var dropped = new Dictionary<string, double> { { "X", 150 }, { "Y", 60 }, { "Z", 0 }, { "Rotation", 0 } };
                Assert.True(flowsheet.CreateReference(dropped, new Dictionary<string, string>(), valve + ".DP", "kPa"));

                var reference = await Until(() => Task.FromResult(flowsheet.GetVariableReferences().FirstOrDefault(r => r.ObjectId > 0)));
                Assert.Equal(valve + ".DP", reference?.PlacableName);
            });
        }

        [Fact]
        public async Task A_sub_flowsheets_block_moved_on_the_canvas_reads_its_new_place_in_a_second_session()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                Assert.Equal("FS1", await sc.GetService<IFlowsheetManager>().AddFlowsheet(sim, 300, 100, 60000));
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                var block = await Until(() => Task.FromResult(flowsheet.GetGraphicalFlowsheets().FirstOrDefault()));
                await MovedInASecondSession(sim, "FS1", block, new SimGraphicalFlowsheetViewModel(flowsheet, block, null, new ServerWriter(flowsheet, new ItemMsgGeneratorForGraphicalUpdates()), null));
            });
        }

        [Fact]
        public async Task A_phase_envelope_moved_on_the_canvas_reads_its_new_place_in_a_second_session()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                // As 048's DragDropPhaseEnvelopeInstantiator drops it.
                var dropped = new Dictionary<string, double> { { "X", 700 }, { "Y", 400 }, { "Z", 0 }, { "Width", 300 }, { "Height", 200 }, { "Rotation", 0 } };
                Assert.True(flowsheet.CreateObject("PhaseEnvelope", null, dropped, new Dictionary<string, string>()));
                var diagram = await Until(() => Task.FromResult(flowsheet.GetPhaseEnvelopes().FirstOrDefault(d => d.ObjectId > 0)));
                await MovedInASecondSession(sim, diagram.Name, diagram, new SimPhaseEnvelopeViewModel(diagram, new ServerWriter(flowsheet, new ItemMsgGeneratorForGraphicalUpdates()), null, null));
            });
        }

        /// <summary>
        /// The block read in a second session with the simulation open, then moved by its node as the canvas moves it
        /// (048's ServerWriter sends the move), and read in that session at its new place.
        /// </summary>
        private static async Task MovedInASecondSession(string sim, string name, IGraphicalObject block, SimGraphicalObjectViewModel node)
        {
            var domain = AppDomain.CreateDomain("second session", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var second = (SecondSession)domain.CreateInstanceAndUnwrap(typeof(SecondSession).Assembly.FullName, typeof(SecondSession).FullName);
                string before = $"{block.OffsetX},{block.OffsetY}";
                Assert.Equal(before, second.Place(sim, name, before));

                (node.OffsetX, node.OffsetY) = (520, 240);

                Assert.Equal("520,240", second.Place(sim, name, "520,240"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public sealed partial class SecondSession
        {
            /// <summary>
            /// The place of the main flowsheet's sub-flowsheet or phase envelope of that name as this session reads it,
            /// once it reads <paramref name="expected"/> (or after two minutes).
            /// </summary>
            public string Place(string sim, string name, string expected) => Read(sim, flowsheet =>
            {
                var block = flowsheet.GetGraphicalFlowsheets().Cast<IGraphicalObject>().Concat(flowsheet.GetPhaseEnvelopes()).Single(b => b.Name == name);
                return $"{block.OffsetX},{block.OffsetY}";
            }, expected);
        }
    }
}
