using Xunit;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>A model's browse monitor against the server program (one class with the other server jobs).</summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_valves_ports_reach_the_client_model_through_its_browse_monitor()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var valve = MonitoredValve(server, flowsheet);
                // A port's variables come with it (the valve's monitor asks for the model with its submodels and ports).
                Assert.True(WaitFor(() => valve.GetPortInstance("In")?.GetVariable("P"), server).ObjectId > 0);
                Assert.NotNull(valve.GetPortInstance("Out"));
            });
        }
    }
}
