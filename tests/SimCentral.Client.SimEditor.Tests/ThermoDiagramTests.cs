using Moq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.PhaseEnvelope;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    public class ThermoDiagramTests
    {
        /// <summary>
        /// The phase envelope's editor sends the chosen basis as the server's number, and a stream
        /// connection name only when it starts with a letter, a digit or '-' (a blank one clears it).
        /// </summary>
        [Fact]
        public void PhaseEnvelopeSendsItsBasisAndAValidStreamConnectionToTheServer()
        {
            var envelope = new Mock<IInternalPhaseEnvelope>();
            envelope.Setup(e => e.Sim).Returns(Mock.Of<ISimulation>());
            envelope.Setup(e => e.StreamConnectionName).Returns("S1");
            var viewModel = new PhaseEnvelopeViewModel(envelope.Object, Mock.Of<IClientDataModel>(), Mock.Of<IClientDataAccess>(),
                Mock.Of<IMonitoringService>(), null, null, null, null, Mock.Of<IUomConverter>());

            viewModel.SetConfigurationBasisCommand.Execute("UserDefined");
            envelope.Verify(e => e.UpdateValueOnServer("ConfigurationBasis", (int?)1, null));

            viewModel.StreamConnectionName = "&S2";
            viewModel.StreamConnectionName = "-S2";
            viewModel.StreamConnectionName = "  ";
            envelope.Verify(e => e.UpdateValueOnServer("StreamConnectionName", It.IsAny<string>(), null), Times.Exactly(2));
            envelope.Verify(e => e.UpdateValueOnServer("StreamConnectionName", "-S2", null));
            envelope.Verify(e => e.UpdateValueOnServer("StreamConnectionName", string.Empty, null));
        }
    }
}
