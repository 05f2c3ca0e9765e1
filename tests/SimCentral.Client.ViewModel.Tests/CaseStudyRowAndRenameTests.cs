/*
 * Drives a case study row view model by raising its mocked entity's events and calling its setter.
 * It also drives the Open Simulation dialog's view model over a mocked data model and data access.
 * The rename test links the rename request to its error through the request key passed to
 * RenameSim, and it sends that key's refusal after an unrelated error.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;
using Moq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.CaseStudy;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// A case study row over its entity (its status and the numbers it sends), and a simulation rename the server
    /// refuses in the Open Simulation dialog.
    /// </summary>
    public class CaseStudyRowAndRenameTests
    {
        [Fact]
        public void ACaseStudyRowsStatusIsRaisedWhenItsVariablesReportAnError()
        {
            var caseStudy = new Mock<ICaseStudy>();
            var row = new CaseStudyViewModel(caseStudy.Object, Mock.Of<IClientDataAccess>(), Mock.Of<IMonitoringService>());
            var raised = new List<string>();
            row.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

            // The entity reports a VariableParamsError change; the row is expected to announce
            // Status among the names it raises.
            caseStudy.Raise(c => c.PropertyChanged += null, new PropertyChangedEventArgs(nameof(ICaseStudy.VariableParamsError)));

            Assert.Contains(nameof(CaseStudyViewModel.Status), raised);
        }

        [Fact]
        public void ANumberReachesTheServerWithAPointWhateverTheUsersCulture()
        {
            var caseStudy = new Mock<ICaseStudy>();
            var row = new CaseStudyViewModel(caseStudy.Object, Mock.Of<IClientDataAccess>(), Mock.Of<IMonitoringService>());
            // The thread's culture is saved so it can be restored even if the setter throws,
            // keeping it from leaking into other tests on this thread.
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE writes 1.5 as "1,5", so this culture shows whether the value is formatted
                // with the invariant point.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                row.SetServerProperty("AxisScalingMode", 1.5);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // The double 1.5 must arrive as the string "1.5" with a null last argument.
            caseStudy.Verify(c => c.Update("AxisScalingMode", "1.5", null));
        }

        [Fact]
        public void ARefusedRenameGetsItsOldNameBackAfterAnotherObjectsError()
        {
            var access = new Mock<IClientDataAccess>();
            var model = new Mock<IClientDataModel>();
            var simulation = new Mock<ISimulation>();
            simulation.SetupProperty(s => s.Name, "Plant");
            // Both Name and Error get real backing stores, so the view model's writes can be read
            // back in the asserts.
            simulation.SetupProperty(s => s.Error);
            model.SetupGet(m => m.ClientDataAccess).Returns(access.Object);
            model.SetupGet(m => m.AllSims).Returns(new ObservableCollection<ISimulation> { simulation.Object });
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            string key = null;
            // The third argument of RenameSim is captured so that the refusal below can be sent
            // under the same request key.
            access.Setup(a => a.RenameSim(It.IsAny<ISimulation>(), "Taken", It.IsAny<string>()))
                .Callback<ISimulation, string, string>((_, _, k) => key = k);
            var menu = new ApplicationMenuViewModel(model.Object, null, () => null);
            menu.SelectedRowCommand.Execute(new[] { simulation.Object });

            menu.SimEditInfoCommand.Execute(new DataGridCellEditEndingEventArgs(new DataGridTemplateColumn { Header = "Name" }, null, new TextBox { Text = "Taken" }, DataGridEditAction.Commit));
            // Sets the name to the requested value, as if the rename had already been applied
            // locally.
            simulation.Object.Name = "Taken";
            // This error carries a different key and comes first; the final asserts still expect
            // the refusal's message and the old name.
            access.Raise(a => a.ErrorMessageReceived += null, "other request", "Some other error");
            access.Raise(a => a.ErrorMessageReceived += null, key, "Name in use");

            Assert.Equal("Plant", simulation.Object.Name);
            Assert.Equal("Name in use", simulation.Object.Error);
        }
    }
}
