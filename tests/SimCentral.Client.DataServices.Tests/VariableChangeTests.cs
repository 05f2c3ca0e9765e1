using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using Xunit;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>
    /// A variable changed through the client's model against the server program, and its value read back (one class
    /// with the other server jobs, which share the client's statics and so run one at a time).
    /// </summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_value_set_through_the_clients_variable_is_the_servers()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                // As the simulation's view and the valve's property inspector do.
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                monitoring.SetupMonitorForSimulation(flowsheet.Sim);
                monitoring.SetupMainFlowsheetMonitor(flowsheet.Sim);
                flowsheet.RequestCreate(ValveAt(50));
                var valve = WaitFor(() => flowsheet.Submodels.FirstOrDefault(m => m.FullModelType == "Lib:process.Valve"), server);
                Assert.True(monitoring.SetupMonitorForModel(valve));
                var dp = WaitFor(() => valve.GetVariable("DP"), server);

                // As the variable's cell does when the user enters a value.
                Assert.True(dp.GuiSetValue(75).Wait(60000));

                // Read back as 049's VariableManager.GetVariableValue does, through the client's direct access.
                var request = "{\"InterfaceName\":\"IVariableManager\",\"MethodName\":\"GetVariableValue\",\"UowMsg\":null,\"Parameters\":[\"" + flowsheet.Sim.Name + "\",[\"Valve1.DP\"],null],\"Timeout\":30000}";
                WaitFor(() => access.RequestDirectAccess(request).Result is var answer && answer.Contains("\"Value\":\"[75.0]\"") ? answer : null, server);
            });
        }
    }
}
