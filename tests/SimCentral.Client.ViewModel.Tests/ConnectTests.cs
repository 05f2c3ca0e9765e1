/*
 * Drives the connection models pane and the user profile panel by switching what their mocked
 * sources return and then raising the matching PropertyChanged. The pane is expected to show the
 * active simulation's connection models, moving its browse monitor from the old simulation to the
 * new one. The panel is expected to follow the Connect connection status for its user details and
 * for whether sign-out is enabled.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Ixvoto.Utilities.IBrowse;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.Connect;
using SimCentral.Client.ViewModel.Connect;
using SimCentral.Client.ViewModel.ConnectionModels;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The connection models pane and the user profile panel follow what they show: the active
    /// simulation's connection models (through their browse monitor) and the Connect sign-in.
    /// </summary>
    public class ConnectTests
    {
        [Fact]
        public void ConnectionModelsAreMonitoredForTheActiveSimulationOnly()
        {
            var model = new Mock<IClientDataModel>();
            // The simulations are real objects built over this mocked model, which has an empty
            // open list.
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var first = new Simulation("Sim1", 1, model.Object);
            var second = new Simulation("Sim2", 2, model.Object);
            model.SetupGet(m => m.ActiveSimulation).Returns(first);
            var monitoring = new Mock<IMonitoringService>();

            // The pane is built while the first simulation is active, so its monitor is set up for
            // that one.
            var pane = new ConnectionModelsViewModel(model.Object, monitoring.Object);
            Assert.Same(first.ConnectionModels, pane.ConnectionModels);
            // The stub is switched before the event is raised, so the pane reads the second
            // simulation when it reacts.
            model.SetupGet(m => m.ActiveSimulation).Returns(second);
            model.Raise(m => m.PropertyChanged += null, new PropertyChangedEventArgs("ActiveSimulation"));

            Assert.Same(second.ConnectionModels, pane.ConnectionModels);
            // The first simulation should have its monitor set up once and removed once, and the
            // second set up once; a repeat on either would fail.
            monitoring.Verify(m => m.GenericSetupMonitorForObject<ISimulationConnectionModel>(first, IBrowseMonitors.SimulationConnectionModelChildren), Times.Once);
            monitoring.Verify(m => m.GenericUnsubscribeMonitorForObject<ISimulationConnectionModel>(first, IBrowseMonitors.SimulationConnectionModelChildren), Times.Once);
            monitoring.Verify(m => m.GenericSetupMonitorForObject<ISimulationConnectionModel>(second, IBrowseMonitors.SimulationConnectionModelChildren), Times.Once);
        }

        [Fact]
        public void TheProfileShowsTheSignedInUserAndSignsOutThroughConnect()
        {
            var connect = new Mock<IAVEVAConnect>();
            // While disconnected, sign-out is expected to be disabled and the user name to be
            // empty.
            connect.SetupGet(c => c.ConnectionStatus).Returns(ConnectionStatus.Disconnected);
            connect.Setup(c => c.SignOut()).Returns(Task.CompletedTask);
            var panel = new UserProfilePanelViewModel(connect.Object);
            Assert.False(panel.SignOutCommand.CanExecute(null));
            Assert.Equal(string.Empty, panel.UserName);

            connect.SetupGet(c => c.ConnectionStatus).Returns(ConnectionStatus.Connected);
            // The tuple's fourth item is expected as the user name and its second as MelnovoId;
            // its stream is null.
            connect.Setup(c => c.GetUserInfo()).Returns(("tenant", "ada@example.com", "u1", "Ada", (Stream)null));
            // Only the status change is raised; the panel is expected to read the user info itself
            // in response.
            connect.Raise(c => c.PropertyChanged += null, new PropertyChangedEventArgs("ConnectionStatus"));

            Assert.Equal("Ada", panel.UserName);
            Assert.Equal("ada@example.com", panel.MelnovoId);
            Assert.Contains("Ada", panel.ProfileButtonTooltip);
            Assert.True(panel.SignOutCommand.CanExecute(null));
            panel.SignOutCommand.Execute(null);
            connect.Verify(c => c.SignOut(), Times.Once);
        }
    }
}
