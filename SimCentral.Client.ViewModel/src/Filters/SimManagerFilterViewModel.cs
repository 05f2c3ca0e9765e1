using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using Infragistics.Windows.Editors;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Filters;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Helpers;
using Filter = SimCentral.Client.DataServices.Filters.Filter;

namespace SimCentral.Client.ViewModel.Filters
{
    /// <summary>
    /// One shared instance per container, so all views see the same filter list and selection.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimManagerFilterViewModel : IxvotoViewModelBase
    {
        private const string OverrideFilterMessageBoxCaption = "Filter Override";
        private const string OverrideFilterMessage = "Are you sure you want to override the {0} filter ?";
        private const string OverrideDefaultFilterMessage = "The built-in filter \"{0}\" cannot be modified. Please save to a different name.";
        private readonly IClientDataModel clientDataModel;
        private readonly List<FilterElementViewModel> libElements = new List<FilterElementViewModel>();
        private readonly List<TabularFilterCollectionElement> modelFilterElements = new List<TabularFilterCollectionElement>();
        private FilterElementViewModel modelRootFilter;
        private FilterViewModel selectedFilter;
        private string uniqueId;
        private INotifyPropertyChanged subscribedRole;
        private readonly IDisplayMessageService displayMessageService;
        private readonly IFilterService filterService;

        public ObservableCollection<FilterViewModel> FiltersViewModels { get; private set; }

        /// <summary>
        /// Gets the custom filters view models.
        /// </summary>
        /// <value>The custom filters view models.</value>
        public ObservableCollection<FilterViewModel> CustomFiltersViewModels { get; private set; }

        /// <summary>
        /// Gets the root.
        /// </summary>
        /// <value>The root.</value>
        public ObservableCollection<FilterRoot> Root { get; private set; }

        /// <summary>
        /// Gets the elements.
        /// </summary>
        /// <value>The elements.</value>
        public ObservableCollection<FilterElementViewModel> Elements { get; private set; }

        public FilterViewModel SelectedFilter
        {
            get => selectedFilter;
            set
            {
                // Null is ignored and the current filter is kept; reselecting the same filter
                // raises no change.
                if (value != null && selectedFilter != value)
                {
                    selectedFilter = value;
                    // Setting this raises the filter's own change event, which clears any other
                    // selection and rebuilds the tree.
                    selectedFilter.IsItemSelected = true;
                    OnPropertyChanged("SelectedFilter");
                }
            }
        }

        /// <summary>
        /// Gets or sets the editable filter text.
        /// </summary>
        /// <value>The editable filter text.</value>
        public string EditableFilterText
        {
            get => editableFilterText;

            set => SetProperty(ref editableFilterText, value);
        }

        private string editableFilterText = string.Empty;

        /// <summary>
        /// Gets or sets the save filter command.
        /// </summary>
        /// <value>The save filter command.</value>
        public DelegateCommand SaveFilterCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimManagerFilterViewModel"/> class.
        /// </summary>
        /// <param name="displayMessageService">The display service.</param>
        [ImportingConstructor]
        public SimManagerFilterViewModel(IClientDataModel clientDataModel, IFilterService filterService, IDisplayMessageService displayMessageService)
        {
            this.clientDataModel = clientDataModel;
            this.filterService = filterService;
            this.displayMessageService = displayMessageService;
            Initialize();
            // Existing filters are loaded before subscribing, and the role's filter is then
            // selected from them.
            foreach (var filter in this.clientDataModel.AllFilters)
            {
                CreateFilter(filter);
            }

            UpdateFilterFromRole();
            this.clientDataModel.PropertyChanged += DataModelPropertyChanged;
            this.clientDataModel.AllFilters.CollectionChanged += AllFiltersCollectionChanged;

        }

        private void Initialize()
        {
            FiltersViewModels = new ObservableCollection<FilterViewModel>();
            CustomFiltersViewModels = new ObservableCollection<FilterViewModel>();
            Root = new ObservableCollection<FilterRoot>();
            SaveFilterCommand = new DelegateCommand(SaveFilter, CanSaveExecute);
        }

        private bool CanSaveExecute(object obj)
        {
            // Names made only of spaces cannot be saved.
            return EditableFilterText != null && EditableFilterText.Trim().Length > 0;
        }

        /// <summary>
        /// Saves the filter.
        /// </summary>
        /// <param name="filterParameter">The filter parameter.</param>
        private void SaveFilter(object filterParameter)
        {
            // Unhook first so repeated saves never stack the error handler; it is re-added only
            // once validation passes.
            ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            AssertUtilities.IsNotNull(filterParameter);
            var currentFilter = SelectedFilter;
            if (currentFilter != null)
            {
                if (filterParameter is ValueEditor track)
                {
                    var inputText = track.Text;
                    // A fresh id tags the editor so validation messages from this save and from
                    // data access can be routed back to it.
                    uniqueId = track.Uid = Guid.NewGuid().ToString();
                    BindingExpressionHelper.RegisterDependencyObject(track);
                    // A name that matches a built-in filter is rejected with an inline message and
                    // nothing is saved; the text is kept so the user can edit it.
                    if (ValidateDefaultFilters(inputText))
                    {
                        return;
                    }

                    // The handler removes itself after the first error message, so it covers one
                    // save at a time.
                    ServerFactory.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                    BuildModelFilterKeys(currentFilter);
                    CreateOverrideFilter(currentFilter, inputText);
                }
            }

            // Reached both after a save and when no filter is selected; not reached when a
            // built-in name was rejected.
            EditableFilterText = string.Empty;
        }

        private bool ValidateDefaultFilters(string newFilterName)
        {
            // Names are compared case-insensitively, so "Daily" and "daily" count as the same
            // filter.
            var currentFilterVm = FiltersViewModels.FirstOrDefault(f => IsNameMatch(f.Name, newFilterName));
            if (currentFilterVm != null && !currentFilterVm.Filter.IsCustom)
            {
                BindingExpressionHelper.ClearInvalid(uniqueId);
                BindingExpressionHelper.ValidateText(uniqueId, string.Format(CultureInfo.CurrentCulture, OverrideDefaultFilterMessage, newFilterName), false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Data services error event.
        /// </summary>
        /// <param name="key">Visual element key.</param>
        /// <param name="message">Error description.</param>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            BindingExpressionHelper.ValidateText(key, message, false);

            ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
        }
        
        private void CreateOverrideFilter(FilterViewModel filterViewModel, string filterName)
        {
            // A name match here can only be a custom filter, since built-in names were rejected
            // earlier; overwriting needs user confirmation.
            var filterClass = FiltersViewModels.FirstOrDefault(f => IsNameMatch(f.Name, filterName));
            if (filterClass != null)
            {
                ConfirmToOverrideFilter(filterViewModel, filterName);
            }
            else
            {
                // The unique id is passed only for a new name, so data-access errors can be tied
                // to the editor; the overwrite path does not pass it.
                filterViewModel.Filter.CreateFilter(filterName, uniqueId);
            }
        }

        private void ConfirmToOverrideFilter(FilterViewModel filterViewModel, string filterName)
        {
            var message = string.Format(CultureInfo.CurrentCulture, OverrideFilterMessage, filterName);
            if (displayMessageService.DisplayMessage(message, OverrideFilterMessageBoxCaption, MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                filterViewModel.Filter.CreateFilter(filterName);
            }
        }

        /// <summary>
        /// Builds the model filter keys.
        /// </summary>
        /// <param name="filterViewModel">The filter view model.</param>
        private void BuildModelFilterKeys(FilterViewModel filterViewModel)
        {
            // Keys are rebuilt from scratch each save, so stale entries from an earlier save never
            // survive.
            filterViewModel.Filter.ModelFilterKeys.Clear();
            AssertUtilities.IsNotNull(modelRootFilter);
            if (modelRootFilter.IsApplied != null)
            {
                // User most likely selected * with out selecting any library child filters
                filterViewModel.Filter.RootFilterElements[1].IsApplied = modelRootFilter.IsApplied;
            }
            else
            {
                foreach (var filterElementViewModel in modelRootFilter.FilterElementViewModels)
                {
                    BuildLibModelFilterKeys(filterViewModel, filterElementViewModel);
                }
            }
        }

        /// <summary>
        /// Builds the lib model filter keys.
        /// </summary>
        /// <param name="filterViewModel">The filter view model.</param>
        /// <param name="filterElementViewModel">The filter element view model.</param>
        private static void BuildLibModelFilterKeys(FilterViewModel filterViewModel, FilterElementViewModel filterElementViewModel)
        {
            // Keys are prefixed with the parent's name and a dot, for example parent "Models" and
            // key "LibA" give "Models.LibA".
            var name = filterElementViewModel.Parent.Name + ".";

            filterViewModel.Filter.ModelFilterKeys.Add(name + filterElementViewModel.Key, filterElementViewModel.IsApplied);
            // Children are only listed when the library is partly applied (null); a fully on or
            // off library is described by its own key alone.
            if (filterElementViewModel.IsApplied is null && filterElementViewModel.FilterElementViewModels.Count > 0)
            {
                BuildChildModelFilterKeys(filterViewModel, name, filterElementViewModel);
            }
        }

        /// <summary>
        /// Builds the child model filter keys.
        /// </summary>
        /// <param name="filterViewModel">The filter view model.</param>
        /// <param name="name">The name.</param>
        /// <param name="filterElementViewModel">The filter element view model.</param>
        private static void BuildChildModelFilterKeys(FilterViewModel filterViewModel, string name, FilterElementViewModel filterElementViewModel)
        {
            // The models of a library sit one level down, under the single tabular collection
            // element at index 0.
            foreach (var filterElement in filterElementViewModel.FilterElementViewModels[0].FilterElementViewModels)
            {
                // Only models that are off or partly applied are stored; applied models are
                // implied by their library entry.
                if (filterElement.IsApplied == null || filterElement.IsApplied.Value == false )
                {
                    filterViewModel.Filter.ModelFilterKeys.Add(name + filterElement.Key,filterElement.IsApplied);
                }
            }
        }

        /// <summary>
        /// Builds the and populate filter template.
        /// </summary>
        /// <param name="filterElements">The filter elements.</param>
        /// <param name="filter">The filter.</param>
        private void BuildAndPopulateFilterTemplate(ObservableCollection<FilterElementViewModel> filterElements, Filter filter)
        {
            foreach (var rootFilterElement in filter.RootFilterElements)
            {
                // The "Models" root is always built as a plain element even if it has children,
                // because its children come from the live library list instead of the saved
                // definition.
                if (rootFilterElement.FilterElements.Count > 0 && rootFilterElement.Name != "Models")
                {
                    var vm = BuildFilterCollectionElement(rootFilterElement);
                    filterElements.Add(vm);
                }
                else
                {
                    CreateFilterElement(filterElements, rootFilterElement);

                }

                UpdateFilterElementScope(filterElements, rootFilterElement);
            }
        }

        /// <summary>
        /// Creates the filter element.
        /// </summary>
        /// <param name="filterElements">The filter elements.</param>
        /// <param name="filterEntity">The filter entity.</param>
        private void CreateFilterElement(ObservableCollection<FilterElementViewModel> filterElements, RootFilterElement filterEntity)
        {
            var vm = new FilterElementViewModel(filterEntity,clientDataModel,filterService);

            filterElements.Add(vm);
            vm.Initialize();
        }

        /// <summary>
        /// Updates the filter element scope.
        /// </summary>
        /// <param name="filterElements">The filter elements.</param>
        /// <param name="filterEntity">The filter entity.</param>
        private void UpdateFilterElementScope(IEnumerable<FilterElementViewModel> filterElements, FilterElement filterEntity)
        {
            // The element just added is always last, so this relies on the caller having added it
            // immediately before.
            var filterElementViewModel = filterElements.Last();
            filterElementViewModel.Key = "*";
            if (filterEntity.Name == "Models")
            {
                // The model root is created and wired to the library list only once; later
                // rebuilds reuse it and just mark it applied, so library and model handlers are
                // never subscribed twice.
                if (modelRootFilter == null)
                {
                    modelRootFilter = filterElementViewModel;
                    var allLibraries = clientDataModel.LibraryManager.Libraries;
                    LoadLibraryFilter(allLibraries);
                    allLibraries.CollectionChanged += LibrariesCollectionChanged;
                }
                else
                {
                    modelRootFilter.IsApplied = true;
                }
            }
        }

        /// <summary>
        /// Loads the library filter.
        /// </summary>
        /// <param name="allLibraries"></param>
        private void LoadLibraryFilter(IEnumerable<ILibrary> allLibraries)
        {
            foreach (var lib in allLibraries)
            {
                lib.PropertyChanged += LibraryPropertyChanged;
                lib.Models.CollectionChanged += LibraryModelsCollectionChanged;

                CreateLibraryFilter(lib);
                CreateLibraryModelFilter(lib);
            }
        }

        /// <summary>
        /// Filters the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void FilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var changedFilter = sender as FilterViewModel;
            AssertUtilities.IsNotNull<FilterViewModel>(changedFilter);
            // this will handle selecting a new filter
            if (changedFilter.IsItemSelected)
            {
                // SingleOrDefault throws if more than one other filter is still selected, so the
                // rule of at most one selected filter must hold.
                var filter = FiltersViewModels.SingleOrDefault/*Only one segment should be selected at a time*/(f => f.IsItemSelected && f.Name != changedFilter.Name);
                if (filter != null)
                {
                    filter.IsItemSelected = false;
                }

                // Any newly selected filter rebuilds the element tree from its definition.
                SelectFilterRootDetails();
            }
        }

        /// <summary>
        /// Libraries the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        /// <exception cref="ArgumentNullException">sender</exception>
        private void LibraryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AssertUtilities.IsNotNull(sender);
            if (e.PropertyName == "Name")
            {
                var newSimObj = sender as SimObject;
                AssertUtilities.IsNotNull<SimObject>(newSimObj);
                var name = newSimObj.Name;
                // PrimaryKeyInfo.Name is read as the name before the rename, since Name already
                // holds the new value.
                var oldFilterName = newSimObj.PrimaryKeyInfo.Name;
                RenameLibararyFilter(oldFilterName, name);
            }
        }

        /// <summary>
        /// Renames the library filter.
        /// </summary>
        /// <param name="oldLibFilterName">Old name of the lib filter.</param>
        /// <param name="newLibFilterName">New name of the lib filter.</param>
        private void RenameLibararyFilter(string oldLibFilterName, string newLibFilterName)
        {
            // The old library element is replaced rather than renamed, and its model children are
            // moved across with their states.
            var oldLibElementFilter = libElements.Find(f => f.Name.Equals(oldLibFilterName, StringComparison.OrdinalIgnoreCase));
            if (oldLibElementFilter != null)
            {
                libElements.Remove(oldLibElementFilter);
                modelRootFilter.FilterElementViewModels.Remove(oldLibElementFilter);
                AddLibraryFilterWithModelFilter(newLibFilterName, oldLibElementFilter);
                // The model root is reinitialised after every structural change so its tree state
                // reflects the new children.
                modelRootFilter.Initialize();
            }
        }

        /// <summary>
        /// Adds the library filter with model filter.
        /// </summary>
        /// <param name="newLibFilterName">New name of the lib filter.</param>
        /// <param name="oldLibElementFilter">The old lib element filter.</param>
        private void AddLibraryFilterWithModelFilter(string newLibFilterName, FilterElementViewModel oldLibElementFilter)
        {
            var newLibElementFilter = new FilterElementViewModel(clientDataModel,filterService)
            {
                Scope = Filter.FilterScope.Library,
                Name = newLibFilterName,
                Key = newLibFilterName,
                IsApplied = oldLibElementFilter.IsApplied,
                Owner = modelRootFilter.Owner
            };

            foreach (var filterModelElementViewModel in oldLibElementFilter.FilterElementViewModels)
            {
                filterModelElementViewModel.Owner = modelRootFilter.Owner;
                // Model collections below a library carry the library's name, so they are renamed
                // too; later lookups by library name depend on this.
                filterModelElementViewModel.Name = newLibFilterName;
                newLibElementFilter.FilterElementViewModels.Add(filterModelElementViewModel);
            }
            libElements.Add(newLibElementFilter);
            modelRootFilter.FilterElementViewModels.Add(newLibElementFilter);
        }

        /// <summary>
        /// Library model event.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event data object.</param>
        /// <exception cref="ArgumentNullException"></exception>
        private void LibraryModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AssertUtilities.IsNotNull(sender);

            if (e.PropertyName.Equals("Name", StringComparison.Ordinal))
            {
                // Update this model to represent the changes that were just made to the other instance.
                var newSimObj = sender as SimObject;
                AssertUtilities.IsNotNull<SimObject>(newSimObj);
                var name = newSimObj.Name;
                var oldFilterName = newSimObj.PrimaryKeyInfo.Name;
                // The model's owner is its library, whose name selects the model collection to
                // update.
                var rootModelLibName = newSimObj.Owner.Name;
                RenameModelFilter(rootModelLibName, name, oldFilterName);
            }
        }

        /// <summary>
        /// Renames root model filter.
        /// </summary>
        /// <param name="rootModelLibName">Root filter collection.</param>
        /// <param name="newModelFilterName">New name of the lib filter.</param>
        /// <param name="oldModelFilterName">Old name of the lib filter.</param>
        private void RenameModelFilter(string rootModelLibName, string newModelFilterName, string oldModelFilterName)
        {
            var modelCollection = modelFilterElements.FirstOrDefault(f => IsNameMatch(f.Name, rootModelLibName));
            if (modelCollection != null)
            {
                // If no child has the old name, the one already bearing the new name is used;
                // First throws if neither is present.
                var oldFilter = modelCollection.FilterElementViewModels.FirstOrDefault(f => IsNameMatch(f.Name, oldModelFilterName)) ?? modelCollection.FilterElementViewModels.First(f => IsNameMatch(f.Name, newModelFilterName));
                RemoveAddModelFilter(newModelFilterName, modelCollection, oldFilter);
                modelRootFilter.Initialize();
            }
        }

        /// <summary>
        /// Removes the add model filter.
        /// </summary>
        /// <param name="newModelFilterName">New name of the model filter.</param>
        /// <param name="modelElement">The model element.</param>
        /// <param name="removedModelFilter">The removed model filter.</param>
        private void RemoveAddModelFilter(string newModelFilterName, TabularFilterCollectionElement modelElement, FilterElementViewModel removedModelFilter)
        {
            AssertUtilities.IsNotNull(removedModelFilter);
            modelElement.FilterElementViewModels.Remove(removedModelFilter);
            var addedModelFilter = new FilterElementViewModel(clientDataModel,filterService)
            {
                Scope = removedModelFilter.Scope,
                Name = newModelFilterName,
                Key = removedModelFilter.Key,
                IsApplied = removedModelFilter.IsApplied,
                Owner = modelRootFilter.Owner
            };
            modelElement.FilterElementViewModels.Add(addedModelFilter);
        }

        /// <summary>
        /// Match the source string to the given target string.
        /// </summary>
        /// <param name="source">Search string.</param>
        /// <param name="target">Name to search for.</param>
        /// <returns>bool: The search result.</returns>
        private static bool IsNameMatch(string source, string target)
        {
            return string.Equals(source, target, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Match the source string to the given target string with specific length.
        /// </summary>
        /// <param name="source">Search string.</param>
        /// <param name="target">Name to search for.</param>
        /// <param name="length">Search string max length.</param>
        /// <returns>bool: The search result.</returns>
        private static bool IsNameMatch(string source, string target, int length)
        {
            // Only the first length characters are compared, so a collection name matches the
            // library part of a key.
            return source?.Length == length && string.Compare(source, 0, target, 0, length, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Builds the filter collection element.
        /// </summary>
        /// <param name="rootFilterElement">The root filter element.</param>
        /// <returns>Filter collection element.</returns>
        private FilterElementViewModel BuildFilterCollectionElement(RootFilterElement rootFilterElement)
        {
            var collectionElement = new FilterElementViewModel(rootFilterElement, clientDataModel, filterService);

            var parameterCollectionElement = new FilterElementViewModel(clientDataModel,filterService);

            foreach (var filterElement in rootFilterElement.FilterElements)
            {
                parameterCollectionElement.FilterElementViewModels.Add(new FilterElementViewModel(filterElement, clientDataModel, filterService));
            }

            UpdateFilterElement(rootFilterElement, collectionElement, parameterCollectionElement);

            return collectionElement;
        }

        /// <summary>
        /// Updates the filter element.
        /// </summary>
        /// <param name="filterEntity">The filter entity.</param>
        /// <param name="filterElement">The filter element.</param>
        /// <param name="parameterCollectionElement">The parameter collection element.</param>
        private void UpdateFilterElement(RootFilterElement filterEntity, FilterElementViewModel filterElement, FilterElementViewModel parameterCollectionElement)
        {
            var rootFilterElement = new RootFilterElementViewModel(parameterCollectionElement, filterService);

            filterElement.FilterElementViewModels.Add(rootFilterElement);
            rootFilterElement.Parent = filterElement;
            filterElement.Initialize();

            foreach (var element in rootFilterElement.FilterElementViewModels)
            {
                // Find returns null if a saved element has no name matching a view element, which
                // would throw here; names must match between the definition and the parameter
                // collection.
                element.IsApplied = filterEntity.FilterElements.Find(f => f.Name.Equals(element.Name, StringComparison.OrdinalIgnoreCase)).IsApplied;
            }
        }

        /// <summary>
        /// Librarieses the collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void LibraryModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var model in e.NewItems.OfType<IModel>())
                    {
                        model.PropertyChanged += LibraryModelPropertyChanged;

                        AddModelFilter(model);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var removedModel in e.OldItems.OfType<IModel>())
                    {
                        removedModel.PropertyChanged -= LibraryModelPropertyChanged;

                        RemoveModelFilter(removedModel);
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes the model filter.
        /// </summary>
        /// <param name="removedModel">The removed model.</param>
        private void RemoveModelFilter(ISimObject removedModel)
        {
            // IndexOf('.') gives the length of the library part, for example "LibA.M1" compares
            // the first 4 characters with collection names; a key without a dot gives -1.
            var rootFilterCollection = modelFilterElements.FirstOrDefault(f => IsNameMatch(f.Name, removedModel.PrimaryKey, removedModel.PrimaryKey.IndexOf('.')));
            if (rootFilterCollection != null)
            {
                var filterElement = rootFilterCollection.FilterElementViewModels.FirstOrDefault(f => IsNameMatch(f.Name, removedModel.Name));
                // If no child matches, null is passed to Remove, which then does nothing.
                rootFilterCollection.FilterElementViewModels.Remove(filterElement);
            }
        }

        /// <summary>
        /// Add model filter.
        /// </summary>
        /// <param name="newModel">New model filter.</param>
        private void AddModelFilter(IModel newModel)
        {
            // The library part of the model's key picks the collection; the first model in a
            // library creates it.
            var libName = newModel.PrimaryKeyInfo.FirstName;
            var rootFilterCollection = modelFilterElements.FirstOrDefault(f => IsNameMatch(f.Name, libName));
            if (rootFilterCollection != null)
            {
                CreateModelInModelFilter(newModel, rootFilterCollection);
            }
            else
            {
                CreateFirstLibraryModelFilter(newModel, libName);
            }
        }

        /// <summary>
        /// Creates the model in model filter.
        /// </summary>
        /// <param name="newModel">The new model.</param>
        /// <param name="modelElement">The model element.</param>
        private void CreateModelInModelFilter(IModel newModel, FilterElementViewModel modelElement)
        {
            var newModelElement = new FilterElementViewModel(clientDataModel,filterService)
            {
                Scope = Filter.FilterScope.Library,
                Name = newModel.Name,
                Key = newModel.PrimaryKey,
                Owner = modelRootFilter.Owner
            };

            modelElement.FilterElementViewModels.Add(newModelElement);
            modelRootFilter.Initialize();
            // New models start applied, set after the root is reinitialised so the state
            // propagates to the tree.
            newModelElement.IsApplied = true;
        }

        /// <summary>
        /// Creates the first library model filter.
        /// </summary>
        /// <param name="newModel">The new model.</param>
        /// <param name="libName">Name of the lib.</param>
        private void CreateFirstLibraryModelFilter(IModel newModel, string libName)
        {
            var parameterCollectionElement = new FilterElementViewModel(clientDataModel,filterService);
            var modelCollectionElement = new FilterElementViewModel(clientDataModel,filterService)
            {
                Scope = Filter.FilterScope.Library,
                Name = newModel.Name,
                Key = newModel.PrimaryKey
            };
            modelCollectionElement.Owner = modelRootFilter.Owner;
            parameterCollectionElement.FilterElementViewModels.Add(modelCollectionElement);
            CreateTabularFilterCollectionElement(libName, parameterCollectionElement);
            modelCollectionElement.IsApplied = true;
        }

        /// <summary>
        /// Creates the tabular filter collection element.
        /// </summary>
        /// <param name="libName">Name of the lib.</param>
        /// <param name="modelCollectionElement">The model collection element.</param>
        private void CreateTabularFilterCollectionElement(string libName, FilterElementViewModel modelCollectionElement)
        {
            var tabularFilterCollectionElement = new TabularFilterCollectionElement(modelCollectionElement, filterService)
            {
                Name = libName,
                Scope = Filter.FilterScope.All,
                Owner = modelRootFilter.Owner
            };

            var modelLibraryFilter = libElements.FirstOrDefault(f => IsNameMatch(f.Name, libName));
            // The library element must already exist, so library filters have to be created before
            // their models.
            AssertUtilities.IsNotNull(modelLibraryFilter);
            modelLibraryFilter.FilterElementViewModels.Add(tabularFilterCollectionElement);
            tabularFilterCollectionElement.Parent = modelLibraryFilter;
            modelFilterElements.Add(tabularFilterCollectionElement);
            modelRootFilter.Initialize();
        }

        /// <summary>
        /// Training data libraries collection changed event.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event data object.</param>
        private void LibrariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first added or removed item is handled, so batch changes affect
                    // just one library.
                    if (e.NewItems[0] is Library newLibrary)
                    {
                        newLibrary.PropertyChanged += LibraryPropertyChanged;
                        newLibrary.Models.CollectionChanged += LibraryModelsCollectionChanged;
                        // Models of a newly added library are not added here; they arrive through
                        // the models collection handler as they are added.
                        CreateLibraryFilter(newLibrary);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems[0] is Library oldLibrary)
                    {
                        RemoveFilterLib(oldLibrary);
                    }

                    break;
            }
        }

        /// <summary>
        /// Removes the lib filter.
        /// </summary>
        /// <param name="oldLibrary">Old library.</param>
        private void RemoveFilterLib(Library oldLibrary)
        {
            var oldLibElement = libElements.Find(f => IsNameMatch(f.Name, oldLibrary.Name));
            if (oldLibElement != null)
            {
                libElements.Remove(oldLibElement);
                // The tabular collection is also dropped so later model events for that library
                // find nothing.
                RemoveTabularFilterItem(oldLibrary);
                modelRootFilter.FilterElementViewModels.Remove(oldLibElement);
            }
        }

        /// <summary>
        /// Removes the tabular filter item.
        /// </summary>
        /// <param name="library">The library.</param>
        internal void RemoveTabularFilterItem(ILibrary library)
        {
            var tabularFilter =
                modelFilterElements.FirstOrDefault(f => IsNameMatch(f.Name, library.Name));
            if (tabularFilter != null)
            {
                modelFilterElements.Remove(tabularFilter);
            }
        }

        /// <summary>
        /// Creates the library model filter.
        /// </summary>
        /// <param name="newLib">The new lib.</param>
        private void CreateLibraryModelFilter(ILibrary newLib)
        {
            foreach (var model in newLib.Models)
            {
                // Each model is subscribed once here; models added later are subscribed by the
                // collection handler.
                model.PropertyChanged += LibraryModelPropertyChanged;
                AddModelFilter(model);
            }
        }

        /// <summary>
        /// Creates the new lib filter.
        /// </summary>
        /// <param name="newLib">The new lib.</param>
        private void CreateLibraryFilter(ILibrary newLib)
        {
            var newLibElement = new FilterElementViewModel(clientDataModel,filterService)
            {
                Scope = Filter.FilterScope.Library,
                Name = newLib.Name,
                Key = newLib.Name,
                Owner = modelRootFilter.Owner
            };
            libElements.Add(newLibElement);
            modelRootFilter.FilterElementViewModels.Add(newLibElement);
            modelRootFilter.Initialize();

            // New libraries start applied, set after the root is reinitialised.
            newLibElement.IsApplied = true;
        }

        /// <summary>
        /// Alls the filters collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        public void AllFiltersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first changed item is handled per event; the assertion requires it
                    // to be a Filter.
                    var newFilter = e.NewItems[0] as Filter;
                    AssertUtilities.IsNotNull(newFilter);
                    CreateFilter(newFilter);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var deletedFilter = e.OldItems[0] as Filter;
                    AssertUtilities.IsNotNull(deletedFilter);
                    RemoveFilter(deletedFilter);
                    break;
            }
        }

        /// <summary>
        /// Removes the filter.
        /// </summary>
        /// <param name="deletedFilter">The deleted filter.</param>
        private void RemoveFilter(Filter deletedFilter)
        {
            // Only filters of type "SimManager" belong to this view; others are ignored here and
            // when created.
            if (deletedFilter.FilterType == "SimManager")
            {
                var deletedVm = FiltersViewModels.FirstOrDefault(item => item.Filter.PrimaryKey == deletedFilter.PrimaryKey);
                // If the removed filter was selected, the first filter becomes selected while it
                // is still in the list, which may be the one being removed.
                ValidateSelectedFilter(deletedVm);

                FiltersViewModels.Remove(deletedVm);
                CustomFiltersViewModels.Remove(deletedVm);

                // Once no custom filters remain, the name box is cleared and the save command
                // re-evaluated.
                if (CustomFiltersViewModels.Count == 0)
                {
                    EditableFilterText = string.Empty;
                    SaveFilterCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Validates the selected filter.
        /// </summary>
        /// <param name="deletedVm">The deleted vm.</param>
        private void ValidateSelectedFilter(FilterViewModel deletedVm)
        {
            AssertUtilities.IsNotNull<FilterViewModel>(deletedVm);
            if (deletedVm.IsItemSelected)
            {
                AssertUtilities.IsTrue(FiltersViewModels.Count > 0);
                //select first
                SelectedFilter = FiltersViewModels.FirstOrDefault(f => f != deletedVm);
            }
        }

        /// <summary>
        /// Creates the filter base on callback data.
        /// </summary>
        /// <param name="newFilter">The new filter.</param>
        private void CreateFilter(Filter newFilter)
        {
            if (newFilter.FilterType == "SimManager")
            {
                FilterViewModel newFilterVm = new FilterViewModel(newFilter,DependencyContainer.ServiceProvider.GetService<IDisplayMessageService>(DependencyContainer.ServiceProvider.Instance)) { Name = newFilter.Name };
                newFilterVm.PropertyChanged += FilterPropertyChanged;
                newFilterVm.Filter.RootFilterElements.CollectionChanged += RootFilterElementsCollectionChanged;

                FiltersViewModels.Add(newFilterVm);

                if( newFilter.IsCustom)
                    CustomFiltersViewModels.Add(newFilterVm);

                // Only the first filter matching the role's filter name becomes selected during
                // loading.
                if (SelectedFilter == null)
                {
                    if (newFilter.Name == clientDataModel.SelectedRole?.SimulationManagerFilter)
                    {
                        SelectedFilter = newFilterVm;
                    }
                }
            }
        }

        /// <summary>
        /// Rootfilters the elements collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void RootFilterElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                SelectFilterRootDetails();
            }
        }

        /// <summary>
        /// Selects the filter root details.
        /// </summary>
        private void SelectFilterRootDetails()
        {
            var currentFilter = FiltersViewModels.FirstOrDefault(item => item.IsItemSelected);
            AssertUtilities.IsNotNull(currentFilter);
            var filter = currentFilter.Filter;
            // Only a filter with exactly seven root elements is rebuilt; any other count leaves
            // the current tree and Root untouched.
            if (filter.RootFilterElements.Count == 7)
            {
                Elements = new ObservableCollection<FilterElementViewModel>();
                Root.Clear();
                BuildAndPopulateFilterTemplate(Elements, filter);
                // Index 1 of RootFilterElements is treated as the "Models" root throughout, so the
                // saved model and library states are copied onto the shared model root after the
                // template is built.
                UpdateModelRootFilter(filter.RootFilterElements[1]);
                Root.Add(CreateFilterRoot());
            }
        }

        /// <summary>
        /// Creates the filter root.
        /// </summary>
        /// <returns>Filter root object.</returns>
        private FilterRoot CreateFilterRoot()
        {
            // Slot 1 of Elements is overwritten with the one shared model root, so the library and
            // model subtree kept in sync by the collection handlers is the one shown, not the
            // fresh copy just built.
            Elements[1] = modelRootFilter;
            modelRootFilter.Initialize();

            var filterRoot = new FilterRoot { RootName = "Use Quick Filter" };

            foreach (var item in Elements)
            {
                filterRoot.FilterElements.Add(item);
                PublishFilterRecursively(item);
                item.RefreshScope();
            }
            return filterRoot;

            void PublishFilterRecursively(FilterElementViewModel item)
            {
                item.Owner = filterRoot;
                item.RefreshFilter();
                foreach (var child in item.FilterElementViewModels)
                {
                    PublishFilterRecursively(child);
                }
            }
        }

        /// <summary>
        /// Updates the root model filter.
        /// </summary>
        /// <param name="modelFilter">The model filter.</param>
        private void UpdateModelRootFilter(RootFilterElement modelFilter)
        {
            // With no child entries and a non-null state, the whole branch is simply on or off.
            if (modelFilter.IsApplied != null && modelFilter.FilterElements.Count == 0)
            {
                //There is no library applied and no models applied
                modelRootFilter.IsApplied = modelFilter.IsApplied;
            }
            else
            {
                //Update what we know on from the definition
                foreach (var filterElement in modelFilter.FilterElements)
                {
                    // Primary keys split on dots: two parts, for example "Models.LibA", mean a
                    // library entry; three parts, for example "Models.LibA.M1", mean a model entry
                    // in that library. Other lengths are ignored.
                    var elements = filterElement.PrimaryKey.Split('.');
                    //library filters
                    if (elements.Length == 2)
                    {
                        UpdateLibraryFilter(filterElement);
                    }

                    //Library model filters
                    if (elements.Length == 3)
                    {
                        UpdateLibraryModelFilter(filterElement, elements);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the library filter.
        /// </summary>
        /// <param name="filterElement">The filter element.</param>
        private void UpdateLibraryFilter(FilterElement filterElement)
        {
            foreach (var element in modelRootFilter.FilterElementViewModels)
            {
                if (IsNameMatch(element.Name, filterElement.Name))
                {
                    element.IsApplied = filterElement.IsApplied;
                }                
            }
        }

        /// <summary>
        /// Updates the library model filter.
        /// </summary>
        /// <param name="filterElement">The filter element.</param>
        /// <param name="elements">he elements.</param>
        private void UpdateLibraryModelFilter(FilterElement filterElement, string[] elements)
        {
            foreach (var element in modelRootFilter.FilterElementViewModels)
            {
                // elements[1] is the library part of the key; libraries with no model collection
                // are skipped.
                if (IsNameMatch(element.Name, elements[1]) && element.FilterElementViewModels.Count > 0)
                {
                    foreach (var fElement in element.FilterElementViewModels[0].FilterElementViewModels)
                    {
                        // Model element keys lack the "Models." prefix, so it is stripped before
                        // comparing; "Models.LibA.M1" is matched against "LibA.M1".
                        if (IsNameMatch(fElement.Key, filterElement.PrimaryKey.Replace("Models.", string.Empty)))
                        {
                            fElement.IsApplied = filterElement.IsApplied;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Datamodels the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void DataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedRole")
            {
                UpdateFilterFromRole();
            }
        }

        private void UpdateFilterFromRole()
        {
            var selectedRole = clientDataModel.SelectedRole;
            if (subscribedRole != null)
            {
                subscribedRole.PropertyChanged -= RolePropertyChanged;
            }

            subscribedRole = selectedRole;
            if (selectedRole != null)
            {
                // Only the current role stays subscribed; the previous one is unhooked above.
                selectedRole.PropertyChanged += RolePropertyChanged;
                // A name with no matching filter gives null, which the setter ignores, keeping the
                // current selection.
                SelectedFilter = GetFilter(selectedRole.SimulationManagerFilter);
            }
        }

        /// <summary>
        /// Roles the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void RolePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SimulationManagerFilter")
            {
                UpdateFilterFromRole();
            }
        }

        /// <summary>
        /// Gets the configurator filter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Filter view model.</returns>
        private FilterViewModel GetFilter(string name)
        {
            // Unlike the other lookups, this compares names case-sensitively.
            return FiltersViewModels.FirstOrDefault(filter => filter.Name == name);
        }
    }
}
