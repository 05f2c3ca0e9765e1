using SimCentral.Client.IUIServices;

namespace SimCentral.Client.ViewModel.Filters
{
    /// <summary>
    /// Node that holds the children of another node (a root's parameter collection, a library's
    /// models) so they are shown together as one block below their parent.
    /// </summary>
    public class RootFilterElementViewModel : FilterElementViewModel
    {
        public RootFilterElementViewModel(FilterElementViewModel element, IFilterService filterService)
            : base(null, filterService)
        {
            foreach (var child in element.FilterElementViewModels)
            {
                FilterElementViewModels.Add(child);
            }
        }
    }
}
