/*
 * Builds the phase envelope, binary and ternary diagram editors over mocked diagram entities and
 * drives their commands and properties as a view would. Each check verifies the exact name and
 * value passed to UpdateValueOnServer on the mocked entity. The services the tests do not use are
 * passed as null.
 */
using Moq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.BVLEDiagram;
using SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.PhaseEnvelope;
using SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.TernaryPhaseDiagram;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// Each test constructs its view models directly; the only shared pieces are the mocks made
    /// inside the test.
    /// </summary>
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
            // Sim is stubbed so the view model has a simulation to read during construction.
            envelope.Setup(e => e.Sim).Returns(Mock.Of<ISimulation>());
            envelope.Setup(e => e.StreamConnectionName).Returns("S1");
            var viewModel = new PhaseEnvelopeViewModel(envelope.Object, Mock.Of<IClientDataModel>(), Mock.Of<IClientDataAccess>(),
                Mock.Of<IMonitoringService>(), null, null, null, null, Mock.Of<IUomConverter>());

            // The basis is passed by its name as a string, and the verify expects it to arrive as
            // the nullable integer 1.
            viewModel.SetConfigurationBasisCommand.Execute("UserDefined");
            envelope.Verify(e => e.UpdateValueOnServer("ConfigurationBasis", (int?)1, null));

            // "&S2" starts with '&' and should send nothing. "-S2" starts with '-' and is sent as
            // typed. The blank "  " is sent as an empty string, which makes two sends in all.
            viewModel.StreamConnectionName = "&S2";
            viewModel.StreamConnectionName = "-S2";
            viewModel.StreamConnectionName = "  ";
            envelope.Verify(e => e.UpdateValueOnServer("StreamConnectionName", It.IsAny<string>(), null), Times.Exactly(2));
            envelope.Verify(e => e.UpdateValueOnServer("StreamConnectionName", "-S2", null));
            envelope.Verify(e => e.UpdateValueOnServer("StreamConnectionName", string.Empty, null));
        }

        /// <summary>
        /// The binary editor sends its basis and constant as the server's numbers (Mass 0, Mole 1; Pressure 0,
        /// Temperature 1), the ternary editor its calculation options by the names the server parses.
        /// </summary>
        [Fact]
        public void BinaryAndTernaryEditorsSendTheirOptionsAsTheServerReadsThem()
        {
            var bvle = new Mock<IInternalBVLEDiagram>();
            bvle.Setup(e => e.Sim).Returns(Mock.Of<ISimulation>());
            var bvleViewModel = new BVLEDiagramViewModel(bvle.Object, Mock.Of<IClientDataAccess>(), Mock.Of<IClientDataModel>(),
                Mock.Of<IMonitoringService>(), null, null, null, null);
            // The command takes the basis name as a string, while CalculateAt is set as an enum
            // value; both are expected to reach the server as integers.
            bvleViewModel.CompositionBasisCommand.Execute("Mole");
            bvleViewModel.CalculateAt = CalculateAtConstant.Temperature;
            bvle.Verify(e => e.UpdateValueOnServer("CompositionBasis", (int?)1, null));
            bvle.Verify(e => e.UpdateValueOnServer("CalculateAt", (int?)1, null));

            var ternary = new Mock<IInternalTernaryPhaseDiagram>();
            ternary.Setup(e => e.Sim).Returns(Mock.Of<ISimulation>());
            // The diagram already holds Azeotropes, so turning on the tie-lines option should send
            // both names, joined by a comma and a space, in a single update.
            ternary.Setup(e => e.CalculationOptions).Returns(TernaryDiagramCalculationOptions.Azeotropes);
            var ternaryViewModel = new TernaryPhaseDiagramViewModel(ternary.Object, Mock.Of<IClientDataAccess>(), Mock.Of<IClientDataModel>(),
                null, null, null, null, Mock.Of<IMonitoringService>());
            ternaryViewModel.HasLleTieLinesOption = true;
            ternary.Verify(e => e.UpdateValueOnServer("CalculationOptions", "Azeotropes, LLETielines", null));
        }
    }
}
