using System.Windows.Data;
using Infragistics.Windows.Editors;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.SimEditor.Table.Cells
{
    /// <summary>
    /// View for Uom cell
    /// </summary>
    public class UomCellView : XamBaseTextEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UomCellView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public UomCellView(IUomCellViewModel viewModel)
        {
            viewModel.ThrowIfNullArgument("viewModel");

            this.DataContext = viewModel;
            // Display only; CanEdit always returns false, so the unit is never edited here.
            this.SetBinding(
                    ValueEditor.ValueProperty,
                    new Binding("Unit"));
        }

        /// <summary>
        /// Determines if cell can be edited
        /// </summary>
        /// <returns>true or false</returns>
        protected override bool CanEdit()
        {
            return false;
        }

        /// <summary>
        /// Clean up the related UI resources
        /// </summary>
        protected override void CleanUp()
        {
            // A null DataContext is taken to mean cleanup already ran.
            if (this.DataContext != null)
            {
                BindingOperations.ClearBinding(this, ValueEditor.ValueProperty);

                IUomCellViewModel uomCellViewModel = (IUomCellViewModel)this.DataContext;
                // This view owns its view model and disposes it when cleaned up.
                uomCellViewModel.Dispose();
                this.DataContext = null;
            }
        }
    }
}
