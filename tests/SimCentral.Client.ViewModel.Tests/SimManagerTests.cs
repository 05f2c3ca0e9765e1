/*
 * Checks that the simulation manager's row view models show the current name of the model object
 * they wrap after that object changes. A variable element row rebuilds its label from the
 * variable's name and its own index. An equation element row rereads its name when its owning
 * equation raises a CompList change. Each test builds rows over model objects, changes the model,
 * then reads the row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.SimManager;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// Rows of the simulation manager tree as their model objects change.
    /// </summary>
    public class SimManagerTests
    {
        [Fact]
        public void AnArrayElementKeepsItsOneBasedLabelWhenItsVariableIsRenamed()
        {
            var model = new Mock<IClientDataModel>();
            // Indices 0 and 1 below are zero-based, and the expected labels add one, so index 0
            // shows as [1].
            var variable = new Variable(new Simulation("Sim1", 7, model.Object), "T");
            var first = new VariableElementViewModel(new VariableElement(variable, 0), model.Object);
            var second = new VariableElementViewModel(new VariableElement(variable, 1), model.Object);

            variable.Name = "P";

            Assert.Equal("P[1]", first.Name);
            Assert.Equal("P[2]", second.Name);
        }

        [Fact]
        public void AnEquationElementRowAnnouncesItsNewNameWhenItsEquationBecomesAComponentList()
        {
            var equation = new Mock<IEquation>();
            var element = new Mock<IEquationElement>();
            element.SetupGet(e => e.Owner).Returns(equation.Object);
            element.SetupGet(e => e.EquationElementName).Returns("E[1]");
            var row = new EquationElementViewModel(element.Object);
            var raised = new List<string>();
            row.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // The mock's name is changed before the owner raises CompList, so the row shows
            // E[Water] only if it rereads EquationElementName when it handles that event.
            element.SetupGet(e => e.EquationElementName).Returns("E[Water]");
            equation.Raise(q => q.PropertyChanged += null, new PropertyChangedEventArgs("CompList"));

            Assert.Equal("E[Water]", row.Name);
            Assert.Contains("Name", raised);
        }
    }
}
