namespace SimCentral.Client.ViewModel.Factory
{
    using System.Windows.Controls;

    /// <summary>
    /// Defines the functionality of Variable View
    /// </summary>
    public interface IVariableView
    {
        /// <summary>
        /// Gets the Items of the menu.
        /// </summary>
        ItemCollection Items { get; }
       
        /// <summary>
        /// Gets or sets the data context of view.
        /// </summary>
        object DataContext { get; set; }

        /// <summary>
        /// Gets or sets whether the tab is selected
        /// isSelected
        /// </summary>
        bool IsSelected { get; set; }
    }
}
