/*
 * Builds a parameter value provider over a mocked parameter and checks what its Value shows for a
 * scalar and for an array. For the scalar, the test raises the parameter's PropertyChanged by hand
 * and watches the provider re-raise it and return the new value. For the array, it checks the dash
 * and the one monitor request made on construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixvoto.Utilities.IBrowse;
using Moq;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.SimEditor.Table.ValueProviders;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// A table's cell for a parameter shows the parameter's value and follows its changes; an array parameter
    /// shows "-" and has its elements monitored.
    /// </summary>
    public class TableValueProviderTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so these two mocks start fresh in
        /// each one.
        /// </summary>
        private readonly Mock<IMonitoringService> monitoring = new Mock<IMonitoringService>();
        private readonly Mock<IUomController> uom = new Mock<IUomController>();

        [Fact]
        public void ScalarParameterCellShowsTheValueAndFollowsIt()
        {
            var parameter = new Mock<IParameter>();
            parameter.SetupGet(p => p.IsScalar).Returns(true);
            // SetupProperty gives Value a real backing store that starts at "3", so the assignment
            // below is read back.
            parameter.SetupProperty(p => p.Value, "3");
            // Any data type gets the same stubbed unit, so the unit plays no part in the checks.
            uom.Setup(u => u.GetUnitForDataType(It.IsAny<string>())).Returns(string.Empty);

            var provider = new ParameterValueProvider(parameter.Object, monitoring.Object, uom.Object);
            var raised = new List<string>();
            provider.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

            Assert.Equal("3", provider.Value);
            parameter.Object.Value = "4";
            // The mock does not raise PropertyChanged on its own, so the change is signalled by
            // hand under the name Value.
            parameter.Raise(p => p.PropertyChanged += null, parameter.Object, new System.ComponentModel.PropertyChangedEventArgs(nameof(IParameter.Value)));

            // Exactly one notification, Value, is expected; a second name or a repeat would fail
            // this.
            Assert.Equal(new[] { "Value" }, raised);
            Assert.Equal("4", provider.Value);
        }

        [Fact]
        public void ArrayParameterCellIsADashAndItsElementsAreMonitored()
        {
            var parameter = new Mock<IParameter>();
            parameter.SetupGet(p => p.IsScalar).Returns(false);
            // An empty element collection is enough; the test only checks the dash and the monitor
            // call.
            parameter.SetupGet(p => p.ParameterElements).Returns(new ObservableCollection<IParameterElement>());

            var provider = new ParameterValueProvider(parameter.Object, monitoring.Object, uom.Object);

            Assert.Equal("-", provider.Value);
            // The monitor is requested once, for the parameter itself, with the internal value
            // monitor.
            monitoring.Verify(m => m.GenericSetupMonitorForObject(parameter.Object, IBrowseMonitors.InternalValueMonitor), Times.Once);
        }
    }
}
