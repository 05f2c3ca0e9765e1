/*
 * Checks two paths where text that is not a number must go no further. In the first, a mocked data
 * access is registered with ServerFactory, and typing text into a clip limit box must not send a
 * unit of work. In the second, the clipboard parser for the curve table is invoked directly.
 */
using System.Reflection;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Behaviors;
using SimCentral.Client.ViewModel.CurveEditor;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The curve editor's clip limit boxes as the user types in them, and its table's paste as it reads the clipboard text.
    /// </summary>
    [Collection("ServerFactory")]
    public class CurveEditorTests
    {
        [Fact]
        public void TextThatIsNoNumberInAClipLimitBoxSendsNothing()
        {
            var access = new Mock<IClientDataAccess>();
            // The editor reaches the server through ServerFactory, so registering the mock lets
            // the test see any update it sends.
            ServerFactory.Register(access.Object, Mock.Of<IClientDataModel>());
            var owner = Mock.Of<ICurveType>();
            var table = new CurveTypeTable(owner, "T", new CurveTypeVariable(owner, "Y", CurveVariableType.Dependent));
            // The table is given a row so it has data when the clip limit is typed.
            table.InsertCurveTableRow(0, 1.0, 2.0);
            var editor = new CurveEditorViewModel(null, Mock.Of<IFileDialogService>(), Mock.Of<IClientDataModel>()) { ActiveCurveTypeTable = table };

            editor.ClipRectangleMaxX = "abc";

            access.Verify(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>()), Times.Never);
        }

        [Fact]
        public void PastedRowsWithACellThatIsNoNumberAreRefused()
        {
            // The parser is private and static, so it is found by reflection and invoked with a
            // null target.
            var read = typeof(CurveEditorTableClipBoardOperationsBehavior).GetMethod("CreateTuplesListFromPastedData", BindingFlags.NonPublic | BindingFlags.Static);

            // The text is tab-separated with CRLF row ends. Its first row is the header "Flow",
            // "Head", which is not numeric, so the whole paste is expected to come back null.
            Assert.Null(read.Invoke(null, new object[] { "Flow\tHead\r\n1.5\t2\r\n" }));
        }
    }
}
