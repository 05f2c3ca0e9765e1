/*
 * Builds a table view model over a mocked table, then sets its selection by item type the way the
 * grid's headers would. The test checks that the view model's two selection lists, the actions
 * view model's add tooltip and the reorder service all report the same headers. Selecting one kind
 * of header is expected to clear the other kind.
 */
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.Table;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.SimEditor.Table.ViewModel;
using SimCentral.Client.Utilities;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// A table's selected model headers (its columns) are the ones the add and delete act on; selecting rows drops them.
    /// </summary>
    public class TableSelectionTests
    {
        [Fact]
        public void SelectedModelHeadersAreTheColumnsAddAndDeleteActOn()
        {
            var table = new Mock<ITable>();
            // Both collections are stubbed empty. The headers selected below are never added to
            // them.
            table.SetupGet(t => t.TableModels).Returns(new ObservableRangeCollection<ITableModel>());
            table.SetupGet(t => t.TableVariableParameters).Returns(new ObservableRangeCollection<ITableVariableParameter>());
            var viewModel = new TableViewModel(table.Object, Mock.Of<IClientDataModel>(), Mock.Of<IDispatcherInvoke>(),
                Mock.Of<IFileDialogService>(), Mock.Of<ISystemEnvironment>(), Mock.Of<IDisplayMessageService>());
            // The cast is needed to reach AddTooltip and ReorderService, which are checked
            // alongside the view model's own lists.
            var actions = (TableActionsViewModel)viewModel.ActionViewModel;

            var column = Header(new TableModel(7, "V1"));
            viewModel.SetSelectedItems(CommonConstants.TableItemType.TableModel, new[] { column });

            Assert.Equal(new[] { column }, viewModel.SelectedHeaderModels);
            Assert.Empty(viewModel.SelectedHeaderVariables);
            Assert.Equal(TableResources.AddColumnTooltip, actions.AddTooltip);
            // The reorder service is looked up by the item type's name as a string, and it returns
            // the same header object that was selected.
            Assert.Equal(new object[] { column }, actions.ReorderService.GetSelectedItems(nameof(CommonConstants.TableItemType.TableModel)));

            var row = Header(new TableVariableParameter(8, "T", "Temperature"));
            // A row is selected after a column, so the column list should empty and the tooltip
            // should switch to adding a row.
            viewModel.SetSelectedItems(CommonConstants.TableItemType.TableVarParam, new[] { row });

            Assert.Empty(viewModel.SelectedHeaderModels);
            Assert.Equal(new[] { row }, viewModel.SelectedHeaderVariables);
            Assert.Equal(TableResources.AddRowTooltip, actions.AddTooltip);
        }

        private static IHeaderViewModel Header(ITableItem item)
        {
            var header = new Mock<IHeaderViewModel>();
            header.SetupGet(h => h.TableItem).Returns(item);
            // CanEdit is stubbed true so the headers count as editable.
            header.SetupGet(h => h.CanEdit).Returns(true);
            return header.Object;
        }
    }
}
