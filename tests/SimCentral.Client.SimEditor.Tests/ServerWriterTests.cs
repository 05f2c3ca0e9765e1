/*
 * Checks the editor's server writer against a real flowsheet whose data access is a mock. That
 * mock completes a TaskCompletionSource with the first unit of work sent. Position and fill-colour
 * changes made through a node's view model arrive together as one Model item, keyed by the canvas
 * name, with the local client id added. A shape queued directly arrives as its own Shape item once
 * Flush is called. TaskTimeout keeps each await from hanging.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.Service;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// The canvas's graphical changes reach the server through the editor's server writer, as one
    /// unit of work of the flowsheet in the form the server reads as a layout change.
    /// </summary>
    [Collection("ServerFactory")]
    public class ServerWriterTests
    {
        /// <summary>
        /// TrySetResult keeps only the first unit of work; a later one is ignored rather than
        /// throwing.
        /// </summary>
        private readonly TaskCompletionSource<UnitOfWorkMsg> sent = new TaskCompletionSource<UnitOfWorkMsg>();
        private readonly Flowsheet flowsheet;
        private readonly GraphicalObject pumpCanvas;

        public ServerWriterTests()
        {
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            model.SetupGet(m => m.LocalClientId).Returns("client1");
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(w => this.sent.TrySetResult(w)).Returns(Task.CompletedTask);
            ServerFactory.Register(access.Object, model.Object);

            this.flowsheet = new Flowsheet(new Simulation("Sim1", 7, model.Object), "Main");
            var pump = new Model(this.flowsheet, "Pump1");
            this.pumpCanvas = new GraphicalObject(pump, "ParentCanvas");
            pump.GraphicalObjects.Add(this.pumpCanvas);
        }

        [Fact]
        public async Task MovedNodeAndItsStyleAreSentAsOneModelItemWhenIdle()
        {
            var writer = new ServerWriter(this.flowsheet, new ItemMsgGeneratorForGraphicalUpdates());
            var node = new ModelReferenceViewModel(this.pumpCanvas, writer, null, null, null);

            // These are three separate changes, yet the test waits for one unit of work holding
            // all three, so the writer gathers them into one item.
            node.OffsetX = 120;
            node.FillColor("Red");
            node.OffsetY = 40;

            var work = await this.sent.Task.WithTimeout();
            Assert.Equal(this.flowsheet.PrimaryKeyInfo.OriginalKey, work.NameKey);
            var item = Assert.Single(work.DirtyItems);
            Assert.Equal("Model", item.ItemType);
            Assert.Equal("Pump1", item.Name);
            // Node positions and styles are keyed by graphical-object name: GD:ParentCanvas:
            // followed by X, Y or the style's name.
            Assert.Equal(120, item.Doubles["GD:ParentCanvas:X"]);
            Assert.Equal(40, item.Doubles["GD:ParentCanvas:Y"]);
            Assert.Equal("Red", item.Strings["GD:ParentCanvas:ModelFillColor"]);
            Assert.Equal("client1", item.Strings["LocalClientId"]);
        }

        [Fact]
        public async Task ShapeIsSentAsItsOwnItemOnFlush()
        {
            var shape = new Shape(this.flowsheet, "Rectangle_1") { OffsetX = 5, Width = 30 };
            var writer = new ServerWriter(this.flowsheet, new ItemMsgGeneratorForGraphicalUpdates());

            await writer.QueueModelForGraphicalChange(shape);
            await writer.Flush();

            var item = Assert.Single((await this.sent.Task.WithTimeout()).DirtyItems);
            Assert.Equal("Rectangle_1", item.Name);
            Assert.Equal("Shape", item.ItemType);
            // A shape's item uses plain keys such as X and Width, with no GD prefix.
            Assert.Equal(5, item.Doubles["X"]);
            Assert.Equal(30, item.Doubles["Width"]);
        }
    }

    internal static class TaskTimeout
    {
        public static async Task<T> WithTimeout<T>(this Task<T> task)
        {
            // Fails the test if the task has not finished within 5000 ms; otherwise returns its
            // result.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            return await task;
        }
    }
}
