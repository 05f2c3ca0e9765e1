/*
 * Shows simulation variables in an Infragistics data grid with more than one field layout, and
 * keeps layout 1 in step with layout 0. Plugins exported by the MEF composition container are
 * fetched during construction and passed to the grid through InitializeFrom. Grid event handlers
 * copy column positions, widths and record filters between layouts. Sorting on a few fields asks
 * the view model to load items first when it is on the main flowsheet. CleanUp releases and
 * disposes the plugins and empties the grid; plugins is null afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;
using SimCentral.Client.View.CopyPaste;
using SimCentral.Client.View.Extensions;
using SimCentral.Client.ViewModel.PropertyInspector;
using SimCentral.Client.ViewModel.Variables;
using Ixvoto.Utilities;
using Infragistics.Windows.DataPresenter.Events;

namespace SimCentral.Client.View.PropertyInspector
{
    public partial class VariableInspectorView : UserControl
    {
        private IList<System.Lazy<ISimRecordManagerPlugin>> plugins;

        public VariableInspectorView()
        {
            InitializeComponent();
            InitializePlugins();
        }

        /// <summary>
        /// Sorting on any of these three field names goes through VariablesGridBeforeSorting's view
        /// model call. Other field names skip it.
        /// </summary>
        private readonly IList<string> sortLazyLoadAvailableFields = new List<string>()
        {
            "Fixed",
            "Value",
            "SolvedStatus"
        };

        private void InitializePlugins()
        {
            // The Lazy wrappers are kept so this same list can later be handed to ReleaseExports.
            // Reading each Value below instantiates the plugin.
            plugins = DependencyContainer
                .ServiceProvider.GetService<CompositionContainer>(DependencyContainer.ServiceProvider.Instance)
                .GetExports<ISimRecordManagerPlugin>().ToList();
            igVariablesGrid.InitializeFrom(plugins.Select(plugin => plugin.Value).ToList());
        }

        /// <summary>
        /// Precondition: DataContext is a VariableInspectorViewModel whenever one of the listed
        /// fields is sorted, because the direct cast throws otherwise. Outside the main flowsheet
        /// the method returns without loading, and the sort is not cancelled.
        /// </summary>
        private void VariablesGridBeforeSorting(object sender, SortingEventArgs e)
        {
            if (sortLazyLoadAvailableFields.Contains(e.Field.Name))
            {
                var viewModel = (VariableInspectorViewModel)DataContext;
                if (!viewModel.IsMainFlowsheet)
                {
                    return;
                }               
                viewModel.LoadItemsOnSort();
            }
        }

        /// <summary>
        /// Each field in layout 1 takes the ActualPosition of the same-named field in layout 0, so
        /// moving a column in the first layout moves it in the second. This runs only with at least
        /// two layouts and a non-empty layout 0. Fields in layout 1 that have no name match keep
        /// their position.
        /// </summary>
        private void OnVariablesGridFieldPositionChanged(object sender, FieldPositionChangedEventArgs e)
        {
            if (igVariablesGrid.FieldLayouts.Count > 1 && igVariablesGrid.FieldLayouts[0].Fields != null && igVariablesGrid.FieldLayouts[0].Fields.Count != 0)
            {
                foreach (var item in igVariablesGrid.FieldLayouts[1].Fields)
                {
                   var dataQualityField = igVariablesGrid.FieldLayouts[0].Fields.FirstOrDefault(f => f.Name == item.Name);
                    if (dataQualityField != null)
                         item.ActualPosition = dataQualityField.ActualPosition;
                }
            }
        }
    
        private void OnFieldSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is LabelPresenter labelPresenter)
            {
                // Finds the layout that owns the resized header.
                var container = igVariablesGrid.FieldLayouts.FirstOrDefault(fieldLayout => fieldLayout.Fields.Contains(labelPresenter.Field));
                if (container != null)
                {
                    foreach (var fieldLayout in igVariablesGrid.FieldLayouts)
                    {
                        if (!fieldLayout.Equals(container))
                        {
                            // Fields are matched by Index, not by name, so all layouts must share
                            // field order. For example, if index 2 is resized to 120 in layout 0,
                            // index 2 in every other layout is set to 120.
                            var field = fieldLayout.Fields[labelPresenter.Field.Index];
                            field.Width = new FieldLength(labelPresenter.Field.CellWidthResolved);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each same-named field pair, the narrower field is widened to the wider one so both
        /// layouts match. For example, 80 in layout 0 and 100 in layout 1 sets layout 0 to 100.
        /// With 80 and 60 instead, layout 1 is set to 80.
        /// </summary>
        private void OnVariablesGridRecordExpanded(object sender, RecordExpandedEventArgs e)
        {
            if (igVariablesGrid.FieldLayouts.Count>1 && igVariablesGrid.FieldLayouts[0].Fields != null && igVariablesGrid.FieldLayouts[0].Fields.Count!=0 && igVariablesGrid.FieldLayouts[1].Fields != null && igVariablesGrid.FieldLayouts[1].Fields.Count != 0)
            {
                foreach (var variableField in igVariablesGrid.FieldLayouts[0].Fields)
                {
                    // Looks up the loop's own field by name in layout 0, which returns the first
                    // field with that name.
                    var variableFieldGridField1 = igVariablesGrid.FieldLayouts[0].Fields.FirstOrDefault(f => f.Name == variableField.Name);
                    var variableFieldGridField2 = igVariablesGrid.FieldLayouts[1].Fields.FirstOrDefault(f => f.Name == variableField.Name);
                    if (variableFieldGridField1 != null && variableFieldGridField2 != null)
                    {
                        // A resolved width of exactly 0 in layout 1 is skipped, so neither field
                        // changes for that name.
                        if (!variableFieldGridField2.CellWidthResolved.Equals(0d))
                        {
                            if (variableFieldGridField2.CellWidthResolved > variableFieldGridField1.CellWidthResolved)
                            {
                                igVariablesGrid.FieldLayouts[0].Fields[variableField.Name].Width = new FieldLength(variableFieldGridField2.CellWidthResolved);
                            }
                            else
                            {
                                igVariablesGrid.FieldLayouts[1].Fields[variableField.Name].Width = new FieldLength(variableFieldGridField1.CellWidthResolved);
                            }
                        }
                    }
                }
            }
        }

        private void OnVariablesGridRecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
        {
            // Only a filter change on a field whose owning layout is keyed "Variables" is
            // mirrored. The new RecordFilter copies its conditions and is added to layout 1.
            // Filter changes in other layouts are ignored.
            var recordFilter = new RecordFilter() { FieldName = e.RecordFilter.FieldName };
            if (igVariablesGrid.FieldLayouts.Count > 1 && e.RecordFilter.Field.Owner.Key.ToString() == "Variables")
            {
                foreach (var condition in e.RecordFilter.Conditions)
                {
                    recordFilter.Conditions.Add(condition);
                }
                // Any earlier filter with the same field name is removed first, so layout 1 keeps
                // one filter per field name from this handler.
                var existingFilter = igVariablesGrid.FieldLayouts[1].RecordFilters.FirstOrDefault(f => f.FieldName == recordFilter.FieldName);
                if (existingFilter != null)
                {
                    igVariablesGrid.FieldLayouts[1].RecordFilters.Remove(existingFilter);
                }
                igVariablesGrid.FieldLayouts[1].RecordFilters.Add(recordFilter);
            }
        }

        /// <summary>
        /// Handling the routed request stops it from reaching ancestors such as a ScrollViewer,
        /// which would otherwise scroll the grid to bring the requesting element into view.
        /// </summary>
        private void IgVariablesGridRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Plugins are released first, while the list still exists. Then the bindings on the
        /// control and the grid are cleared, the grid items and layouts are emptied, and
        /// DataContext is set to null last.
        /// </summary>
        public void CleanUp()
        {           
            this.ReleasePlugins();
            BindingOperations.ClearAllBindings(this);
            BindingOperations.ClearAllBindings(igVariablesGrid);
            igVariablesGrid.DataItems.Clear();
            igVariablesGrid.FieldLayouts.Clear();
            DataContext = null;
        }

        private void ReleasePlugins()
        {
            // The container releases the exports before each plugin's Value is disposed explicitly
            // below.
            DependencyContainer
                .ServiceProvider.GetService<CompositionContainer>(DependencyContainer.ServiceProvider.Instance)
                .ReleaseExports(plugins);

            foreach (var plugin in plugins)
            {
                plugin.Value.Dispose();
            }

            // ReleasePlugins reads plugins without a null check, so after this line it can run
            // again only if InitializePlugins has refilled the list.
            plugins = null;
        }
    }
}
