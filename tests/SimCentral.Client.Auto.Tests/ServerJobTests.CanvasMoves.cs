using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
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
    }
}
