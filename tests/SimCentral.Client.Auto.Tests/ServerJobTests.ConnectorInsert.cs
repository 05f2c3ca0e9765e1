using System.Threading.Tasks;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// A model inserted into a connector (IConnectorManager.AddSISOConnectionModel), used by the very next calls.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task AddSISOConnectionModel_inserts_a_valve_into_a_connector_and_the_outlet_is_solved_through_it()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                string product = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Product", 400, 0, 60000);
                var connectors = sc.GetService<IConnectorManager>();
                string connector = await connectors.AddConnector(sim, null, valve + ".Out", product + ".In", 120000);

                // The new valve's ports by its model's name, the connector's outlet moved to its inlet.
                await connectors.AddSISOConnectionModel(sim, null, "Lib:process.Valve", null, "Valve.In&" + connector, "Valve.Out&" + product + ".In", 200, 0, 120000);
                // Its drop specified and set by the very next calls, as after an AddModel.
                Assert.True(await variables.SetVariableSpecification(sim, "Valve2.DP", true, 60000));
                Assert.True(await variables.SetVariableValue(sim, "Valve2.DP", 25.0));

                Assert.Equal(375.0, await variables.GetVariableValue(sim, product + ".In.P"));
            });
        }
    }
}
