/*
 * Keeps the curve table shown in a XamDataGrid in step with the server. On load and after each
 * sort, it sends the rows in their displayed order. Tabbing past the last cell of the last record
 * appends a zero row both locally and on the server. The command and sort handlers are added on
 * Loaded and removed on Unloaded, and the view model is taken from the DataContext of each event's
 * source.
 */
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.ViewModel.CurveEditor;
using System;
using System.Linq;
using System.Windows;

namespace SimCentral.Client.ViewModel.Behaviors
{
    /// <summary>
    ///     Provide the behavior for the grid in the Curve Editor.
    /// </summary>
	public class CurveEditorGridBehavior : Behavior<XamDataGrid>
	{
		protected override void OnAttached()
		{
			base.OnAttached();

			AssociatedObject.Loaded += AssociatedObjectLoaded;
			AssociatedObject.Unloaded += AssociatedObjectUnloaded;
		}

		protected override void OnDetaching()
		{
			AssociatedObject.Loaded -= AssociatedObjectLoaded;
			AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
			base.OnDetaching();
		}

		private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
		{
			AssociatedObject.ExecutingCommand -= ExecutingCommand;
			AssociatedObject.Sorted -= AssociatedObjectSorted;
		}

		private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
		{
			AssociatedObject.ExecutingCommand += ExecutingCommand;
			AssociatedObject.Sorted += AssociatedObjectSorted;
			SyncWithServer(sender, (CurveEditorViewModel)((FrameworkElement)e.Source).DataContext);
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		public void ExecutingCommand(object sender, ExecutingCommandEventArgs e)
		{
			// Applies only to a Tab from the last field of the active cell's layout while that
			// cell is in the last record.
			if (e.Command.Name == "CellNextByTab" && AssociatedObject.ActiveCell.Field.Index == AssociatedObject.ActiveCell.Field.Owner.Fields.Count - 1
				&& AssociatedObject.ActiveCell.Record.Index == AssociatedObject.ActiveCell.DataPresenter.Records.Count - 1)
			{
				var viewModel = (CurveEditorViewModel)((FrameworkElement)e.Source).DataContext;

				// The insert index equals the current row count, so the new (0, 0) row goes at the
				// end. The same values are then added on the server.
				viewModel.ActiveCurveTypeTable.InsertCurveTableRow(viewModel.ActiveCurveTypeTable.CurveTableItems.Count, 0, 0);
				viewModel.ActiveCurveTypeTable.AddNewCurveTableRowToCurveTableInServer(0, 0);
			}
		}

		private void AssociatedObjectSorted(object sender, SortedEventArgs e)
		{
			SyncWithServer(sender, (CurveEditorViewModel)((FrameworkElement)e.Source).DataContext);
		}

		private static void SyncWithServer(object sender, CurveEditorViewModel vm)
		{
			var model = vm.ActiveCurveTypeTable;
			var list = model.CurveTableItems;
			// Maps each viewable record to its DataItemIndex, which is its position in
			// CurveTableItems, so the server receives Item1/Item2 pairs in screen order. For
			// example, if the sorted view shows items 2, 0 and 1, the pairs sent are list[2],
			// list[0] and list[1].
			model.UpdateCurveTableRowsOnServer(((XamDataGrid)sender).ViewableRecords.Select(rec => ((DataRecord)rec).DataItemIndex).Select(row => Tuple.Create(list[row].Item1, list[row].Item2)), true);
		}
	}
}
