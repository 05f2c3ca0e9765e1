/*
 * Tests two row view models over mocked data services: an entity row whose rename is answered by a
 * server error after the row is cleaned up, and a fluid editor row whose float command gets text
 * that does not parse as a number.
 */
using System.Collections.Generic;
using Moq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Entity;
using SimCentral.Client.ViewModel.FluidEditor;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// An entity row's rename as the server answers it, and a fluid editor row's number box as the user types in it.
    /// </summary>
    [Collection("ServerFactory")]
    public class EntityAndFluidEditorTests
    {
        [Fact]
        public void ARenameTheServerRejectsAfterTheRowIsClosedIsIgnored()
        {
            var access = new Mock<IClientDataAccess>();
            var entity = new Mock<ISimObjectEntity>();
            entity.SetupGet(e => e.Name).Returns("Startup");
            // The entity starts with the name "Startup", so the rename to "Shutdown" below is a
            // real change of name.
            var row = new EntityViewModel<ISimObjectEntity>(entity.Object, access.Object, Mock.Of<IMonitoringService>());
            row.RenameEntityCommand.Execute("Shutdown");
            // The rename is recorded in RenamedEntities, and its key is the request the error
            // below is raised with.
            var request = Assert.Single(row.RenamedEntities).Key;

            // CleanUp runs before the error arrives. The test then checks only that raising the
            // error afterwards throws nothing.
            row.CleanUp();

            Assert.Null(Record.Exception(() => access.Raise(a => a.ErrorMessageReceived += null, request, "The name is in use")));
        }

        [Fact]
        public void TextThatIsNoNumberInAFluidEditorBoxSendsNothing()
        {
            var item = new Mock<IFluidDisplayItem>();
            // Both lists are set empty, so the row's constructor reads real lists and not the
            // mock's defaults.
            item.SetupGet(i => i.AvailableList).Returns(new List<string>());
            item.SetupGet(i => i.SelectedList).Returns(new List<string>());
            var row = new FluidEditorDisplayItemViewModel(item.Object, Mock.Of<IClientDataModel>());

            row.UpdateFloatValueCommand.Execute("abc");

            // Any call to UpdateValueOnServer fails the test, whatever its arguments.
            item.Verify(i => i.UpdateValueOnServer(It.IsAny<string>(), It.IsAny<double?>(), It.IsAny<string>()), Times.Never);
        }
    }
}
