using Moq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.Service;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// Stepping through the canvas search's hits goes round: after the last hit comes the first,
    /// before the first the last.
    /// </summary>
    public class SearchTests
    {
        [Fact]
        public void NextAndPreviousHitWrapAround()
        {
            var pump = Mock.Of<IGraphicalObject>();
            var valve = Mock.Of<IGraphicalObject>();
            var context = new SearchPluginContext();
            context.SearchedItems.AddRange(new[] { pump, valve });

            Assert.Same(pump, context.GetNextItem());
            Assert.Same(valve, context.GetNextItem());
            Assert.Same(pump, context.GetNextItem());
            Assert.Same(valve, context.GetPreviousItem());
        }
    }
}
