/*
 * Makes the property inspector's calls directly against a server: variable rows subscribing and
 * writing values, the main flowsheet's monitor and its Favorite filter, a refused rename, and
 * solved-status badges on the rows and on the inspector. Models are taken from the client data
 * model's open simulation, and Monitoring supplies the monitoring service the inspector is given.
 * Results are read back through the server managers or through the client objects once each change
 * has reached them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Messaging;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.Test.API;
using SimCentral.Client.ViewModel.PropertyInspector;
using SimCentral.Scripting.Interface;
using Xunit;
using static Ixvoto.Utilities.Entities.BrowseFilters;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// The desktop's property inspector (051 ModelPropertyInspectorViewModel and its variable rows), through the calls
    /// it and its rows make on the client data model and the monitoring service.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_solved_valves_DP_row_reads_kPa_and_specified_and_80_typed_in_it_gives_an_outlet_pressure_of_520()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var models = sc.GetService<IModelManager>();
                string feed = await models.AddModel(sim, null, "Lib:process.Feed", 0, 0, 60000);
                string valve = await models.AddModel(sim, null, "Lib:process.Valve", 100, 0, 60000);
                await sc.GetService<IConnectorManager>().AddConnectionModel(sim, null, feed + ".Out", valve + ".In", "Lib:process.Stream", 120000);
                var variables = sc.GetService<IVariableManager>();
                // Inputs and values pair up by position: feed P 600, feed W 10, valve DP 50.
                string[] inputs = { feed + ".Out.P", feed + ".Out.W", valve + ".DP" };
                foreach (string input in inputs)
                {
                    // Each input is specified on its own before the values are set together.
                    Assert.True(await variables.SetVariableSpecification(sim, input, true));
                }

                // The first element 600.0 makes the whole array double.
                Assert.True(await variables.SetVariableValue(sim, inputs, new[] { 600.0, 10, 50 }));

                // The inspector's monitor of the valve lists its variables; DP's row subscribes its data points.
                var model = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.Submodels.Single(m => m.Name == valve);
                var monitoring = Monitoring();
                monitoring.SetupMonitorForModel(model, IBrowseMonitors.IBrowse, true);
                var dp = await Until(() => Task.FromResult(model.Variables.FirstOrDefault(v => v.Name == "DP")));
                // DP's data points are subscribed before its units and Specified flag are read, as
                // the row does.
                monitoring.GenericSubscribeIDataPoints(dp);

                // The row's DisplayUnits and Specified box.
                Assert.Equal(("kPa", true), await Until(() => Task.FromResult((dp.GuiDisplayUnits, dp.ServerFixed)), row => row.ServerFixed));

                // As the row's Value takes "80".
                dp.GuiValue = 80;

                // The 80 written to GuiValue is expected at the server: 600 minus 80 gives the
                // outlet's 520.
                Assert.Equal(520.0, await Until(() => variables.GetVariableValue(sim, valve + ".Out.P"), value => 520.0.Equals(value)));
            });
        }

        [Fact]
        public async Task The_main_flowsheets_inspector_opens_on_its_monitored_flowsheet_and_its_Favorite_filter_reaches_that_monitor()
        {
            await WithServer(async sc =>
            {
                // The simulation's own view monitors its main flowsheet.
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                // The first added flowsheet is named FS1; the next wait lets it show among the
                // graphical flowsheets before monitoring starts.
                Assert.Equal("FS1", await sc.GetService<IFlowsheetManager>().AddFlowsheet(sim, 300, 100, 60000));
                await Until(() => Task.FromResult(flowsheet.GetGraphicalFlowsheets().FirstOrDefault()));
                var monitoring = Monitoring();

                // As the inspector's constructor and its IsFavoriteEnabled do.
                monitoring.SetupMonitorForMainFlowSheet(flowsheet, new Filter[0]);
                // Favorite is turned on after a setup with an empty filter list, and that monitor
                // is the one the assert inspects.
                monitoring.UpdateMonitorIfRunning(flowsheet, Filter.Favorite, true);

                var monitor = flowsheet.Monitoring.GetMonitorForType(IBrowseMonitors.ModelElements);
                // The monitor's filter is private, so it is read by reflection from the field
                // named filter; renaming that field breaks this line.
                var filter = (IDataAndIBrowse.Wrapper.Browsing.Filter.Filter)typeof(Monitor).GetField("filter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(monitor);
                Assert.Equal(new[] { "Favorite" }, filter.SelectedAttributes);

                // The restarted monitor lists the flowsheet's sub-flowsheet again: it is listed once (FS2, added after, is
                // listed after that list).
                await sc.GetService<IFlowsheetManager>().AddFlowsheet(sim, 500, 100, 60000);
                // The exact array needs FS1 once and FS2 after it, so a repeated FS1 from the
                // restarted monitor fails it.
                Assert.Equal(new[] { "FS1", "FS2" }, await Until(() => Task.FromResult(flowsheet.GetGraphicalFlowsheets().Select(f => f.Name).ToArray()), names => names.Contains("FS2")));
            });
        }

        [Fact]
        public async Task A_rename_to_a_name_taken_is_refused_with_the_servers_message_under_the_renames_request_id()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, _) = await SpecifiedValve(sc, 500, 10, 100);
                // The new feed takes the name Feed1, which the rename below asks for.
                await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Feed", 100, 0, 60000);
                var model = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.Submodels.Single(m => m.Name == valve);
                string refused = null;
                // Only a message under the key "rename 1" is kept, trimmed; other keys leave
                // refused as it was.
                ServerFactory.ClientDataAccess.ErrorMessageReceived += (key, message) => refused = key == "rename 1" ? message.Trim() : refused;

                // As the inspector's rename (IxvotoViewModelBase.SimObjectRename) asks it, not waiting: the task of a
                // refused change does not end.
                _ = model.UpdateValueOnServer("Rename", "Feed1", "rename 1");

                // The expected text joins the valve name, its old name and the name already taken.
                Assert.Equal(valve + ": Cannot change the name of Models '" + valve + "' to 'Feed1' because 'Feed1' already exists.", await Until(() => Task.FromResult(refused)));
            });
        }

        [Fact]
        public async Task A_solved_valves_specified_DP_row_reads_solved_with_no_error_and_a_loose_valves_rows_and_inspector_read_not_solved()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, _) = await SpecifiedValve(sc, 500, 10, 100);
                // A second valve with nothing specified or connected, whose rows are expected to
                // read not solved.
                string loose = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 100, 0, 60000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;

                // As 047's PropertyInspectorPane makes each inspector and 050's ModelPropertyInspectorView fills its grid.
                async Task<(ModelPropertyInspectorViewModel, VariableInspectorViewModel)> Inspect(string name)
                {
                    // Each inspector gets its own MessageBus, shared only with its own grid.
                    var bus = new MessageBus();
                    var model = flowsheet.Submodels.Single(m => m.Name == name);
                    var inspector = new ModelPropertyInspectorViewModel(ServerFactory.ClientDataModel, bus, model, Monitoring());
                    var grid = new VariableInspectorViewModel(ServerFactory.ClientDataModel, bus, Monitoring(), new DummyDispatcherInvoke());
                    grid.PopulateVariables(model);
                    // The grid is used once it lists five variable rows.
                    await Until(() => Task.FromResult(grid.VariableViewModels.Count()), count => count == 5);
                    return (inspector, grid);
                }

                var dp = (await Inspect(valve)).Item2.VariableViewModels.Single(row => row.Variable.Name == "DP");
                // Waits for SolvedStatus to be set, then checks that it is Solved with no error.
                Assert.Equal(("Solved", false, ModelErrorType.None), await Until(() => Task.FromResult((dp.SolvedStatus, dp.IsNotSolved, dp.ErrorType)), row => row.SolvedStatus != null));

                var (inspector, grid) = await Inspect(loose);
                // Every row of the loose valve must be NotSolved, both as error type and as flag.
                Assert.True(await Until(() => Task.FromResult(grid.VariableViewModels.All(row => row.ErrorType == ModelErrorType.NotSolved && row.IsNotSolved)), all => all));

                // A filter toggled, as a user does, reloads the grid and refreshes the inspector's badges.
                inspector.IsFavoriteEnabled = true;
                // Turned on then off, ending where it began, so the check below follows a reload
                // with no filter.
                inspector.IsFavoriteEnabled = false;
                // True because the loose valve's rows are not solved.
                Assert.True(inspector.IsVariablesNotSolved);
            });
        }

        /// <summary>The client's monitoring service, as the inspector is given it.</summary>
        private static IMonitoringService Monitoring()
        {
            // Resolved from the container's ServiceProvider.Instance, as each inspector and grid
            // here is given it.
            return Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<IMonitoringService>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance);
        }
    }
}
