/*
 * Attaches to a XamDataGrid and turns variable and parameter rows into expandable arrays. When a
 * row is initialized, its expansion indicator is hidden for scalar items and shown for non-scalar
 * ones. Expanding such a row first sets up a ModelElements monitor on the underlying variable or
 * parameter, then asks the grid's data context to insert all of its elements. Collapsing reverses
 * this: the elements are removed before the monitor is unsubscribed. The grid events are
 * subscribed on attach and dropped on detach, so the handlers run only while the behavior is
 * attached.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixvoto.Utilities.IBrowse;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.Parameters;
using SimCentral.Client.ViewModel.Variables;

namespace SimCentral.Client.View.Behaviors
{
    public class VariableOrParameterArrayExpansionBehavior : Behavior<XamDataGrid>
    {
        /// <summary>
        /// Starts and stops ModelElements monitoring as array rows expand and collapse.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// The parameterless form, used when the behavior is declared in XAML, resolves the
        /// monitoring service from the shared service provider.
        /// </summary>
        public VariableOrParameterArrayExpansionBehavior() : this(Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<IMonitoringService>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance))
        {
        }

        /// <summary>
        /// Takes the monitoring service directly, for callers that supply their own.
        /// </summary>
        public VariableOrParameterArrayExpansionBehavior(IMonitoringService monitoringService)
        {
            this.monitoringService = monitoringService;
        }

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
            // Group-by and other non-data records carry no variable or parameter, so they are left
            // unchanged.
            if (e.Record.RecordType != RecordType.DataRecord)
            {
                return;
            }
            var dataRecord = (DataRecord)e.Record;
            e.Record.RefreshSortPosition();

            var isScalar = true;
            // isScalar starts true and changes only when the item is a variable or parameter. Any
            // other item returns false and keeps its expansion indicator as the grid set it.
            var isVariableOrParameter = IsScalar(dataRecord, ref isScalar);
            if (!isVariableOrParameter)
            {
                return;
            }
            // Hidden rather than Collapsed removes a scalar's expander while keeping its layout
            // space; array rows show the expander.
            e.Record.ExpansionIndicatorVisibility = isScalar 
                ? System.Windows.Visibility.Hidden
                : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Returns whether the record holds a VariableViewModel or a ParameterViewModel, and passes
        /// that item's scalar flag back through isScalar. For any other item, isScalar is not
        /// written. Variables are checked before parameters.
        /// </summary>
        private static bool IsScalar(DataRecord dataRecord, ref bool isScalar)
        {
            var isVariableOrParameter = false;
            if (dataRecord.DataItem is VariableViewModel variableViewModel)
            {
                isVariableOrParameter = true;
                isScalar = variableViewModel.Variable.IsScalar;
            }
            else
            {
                if (dataRecord.DataItem is ParameterViewModel parameterViewModel)
                {
                    isScalar = parameterViewModel.Parameter.IsScalar;
                    isVariableOrParameter = true;
                }
            }

            return isVariableOrParameter;
        }

        private void OnAssociatedObjectRecordExpanded(object sender, RecordExpandedEventArgs e)
        {
            if (e.Record.RecordType != RecordType.DataRecord)
            {
                return;
            }
            // Besides filtering, the pattern match gives the typed record used below. Items that
            // are neither a variable nor a parameter fall through the switch untouched.
            if (!(e.Record is DataRecord dataRecord))
            {
                return;
            }

            switch (dataRecord.DataItem)
            {
                case VariableViewModel variableViewModel:
                    // The monitor is set up before the elements are inserted, and collapse undoes
                    // both steps in reverse order.
                    monitoringService.GenericSetupMonitorForObject(variableViewModel.Variable, IBrowseMonitors.ModelElements);
                    InsertAllVariableElements(variableViewModel);
                    break;
                case ParameterViewModel parameterViewModel:
                    monitoringService.GenericSetupMonitorForObject(parameterViewModel.Parameter, IBrowseMonitors.ModelElements);
                    InsertAllParameterElements(parameterViewModel);
                    break;
            }
        }

        /// <summary>
        /// Insertion is delegated to the grid's data context. If the context is not an
        /// IVariableAndParameterGridViewModel, nothing is inserted, but the expand handler has
        /// still set up the monitor.
        /// </summary>
        private void InsertAllVariableElements(VariableViewModel variableVm)
        {
            if (AssociatedObject.DataContext is IVariableAndParameterGridViewModel variableGridViewModel)
            {
                variableGridViewModel.InsertAllVariableElements(variableVm.Variable);
            }
        }

        private void InsertAllParameterElements(ParameterViewModel parameterVm)
        {
            if (AssociatedObject.DataContext is IVariableAndParameterGridViewModel variableGridViewModel)
            {
                variableGridViewModel.InsertAllParameterElements(parameterVm.Parameter);
            }
        }

        private void OnAssociatedObjectRecordCollapsed(object sender, RecordCollapsedEventArgs e)
        {
            if (e.Record.RecordType != RecordType.DataRecord)
            {
                return;
            }

            // Runs before the DataRecord pattern check, so every collapsed data record clears it,
            // whatever item it holds.
            AssociatedObject.ActiveCell = null; // Clear the ActiveCell when a record is collapsed. SIM-23919

            if (!(e.Record is DataRecord dataRecord))
            {
                return;
            }

            var dataItem = dataRecord.DataItem;
            switch (dataItem)
            {
                case VariableViewModel variableViewModel:
                    RemoveAllVariableElements(variableViewModel);
                    // Elements are removed before the monitor is unsubscribed, the reverse of the
                    // expand order.
                    monitoringService.GenericUnsubscribeMonitorForObject(variableViewModel.Variable, IBrowseMonitors.ModelElements);
                    break;
                // Parameters get their elements removed on collapse and the monitor set up on
                // expand is unsubscribed here.
                case ParameterViewModel parameterViewModel:
                    RemoveAllParameterElements(parameterViewModel);
                    monitoringService.GenericUnsubscribeMonitorForObject(parameterViewModel.Parameter, IBrowseMonitors.ModelElements);
                    break;
            }
        }

        /// <summary>
        /// Mirrors the insert helpers: removal is skipped when the data context does not implement
        /// IVariableAndParameterGridViewModel.
        /// </summary>
        private void RemoveAllVariableElements(VariableViewModel variableVm)
        {
            if (AssociatedObject.DataContext is IVariableAndParameterGridViewModel variableGridViewModel)
            {
                variableGridViewModel.RemoveAllVariableElements(variableVm.Variable);
            }
        }

        private void RemoveAllParameterElements(ParameterViewModel parameterVm)
        {
            if (AssociatedObject.DataContext is IVariableAndParameterGridViewModel variableGridViewModel)
            {
                variableGridViewModel.RemoveAllParameterElements(parameterVm.Parameter);
            }
        }
    }
}
