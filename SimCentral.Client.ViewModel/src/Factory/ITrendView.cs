namespace SimCentral.Client.ViewModel.Factory
{
    /// <summary>
    /// Defines the functionality of Trend View
    /// </summary>
    public interface ITrendView
    {
        /// <summary>
        /// Gets or sets the data context of view.
        /// </summary>
        object DataContext { get; set; }
    }
}
