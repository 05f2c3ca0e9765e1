/*
 * Deletes a table column through the static table view model against a mocked table whose
 * RequestDelete stays pending until the test completes it. The column leaves the view model's
 * Models only after that task completes. The check therefore polls for up to two seconds rather
 * than asserting at once.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.Table.ViewModel;
using SimCentral.Client.Utilities;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// A static table's deleted columns leave its header lists once the server answers the delete.
    /// </summary>
    public class StaticTableViewModelTests
    {
        [Fact]
        public void DeletedColumnLeavesTheHeaderList()
        {
            var column = new TableModel(7, "V1");
            var deleted = new TaskCompletionSource<bool>();
            var table = new Mock<ITable>();
            table.SetupGet(t => t.TableModels).Returns(new ObservableRangeCollection<ITableModel> { column });
            table.SetupGet(t => t.TableVariableParameters).Returns(new ObservableRangeCollection<ITableVariableParameter>());
            table.Setup(t => t.SendRequestToServerToFetchTableData()).Returns(Task.CompletedTask);
            // Returning the pending task lets the test choose when the server's answer arrives.
            table.Setup(t => t.RequestDelete(It.IsAny<IEnumerable<ITableModel>>())).Returns(deleted.Task);
            var viewModel = new StaticTableViewModel(table.Object, Mock.Of<IClientDataModel>(), Mock.Of<IFileDialogService>(),
                Mock.Of<IDispatcherInvoke>(), Mock.Of<ISystemEnvironment>(), Mock.Of<IDisplayMessageService>());

            viewModel.SelectedTableItems.Add(column);
            viewModel.DeleteCommand.Execute(null);
            deleted.SetResult(true);

            // SpinUntil returns false if Models is still non-empty after 2000 ms, which fails the
            // assertion.
            Assert.True(SpinWait.SpinUntil(() => viewModel.Models.Count == 0, 2000));
        }
    }
}
