/*
 * Keeps a shared, selectable copy of the client data model's roles and lets a command make one of
 * them the selected role. The list is seeded in the constructor without the default role, then
 * follows Add and Remove notifications on ClientDataModel.Roles; Reset, Replace and Move are
 * ignored. Selecting only assigns ClientDataModel.SelectedRole.
 */
namespace SimCentral.Client.ViewModel.Roles
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.ViewModel.Base;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.ViewModel;


    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RoleSelectionViewModel : DataModelViewModelBase
    {
        /// <summary>
        /// The command for setting the selected role.
        /// </summary>
        public ICommand SetSelectedRoleCommand { get; private set; }
        #region Constructors

        [ImportingConstructor]
        public RoleSelectionViewModel(IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            this.ClientDataModel.Roles.CollectionChanged += RolesCollectionChanged;
            this.Roles = new ObservableCollection<Role>();
            foreach (Role existingRole in this.ClientDataModel.Roles)
            {
                if (existingRole.Name != CommonConstants.DefaultRoleName)
                {
                    this.Roles.Add(existingRole);
                }
            }
            SetSelectedRoleCommand = new DelegateCommand(ExecuteSetSelectedRole, CanExecuteSetSelectedRole);
        }

        #endregion


        #region Events

        private void RolesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // Only the first item of each notification is taken; an Add filters on the
                    // literal "No Role" rather than on CommonConstants.DefaultRoleName, which the
                    // constructor uses when seeding.
                    var addedRole = (Role)e.NewItems[0];
                    if (addedRole.Name != "No Role")
                    {
                        this.Roles.Add(addedRole);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:

                    var removedRole = (Role)e.OldItems[0];
                    // Removing a role that was never added here, such as an excluded one, leaves
                    // the list unchanged.
                    this.Roles.Remove(removedRole);

                    break;
            }
        }

        public ObservableCollection<Role> Roles { get; private set; }

        #endregion

        #region Methods
        private void ExecuteSetSelectedRole(object parameter)
        {
            // A parameter that is not a Role throws InvalidCastException here;
            // CanExecuteSetSelectedRole only rules out null.
            Role role = (Role)parameter;
            AssertUtilities.IsNotNull(role);
            this.ClientDataModel.SelectedRole = role;
        }

        public static bool CanExecuteSetSelectedRole(object parameter)
        {
            return parameter != null;
        }

        #endregion
    }
}
