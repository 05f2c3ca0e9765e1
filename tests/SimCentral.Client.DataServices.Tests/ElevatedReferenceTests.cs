using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using Xunit;
using static SimCentral.Client.DataServices.Tests.ClientSession;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>A model's elevated references against the server program (one class with the other server jobs).</summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_models_elevated_reference_to_its_submodels_grouped_variable_reaches_the_client_with_the_variables_key_and_its_group_and_follows_a_rename()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                // In the model editor, the valve type gets a group, and its DP is put in it.
                var process = ServerFactory.ClientDataModel.LibraryManager.Libraries.Single(l => l.Name == "process");
                var valve = server.WaitFor(() => process.Models.FirstOrDefault(m => m.Name == "Valve"));
                var dp = server.WaitFor(() => valve.Variables.FirstOrDefault(v => v.Name == "DP"), 180);
                Assert.True(valve.CreateObject("Group"));
                var group = server.WaitFor(() => valve.Groups.FirstOrDefault());
                Assert.True(dp.UpdateValueOnServer("Group", group.Name).Wait(60000));
                server.WaitFor(() => dp.Group == group.Name ? dp : null);

                // A new model type with a valve in it, added to the flowsheet.
                var standard = process.Models.Select(m => m.Name).ToList();
                Assert.True(process.CreateItemType("Model").Wait(60000));
                var unit = server.WaitFor(() => process.Models.FirstOrDefault(m => !standard.Contains(m.Name)));
                Assert.True(unit.CreateObject("Model", "Lib:process.Valve"));
                server.WaitFor(() => unit.Submodels.FirstOrDefault());
                var drop = ValveAt(50);
                drop.FullName = "Lib:process." + unit.Name;
                flowsheet.RequestCreate(drop);
                var model = server.WaitFor(() => flowsheet.Submodels.FirstOrDefault(m => m.ObjectId > 0));

                // The model's property inspector monitors it; its elevated reference names the valve's DP, in its group.
                Assert.True(ServiceProvider.GetService<IMonitoringService>().SetupMonitorForModel(model, IBrowseMonitors.IBrowse, true));
                var variable = server.WaitFor(() => model.Submodels.SingleOrDefault()?.GetVariable("DP"));
                var reference = server.WaitFor(() => model.GetElevatedReferenceContainer().FirstOrDefault(), 120);
                Assert.Equal((variable.ObjectId, group.Name), (reference.ReferenceObject?.ObjectId ?? 0, reference.Group));

                // Renamed, the model's reference follows: it names the valve's DP under the new name.
                Assert.True(model.UpdateValueOnServer("Rename", "Unit", null).Wait(60000));
                server.WaitFor(() => reference.ReferencedObjectPrimaryKey == "Unit.Valve1.DP" ? reference : null);
            });
        }
    }
}
