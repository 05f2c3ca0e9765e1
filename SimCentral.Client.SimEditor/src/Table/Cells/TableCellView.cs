using System;
using System.Windows;
using System.Windows.Data;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using SimCentral.Client.Shared.Converters;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.SimEditor.Table.Cells
{
    /// <summary>
    /// View for view model cell
    /// </summary>
    public class TableCellView : CellView
    {
        private readonly ICellValueViewModel cellViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCellView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public TableCellView(GridCellViewModel viewModel)
            : base(viewModel)
        {
            // The cast throws unless the grid cell view model also implements ICellValueViewModel.
            this.cellViewModel = (ICellValueViewModel)viewModel;
            this.DataContext = this.cellViewModel;
            this.cellViewModel.CellRefresh += this.ViewModelCellRefresh;
            this.SetBindings(this.cellViewModel);
        }

        /// <summary>
        /// Views the model cell refresh.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewModelCellRefresh(object sender, EventArgs e)
        {
            // The binding path contains the model name, so a rename needs new bindings rather than
            // just a refresh.
            this.SetBindings((ICellValueViewModel)sender);
        }

        /// <summary>
        /// Sets the bindings.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        private void SetBindings(ICellValueViewModel viewModel)
        {
            this.SetBinding(ValueEditor.ValueProperty, new Binding
            {
                Path = new PropertyPath(viewModel.GetPropertyFullPath("Value")),
                Source = viewModel.ValueProvider,
                FallbackValue = "-",
                Converter = viewModel.IsValueProvidedNumericType ? new GlobalDisplayPrecisionConverter() : null,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit
            });

            this.SetBinding(
                ToolTipProperty,
                new Binding
                {
                    Path = new PropertyPath(viewModel.GetPropertyFullPath("Tooltip")),
                    Source = viewModel.ValueProvider,
                    UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
                    Converter = new SingleToMultilineConverter()
                });
        }

        /// <summary>
        /// Determines if cell can be edited
        /// </summary>
        /// <returns>true or false</returns>
        protected override bool CanEdit()
        {
            // A "-" fallback means the path did not resolve, so there is no value that could be
            // edited.
            return !"-".Equals(this.Value);
        }

        /// <summary>
        /// Clean up the bindings
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
            this.cellViewModel.CellRefresh -= this.ViewModelCellRefresh;
        }

        /// <summary>
        /// Called when edit is triggered
        /// </summary>
        /// <param name="args">Edit mode started argument</param>
        protected override void OnEditModeStarted(EditModeStartedEventArgs args)
        {
            // While editing, the converter is removed so the user edits the full-precision value
            // rather than the rounded display text.
            this.SetBinding(ValueProperty, new Binding
            {
                Path = new PropertyPath(this.cellViewModel.GetPropertyFullPath("Value")),
                Source = this.cellViewModel.ValueProvider,
                FallbackValue = "-",
                Converter = null,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit
            });

            args.Handled = true;
            base.OnEditModeStarted(args);
        }

        /// <summary>
        /// Called when edit is triggered
        /// </summary>
        /// <param name="args">Edit mode ended argument</param>
        protected override void OnEditModeEnded(EditModeEndedEventArgs args)
        {
            // Puts the display-precision converter back once editing ends, using the same rule as
            // SetBindings.
            this.SetBinding(ValueProperty, new Binding
            {
                Path = new PropertyPath(this.cellViewModel.GetPropertyFullPath("Value")),
                Source = this.cellViewModel.ValueProvider,
                FallbackValue = "-",
                Converter = this.cellViewModel.IsValueProvidedNumericType ? new GlobalDisplayPrecisionConverter() : null,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit
            });

            args.Handled = true;
            base.OnEditModeEnded(args);
        }
    }
}
