/*
 * Composes the delete plug-in with the plot-reference service in a MEF container and gives it an
 * editor mock whose selection is one trend reference. The plot question is answered Yes, and the
 * test checks the trend is sent to the server as removed.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.Service;
using Syncfusion.UI.Xaml.Diagram;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// The canvas's Delete as the editor gets it: the delete plug-in composed by MEF (as SimEditorFactory imports
    /// the plug-ins) and run by the diagram's ItemDeletingCommand.
    /// </summary>
    [Collection("ServerFactory")]
    public class DeleteManagerTests
    {
        [Fact]
        public void DeletingATrendsReferenceAsksAboutThePlotAndSendsTheTrendToTheServer()
        {
            // Holds the last unit of work sent.
            UnitOfWorkMsg sent = null;
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(w => sent = w).Returns(Task.CompletedTask);
            ServerFactory.Register(access.Object, model.Object);
            var flowsheet = new Flowsheet(new Simulation("Sim1", 7, model.Object), "Main");
            flowsheet.AddExtension(Mock.Of<ICopyPasteHelper>());
            // The reference wraps trend "Trend1" on the flowsheet; what the server receives as
            // removed is the trend, not the reference.
            var reference = new TrendReference("TrendReference1", new Trend(flowsheet, "Trend1"));
            // The selected node's SimObject is the reference.
            var node = Mock.Of<IBaseViewModel>(n => n.SimObject == reference);
            var editor = new Mock<ISimulationEditorDiagramViewModel>();
            editor.Setup(e => e.GetSelectedItems()).Returns(new[] { node });
            editor.SetupGet(e => e.Flowsheet).Returns(flowsheet);
            var messages = new Mock<IDisplayMessageService>();
            // Only a Yes/No/Cancel question whose text contains "Trend1" is answered Yes; any
            // other call gets the enum's default, None.
            messages.Setup(m => m.DisplayMessage(It.Is<string>(s => s.Contains("Trend1")), It.IsAny<string>(), MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
                .Returns(MessageBoxResult.Yes);

            // The catalog holds the delete plug-in and the plot-reference service; the message
            // service is added as an exported value.
            using (var container = new CompositionContainer(new TypeCatalog(typeof(DeleteManager), typeof(DeletePlotReferenceService))))
            {
                container.ComposeExportedValue(messages.Object);
                // Single requires exactly one plug-in export in this catalog; reading Value
                // creates it with its imports filled from the container.
                var delete = (DeleteManager)container.GetExports<ISimEditorPlugin>().Single().Value;
                delete.Initialize(null, editor.Object);
                // The preview args carry the selected node as the item being deleted.
                delete.ItemDeletingCommand.Execute(new DiagramPreviewEventArgs { Item = node });
            }

            // Exactly one removed item is sent, and it is the trend.
            Assert.Equal("Trend1", Assert.Single(sent.RemovedItems).Name);
        }
    }
}
