using System;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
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
        public async Task The_main_flowsheets_inspector_opens_on_its_monitored_flowsheet_and_its_Favorite_filter_reaches_that_monitor()
        {
            await WithServer(async sc =>
            {
                // The simulation's own view monitors its main flowsheet.
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                var monitoring = Monitoring();

                // As the inspector's constructor and its IsFavoriteEnabled do.
                monitoring.SetupMonitorForMainFlowSheet(flowsheet, new Filter[0]);
                monitoring.UpdateMonitorIfRunning(flowsheet, Filter.Favorite, true);

                var monitor = flowsheet.Monitoring.GetMonitorForType(IBrowseMonitors.ModelElements);
                var filter = (IDataAndIBrowse.Wrapper.Browsing.Filter.Filter)typeof(Monitor).GetField("filter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(monitor);
                Assert.Equal(new[] { "Favorite" }, filter.SelectedAttributes);
            });
        }

        /// <summary>The client's monitoring service, as the inspector is given it.</summary>
        private static IMonitoringService Monitoring()
        {
            return Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<IMonitoringService>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance);
        }
    }
}
