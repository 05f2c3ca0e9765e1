using System;
using System.Linq;
using System.Windows.Controls;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Tests;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The Open Simulation dialog (047's ApplicationMenuView over its view model) on a simulation saved and closed on the
    /// server program (059), started with the test's own licence setup: its grid's rows, selection and edits as the
    /// dialog's triggers send them.
    /// </summary>
    [Collection("ServerFactory")]
    public class ApplicationMenuTests
    {
        [Fact]
        public void ASavedClosedSimulationIsListedSelectedAndOpened()
        {
            WithSavedSimulation((server, client, menu, listed) =>
            {
                menu.SelectedRowCommand.Execute(new[] { listed });
                menu.SimOpenCommand.Execute(null);

                server.WaitFor(() => client.Model.OpenSims.FirstOrDefault(s => s.Name == listed.Name));
            });
        }

        [Fact]
        public void ARenameWhenTheNameCellsEditEndsReachesTheServer()
        {
            WithSavedSimulation((server, client, menu, listed) =>
            {
                menu.SelectedRowCommand.Execute(new[] { listed });
                var nameCell = new DataGridTemplateColumn { Header = "Name" };
                menu.SimEditInfoCommand.Execute(new DataGridCellEditEndingEventArgs(nameCell, null, new TextBox { Text = " Plant " }, DataGridEditAction.Commit));

                // The server's list, asked for again.
                client.Access.ListSims();
                server.WaitFor(() => client.Model.AllSims.FirstOrDefault(s => s.Name == "Plant"));
            });
        }

        private static void WithSavedSimulation(Action<ServerProcess, ClientSession, ApplicationMenuViewModel, ISimulation> job)
        {
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            using (var client = new ClientSession(server, "SimCentral.Client.DataServices"))
            {
                var simulation = client.NewSimulation();
                client.Access.CloseSim(simulation, false);
                server.WaitFor(() => client.Model.OpenSims.Count == 0 ? client.Model : null);

                // The dialog's view model asks for the server's list as it is made.
                var menu = new ApplicationMenuViewModel(client.Model, null, () => null);
                job(server, client, menu, server.WaitFor(() => menu.Simulations.FirstOrDefault(s => s.Name == simulation.Name)));
            }
        }
    }
}
