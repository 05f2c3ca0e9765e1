namespace SimCentral.Client.ViewModel.Factory
{
    using System.Windows.Controls;

    /// <summary>
    /// Defines the functionality of SimulationView
    /// </summary>
    public interface ISimulationView
    {
        /// <summary>
        /// Gets or sets the data context of view.
        /// </summary>
        object DataContext { get; set; }
        /// <summary>
        /// Gets the Items of the menu.
        /// </summary>
        ItemCollection Items { get; }

        /// <summary>
        /// Gets or sets whether the tab is selected
        /// isSelected
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// focus on tab view
        /// </summary>
        void Focus();
    }
}
