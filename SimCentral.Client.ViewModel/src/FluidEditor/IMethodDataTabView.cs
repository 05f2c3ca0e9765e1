namespace SimCentral.Client.ViewModel.FluidEditor
{
    /// <summary>
    /// Defines the functionality of a method data tab view
    /// </summary>
    public interface IMethodDataTabView
    {
        /// <summary>
        /// Gets the header of the tab.
        /// </summary>
        object Header { get; }

        /// <summary>
        /// Gets or sets the data context of view.
        /// </summary>
        object DataContext { get; set; }

        /// <summary>
        /// Gets or sets whether the tab is selected
        /// </summary>
        bool IsSelected { get; set; }
    }
}
