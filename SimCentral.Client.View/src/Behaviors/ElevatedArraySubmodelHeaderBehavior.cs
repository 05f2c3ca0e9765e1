/*
 * Makes array submodel header rows in a XamDataGrid expandable and turns their expand and collapse
 * into inserting and removing the array's element rows. When a header record is initialized, its
 * expansion indicator is shown. Expanding a header asks the grid's DataContext to insert the
 * elements and then marks the header expanded. Collapsing a record clears the active cell, asks
 * the DataContext to remove the elements by header name, and marks the header collapsed. The
 * element changes happen only when the DataContext implements IVariableAndParameterGridViewModel,
 * but the IsExpanded flag is updated either way.
 */
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.ElevatedReference;

namespace SimCentral.Client.View.Behaviors
{
    using SimCentral.Client.ViewModel.Interfaces;

    public class ElevatedArraySubmodelHeaderBehavior : Behavior<XamDataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            RegisterEvents();
        }

        protected override void OnDetaching()
        {
            UnRegisterEvents();
            base.OnDetaching();
        }

        private void RegisterEvents()
        {
            AssociatedObject.InitializeRecord += OnAssociatedObjectInitializeRecord;
            AssociatedObject.RecordExpanded += OnAssociatedObjectRecordExpanded;
            AssociatedObject.RecordCollapsed += OnAssociatedObjectRecordCollapsed;
        }

        private void UnRegisterEvents()
        {
            AssociatedObject.InitializeRecord -= OnAssociatedObjectInitializeRecord;
            AssociatedObject.RecordExpanded -= OnAssociatedObjectRecordExpanded;
            AssociatedObject.RecordCollapsed -= OnAssociatedObjectRecordCollapsed;
        }

        private void OnAssociatedObjectInitializeRecord(object sender, InitializeRecordEventArgs e)
        {
            // Only data records whose item is an ElevatedArraySubmodelHeaderViewModel are
            // affected; other rows keep the grid's default indicator.
            if (e.Record.RecordType == RecordType.DataRecord && e.Record is DataRecord dataRecord &&
                dataRecord.DataItem is ElevatedArraySubmodelHeaderViewModel arraySubmodelHeaderVm)
            {
                // The sort position is refreshed before the indicator is forced visible, so that
                // the header can be expanded even if the grid sees no child records under it.
                e.Record.RefreshSortPosition();
                e.Record.ExpansionIndicatorVisibility = Visibility.Visible;
            }
        }

        // Fires when array records are expanded
        private void OnAssociatedObjectRecordExpanded(object sender, RecordExpandedEventArgs e)
        {
            if (e.Record.RecordType == RecordType.DataRecord &&
                (e.Record as DataRecord)?.DataItem is ElevatedArraySubmodelHeaderViewModel arraySubmodelHeaderVm)
            {
                // The elements are inserted before IsExpanded is set, so the flag changes only
                // after the rows are already in the view model.
                InsertAllArraySubmodelElements(arraySubmodelHeaderVm);
                arraySubmodelHeaderVm.IsExpanded = true;
            }
        }

        private void InsertAllArraySubmodelElements(IGridDataItem arraySubmodelHeaderVm)
        {
            if (AssociatedObject.DataContext is IVariableAndParameterGridViewModel currentDataContext)
            {
                // The header itself is passed for insertion, while removal below is keyed by the
                // header's Name only.
                currentDataContext.InsertElevatedArraySubmodelElements(arraySubmodelHeaderVm);
            }
        }

        private void OnAssociatedObjectRecordCollapsed(object sender, RecordCollapsedEventArgs e)
        {
            if (e.Record.RecordType == RecordType.DataRecord)
            {
                // The active cell is cleared for every collapsed data record, header or not, and
                // this happens before any element rows are removed.
                AssociatedObject.ActiveCell = null;

                if ((e.Record as DataRecord)?.DataItem is ElevatedArraySubmodelHeaderViewModel arraySubmodelHeaderVm)
                {
                    RemoveAllArraySubmodelElements(arraySubmodelHeaderVm);
                    arraySubmodelHeaderVm.IsExpanded = false;
                }
            }
        }

        private void RemoveAllArraySubmodelElements(ElevatedArraySubmodelHeaderViewModel arraySubmodelHeaderVm)
        {
            if (AssociatedObject.DataContext is IVariableAndParameterGridViewModel currentDataContext)
            {
                currentDataContext.RemoveElevatedArraySubmodelElements(arraySubmodelHeaderVm.Name);
            }
        }
    }
}
