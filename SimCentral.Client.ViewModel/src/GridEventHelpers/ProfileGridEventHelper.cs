namespace SimCentral.Client.ViewModel.GridEventHelpers
{
    using Infragistics.Windows.DataPresenter.Events;
    using Infragistics.Windows.Editors;

    /// <summary>
    /// Commits checkbox edits at once so the view model sees the change without the user leaving
    /// the cell.
    /// </summary>
    public class ProfileGridEventHelper
    {
        /// <summary>
        /// The GridCellChanged is used to end the edit mode of the cell, activating the actions taken in the view model.
        /// </summary>
        public void GridCellChanged(object sender, CellChangedEventArgs e)
        {
            if (e.Editor is XamCheckEditor)
            {
                // Ending edit mode right after the change pushes the checkbox value to the bound
                // item.
                e.Cell.EndEditMode();
            }
        }
    }
}
