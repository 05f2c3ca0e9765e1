using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;
using System.ComponentModel;
using Infragistics.Windows.DataPresenter.Events;
using Ixvoto.Utilities;
using SimCentral.Client.View.CopyPaste;
using System.Windows.Controls;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.ViewModel.Base;
using System.ComponentModel.Composition.Hosting;
using SimCentral.Client.View.Extensions;
using Infragistics.Windows.Editors;
using SimCentral.Client.ViewModel.PropertyInspector;
using SimCentral.Client.ViewModel.Variables;
using Infragistics.Windows.Controls;

namespace SimCentral.Client.View.PropertyInspector
{
    /// <summary>
    /// Interaction logic for ParameterInspectorView.xaml
    /// </summary>
    public partial class ParameterInspectorView
    {
        /// <summary>
        /// Plugin exports are kept so CleanUp can release them to the container and dispose each
        /// one.
        /// </summary>
        private IList<Lazy<ISimRecordManagerPlugin>> plugins;

        /// <summary>
        /// List to store the fields in Parameter grid whose width need to be synced with their corresponding field from the General Group.
        /// </summary>
        readonly List<Field> parameterGridFields = new List<Field>();

        /// <summary>
        /// Constructs all necessary controls
        /// </summary>
        public ParameterInspectorView()
        {
            InitializeComponent();
            InitializePlugins();
        }

        private void InitializePlugins()
        {
            // The grid is set up with every ISimRecordManagerPlugin export found in the shared
            // composition container.
            plugins = DependencyContainer.ServiceProvider.GetService<CompositionContainer>(DependencyContainer.ServiceProvider.Instance).GetExports<ISimRecordManagerPlugin>().ToList();

            igParametersGrid.InitializeFrom(plugins.Select(plugin => plugin.Value).ToList());
        }

        /// <summary>
        /// called by the Parent to cleanup all resources
        /// </summary>
        public void CleanUp()
        {
            ReleasePlugins();

            // clean up the VM and View
            var vm = DataContext as ParameterInspectorViewModel;

            vm?.CleanUp();

            // Items are cleared before layouts so no records stay tied to removed field layouts.
            igParametersGrid.DataItems.Clear();
            igParametersGrid.FieldLayouts.Clear();

            DataContext = null;
            BindingOperations.ClearAllBindings(this);
            BindingOperations.ClearAllBindings(igParametersGrid);
        }

        private void ReleasePlugins()
        {
            // Plugins are released to the container and also disposed here, and the list is
            // cleared so it cannot be used again.
            DependencyContainer.ServiceProvider.GetService<CompositionContainer>(DependencyContainer.ServiceProvider.Instance).ReleaseExports(plugins);
            foreach (var plugin in plugins)
            {
                plugin.Value.Dispose();
            }
            plugins = null;
        }

        private void OnParametersGridFieldPositionChanged(object sender, FieldPositionChangedEventArgs e)
        {
            // Layout 0 is the General group and layout 1 the Parameters group; columns in layout 1
            // follow the General positions when both exist.
            if(igParametersGrid.FieldLayouts.Count>1){
                foreach (var field in igParametersGrid.FieldLayouts[1].Fields)
                {
                    Field generalField = igParametersGrid.FieldLayouts[0].Fields.FirstOrDefault(f => f.Name == field.Name);
                    if (generalField != null)//Since the "Category" is displayed as "Group" in Model, only if the attributes exists in General grid.
                    {
                        // Matching is by field name, so a Parameters column with no General
                        // counterpart keeps its own position.
                        field.ActualPosition = generalField.ActualPosition;
                    }
                }
            }
        }

        private void OnParametersGridInitializeCellValuePresenter(object sender, InitializeCellValuePresenterEventArgs e)
        {
            // A handler is added for every cell presenter initialised; presenters are recycled, so
            // the grid may raise this for the same presenter more than once.
            e.CellValuePresenter.SizeChanged += OnParameterGridCellValuePresenterSizeChanged;
        }

        private void OnParameterGridCellValuePresenterSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var cvp = sender as CellValuePresenter;
            if (cvp != null)
            {
                //Set Width of the Parameter Grid Field equal to the corresponding General or Parameter Grid Fields
                //Whichever is bigger
                if( cvp.Record.DataItemIndex != -1 && igParametersGrid.FieldLayouts.Count > 1 && igParametersGrid.FieldLayouts[1].Fields != null &&
                    igParametersGrid.FieldLayouts[1].Fields.Count != 0 &&
                    igParametersGrid.FieldLayouts[0].Fields != null && igParametersGrid.FieldLayouts[0].Fields.Count!=0)
                {
                    // A field missing from either layout is skipped; ModelType is excluded from
                    // width syncing.
                    var generalField = igParametersGrid.FieldLayouts[0].Fields.FirstOrDefault(f => f.Name == cvp.Field.Name);
                    if (generalField == null || generalField.Name.Equals("ModelType", StringComparison.Ordinal))
                    {
                        return;
                    }
                    var parameterField = igParametersGrid.FieldLayouts[1].Fields.FirstOrDefault(f => f.Name == cvp.Field.Name);
                    if (parameterField == null)
                    {
                        return;
                    }

                    // A Parameters cell sizes the matching General field, and a General cell
                    // sizes the matching Parameters field.
                    var field = cvp.Field.Owner.Key.ToString() == "Parameters" ? generalField : parameterField;
                    // The first time a pair is seen it is sized by
                    // IsRequiredParameterGridFieldWidthUpdate; after that only the width is
                    // copied.
                    if (!IsRequiredParameterGridFieldWidthUpdate(cvp, field))
                    {
                        field.Width = new FieldLength(cvp.Field.CellWidthResolved);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only on the first call for a field, after adding both fields of the pair so
        /// later calls skip the costly auto-size.
        /// </summary>
        private bool IsRequiredParameterGridFieldWidthUpdate(CellValuePresenter cvp, Field field)
        {
            //This ellipse to remove multiple event subscription, as VirtualPresenter knows nothing about data items
            if (!parameterGridFields.Contains(field))
            {
                parameterGridFields.Add(field);
                parameterGridFields.Add(cvp.Field);

                //When, CellContentTypes are different, we don't need to size the columns
                //IsFavorite Button is a IconCellValuePresenter and other are TextBlock or CheckBox
                if (field.Name == "IsFavorite" || cvp.Field.Name == "IsFavorite")
                {
                    // Favorite cells hold an icon, not text, so they are never auto-sized or
                    // matched.
                    return true;
                }

                cvp.Field.PerformAutoSize(FieldAutoSizeOptions.All, FieldAutoSizeScope.AllRecords);
                field.PerformAutoSize(FieldAutoSizeOptions.All, FieldAutoSizeScope.AllRecords);

                // take lower of the differing field length for the given row.
                // one more problem, the 1st time its called, the field is just width of the label.. but the next time, when record is repopulated, the width is correctly populated.
                if (field.CellWidthResolved > cvp.Field.CellWidthResolved)
                {
                    cvp.Field.Width = new FieldLength(field.CellWidthResolved);
                }
                else
                {
                    field.Width = new FieldLength(cvp.Field.CellWidthResolved);
                }

                return true;
            }
            return false;
        }

        private void OnParametersGridInitializeRecord(object sender, InitializeRecordEventArgs e)
        {
            if (e.Record.RecordType == RecordType.DataRecord)
            {
                // Re-sorts each data record as it initialises so new or refreshed rows follow the
                // active sort.
                e.Record.RefreshSortPosition();
            }
        }

        private void OnParametersGridCellChanged(object sender, CellChangedEventArgs e)
        {
            var grid = sender as XamDataGrid;
            if (grid != null)
            {
                if (e.Cell.Record.DataItem is EditorBaseParameterViewModel modelEditorParameterViewModel)
                {
                    UpdateParameter(modelEditorParameterViewModel, e);
                }
            }
        }

        private static void UpdateParameter(EditorBaseParameterViewModel modelEditorParameterViewModel, CellChangedEventArgs e)
        {
            string parameterType;
            switch (e.Cell.Field.Name)
            {
                case "ParameterType":
                    // The combo editor's selected item is assumed to be a VariableType; another
                    // item type throws here.
                    parameterType = ((VariableType)((XamComboEditor)e.Editor).SelectedItem).VarType;
                    modelEditorParameterViewModel.ParameterType = parameterType;
                    break;
                case "IsFavorite":
                    // A null checkbox value leaves the favorite flag unchanged.
                    if (e.Editor.Value != null)
                    {
                        modelEditorParameterViewModel.IsFavorite = (bool)e.Editor.Value;
                    }
                    break;
            }
        }
    }
}
