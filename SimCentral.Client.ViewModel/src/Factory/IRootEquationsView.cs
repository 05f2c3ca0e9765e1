namespace SimCentral.Client.ViewModel.Factory
{
    using System.Windows.Controls;

    /// <summary>
    /// Defines the functionality of Root Equations View
    /// </summary>
    public interface IRootEquationsView
    {
        /// <summary>
        /// Gets the Items of the menu.
        /// </summary>
        ItemCollection Items { get; }
       
        /// <summary>
        /// Gets or sets the data context of view.
        /// </summary>
        object DataContext { get; set; }
    }
}
