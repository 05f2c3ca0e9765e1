using System.IO;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Tests;
using SimCentral.Client.ViewModel.SimulationTemplates;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// A new simulation from the template start page (050's SimulationTemplateView over its view model), against the
    /// server program (059) started with the test's own licence setup.
    /// </summary>
    [Collection("ServerFactory")]
    public class NewSimulationTests
    {
        [Fact]
        public void TheStartPageListsTheServersTemplatesAndOneCreatesASimulationThatTheClientOpens()
        {
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            {
                // Installed as an installer would: the program's simulation template.
                var templates = Directory.CreateDirectory(Path.Combine(server.Repository, "SimulationTemplates")).FullName;
                File.Copy(Path.Combine(ServerProcess.Output, "SimulationTemplates", "Process.xml"), Path.Combine(templates, "Process.xml"));
                using (var client = new ClientSession(server, "SimCentral.Client.DataServices"))
                {
                    // As the shell does once connected (ActWhenClientConnected): the server's templates.
                    ServiceProvider.GetService<IMonitoringService>().SetupMonitorForSimulationTemplates(client.Model.SimulationTemplates);
                    var startPage = new SimulationTemplatesTabViewModel(client.Model);
                    var template = server.WaitFor(() => startPage.SimulationTemplatesCollection.FirstOrDefault(t => t.SimulationTemplate.Id == "Process"));

                    startPage.SimulationTemplateViewModel.CreateSimulationCommand.Execute(template.SimulationTemplate);

                    var simulation = server.WaitFor(() => client.Model.OpenSims.FirstOrDefault());
                    Assert.Equal("Sim 1", simulation.SimName);
                }
            }
        }
    }
}
