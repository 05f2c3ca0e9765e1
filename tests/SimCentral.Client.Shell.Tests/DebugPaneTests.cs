using System.Reflection;
using System.Runtime.Serialization;
using Moq;
using SimCentral.Client.Shell.Debug;
using SimCentral.Client.ViewModel.Interfaces;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// The debug pane over the selected simulation: its bindings read the server activity again
    /// when the selection changes, also when it is cleared. (Its constructor lists the features of
    /// every loaded assembly, which WPF's stand-ins here can't give, so it is left out.)
    /// </summary>
    public class DebugPaneTests
    {
        [Fact]
        public void WithNoSelectedSimulationTheServerActivityIsEmpty()
        {
            var pane = (DebugPaneViewModel)FormatterServices.GetUninitializedObject(typeof(DebugPaneViewModel));
            typeof(DebugPaneViewModel).GetField("mainLayoutViewModel", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(pane, new Mock<IMainLayoutViewModel>().Object);

            Assert.Equal(string.Empty, pane.ServerActivity);
        }
    }
}
