namespace SimCentral.Client.ViewModel.FluidEditor.PureComponentData
{
    /// <summary>
    /// defines the functionality for IPureComponentDataSectionState
    /// </summary>
    public interface IPureComponentDataSectionState
    {
        /// <summary>
        /// This holds a GridRefresh kind rather than a bool. None (0) is its default value.
        /// </summary>
        GridRefresh IsRefreshGrid { get; set; }

        string ActiveTabHeaderName { get; set; }
    }
}
