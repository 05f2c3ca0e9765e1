/*
 * Builds a unit controller over a mocked data model whose active simulation first returns a slate.
 * It then switches that slate to null and raises the simulation's CurrentSlateName change. The
 * controller is expected to raise UomChanged exactly once in response.
 */
using System.ComponentModel;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.SimEditor.Table.ViewModel;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// A table's unit controller tells the value cells when the units they show in change.
    /// </summary>
    public class UomControllerTests
    {
        [Fact]
        public void DroppingTheCurrentSlateTellsTheValueCellsTheUnitsChanged()
        {
            var simulation = new Mock<ISimulation>();
            // A slate exists while the controller is built, so dropping it below is a real change.
            simulation.Setup(s => s.GetCurrentSlate()).Returns(Mock.Of<IUomSlate>());
            var dataModel = new Mock<IClientDataModel>();
            dataModel.SetupGet(d => d.ActiveSimulation).Returns(simulation.Object);
            var controller = new UomController(Mock.Of<ITableViewModel>(), dataModel.Object, Mock.Of<IMonitoringService>());
            var changes = 0;
            // The counter is hooked only after construction, so any event raised while building is
            // not counted.
            controller.UomChanged += (_, __) => changes++;

            // The stub is changed before the event is raised, so the controller reads null when it
            // reacts.
            simulation.Setup(s => s.GetCurrentSlate()).Returns((IUomSlate)null);
            simulation.Raise(s => s.PropertyChanged += null, new PropertyChangedEventArgs("CurrentSlateName"));

            Assert.Equal(1, changes);
        }
    }
}
