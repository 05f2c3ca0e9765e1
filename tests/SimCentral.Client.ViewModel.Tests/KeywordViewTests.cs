/*
 * Tests the equation and equation element keyword views over a Simulation built on a mocked client
 * model. NewPump makes model "Pump1" on flowsheet "Main" and hands back the simulation.
 * SimManagerItemSelectChangeEventHandler makes an equation or element the view's subject. The
 * element view then builds rows for the variables that its VariableNames name, as those variables
 * enter or leave the simulation's KeywordViewSimObjectCollection. CleanUp stops it from following
 * that collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Moq;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.ViewModel.KeywordView;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The keyword view's equation panels over a simulation's own objects: the rows they list from the simulation's
    /// keyword collection and the notices of the equation they pass on.
    /// </summary>
    [Collection("ServerFactory")]
    public class KeywordViewTests
    {
        /// <summary>
        /// The simulation is handed out so that tests can reach its ContainerMonitoring collection.
        /// </summary>
        private static Model NewPump(out Simulation sim)
        {
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            sim = new Simulation("Sim1", 7, model.Object);
            return new Model(new Flowsheet(sim, "Main"), "Pump1");
        }

        [Fact]
        public void AnEquationsAllPropertiesChangedNoticeIsPassedOn()
        {
            var equation = new Equation(NewPump(out _), "E1");
            var view = new EquationKeywordViewModel(Mock.Of<IClientDataModel>(), Mock.Of<IMonitoringService>());
            view.SimManagerItemSelectChangeEventHandler(equation);
            // "none" tells a null name that was passed on apart from no notice at all.
            string passedOn = "none";
            ((INotifyPropertyChanged)view).PropertyChanged += (s, e) => passedOn = e.PropertyName;

            // A null property name means that all properties changed, and the view passes the
            // notice on with a null name too.
            equation.OnPropertyChanged((string)null);

            Assert.Null(passedOn);
            Assert.Equal("E1", view.Name);
        }

        [Fact]
        public void RemovingAnArrayVariableRemovesAllItsElementRows()
        {
            var pump = NewPump(out var sim);
            // The element names T[1] and T[2], the two elements of the array T built next.
            var element = new EquationElement(new Equation(pump, "E1"), 0, "a") { VariableNames = new JArray("T[1]", "T[2]") };
            // A non-scalar T with elements at indexes 0 and 1 matches the two names, giving one
            // row each.
            var t = new Variable(pump, "T") { IsScalar = false };
            t.VariableElements.Add(new VariableElement(t, 0));
            t.VariableElements.Add(new VariableElement(t, 1));
            var view = new EquationElementKeywordViewModel(Mock.Of<IClientDataModel>(), Mock.Of<IMonitoringService>());
            view.SimManagerItemSelectChangeEventHandler(element);

            sim.ContainerMonitoring.KeywordViewSimObjectCollection.Add(t);
            Assert.Equal(2, view.Variables.Count);
            // Removing the array variable takes out every one of its element rows.
            sim.ContainerMonitoring.KeywordViewSimObjectCollection.Remove(t);

            Assert.Empty(view.Variables);
        }

        [Fact]
        public void AnElementViewCleanedUpListsNoVariablesAddedLater()
        {
            var pump = NewPump(out var sim);
            var element = new EquationElement(new Equation(pump, "E1"), 0, "a") { VariableNames = new JArray("T[1]") };
            var t = new Variable(pump, "T") { IsScalar = false };
            t.VariableElements.Add(new VariableElement(t, 0));
            var view = new EquationElementKeywordViewModel(Mock.Of<IClientDataModel>(), Mock.Of<IMonitoringService>());
            view.SimManagerItemSelectChangeEventHandler(element);
            // CleanUp comes before the add, so the add below must not produce rows.
            view.CleanUp();

            sim.ContainerMonitoring.KeywordViewSimObjectCollection.Add(t);

            Assert.Empty(view.Variables);
        }
    }
}
