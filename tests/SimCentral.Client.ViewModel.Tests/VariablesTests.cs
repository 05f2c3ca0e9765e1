/*
 * Checks that a variables grid row over an array element rebuilds its label from the variable's
 * current name after a rename, with the zero-based index shown one-based: index 0 as P[1] and
 * index 1 as P[2]. The row takes a mocked monitoring service along with the data model.
 */
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Variables;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// Rows of the variables grid as their model objects change.
    /// </summary>
    public class VariablesTests
    {
        [Fact]
        public void AnArrayElementRowKeepsItsOneBasedLabelWhenItsVariableIsRenamed()
        {
            var model = new Mock<IClientDataModel>();
            var variable = new Variable(new Simulation("Sim1", 7, model.Object), "T");
            // One monitoring mock with no setups is shared by both rows.
            var monitoring = new Mock<IMonitoringService>().Object;
            var first = new VariableElementViewModel(new VariableElement(variable, 0), model.Object, monitoring);
            var second = new VariableElementViewModel(new VariableElement(variable, 1), model.Object, monitoring);

            variable.Name = "P";

            Assert.Equal("P[1]", first.Name);
            Assert.Equal("P[2]", second.Name);
        }
    }
}
