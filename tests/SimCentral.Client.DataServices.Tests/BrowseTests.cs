using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using Xunit;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>A flowsheet's browse monitor against the server program (one class with the other server jobs).</summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_heat_curve_added_to_the_flowsheet_arrives_in_its_diagrams_with_its_key()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                // As the simulation's view monitors its flowsheet; the heat curve's drop sends its item with its place.
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                monitoring.SetupMonitorForSimulation(flowsheet.Sim);
                monitoring.SetupMainFlowsheetMonitor(flowsheet.Sim);
                var doubles = new Dictionary<string, double> { { "X", 50 }, { "Y", 50 } };
                access.UpdateUnitOfWork(((SimObject)flowsheet).GenerateUowForCreatingReference("HeatCurve", doubles, new Dictionary<string, string>(), null));

                var heatCurve = server.WaitFor(() => flowsheet.GetHeatCurves().FirstOrDefault());
                Assert.True(heatCurve.ObjectId > 0);
                Assert.Equal("HC1", heatCurve.Name);
                // Its specification comes with it (the server's default number of points).
                Assert.Equal(20, heatCurve.NumberOfEvaluationPoints);
            });
        }
    }
}
