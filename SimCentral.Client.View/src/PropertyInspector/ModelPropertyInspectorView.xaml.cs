using System;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Infragistics;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Services;
using Ixvoto.Utilities.View;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.View.CopyPaste;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.PropertyInspector;
using Timer = System.Threading.Timer;
using TextBox = System.Windows.Controls.TextBox;
using System.Windows.Interop;
using IModel = SimCentral.Client.DataServices.Interfaces.IModel;
using SimCentral.Client.View.Helpers;

namespace SimCentral.Client.View.PropertyInspector
{
    /// <summary>
    /// The view that displays the Model Inspector for a selected model
    /// </summary>
    public partial class ModelPropertyInspectorView : ICleanable
    {
        #region Class Instances

        /// <summary>
        /// Variable and parameter view models come from the MEF container in the constructor and
        /// must be handed back through ReleaseExport when the view is cleaned up.
        /// </summary>
        private Lazy<VariableInspectorViewModel> variableInspectorViewModel;
        private Lazy<ParameterInspectorViewModel> parameterInspectorViewModel;
        private IModel model;
        /// <summary>
        /// Parameters load lazily on the first expand of the Parameters section, so a model whose
        /// parameters are never shown never populates them.
        /// </summary>
        private bool parameterLoadRequired = true;
        private CompositionContainer compositionContainer;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ModelPropertyInspectorView()
        {
            DiagnosticUtilities.LogConstruction(GetType());
            InitializeComponent();
            InitializeViewModels();

            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Throws InvalidOperationException if either view model export is missing, so the view
        /// cannot exist without both inspector view models bound.
        /// </summary>
        private void InitializeViewModels()
        {
            compositionContainer = DependencyContainer.ServiceProvider.GetService<CompositionContainer>(DependencyContainer.ServiceProvider.Instance);
            variableInspectorViewModel = compositionContainer.GetExport<VariableInspectorViewModel>();
            if (variableInspectorViewModel == null)
            {
                throw new InvalidOperationException();
            }

            parameterInspectorViewModel = compositionContainer.GetExport<ParameterInspectorViewModel>();
            if (parameterInspectorViewModel == null)
            {
                throw new InvalidOperationException();
            }

            variableInspectorView.DataContext = variableInspectorViewModel.Value;
            parameterInspectorView.DataContext = parameterInspectorViewModel.Value;
        }

        /// <summary>
        /// Bindings are detached on the calling thread first; only the export release runs as a
        /// task, under a lock on the container.
        /// </summary>
        private void DisposeViewModels()
        {
            variableInspectorView.DataContext = null;
            parameterInspectorView.DataContext = null;

            // TaskScheduler.Current is used, so when this runs from the UI thread with no custom
            // scheduler the release runs on the default pool.
            Task.Factory.StartNew(() =>
            {
                lock (compositionContainer)
                {
                    compositionContainer.ReleaseExport(variableInspectorViewModel);
                    variableInspectorViewModel = null;

                    compositionContainer.ReleaseExport(parameterInspectorViewModel);
                    parameterInspectorViewModel = null;

                    // The container reference is cleared last, inside the lock, because the
                    // release calls above still need it.
                    compositionContainer = null;
                }
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);
        }

        /// <summary>
        /// This is called either when the data context changes to the view, thus bringing this
        /// view front and center for this new context, or the old data context was set to null
        /// and this has nothing to render
        /// </summary>
        /// <param name="sender">sender of teh event</param>
        /// <param name="e">data related to the event</param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a ModelPropertyInspectorViewModel is handled; a null or other data context
            // leaves the previous model and subscriptions in place.
            var modelPropertyInspectorViewModel = e.NewValue as ModelPropertyInspectorViewModel;
            if (modelPropertyInspectorViewModel != null)
            {
                //fire off events to inspectors to populate data
                modelPropertyInspectorViewModel.PropertyChanged += ModelPropertyInspectorViewModelOnPropertyChanged;
                model = modelPropertyInspectorViewModel.Model;
                parameterLoadRequired = true;
                if (ParametersExpander.IsExpanded)
                {
                    parameterLoadRequired = false;
                    parameterInspectorViewModel.Value.PopulateParameters(model);
                }
                // Variables are populated right away, unlike parameters, which wait for the
                // Parameters section to open.
                if(model?.Variables != null)
                {
                    variableInspectorViewModel.Value.PopulateVariables(model);
                }
            }
        }

        private void ModelPropertyInspectorViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only FilterData changes matter here; the same filter text is applied to both grids
            // so they always show matching rows.
            if (DataContext != null && e.PropertyName.Equals("FilterData", StringComparison.Ordinal))
            {
                string value = ((ModelPropertyInspectorViewModel)DataContext).FilterData;
                RecordFilterHelper.ApplyFilter(variableInspectorView.igVariablesGrid, value);
                RecordFilterHelper.ApplyFilter(parameterInspectorView.igParametersGrid, value);
            }
        }

