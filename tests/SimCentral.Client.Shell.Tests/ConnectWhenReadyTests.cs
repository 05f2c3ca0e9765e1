/*
 * A real ConnectionManager is built over mocked data access, UI and preferences and resolved
 * through a mocked service provider. It sits on the same MessageBus as ConnectWhenApplicationReady
 * and a subscriber that records ClientConnectedEvent. Each test publishes ApplicationReadyEvent on
 * that bus and checks what followed: connect, load, the role prompt, or an error message.
 */
using System;
using Ixvoto.Utilities.Messaging;
using Moq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.Shell.Helpers;
using SimCentral.Client.Shell.License;
using SimCentral.Client.Shell.OnStartupServices;
using SimCentral.Client.Utilities.Contracts;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// The desktop client's connection job as the shell joins it: the main layout's ready event
    /// (<see cref="ConnectWhenApplicationReady"/>) makes the connection manager connect the client
    /// data services; the UI it shows is the connection manager UI's.
    /// </summary>
    public class ConnectWhenReadyTests
    {
        private readonly MessageBus bus = new MessageBus();
        private readonly Mock<IClientDataAccess> access = new Mock<IClientDataAccess>();
        private readonly Mock<IConnectionManagerUi> ui = new Mock<IConnectionManagerUi>();
        private readonly Mock<IUserPreferences> preferences = new Mock<IUserPreferences>();
        private bool connectedPublished;

        public ConnectWhenReadyTests()
        {
            // TimerTickExceptions returns a mocked collection, so the manager gets a non-null one.
            access.SetupGet(a => a.TimerTickExceptions).Returns(new Mock<ICommunicationExceptionCollection>().Object);
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.Preferences).Returns(preferences.Object);
            var environment = new Mock<IClientEnvironment>();
            // The licence manager's Lazy yields null.
            var manager = new ConnectionManager(access.Object, environment.Object, new Lazy<ILicenseManager>(() => null),
                model.Object, ui.Object, bus);
            var provider = new Mock<IServiceProvider>();
            // The provider hands out this manager whenever IConnectionManager is asked for.
            provider.Setup(p => p.GetService(typeof(IConnectionManager))).Returns(manager);
            // The instance is not kept; the tests reach it only by publishing the ready event on
            // the shared bus.
            new ConnectWhenApplicationReady(bus, provider.Object);
            bus.Subscribe<ClientConnectedEvent>(_ => connectedPublished = true);
        }

        [Fact]
        public void TheReadyEventConnectsLoadsAndAsksForARoleWhenNoneIsChosen()
        {
            // With the role named "No Role", the ready event must end by showing the default role
            // window.
            preferences.SetupGet(p => p.SelectedRoleName).Returns("No Role");

            bus.Publish(new ApplicationReadyEvent());

            access.Verify(a => a.Connect(), Times.Once);
            Assert.True(connectedPublished);
            access.Verify(a => a.OnApplicationLoad(), Times.Once);
            ui.Verify(u => u.ShowDefaultRoleSelectionWindow(), Times.Once);
        }

        [Fact]
        public void AServerThatIsNotFoundIsShownWithExitAndNothingFollows()
        {
            // Connect throws a ServiceNotFoundException, whose message must reach the UI unchanged
            // with the title "Connection Error" and an "Exit" button.
            access.Setup(a => a.Connect()).Throws(new ServiceNotFoundException("The server was not found."));

            bus.Publish(new ApplicationReadyEvent());

            ui.Verify(u => u.ShowServerErrorMessage("The server was not found.", "Connection Error", "Exit"), Times.Once);
            Assert.False(connectedPublished);
            // After the failure nothing follows: no connected event and no application load.
            access.Verify(a => a.OnApplicationLoad(), Times.Never);
        }
    }
}
