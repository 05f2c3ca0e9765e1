/*
 * Mutable holder for a pending grid-refresh kind and the active tab's header name.
 */
namespace SimCentral.Client.ViewModel.FluidEditor.PureComponentData
{
    public class PureComponentDataSectionState : IPureComponentDataSectionState
    {
        public GridRefresh IsRefreshGrid { get; set; }
        public string ActiveTabHeaderName { get; set; }
    }
}
