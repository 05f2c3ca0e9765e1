/*
 * View model for one menu entry: a header, an optional command with a string parameter, and nested
 * child entries that form a menu tree.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.ViewModel
{
    public class MenuItemViewModel : IxvotoViewModelBase
    {
        #region class members

        private string itemHeader;
        private string commandParameter;

        /// <summary>
        /// Created once and exposed read-only, so callers add or remove children instead of
        /// replacing the collection; changes surface through the collection's own events.
        /// </summary>
        private readonly ObservableCollection<MenuItemViewModel> children = new ObservableCollection<MenuItemViewModel>();

        #endregion

        #region constructors

        public MenuItemViewModel()
        {
        }

        public MenuItemViewModel(string name)
        {
            itemHeader = name;
        }

        /// <summary>
        /// Constructors assign the backing fields directly, so no property-change notification is
        /// raised during construction.
        /// </summary>
        public MenuItemViewModel(string name, ICommand command, string commandParameter)
        {
            itemHeader = name;
            Command = command;
            this.commandParameter = commandParameter;
        }

        public MenuItemViewModel(string name, string commandParameter)
        {
            itemHeader = name;
            this.commandParameter = commandParameter;
        }

        #endregion

        #region Public properties

        public string ItemHeader
        {
            get { return itemHeader; }
            set
            {
                // Setters notify only when the value actually changes; Command, an auto-property,
                // raises no notification at all.
                if (itemHeader != value)
                {
                    itemHeader = value;
                    OnPropertyChanged("ItemHeader");
                }
            }
        }

        public ICommand Command { get; set; }

        public string CommandParameter
        {
            get { return commandParameter; }
            set
            {
                if ( commandParameter != value )
                {
                    commandParameter = value;
                    OnPropertyChanged("CommandParameter");
                }
            }
        }

        public ObservableCollection<MenuItemViewModel> Children
        {
            get { return children; }
        }

        #endregion
    }
}
