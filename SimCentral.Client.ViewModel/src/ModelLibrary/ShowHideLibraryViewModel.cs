/*
 * One checkable row in the show/hide libraries list, holding a library's name and whether it is
 * associated. Both setters raise change notifications so bound views stay up to date.
 */
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
    using Ixvoto.Utilities.NotificationObjects;

    #region ShowHideLibraryViewModel
    /// <summary>
    /// A library view model for library showhide and context menu
    /// </summary>
    public class ShowHideLibraryViewModel : IxvotoViewModelBase
    {
        #region Public Properties
        private bool isAssociated;
        /// <summary>
        /// Raises a notification only when the value actually changes, so re-flagging a row to the
        /// value it already has stays silent.
        /// </summary>
        public bool IsAssociated
        {
            get { return isAssociated; }
            set
            {
                // This is to update the library view control
                if (isAssociated != value)
                {
                    isAssociated = value;
                    OnPropertyChanged("IsAssociated");
                }
            }
        }

        private string name;
        /// <summary>
        /// Follows the same changed-only rule; renames made by the parent list go through this
        /// setter.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }
        #endregion Public Properties        
    }
    #endregion ShowHideLibraryViewModel
}
