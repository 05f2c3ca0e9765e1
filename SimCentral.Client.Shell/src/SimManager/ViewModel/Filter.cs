/*
 * Holds the Simulation Manager's filter text and turns each change into the filter service's
 * PartialFilter. Setting the text clears PartialFilter, adds the text as its only entry, set to
 * true, unless the text is null or empty, and then raises a "PartialFilter" property change on the
 * service.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shell.SimManager.ViewModel
{
    public class Filter
    {
        private readonly IFilterService filterService;
        private string filterText;

        public Filter(IFilterService filterService)
        {
            filterService.ThrowIfNullArgument(nameof(filterService), string.Empty);
            this.filterService = filterService;
        }

        public string FilterText
        {
            get => this.filterText;
            set
            {
                this.filterText = value;
                this.filterService.PartialFilter.Clear();

                // Example: setting "pump" leaves PartialFilter as {pump: true}, while setting ""
                // leaves it empty.
                if (!string.IsNullOrEmpty(value))
                {
                    this.filterService.PartialFilter[value] = true;
                }

                this.filterService.OnPropertyChanged("PartialFilter");
            }
        }
    }
}
