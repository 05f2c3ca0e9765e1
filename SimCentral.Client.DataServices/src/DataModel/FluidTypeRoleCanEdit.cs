/*
 * Tracks whether the currently selected role may edit the library, and raises
 * CanEditLibraryChanged whenever that answer may have changed. The constructor subscribes to the
 * client data model and to the role selected at that moment. When SelectedRole changes, the role
 * subscription moves from the old role to the new one. A change to the monitored role's
 * CanEditLibrary property also raises the event. CanEditLibrary itself reads the model's current
 * role on every call rather than the cached one.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel {
    [Export(typeof (IFluidTypeRoleCanEdit))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FluidTypeRoleCanEdit : IFluidTypeRoleCanEdit {
        readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Cached so the role handler can later be detached from exactly the role it was attached
        /// to.
        /// </summary>
        Role monitoredRole;

        [ImportingConstructor]
        public FluidTypeRoleCanEdit(IClientDataModel clientDataModel) {
            this.clientDataModel = clientDataModel;
            clientDataModel.PropertyChanged += ClientDataModelPropertyChanged;
            monitoredRole = clientDataModel.SelectedRole;
            if (monitoredRole != null) {
                monitoredRole.PropertyChanged += CanEditorChanged;
            }
        }

        public event EventHandler CanEditLibraryChanged;

        void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs clientDataModelProperty) {
            if (clientDataModelProperty.PropertyName == nameof(IClientDataModel.SelectedRole)) {
                if (monitoredRole != null) {
                    // Detaching first stops a previously selected role from still raising
                    // CanEditLibraryChanged after it is no longer selected.
                    monitoredRole.PropertyChanged -= CanEditorChanged;
                }
                monitoredRole = ((IClientDataModel)sender).SelectedRole;
                if (monitoredRole != null) {
                    monitoredRole.PropertyChanged += CanEditorChanged;
                }

                // Raised with null event args even when the new role has the same permission, so
                // handlers must call CanEditLibrary to learn the value.
                CanEditLibraryChanged?.Invoke(this, null);
            }
        }

        void CanEditorChanged(object a, PropertyChangedEventArgs roleProperty) {
            if (roleProperty.PropertyName == nameof(Role.CanEditLibrary)) {
                CanEditLibraryChanged?.Invoke(this, null);
            }
        }

        public bool CanEditLibrary() {
            // No selected role means false.
            return clientDataModel.SelectedRole != null && clientDataModel.SelectedRole.CanEditLibrary;
        }
    }
}
