namespace SimCentral.Client.ViewModel.Factory
{
    using System.Windows.Controls;

    /// <summary>
    /// Defines the functionality of Parameter View
    /// </summary>
    public interface IParameterView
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
