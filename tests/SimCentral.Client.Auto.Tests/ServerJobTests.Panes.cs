/*
 * Checks what the desktop's Snapshot Manager, History Manager and optimization set editor would
 * read from the client data model after changes on the server. Each test makes a simulation,
 * mostly the specified valve, and triggers one action through the data model or a service. It then
 * waits through Until for the model's collections to fill before comparing names, counts and
 * values. The History Manager test also checks the exported simulation and the server's rejection
 * message for an out-of-range multiple.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using Xunit;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// The desktop's Snapshot Manager, History Manager and optimization set editor, through the client data model their
    /// view models read.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_snapshot_of_a_solved_simulation_is_listed_solved_with_its_mode_and_date()
        {
            await WithServer(async sc =>
            {
                var (sim, _, _) = await SpecifiedValve(sc, 500, 10, 100);
                var simulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);
                // The range starts one minute before the snapshot request, and its upper bound is
                // read only after the snapshot is listed, so the creation time has to fall between
                // the two.
                DateTime before = DateTime.Now.AddMinutes(-1);
                Assert.True(simulation.CreateSnapshot());

                var snapshot = (Snapshot)await Until(() => Task.FromResult(simulation.Snapshots.FirstOrDefault()));

                // IsSolved and the mode are compared as one tuple, so a failure reports both
                // values together.
                Assert.Equal((true, SimulationMode.Process), (snapshot.IsSolved, snapshot.SimulationMode));
                Assert.InRange(snapshot.CreatedDate, before, DateTime.Now);
            });
        }

        [Fact]
        public async Task In_dynamics_the_history_configurations_Fast_Medium_and_Slow_are_listed()
        {
            await WithServer(async sc =>
            {
                var (sim, _, _) = await SpecifiedValve(sc, 500, 10, 100);
                // The configurations are read only after the switch to Dynamics, and their values
                // are compared only once the count reaches 3.
                await sc.GetService<ISimulationManager>().UpdateSimulationMode(sim, "Dynamics", 120000);
                var configurations = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).HistoryConfigurations.Configurations;

                await Until(() => Task.FromResult(configurations.Count), count => count == 3);

                // The expected list is in the order the configurations are listed, each one given
                // as a name and its point count.
                Assert.Equal(new[] { ("Fast", 300), ("Medium", 570), ("Slow", 600) }, configurations.Select(c => (c.Name, c.NumberOfPoints)));
            });
        }

        [Fact]
        public async Task A_History_Manager_edit_of_Fasts_multiple_and_points_is_applied_by_the_server_and_listed()
        {
            await WithServer(async sc =>
            {
                var (sim, _, _) = await SpecifiedValve(sc, 500, 10, 100);
                await sc.GetService<ISimulationManager>().UpdateSimulationMode(sim, "Dynamics", 120000);
                var configurations = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).HistoryConfigurations.Configurations;
                var fast = await Until(() => Task.FromResult(configurations.FirstOrDefault(c => c.Name == "Fast")));

                // As the History Manager's UpdateConfigurationCommand sends "Fast Multiple 2" and "Fast NumberOfPoints 400".
                fast.Update("Multiple", "2", Guid.NewGuid().ToString());
                fast.Update("NumberOfPoints", "400", Guid.NewGuid().ToString());

                Assert.Equal((2, 400), await Until(() => Task.FromResult((fast.Multiple, fast.NumberOfPoints)), listed => listed == (2, 400)));
                var exported = (await Exported(sc, sim)).Descendants().Single(e => e.Name.LocalName == "Collection" && (string)e.Attribute("Name") == "Fast");
                // The exported Fast collection's child values, joined in document order, must read
                // 400 then 2, that is the points before the multiple.
                Assert.Equal("400 2", string.Join(" ", exported.Elements().Select(e => e.Value)));

                // Out of range (Fast above Medium's 10): the server's message comes back under the edit's key.
                string rejected = null;
                // The handler keeps a message only when the key is Fast 20 and otherwise keeps its
                // old value, so replies to other edits cannot overwrite it. It is attached before
                // the edit is sent.
                ServerFactory.ClientDataAccess.ErrorMessageReceived += (key, message) => rejected = key == "Fast 20" ? message.Trim() : rejected;
                fast.Update("Multiple", "20", "Fast 20");
                Assert.Equal("Fast multiple can not be greater than the Medium multiple.", await Until(() => Task.FromResult(rejected)));
            });
        }

        [Fact]
        public async Task The_optimization_set_editors_monitor_lists_each_variable_added()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string valve = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
                var simulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);
                var sets = simulation.GetSimulationOptimizationSets();
                Assert.True(await sets.CreateOptimizationSet());
                var set = await Until(() => Task.FromResult(sets.OptimizationSets.FirstOrDefault()));

                // The editor's monitor; the editor adds a variable by its full name.
                Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<IMonitoringService>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance).SetupMonitorForOptimizationSetVariable(set);
                foreach (string variable in new[] { ".In.P", ".DP" })
                {
                    // Each variable is sent by its full name: sim, main flowsheet name, valve,
                    // then the suffix such as .In.P. The listed keys checked below start at the
                    // valve name.
                    Assert.True(await set.CreateOptimizerVariable(sim + "." + simulation.MainFlowsheet.Name + "." + valve + variable));
                }

                await Until(() => Task.FromResult(set.Variables.Count), count => count == 2);

                // Both the keys and their order are compared, so the variables must be listed in
                // the order they were added.
                Assert.Equal(new[] { valve + ".In.P", valve + ".DP" }, set.Variables.Select(v => v.VariablePrimaryKey));
            });
        }
    }
}
