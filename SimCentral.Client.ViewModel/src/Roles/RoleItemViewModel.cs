/*
 * Wraps one Role for editing in a roles list, re-raising each change the Role reports and sending
 * most edits on to the server through ClientDataAccess.UpdateRole. Each setter compares with the
 * stored value first, so an unchanged value neither writes nor notifies. Name and Description
 * change only the local Role, while RoleType, the permission flags and the two filter names also
 * go to the server, keyed by the role's current Name. The two filter setters treat the "Create
 * Filter..." entry as a request to show the filter view, and fill a null choice from default names
 * the owner sets after construction.
 */
using System;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities;

namespace SimCentral.Client.ViewModel.Roles
{
    public class RoleItemViewModel : IxvotoViewModelBase
    {
        private readonly Role role;
        private readonly IClientDataModel clientDataModel;

        public RoleItemViewModel(Role role, IClientDataModel clientDataModel)
        {
            this.role = role;
            // A new id is written into the Role on every construction, so building a second view
            // model for the same Role replaces the id the first one reported.
            this.role.UniqueId = Guid.NewGuid().ToString();
            this.role.PropertyChanged += this.RolePropertyChanged;
            this.clientDataModel = clientDataModel;
        }

        private void RolePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Re-raises with the Role's own property name, so a binding to a property of the same
            // name here refreshes too.
            OnPropertyChanged(e);
        }

        public string Name
        {
            get { return this.role.Name; }
            set
            {
                // Blank or whitespace names are dropped silently, keeping a usable key for
                // SetServerValue; the rename itself is not sent to the server.
                if (!String.IsNullOrWhiteSpace(value) && this.role.Name != value)
                {
                    this.role.Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string UniqueId
        {
            get { return this.role.UniqueId; }
        }

        public string LowercaseName
        {
            // Null when Name is null; otherwise, for example, "Operator" gives "operator".
            get { return Name == null ? null : Name.ToLowerInvariant(); }
        }

        public string RoleType
        {
            get { return this.role.RoleType; }
            set
            {
                if (this.role.RoleType != value)
                {
                    this.role.RoleType = value;
                    SetServerValue("RoleType", value);
                    OnPropertyChanged("RoleType");
                }
            }
        }

        public bool IsCustomRole
        {
            // True for any RoleType other than exactly "Standard", null included, because the
            // comparison is ordinal and case-sensitive.
            get { return this.role.RoleType != "Standard"; }
        }

        public string Description 
        {
            get { return this.role.Description; }
            set
            {
                if (this.role.Description != value)
                {
                    this.role.Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public bool Process
        {
            get { return this.role.Process; }
            set
            {
                if (this.role.Process != value)
                {
                    this.role.Process = value;
                    SetServerValue("Process", value);
                }
            }
        }

        public bool FluidFlow
        {
            get { return this.role.FluidFlow; }
            set
            {
                if (this.role.FluidFlow != value)
                {
                    this.role.FluidFlow = value; 
                    SetServerValue("FluidFlow", value);
                }
            }
        }

        public bool Dynamics
        {
            get { return this.role.Dynamics; }
            set
            {
                if (this.role.Dynamics != value)
                {
                    this.role.Dynamics = value;
                    SetServerValue("Dynamics", value);
                }
            }
        }

        public bool Favorites
        {
            get { return this.role.Favorites; }
            set
            {
                if (this.role.Favorites != value)
                {
                    this.role.Favorites = value;
                    SetServerValue("Favorites", value);
                }
            }
        }

        public bool CanEditLibraryHelp
        {
            get { return this.role.CanEditLibraryHelp; }
            set
            {
                if (this.role.CanEditLibraryHelp != value)
                {
                    this.role.CanEditLibraryHelp = value;
                    SetServerValue("CanEditLibraryHelp", value);
                }
            }
        }

        public bool CanEditLibrary
        {
            get
            {
                // Any non-empty text from ServerHasModelWritingLicense forces false, whatever the
                // Role stores; the setter still writes and sends the stored flag.
                if (!string.IsNullOrEmpty(clientDataModel.ClientDataAccess.ServerHasModelWritingLicense()))
                {
                    return false;
                }
                return this.role.CanEditLibrary;
            }
            set
            {
                if (this.role.CanEditLibrary != value)
                {
                    this.role.CanEditLibrary = value;
                    SetServerValue("CanEditLibrary", value);
                }
            }
        }

        public bool CanHideModel
        {
            get { return this.role.CanHideModel; }
            set
            {
                if (this.role.CanHideModel != value)
                {
                    this.role.CanHideModel = value;
                    SetServerValue("CanHideModel", value);
                }
            }
        }

        public string SimulationManagerFilter
        {
            get { return this.role.SimulationManagerFilter; }
            set
            {
                // The "Create Filter..." entry appended by the owner's filter lists is not a
                // filter: choosing it sets the preference flag and leaves the role unchanged.
                if (value == "Create Filter...")
                {
                    clientDataModel.Preferences.ShowSimManagerFilterView = true;
                    return;
                }

                if (this.role.SimulationManagerFilter != value)
                {
                    // A null choice becomes the default filter name, and the server receives that
                    // stored value; for example, null with default "All" stores and sends "All".
                    // If the role already holds null, a null choice is skipped by the check above,
                    // even when a default exists.
                    this.role.SimulationManagerFilter = value ?? DefaultSimulationManagerFilterName;
                    SetServerValue("SimulationManagerFilter", this.role.SimulationManagerFilter);
                }
            }
        }

        public string ModelLibraryFilter
        {
            get { return this.role.ModelLibraryFilter; }
            set
            {
                if (value == "Create Filter...")
                {
                    clientDataModel.Preferences.ShowSimManagerFilterView = true;
                    return;
                }

                if (this.role.ModelLibraryFilter != value)
                {
                    // Same null-to-default rule as SimulationManagerFilter, using
                    // DefaultModelLibraryFilterName.
                    this.role.ModelLibraryFilter = value ?? DefaultModelLibraryFilterName;
                    SetServerValue("ModelLibraryFilter", this.role.ModelLibraryFilter);
                }
            }
        }

        /// <summary>
        /// Set once by the owner when this view model is created; later changes to the owner's
        /// defaults do not reach it.
        /// </summary>
        public string DefaultSimulationManagerFilterName { get; set; }

        public string DefaultModelLibraryFilterName { get; set; }

        private void SetServerValue<T>(string key, T value)
        {
            // Nothing is sent while Name is blank, since the server update is keyed by name; the
            // local Role keeps the new value either way.
            if (!String.IsNullOrWhiteSpace(this.Name))
            {
                clientDataModel.ClientDataAccess.UpdateRole(this.Name, key, value);
            }
        }
    }
}
