/*
 * Composes MenuBarViewModel and SimulationModeViewModel through MEF with a mocked data model and
 * services, runs one mode tool's command, and checks the unit of work that reaches the access mock
 * registered with ServerFactory. The captured message is read only after the container is
 * disposed, so the command must hand it to UpdateUnitOfWork during Execute. The Collection
 * attribute groups this class with others that register on the shared ServerFactory, so xUnit does
 * not run them in parallel.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using Infragistics.Windows.Ribbon;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Telemetry;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.MenuBar;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The ribbon's mode tools over the menu bar's view model as the container builds it: a mode tool's command
    /// asks the server to switch the active simulation to the mode its caption names.
    /// </summary>
    [Collection("ServerFactory")]
    public class SimulationModeTests
    {
        [Fact]
        public void AModeToolSendsTheActiveSimulationsSwitchToItsMode()
        {
            // Stays null unless UpdateUnitOfWork is called, in which case the asserts below throw
            // on it.
            UnitOfWorkMsg sent = null;
            var model = new Mock<IClientDataModel>();
            // Moq returns this same collection on every get, so the Add below lands in the list
            // the view models read.
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var simulation = new Simulation("Sim1", 7, model.Object);
            model.Object.OpenSims.Add(simulation);
            model.SetupGet(m => m.ActiveSimulation).Returns(simulation);
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(w => sent = w).Returns(Task.CompletedTask);
            // The command reaches the access mock through this registration, because the model's
            // ClientDataAccess is not set up in this test.
            ServerFactory.Register(access.Object, model.Object);

            using (var container = new CompositionContainer(new TypeCatalog(typeof(MenuBarViewModel), typeof(SimulationModeViewModel))))
            {
                // Each import the two composed parts need must be exported here, or
                // GetExportedValue fails with a composition error.
                container.ComposeExportedValue(model.Object);
                container.ComposeExportedValue(Mock.Of<IResourceManager>());
                container.ComposeExportedValue(Mock.Of<ITelemetryService>());
                container.ComposeExportedValue(Mock.Of<IExperimentalFeatures>());

                // The caption has a space and the expected mode FluidFlow has none, so the command
                // turns the caption into the mode string.
                container.GetExportedValue<MenuBarViewModel>().SimulationMode.UpdateModeCommand.Execute(new ToggleButtonTool { Caption = "Fluid Flow" });
            }

            Assert.Equal(string.Empty, sent.NameKey);
            var item = Assert.Single(sent.DirtyItems);
            // The single dirty item names the simulation by name and by object id, as a long, and
            // carries the mode under the Strings key Mode.
            Assert.Equal(("Sim1", 7L, "FluidFlow"), (item.Name, item.ObjectId, item.Strings["Mode"]));
            model.Verify(m => m.SetModeVisibility());
        }
    }
}