        /// <summary>
        /// Cleans up resources when the parent requires it
        /// </summary>
        public void CleanUp()
        {
            // Child views release their plugins and grids before this view drops its data context
            // and bindings.
            variableInspectorView.CleanUp();
            parameterInspectorView.CleanUp();

            // ReSharper disable DelegateSubtraction
            DataContextChanged -= OnDataContextChanged;
            // ReSharper restore DelegateSubtraction

            DataContext = null;

            BindingOperations.ClearAllBindings(this);

            model = null;

            // Runs last because it clears the child views' data contexts and releases the view
            // models those views were bound to.
            DisposeViewModels();
        }

        /// <summary>
        /// The view models associated with this view, the data context,
        /// and applying any cleanup
        /// </summary>
        public void ViewModelCleanup()
        {
            // Separate from CleanUp so the owner decides when the view model is unsubscribed and
            // cleaned; a missing view model is ignored.
            var viewModal = DataContext as ModelPropertyInspectorViewModel;
            if (viewModal == null)
            {
                return;
            }

            // ReSharper disable DelegateSubtraction
            viewModal.PropertyChanged -= ModelPropertyInspectorViewModelOnPropertyChanged;
            // ReSharper restore DelegateSubtraction

            viewModal.CleanUp();
        }

        private void OnParametersExpanderExpanded(object sender, RoutedEventArgs e)
        {
            if (parameterLoadRequired)
            {
                // The flag is cleared before populating, so later expands do not reload parameters
                // until the model changes.
                parameterLoadRequired = false;
                parameterInspectorViewModel.Value.PopulateParameters(model);
            }

            // Both sections open share the space equally, for example 50* and 50* gives each half
            // the height.
            if (VariablesExpander.IsExpanded)
            {
                //The split the grid height only when the Variables grid is expanded; 
                ExpanderGrid.RowDefinitions[0].Height = new GridLength(50d, GridUnitType.Star);
                ExpanderGrid.RowDefinitions[1].Height = new GridLength(50d, GridUnitType.Star);
            }
            else
            {
                // Only Parameters is open, so it takes all remaining space and the collapsed
                // Variables row sizes to its header.
                ExpanderGrid.RowDefinitions[0].Height = GetStarGridLength();
                ExpanderGrid.RowDefinitions[1].Height = GetAutoGridLength();
            }
        }

        private void OnVariablesExpanderExpanded(object sender, RoutedEventArgs e)
        {
            if (ParametersExpander.IsExpanded)
            {
                ExpanderGrid.RowDefinitions[0].Height = new GridLength(50d, GridUnitType.Star);
                ExpanderGrid.RowDefinitions[1].Height = new GridLength(50d, GridUnitType.Star);
            }
            else
            {
                // Mirror of the Parameters case: the open Variables row fills the space and the
                // Parameters row shrinks to its header.
                ExpanderGrid.RowDefinitions[1].Height = GetStarGridLength();
                ExpanderGrid.RowDefinitions[0].Height = GetAutoGridLength();
            }
        }

        private void OnVariablesExpanderCollapsed(object sender, RoutedEventArgs e)
        {
            // Collapsed is a routed event, so group-by areas inside the grid raise it too; those
            // must not resize the sections.
            if (e.OriginalSource is GroupByAreaMulti)
            {
                return;
            }
            ExpanderGrid.RowDefinitions[1].Height = GetAutoGridLength();
        }

        private void OnParametersExpanderCollapsed(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GroupByAreaMulti)
            {
                return;
            }

            // Once Parameters closes, the main model group in the Variables grid is expanded so
            // the variables have the freed space.
            ExpanderGrid.RowDefinitions[0].Height = GetAutoGridLength();
            var variableInspectorView = (VariableInspectorView)VariablesExpander.Content;
            var variableGrid = variableInspectorView.FindName("igVariablesGrid") as XamDataGrid;

            //Expand the default group having only the parameter i.e RealVariable, IntegerVariable, etc.. 
            if (variableGrid != null)
            {
                ((VariableInspectorViewModel)variableInspectorView.DataContext).ExpandMainModelGroup(variableGrid);
            }
        }

        /// <summary>
        /// On finishing loading the Variable Expander, we need to adjust the height of Variable and Parameters grid 
        /// This is required in case of pane split to horizontally which is not calling expanded expanded and collapsed event for expanders if the expanders are expanded/collapsed.
        /// This issue only occurs when Horizontal split is used, so need to apply this fix on loaded event so that parameter and variable grid is rendered correctly.
        /// </summary>       
        private void OnVariablesExpanderLoaded(object sender, RoutedEventArgs e)
        {
            // Expanded and Collapsed do not fire on a horizontal pane split, so row sizes are
            // recomputed from the current state when loading.
            ExpanderGrid.RowDefinitions[1].Height = VariablesExpander.IsExpanded ? GetStarGridLength() : GetAutoGridLength();
            ExpanderGrid.RowDefinitions[0].Height = ParametersExpander.IsExpanded ? GetStarGridLength() : GetAutoGridLength();
        }

        private static GridLength GetStarGridLength()
        {
            // A lone star value fills the space whatever the weight; when both rows use this
            // method, 0.5* each gives an even split.
            return new GridLength(0.5, GridUnitType.Star);
        }

        private static GridLength GetAutoGridLength()
        {
            // The value is ignored for Auto; the row takes its content height.
            return new GridLength(0.5, GridUnitType.Auto);
        }
    }
}
