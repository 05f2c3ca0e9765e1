using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.Test.API;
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
                var valve = MonitoredValve(server, flowsheet);
                var dp = server.WaitFor(() => valve.GetVariable("DP"));

                // As the variable's cell does when the user enters a value.
                Assert.True(dp.GuiSetValue(75).Wait(60000));

                // Read back through the client's direct access, as 049's VariableManager.GetVariableValue does.
                server.WaitFor(() => HelperDirectAccess.Execute("IVariableManager", "GetVariableValue", new object[] { flowsheet.Sim.Name, new[] { "Valve1.DP" }, null }, access, 30000).Result
                    is var answer && answer.Value == "[75.0]" ? answer : null);
            });
        }

        [Fact]
        public void The_servers_value_after_a_change_comes_back_into_the_clients_variable_through_its_IData_subscription()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var valve = MonitoredValve(server, flowsheet);
                var dp = server.WaitFor(() => valve.GetVariable("DP"));

                // As the flowsheet's table does for a variable it shows (048's VariableValueProvider).
                ServiceProvider.GetService<IMonitoringService>().GenericSubscribeIDataPoints(dp);
                Assert.True(dp.GuiSetValue(75).Wait(60000));
                server.WaitFor(() => dp.GuiValue == 75 ? dp : null, 180);
            });
        }
    }
}
