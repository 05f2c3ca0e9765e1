using Ixvoto.Utilities.ViewModel;
using System.Collections.ObjectModel;

namespace SimCentral.Client.ViewModel.Base
{
    /// <summary>
    /// Defines the functionality for IPropertiesViewModel
    /// </summary>
    public interface IPropertiesViewModel
    {
        /// <summary>
        /// Gets the name of selected item.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Get the object type of selected item.
        /// </summary>
        string ObjectType { get; }

        /// <summary>
        /// This is an ObservableCollection, so entries can be added or removed in place and a bound
        /// menu follows.
        /// </summary>
        ObservableCollection<MenuItemViewModel> ObjectTypesMenu { get; }

        DelegateCommand RenameObjectCommand { get; }

        DelegateCommand ChangeObjectTypeCommand { get; }
    }
}
