/*
 * Builds the shared list of editable roles and the filter choices shown beside them, mirroring
 * ClientDataModel.Roles and ClientDataModel.AllFilters through their change notifications. Each
 * role other than the default one gets a RoleItemViewModel that receives the current default
 * filter names, taken from the non-custom filters seen so far. When a filter is removed, the roles
 * that referred to it by name are remembered, and the next time one of them reports a change to
 * either filter property its item view model is rebuilt with the current defaults. CreateRole only
 * asks the server; the list grows when the data model's Roles collection announces an addition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Filters;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.Roles
{
    [Export()]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RoleViewModel : IxvotoViewModelBase
    {
        public ObservableCollection<RoleItemViewModel> RoleItemViewModels { get; } = new ObservableCollection<RoleItemViewModel>();
        public ObservableCollection<Filter> Filters { get; } = new ObservableCollection<Filter>();

        private string defaultSimulationManagerFilterName;
        private string defaultModelLibraryFilterName;

        /// <summary>
        /// Names of roles whose filter was removed and whose item view model still waits to be
        /// rebuilt; null until the first filter removal.
        /// </summary>
        private IList<string> deletedFilterRoles;


        #region Constructors

        [ImportingConstructor]
        public RoleViewModel(IClientDataModel clientDataModel)
        {
            this.ClientDataModel = clientDataModel;

            AddRoleCommand = new DelegateCommand(_ => CreateRole());

            this.ClientDataModel.AllFilters.CollectionChanged += AllFiltersCollectionChanged;
            this.ClientDataModel.Roles.CollectionChanged += RolesCollectionChanged;
            // Filters and roles already present are taken in as if just added; filters first,
            // so the roles get their defaults.
            foreach (Filter existingFilter in this.ClientDataModel.AllFilters)
            {
                AddFilter(existingFilter);
            }
            foreach (DataServices.DataModel.Role existingRole in this.ClientDataModel.Roles)
            {
                ListenAndAddRole(existingRole);
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Command to add a new Role to the collection
        /// </summary>
        public DelegateCommand AddRoleCommand { get; }
        #endregion

        #region Public Properties

        public IClientDataModel ClientDataModel { get; set; }

        #endregion
        #region Methods 

        private void RolesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Only the first new or old item of each notification is handled, and other
                    // actions are ignored.
                    ListenAndAddRole((DataServices.DataModel.Role)e.NewItems[0]);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    var removedRole = (DataServices.DataModel.Role)e.OldItems[0];
                    // Unsubscribing first stops a removed role from triggering a rebuild later.
                    removedRole.PropertyChanged -= RolePropertyChanged;
                    DeleteRole(removedRole);
                    break;
            }
        }

        private void ListenAndAddRole(DataServices.DataModel.Role role)
        {
            if (role.Name != CommonConstants.DefaultRoleName)
            {
                role.PropertyChanged += RolePropertyChanged;
                AddRole(role);
            }
        }

        private void RolePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DataServices.DataModel.Role.SimulationManagerFilter) || e.PropertyName == nameof(DataServices.DataModel.Role.ModelLibraryFilter))
            {
                var role = (DataServices.DataModel.Role)sender;
                // Each pending entry causes one rebuild: after filter "A" is removed, role "Ops"
                // using it is listed; when Ops then changes SimulationManagerFilter its item is
                // deleted and re-added, getting a new UniqueId and moving to the end of
                // RoleItemViewModels, and "Ops" leaves the list.
                if (deletedFilterRoles != null && deletedFilterRoles.Any(deleted => deleted == role.Name))
                {
                    DeleteRole(role);
                    AddRole(role);
                    deletedFilterRoles.Remove(role.Name);
                }
            }
        }

        private void DeleteRole(DataServices.DataModel.Role removedRole)
        {
            // Matches by Name; when none matches, Remove is given null and changes nothing.
            var removed = RoleItemViewModels.FirstOrDefault(x => x.Name == removedRole.Name);
            RoleItemViewModels.Remove(removed);
        }

        private void AddRole(DataServices.DataModel.Role newRole)
        {
             // Default names are copied now, so a role added before any non-custom filter keeps
             // null defaults until it is rebuilt.
             RoleItemViewModel role = new RoleItemViewModel(newRole, ClientDataModel)
            {
                DefaultSimulationManagerFilterName = defaultSimulationManagerFilterName,
                DefaultModelLibraryFilterName = defaultModelLibraryFilterName
            };
            
            OnPropertyChanged(nameof(SimulationManagerFilters));
            OnPropertyChanged(nameof(ModelLibrariesFilters));
            RoleItemViewModels.Add(role);
        }

        public void CreateRole()
        {
            this.ClientDataModel.ClientDataAccess.CreateRole();
        }
        #endregion

        #region Additional Information

        public ObservableCollection<string> SimulationManagerFilters
        {
            get
            {
                // Rebuilt on every read from Filters of type "SimManager", with the "Create
                // Filter..." entry appended last unless a filter already has that name;
                // RoleItemViewModel treats that entry as a request to open the filter view.
                var filters = new ObservableCollection<string>(Filters.Where(f => f.FilterType == "SimManager").Select(f => f.Name));
                if(!filters.Contains("Create Filter..."))
                {
                    filters.Add("Create Filter...");
                }

                return filters;
            }
        }

        public ObservableCollection<string> ModelLibrariesFilters
        {
            get
            {
                // Same as SimulationManagerFilters, for filters of type "ModelLibrary".
                var filters = new ObservableCollection<string>(Filters.Where(f => f.FilterType == "ModelLibrary").Select(f => f.Name));
                if (!filters.Contains("Create Filter..."))
                {
                    filters.Add("Create Filter...");
                }

                return filters;
            }
        }

        private void AllFiltersCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    var addedFilter = (Filter)e.NewItems[0];
                    AddFilter(addedFilter);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    var removedFilter = (Filter)e.OldItems[0];
                    RemoveFilter(removedFilter);
                    break;
            }
        }

        private void AddFilter(Filter newFilter)
        {
            // A filter with the same name and type is skipped, so seeding followed by a later Add
            // of the same filter yields one entry and no change of default.
            if (!Filters.Any(filter => filter.Name == newFilter.Name && filter.FilterType == newFilter.FilterType))
            {
                SetDefaultFilter(newFilter);
                this.Filters.Add(newFilter);

                OnPropertyChanged(nameof(SimulationManagerFilters));
                OnPropertyChanged(nameof(ModelLibrariesFilters));
            }
        }

        private void SetDefaultFilter(Filter newFilter)
        {
            // Any non-custom filter of a type becomes that type's default, so with several the
            // last one added wins; custom filters and other types change nothing.
            if (newFilter.FilterType == "SimManager" &&
                    !newFilter.IsCustom)
            {
                this.defaultSimulationManagerFilterName = newFilter.Name;
            }
            else if (newFilter.FilterType == "ModelLibrary" &&
                    !newFilter.IsCustom)
            {
                this.defaultModelLibraryFilterName = newFilter.Name;
            }
        }

        private void RemoveFilter(Filter newFilter)
        {
            // Pending roles are recorded only when a filter of that name and type was listed here.
            if (Filters.Any(filter => filter.Name == newFilter.Name && filter.FilterType == newFilter.FilterType))
            {
                Filters.Remove(newFilter);
                SetDeletedFilterRoles(newFilter.Name);
                OnPropertyChanged(nameof(SimulationManagerFilters));
                OnPropertyChanged(nameof(ModelLibrariesFilters));
            }
        }

        /// <summary>
        /// Union keeps the pending names and adds each role whose simulation manager or model
        /// library filter equals the removed name by ordinal comparison, without duplicates; only
        /// the name is matched, so a role using a same-named filter of the other type is listed
        /// too.
        /// </summary>
        private void SetDeletedFilterRoles(string name)
        {
            // Adds to the pending list, so roles using any removed filter are rebuilt.
            this.deletedFilterRoles = (this.deletedFilterRoles ?? new List<string>()).Union(RoleItemViewModels.Where(role =>
                name.Equals(role.SimulationManagerFilter, StringComparison.Ordinal) ||
                name.Equals(role.ModelLibraryFilter, StringComparison.Ordinal))
                .Select(r => r.Name)).ToList();
        }

        #endregion
    }
}
