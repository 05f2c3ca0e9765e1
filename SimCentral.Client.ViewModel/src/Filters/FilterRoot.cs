using System.Collections.ObjectModel;

namespace SimCentral.Client.ViewModel.Filters
{
    /// <summary>
    /// Top node of the filter tree ("Use Quick Filter") holding the filter's root elements.
    /// </summary>
    public class FilterRoot
    {
        public string RootName { get; set; }

        public ObservableCollection<FilterElementViewModel> FilterElements { get; } = new ObservableCollection<FilterElementViewModel>();
    }
}
