/*
 * Wraps one Filter for the filter list: the selection flag is passed straight into the Filter
 * object, and the delete command is enabled only while the filter is custom. Deleting asks the
 * user through the message service and calls the filter's own delete only on Yes.
 */
using System.Globalization;
using System.Windows;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Filters;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.ViewModel.Filters
{
    /// <summary>
    /// One simulation manager filter in the filter list. Selecting it selects its filter, which
    /// fetches the filter's definition from the server; a custom filter can be deleted after the
    /// user confirms.
    /// </summary>
    public class FilterViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// Format pattern whose {0} is filled with this view model's Name, not with a name read
        /// from the Filter.
        /// </summary>
        private const string DeleteFilterMessage = "Are you sure you want to delete the {0} filter ?";
        private const string DeleteFilterCaption = "Delete Filter";
        private readonly IDisplayMessageService displayMessageService;
        private bool isItemSelected;

        public FilterViewModel(Filter filter, IDisplayMessageService displayMessageService)
        {
            Filter = filter;
            this.displayMessageService = displayMessageService;
            // The can-execute check reads Filter.IsCustom on each query, so a filter that is not
            // custom shows a disabled delete.
            DeleteFilterCommand = new DelegateCommand(DeleteFilter, _ => Filter.IsCustom);
        }

        public Filter Filter { get; }

        public string Name { get; set; }

        public DelegateCommand DeleteFilterCommand { get; }

        public bool IsItemSelected
        {
            get => isItemSelected;
            set
            {
                // Returning on an unchanged value keeps a repeated set from reaching
                // Filter.IsSelected again or raising a second change event.
                if (isItemSelected == value) return;
                isItemSelected = value;
                Filter.IsSelected = value;
                OnPropertyChanged(nameof(IsItemSelected));
            }
        }

        private void DeleteFilter(object parameter)
        {
            var message = string.Format(CultureInfo.CurrentCulture, DeleteFilterMessage, Name);
            if (displayMessageService.DisplayMessage(message, DeleteFilterCaption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Filter.DeleteFilter();
            }
        }
    }
}
