/*
 * Backs the dialog where a user picks which libraries are associated with the active simulation,
 * or with the client data model when no simulation is open. It mirrors the library manager's
 * libraries as a list of ShowHideLibraryViewModel rows, leaving some out according to the selected
 * role. Two event subscriptions keep that list in step: library collection changes add or drop
 * rows, and data model property changes refresh flags, reload the list or rename a row. The apply
 * command writes the checked rows back into the available-library set and into each library's
 * IsAssociatedLibrary, then closes the dialog through a preference flag. CleanUp detaches the
 * handlers and ends the instance's use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
    #region ShowHideLibrariesViewModel
    /// <summary>
    /// This is to define a ViewModel for show hide library form
    /// </summary>
    public class ShowHideLibrariesViewModel
    {
        #region Private Fields
        /// <summary>
        /// Source of libraries, role, simulations and preferences. CleanUp sets it to null, so
        /// nothing may use this instance after CleanUp.
        /// </summary>
        private IClientDataModel clientDataModel;
        /// <summary>
        /// One row per shown library, matched to libraries by Name in the rename, remove and
        /// association steps. The collection itself is never replaced, only cleared and refilled.
        /// </summary>
        private readonly ObservableCollection<ShowHideLibraryViewModel> libraryList;
        #endregion Private Fields

        #region Constructor
        /// <summary>
        /// Handlers are attached before the first load, and rows start from the libraries present
        /// now, the current role and the current association sets.
        /// </summary>
        public ShowHideLibrariesViewModel(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
            this.libraryList = new ObservableCollection<ShowHideLibraryViewModel>();
            SetCommands();
            Title = StringResources.ShowHideLibraries;
            SubscribeEvents();
            LoadAvailableRepositoryLibraries();
        }

        private void SubscribeEvents()
        {
            this.clientDataModel.LibraryManager.Libraries.CollectionChanged += this.LibrariesCollectionChanged;
            this.clientDataModel.PropertyChanged += this.ClientDataModelPropertyChanged;
        }
        #endregion Constructor

        #region Public Properties
        public ObservableCollection<ShowHideLibraryViewModel> LibraryList
        {
            get { return libraryList; }
        }
        public ICommand SetAssociatedLibraries { get; set; }
        public ICommand CloseCommand { get; set; }
        public string Title { get; set; }
        #endregion Public Properties

        #region Events

        /// <summary>
        /// Reacts to three kinds of change. A new active simulation only re-flags existing rows. A
        /// role or association change rebuilds the list, since the role decides which libraries
        /// CannotAddLibraryToList leaves out. A rename updates the name of one row.
        /// </summary>
        void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "ActiveSimulation":
                    // When no simulation is open, the data model's own set is used; IsAssociated
                    // makes the same choice for a single library.
                    ISet<string> availableLibrary = this.clientDataModel.ActiveSimulation == null
                                                        ? this.clientDataModel.AvailableLibraries
                                                        : this.clientDataModel.ActiveSimulation.AvailableLibraries;
                    this.UpdateViewModelLibraryAssociation(availableLibrary);
                    break;
                case "SelectedRole":
                case "LibraryAssociation":
                    // When role is selected, refresh the library view model
                    this.LibraryList.Clear();
                    this.LoadAvailableRepositoryLibraries();
                    break;
                case "LibraryRenameInfo":
                    this.RenameLibrary();
                    break;
                default:
                    break;
            }
        }
        #endregion Events

        /// <summary>
        /// This method will rename the tree node in the ShowHideLibraryView
        /// </summary>
        private void RenameLibrary()
        {
            // No row may have the old name, for example when that library was filtered
            // out by CannotAddLibraryToList. Item1 is the old name and Item2 is the new one.
            var vm = this.LibraryList.FirstOrDefault(l => l.Name == this.clientDataModel.LibraryRenameInfo.Item1);
            if (vm != null)
            {
                vm.Name = this.clientDataModel.LibraryRenameInfo.Item2;
            }
        }

        /// <summary>
        /// Only the flags change; no rows are added or removed, so libraries that were left out
        /// stay hidden.
        /// </summary>
        private void UpdateViewModelLibraryAssociation(ISet<string> availableLibrary)
        {
            foreach (var library in this.LibraryList)
            {
                library.IsAssociated = availableLibrary.Contains(library.Name);
            }
        }

        /// <summary>
        /// Appends a row for each library the role may see, in library manager order. It does not
        /// clear the list first, so the role-change path clears it beforehand to avoid duplicate
        /// rows.
        /// </summary>
        private void LoadAvailableRepositoryLibraries()
        {
            foreach (ILibrary library in this.clientDataModel.LibraryManager.Libraries)
            {
                if (this.CannotAddLibraryToList(library)) continue;

                bool isAssociated = this.IsAssociated(library);
                this.AddLibrary(library, isAssociated);
            }
        }

        /// <summary>
        /// A library is left out only when all five tests hold: the role cannot hide models, the
        /// library has at least one model, and every model, fluid type and curve type is hidden.
        /// For example, 3 hidden models, no fluid or curve types and a role without CanHideModel
        /// give 3 == 3, 3 != 0, 0 == 0 and 0 == 0, so the library is skipped. A library with no
        /// models is never skipped.
        /// </summary>
        private bool CannotAddLibraryToList(ILibrary library)
        {
            var cannotAdd = !this.clientDataModel.SelectedRole.CanHideModel &&
                            HiddenModelCount(library) == library.Models.Count &&
                            library.Models.Count != 0 &&
                            HiddenFluidTypesCount(library) == library.FluidTypes.Count &&
                            HiddenCurveTypesCount(library) == library.CurveTypes.Count ;
            return cannotAdd;
        }

        /// <summary>
        /// Checks membership by library name, in the active simulation's set or, when none is open,
        /// in the data model's set.
        /// </summary>
        private bool IsAssociated(ILibrary library)
        {
            if (this.clientDataModel.ActiveSimulation == null)
            {
                return this.clientDataModel.AvailableLibraries.Contains(library.Name);
            }
            return this.clientDataModel.ActiveSimulation.AvailableLibraries.Contains(library.Name);
        }

        /// <summary>
        /// Number of curve types flagged HideLibraryObject; the fluid type and model counts below
        /// work the same way.
        /// </summary>
        private static int HiddenCurveTypesCount(ILibrary library)
        {
            return library.CurveTypes.Count(curve => curve.HideLibraryObject);
        }

        private static int HiddenFluidTypesCount(ILibrary library)
        {
            return library.FluidTypes.Count(fluid => fluid.HideLibraryObject);
        }

        private static int HiddenModelCount(ILibrary library)
        {
            return library.Models.Count(model => model.HideLibraryObject);
        }

        /// <summary>
        /// Apply command: it builds the set, writes the row choices into that set and into each
        /// library, then closes the dialog by turning off the preference that shows it. The
        /// parameter is not used.
        /// </summary>
        private void ExecuteSetAssociatedLibraries(object parameter)
        {
            ISet<string> availableLibrary = this.UpdateAvailableLibraries();
            this.SetLibraryVisibility(availableLibrary);

            this.clientDataModel.Preferences.IsShowHideLibraryViewEnabled = false;
        }

        /// <summary>
        /// With a simulation open, the names of checked rows are saved joined by commas before its
        /// AvailableLibraries set is read; rows A checked, B unchecked and C checked give "A,C".
        /// The all-available flag goes to the simulation, or to the data model when none is open.
        /// </summary>
        private ISet<string> UpdateAvailableLibraries()
        {
            ISet<string> availableLibrary;
            if (this.clientDataModel.ActiveSimulation != null)
            {
                var associatedLibraries = from e in this.libraryList where e.IsAssociated select e.Name;
                this.clientDataModel.ActiveSimulation.UpdateStringKeyValue("AssociatedLibraryNames",
                                                                           string.Join(",", associatedLibraries.ToArray()));
                availableLibrary = this.clientDataModel.ActiveSimulation.AvailableLibraries;
                this.clientDataModel.ActiveSimulation.IsAllLibraryAvailable = IsAllLibraryAvailable();
            }
            else
            {
                availableLibrary = this.clientDataModel.AvailableLibraries;
                this.clientDataModel.IsAllLibraryAvailable = IsAllLibraryAvailable();
            }

            return availableLibrary;
        }

        /// <summary>
        /// True only when every row is checked and no library was left out of the list. For
        /// example, 4 libraries with one skipped by CannotAddLibraryToList and 3 checked rows give
        /// 3 != 4, so the result is false. With no libraries and no rows the result is true.
        /// </summary>
        private bool IsAllLibraryAvailable()
        {
            return this.libraryList.All(l => l.IsAssociated) &&
                   this.libraryList.Count == this.clientDataModel.LibraryManager.Libraries.Count;
        }

        /// <summary>
        /// Edits the given set in place: names of checked rows are added and names of unchecked
        /// rows removed. Names of libraries that have no row keep whatever membership they already
        /// had.
        /// </summary>
        private void SetLibraryVisibility(ISet<string> availableLibrary)
        {
            foreach (var viewModel in this.libraryList)
            {
                if (!viewModel.IsAssociated)
                {
                    availableLibrary.Remove(viewModel.Name);
                }
                else
                {
                    availableLibrary.Add(viewModel.Name);
                }
            }
            SetLibraryAssociation(availableLibrary);
        }

        /// <summary>
        /// Goes over every library in the manager, including those without a row. Afterwards each
        /// library's IsAssociatedLibrary matches its membership in the set.
        /// </summary>
        private void SetLibraryAssociation(ICollection<string> availableLibrary)
        {
            foreach (var library in this.clientDataModel.LibraryManager.Libraries)
            {
                library.IsAssociatedLibrary = availableLibrary.Contains(library.Name);
            }
        }

        /// <summary>
        /// Closes without applying: the rows' check marks are not written to any set or library.
        /// </summary>
        private void ExecuteCloseCommand(object parameter)
        {
            this.clientDataModel.Preferences.IsShowHideLibraryViewEnabled = false;
        }

        #region LibraryManager Events
        /// <summary>
        /// Only Add and Remove are handled; Replace, Move and Reset leave the rows as they are.
        /// </summary>
        private void LibrariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs arg)
        {
            switch (arg.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddLibraryToAvailableList(arg);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveLibraryFromAvailableList(arg);
                    break;
            }
        }

        /// <summary>
        /// Items that are not a Library become null through the as cast and reach the not-null
        /// assertion below.
        /// </summary>
        private void RemoveLibraryFromAvailableList(NotifyCollectionChangedEventArgs arg)
        {
            foreach (var oldItem in arg.OldItems)
            {
                Library model = oldItem as Library;
                this.FindLibraryAndRemoveAssociation(model);                
            }
        }

        /// <summary>
        /// Rows are matched by name. A removed library that has no row, such as one left out by
        /// CannotAddLibraryToList, leaves the list and every available-library set unchanged.
        /// </summary>
        private void FindLibraryAndRemoveAssociation(Library library)
        {
            AssertUtilities.IsNotNull(library);

            var vm = this.libraryList.FirstOrDefault(l => l.Name == library.Name);
            if (vm != null)
            {
                this.RemoveLibraryAssociation(vm, library);
            }
        }

        /// <summary>
        /// Drops the row first, then removes the library's name from every set.
        /// </summary>
        private void RemoveLibraryAssociation(ShowHideLibraryViewModel vm, ILibrary library)
        {
            this.libraryList.Remove(vm);
            this.RemoveLibraryAssociation(library);
        }

        private void RemoveLibraryAssociation(ILibrary library)
        {
            // Remove the library from DataModel and open simulations
            foreach (var sim in this.clientDataModel.OpenSims)
            {
                sim.AvailableLibraries.Remove(library.Name);
            }
            this.clientDataModel.AvailableLibraries.Remove(library.Name);
        }

        /// <summary>
        /// New libraries are added as checked and without the CannotAddLibraryToList test, which
        /// runs only on a full load.
        /// </summary>
        private void AddLibraryToAvailableList(NotifyCollectionChangedEventArgs arg)
        {
            foreach (var newItem in arg.NewItems)
            {
                this.AddLibrary(newItem as Library, isAssociated: true);
            }
        }

        /// <summary>
        /// The row copies only the name and the flag and keeps no link to the ILibrary, so all
        /// later matching is by name.
        /// </summary>
        private void AddLibrary(ILibrary library, bool isAssociated)
        {
            AssertUtilities.IsNotNull(library);

            this.libraryList.Add(new ShowHideLibraryViewModel{ IsAssociated = isAssociated, Name = library.Name });
        }
        #endregion LibraryManager Events

        private void SetCommands()
        {
            this.SetAssociatedLibraries = new DelegateCommand(ExecuteSetAssociatedLibraries);
            this.CloseCommand = new DelegateCommand(this.ExecuteCloseCommand);
        }

        /// <summary>
        /// Detaches both handlers so the data model stops holding this instance, then drops the
        /// reference. Call it once, because its first line needs the data model.
        /// </summary>
        public void CleanUp()
        {
            this.clientDataModel.LibraryManager.Libraries.CollectionChanged -= this.LibrariesCollectionChanged;
            this.clientDataModel.PropertyChanged -= this.ClientDataModelPropertyChanged;
            this.clientDataModel = null;
        }
    }
    #endregion ShowHideLibrariesViewModel
}
