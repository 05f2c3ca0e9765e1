using System;
using Moq;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.Service.DragDrop;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// While a model is dragged over the canvas only one drop target shows what the drop would
    /// do, and clearing the messages blanks it.
    /// </summary>
    public class DragDropMessengerTests
    {
        [Fact]
        public void OneTargetShowsTheMessageUntilTheMessagesAreCleared()
        {
            var messenger = new DragDropMessenger(null);
            var pump = new Mock<IModelChangeMessenger>();
            var valve = new Mock<IModelChangeMessenger>();

            messenger.ShowMessageOnTarget(pump.Object, "Change to Valve");
            Assert.Throws<InvalidOperationException>(() => messenger.ShowMessageOnTarget(valve.Object, "Change to Pump"));

            messenger.ClearMessages(null);
            pump.Verify(p => p.ShowModelChangeMessage(string.Empty));
            messenger.ShowMessageOnTarget(valve.Object, "Change to Pump");
            valve.Verify(v => v.ShowModelChangeMessage("Change to Pump"));
        }
    }
}
