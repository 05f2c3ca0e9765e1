using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using Xunit;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>A model's browse monitor against the server program (one class with the other server jobs).</summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_valves_ports_reach_the_client_model_through_the_property_inspectors_browse_monitor()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                flowsheet.RequestCreate(ValveAt(50));
                var valve = WaitFor(() => flowsheet.Submodels.FirstOrDefault(m => m.ObjectId > 0), server);

                // As the model's property inspector (051's ModelPropertyInspectorViewModel) does.
                Assert.True(monitoring.SetupMonitorForModel(valve, IBrowseMonitors.IBrowse, true));

                // A port comes with its variables.
                Assert.True(WaitFor(() => valve.GetPortInstance("In")?.GetVariable("P"), server).ObjectId > 0);
                Assert.NotNull(valve.GetPortInstance("Out"));
            });
        }
    }
}
