/*
 * Wraps one library model object for a palette and exposes its hidden, error and warning state,
 * along with what the selected role may do with it. The constructor finds the type manager for the
 * object's EOType and requires the object's Owner to be an ILibrary. It then subscribes to the
 * object, the data model, the selected role, the library's collection for that type and the list
 * of libraries. The handlers turn those changes into property notifications for the view. When the
 * object leaves its collection or the library leaves the library list, every subscription is
 * dropped.
 */
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Utilities;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
    public class LibraryPaletteItemViewModel : Ixvoto.Utilities.ViewModel.IxvotoViewModelBase
    {
        #region Constructor
        public LibraryPaletteItemViewModel(IGraphicalContainer simObject, IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
            this.simObject = simObject;
            simObjectTypeManager = Library.LibraryTypeManagers[this.simObject.EOType];
            // The owner must be a library; otherwise an ArgumentException is thrown naming
            // simObject, after the data model and type manager are already assigned.
            library = this.simObject.Owner as ILibrary ?? throw new ArgumentException("library must be set", nameof(simObject));
            
            // Built once with the current culture, so a later change to UserFriendlyName does not
            // update this message.
            InputErrorMessage = string.Format(CultureInfo.CurrentCulture, "{0} has internal errors", this.simObject.UserFriendlyName);

            // Runs last because the handlers it attaches need library and simObjectTypeManager
            // already set.
            RegisterEvents();
        }
        #endregion

        #region Properties
        public bool HideModel
        {
            get
            {
                return simObject.HideLibraryObject;
            }
            set
            {
                // Writes through to the object; SimObjectPropertyChanged may raise HideModel again
                // if the object reports the change.
                simObject.HideLibraryObject = value;
                OnPropertyChanged(nameof(HideModel));
            }
        }

        public string InputErrorMessage
        {
            get;
        }

        public bool IsError { get { return simObject.IsError; } }

        public bool HasTemplateWarning
        {
            get
            {
                // Objects that do not implement IBasicWarningProvider never report a template
                // warning.
                var warning = simObject as IBasicWarningProvider;
                if (warning == null) return false;
                return warning.HasTemplateWarning;
            }
        }
        #endregion
        #region PropertyChangedHandling

        private bool CanRoleHideModel
        {
            get
            {
                // With no role selected, hiding is not allowed.
                return clientDataModel.SelectedRole != null && clientDataModel.SelectedRole.CanHideModel;
            }
        }

        public bool CanEditLibrary
        {
            get
            {
                return clientDataModel.SelectedRole != null && clientDataModel.SelectedRole.CanEditLibrary;
            }
        }

        public bool CanEditLibraryModel
        {
            get
            {
                // If the library has an owner, we aren't dealing with this library's owner, so default to true, since whatever object has that as an owner will set it.
                if(library != null && library.Owner != null)
                {
                    return true;
                }
                else return (clientDataModel != null && clientDataModel.SelectedRole != null && clientDataModel.SelectedRole.CanEditLibrary);
            }
        }

        /// <summary>
        /// True only when the object is marked hidden and the role cannot hide models. For example,
        /// HideLibraryObject true with CanHideModel false gives true, while a role with
        /// CanHideModel true gives false.
        /// </summary>
        public bool IsHiddenModel
        {
            get
            {
                return HideModel && !CanRoleHideModel;
            }
        }
        #endregion

        #region Event Registration

        private void RegisterEvents()
        {
            RegisterLibraryEvents();

            clientDataModel.PropertyChanged += DataModelPropertyChanged;
            if (clientDataModel.SelectedRole != null) clientDataModel.SelectedRole.PropertyChanged += SelectedRolePropertyChanged;
            // The role actually subscribed to is remembered, so it can be detached even after
            // SelectedRole points elsewhere.
            subscribedRole = clientDataModel.SelectedRole;
            simObject.PropertyChanged += SimObjectPropertyChanged;
        }

        private void RegisterLibraryEvents()
        {
            // Attaches to the collection of this object's type in its library;
            // UnregisterLibraryEvents detaches from the collection returned by the same call.
            simObjectTypeManager.GetCollection(library).CollectionChanged += SimObjectCollectionChanged;
            clientDataModel.LibraryManager.Libraries.CollectionChanged += LibrariesCollectionChanged;
        }

        private void UnregisterEvents()
        {
            UnregisterLibraryEvents();
            clientDataModel.PropertyChanged -= DataModelPropertyChanged;
            // Uses the remembered role rather than SelectedRole, which may already have changed.
            if (subscribedRole != null) subscribedRole.PropertyChanged -= SelectedRolePropertyChanged;
            subscribedRole = null;
            simObject.PropertyChanged -= SimObjectPropertyChanged;
        }

        private void UnregisterLibraryEvents()
        {
            simObjectTypeManager.GetCollection(library).CollectionChanged -= SimObjectCollectionChanged;
            clientDataModel.LibraryManager.Libraries.CollectionChanged -= LibrariesCollectionChanged;
        }

        private void SimObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Hiding affects both HideModel and IsHiddenModel, so both are raised.
                case nameof(simObject.HideLibraryObject):
                    OnPropertyChanged(nameof(HideModel));
                    OnPropertyChanged(nameof(IsHiddenModel));
                    break;
                // These object property names match this view model's own property names, so the
                // name is passed through unchanged.
                case nameof(IsError):
                case nameof(HasTemplateWarning):
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        private void LibrariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The library is the monitored object, so removing it from the library list detaches
            // this item.
            CollectionChanged(library, sender, e);

        }

        private void SimObjectCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged(simObject, sender, e);

        }

        private void CollectionChanged(object monitoredObjet, object sender, NotifyCollectionChangedEventArgs e)
        {
            // A removal of the monitored object, or a reset that leaves the monitored object out of the
            // sender's list, detaches every handler so that this item stops reacting once its
            // model or library is gone. Only the first removed item is compared.
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems[0] == monitoredObjet) UnregisterEvents();
            // On a reset the sender is cast to IList and searched; if the monitored object is
            // gone, all handlers are detached.
            if (e.Action == NotifyCollectionChangedAction.Reset
                && !((System.Collections.IList)sender).Contains(monitoredObjet))
            {
                UnregisterEvents();
            }
        }

        private void DataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IClientDataModel.SelectedRole))
            {
                // The role subscription is moved to the new role before dependents are refreshed,
                // so later flag changes on the new role are heard.
                ResetSelectedRoleEvents();
                OnPropertyChanged(nameof(CanEditLibrary));
                OnPropertyChanged(nameof(IsHiddenModel));
                OnPropertyChanged(nameof(CanEditLibraryModel));
            }
        }

        private void SelectedRolePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change to either flag can alter all three role-dependent properties, so each
                // is raised.
                case nameof(clientDataModel.SelectedRole.CanHideModel):
                case nameof(clientDataModel.SelectedRole.CanEditLibrary):
                    OnPropertyChanged(nameof(IsHiddenModel));
                    OnPropertyChanged(nameof(CanEditLibrary));
                    OnPropertyChanged(nameof(CanEditLibraryModel));
                    break;
            }
        }

        private void ResetSelectedRoleEvents()
        {
            if (subscribedRole != null) subscribedRole.PropertyChanged -= SelectedRolePropertyChanged;
            subscribedRole = clientDataModel.SelectedRole;
            if (clientDataModel.SelectedRole != null)
            {
                // Removing before adding keeps a single subscription when the new role is the one
                // already subscribed.
                clientDataModel.SelectedRole.PropertyChanged -= SelectedRolePropertyChanged;
                clientDataModel.SelectedRole.PropertyChanged += SelectedRolePropertyChanged;
            }
        }
        #endregion

        #region Fields

        private readonly IGraphicalContainer simObject;
        private readonly ILibraryTypeManager simObjectTypeManager;
        private readonly ILibrary library;
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// The only mutable field; it is null when no role is subscribed, including after
        /// UnregisterEvents.
        /// </summary>
        private Role subscribedRole;
        #endregion
    }
}
