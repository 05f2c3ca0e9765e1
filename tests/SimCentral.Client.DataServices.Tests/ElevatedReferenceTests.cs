using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Test.API;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;
using static SimCentral.Client.DataServices.Tests.ClientSession;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>A model's elevated references against the server program (one class with the other server jobs).</summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_models_elevated_reference_to_its_submodels_grouped_variable_reaches_the_client_with_the_variables_key_and_its_group_and_follows_a_rename_after_which_the_variable_is_set_through_the_client()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var (model, variable, reference, group) = ModelHoldingAValveWithItsDPInAGroup(server, flowsheet);
                Assert.Equal((variable.ObjectId, group), (reference.ReferenceObject?.ObjectId ?? 0, reference.Group));

                // Renamed, the model's reference follows: it names the valve's DP under the new name.
                Assert.True(model.UpdateValueOnServer("Rename", "Unit", null).Wait(60000));
                server.WaitFor(() => model.Name == "Unit" && reference.ReferencedObjectPrimaryKey == "Unit.Valve1.DP" ? reference : null);

                // The valve's DP set after the rename is the server's Unit.Valve1.DP, and the reference shows it.
                Assert.True(variable.GuiSetValue(93.75).Wait(60000));
                ServerValue(server, access, flowsheet, "Unit.Valve1.DP", "[93.75]");
                server.WaitFor(() => Equals(reference.ServerValue, "93.75") ? reference : null);
            });
        }

        [Fact]
        public void A_value_entered_in_a_models_elevated_reference_is_the_servers_and_its_Fixed_box_shows_the_specification_it_sets()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var (model, _, reference, _) = ModelHoldingAValveWithItsDPInAGroup(server, flowsheet);

                // As the property grid's value cell sends it (051's DataReferenceHelper.UpdateVariableReference).
                var edit = reference.UpdateReferenceObject(null, new Dictionary<string, double> { { "Value", 21.75 } }, new Dictionary<string, bool> { { "IsSetByUser", true } }, null);
                Assert.True(edit.Wait(60000) && edit.Result);
                ServerValue(server, access, flowsheet, model.Name + ".Valve1.DP", "[21.75]");

                // As its Fixed box sends it (051's ElevatedReferenceViewModel.Fixed), which then shows the reference's ServerFixed.
                Assert.False(reference.ServerFixed);
                edit = reference.UpdateReferenceObject(null, null, new Dictionary<string, bool> { { "Fixed", true } });
                Assert.True(edit.Wait(60000) && edit.Result);
                server.WaitFor(() => reference.ServerFixed ? reference : null);
            });
        }

        /// <summary>
        /// In the model editor, the valve type's DP put in a group of its own; a new model type holding a valve dropped on
        /// the flowsheet (monitored as the desktop opens it), its property inspector monitoring it: the model, its valve's
        /// DP, its elevated reference and the group.
        /// </summary>
        private static (IModel, IVariable, IElevatedReference, string) ModelHoldingAValveWithItsDPInAGroup(ServerProcess server, IFlowsheet flowsheet)
        {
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
            var monitoring = ServiceProvider.GetService<IMonitoringService>();
            monitoring.SetupMonitorForSimulation(flowsheet.Sim);
            monitoring.SetupMainFlowsheetMonitor(flowsheet.Sim);
            var drop = ValveAt(50);
            drop.FullName = "Lib:process." + unit.Name;
            flowsheet.RequestCreate(drop);
            var model = server.WaitFor(() => flowsheet.Submodels.FirstOrDefault(m => m.ObjectId > 0));

            Assert.True(monitoring.SetupMonitorForModel(model, IBrowseMonitors.IBrowse, true));
            var variable = server.WaitFor(() => model.Submodels.SingleOrDefault()?.GetVariable("DP"));
            var reference = server.WaitFor(() => model.GetElevatedReferenceContainer().FirstOrDefault(), 120);
            return (model, variable, reference, group.Name);
        }

        /// <summary>Waits until the server's value of the variable reads as given (049's VariableManager.GetVariableValue).</summary>
        private static void ServerValue(ServerProcess server, IClientDataAccess access, IFlowsheet flowsheet, string variable, string value) =>
            server.WaitFor(() => HelperDirectAccess.Execute("IVariableManager", "GetVariableValue", new object[] { flowsheet.Sim.Name, new[] { variable }, null }, access, 30000).Result
                is var answer && answer.Value == value ? answer : null);
    }
}
