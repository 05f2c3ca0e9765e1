/*
 * Tests that a model editor submodel row's ToolTip, after the model reports a PrecedenceError
 * change, is the tooltip its ErrorList gives for that error.
 */
using Ixvoto.Utilities.Errors;
using Moq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.ModelEditor;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// A submodel's row in the model editor, over the model it shows.
    /// </summary>
    public class ModelEditorModelTests
    {
        [Fact]
        public void ASourceSubmodelErrorShowsItsTooltip()
        {
            var model = new Mock<IModel>();
            model.SetupGet(m => m.PrecedenceError).Returns(ModelErrorType.SourceSubmodel);
            // The setup reaches through ErrorList, and only the lookup for SourceSubmodel is given
            // a tooltip.
            model.Setup(m => m.ErrorList.GetErrorInfoAndToolTip(ModelErrorType.SourceSubmodel))
                .Returns(Mock.Of<IErrorInfo<ModelErrorType>>(i => i.Tooltip == "Source submodel P1 is missing"));
            var row = new ModelEditorModelViewModel(model.Object, Mock.Of<IClientDataModel>());

            // The notice comes after the row is made, so the tooltip is read when the row reacts
            // to it.
            model.Raise(m => m.PropertyChanged += null, new System.ComponentModel.PropertyChangedEventArgs("PrecedenceError"));

            Assert.Equal("Source submodel P1 is missing", row.ToolTip);
        }
    }
}
