/*
 * Keeps one flat, ordered collection of grid rows in step with the current model's parameters,
 * variables and elevated references. A caller sets CurrentModel, fills the rows with
 * AddParametersAndVariablesViewModels, and hooks the model collections with
 * SubscribeCollectionChanges. After that, model adds, removes and resets, per-object IsFavorite or
 * ReferenceObject changes, and element collection changes all reach handlers that build or drop
 * view models at computed positions. Parameter rows come first, then variables, then elevated
 * references and array-submodel headers, and element rows sit directly under their owner's row.
 * CanAddFavorite, driven by Role, decides whether a row is shown, and the unsubscribe and cleanup
 * methods detach the handlers again.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.ElevatedReference;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.Parameters;
using SimCentral.Client.ViewModel.Variables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace SimCentral.Client.ViewModel
{
    /// <summary>
    /// ViewModel for variables and parameters
    /// </summary>
    public class VariablesAndParametersViewModelsContainer : IVariableAndParameterGridViewModel
    {
        #region Constants

        /// <summary>
        /// Marks "no explicit position". AddNewItem, AddVariableAndParameter and
        /// InsertUnderArraySubmodelGroup work out a position themselves when they receive it. It
        /// equals the -1 that IndexOf returns for an item that is not in the collection.
        /// </summary>
        private const int InvalidIndex = -1;

        #endregion Constants

        #region Attribute Data

        /// <summary>
        /// Handed to every view model created here. Apart from that, only its SelectedRole is read,
        /// once, in the constructor.
        /// </summary>
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// When false, the initial fill and SubscribeCollectionChanges skip elevated references and
        /// array-submodel headers. UnSubscribeVariableParameterChanges and
        /// UnSubscribeCollectionChanges still walk the elevated container either way.
        /// </summary>
        private readonly bool includeElevatedReferences;
        /// <summary>
        /// Passed to variable, parameter and element view models only. Elevated reference and
        /// header view models are built without it.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        #endregion Attribute Data

        #region Attributes

        /// <summary>
        /// Gets the variable and parameter collection.
        /// </summary>
        /// <value>
        /// The variable and parameter collection.
        /// </value>
        public ObservableCollection<IGridDataItem> VariablesAndParameters { get; } = new ObservableCollection<IGridDataItem>();

        /// <summary>Gets or sets the top model.</summary>
        /// <value>The top model.</value>
        public IModel TopModel { get; private set; }

        /// <summary>Gets or sets the current model.</summary>
        /// <value>The current model.</value>
        public IModel CurrentModel
        {
            // Each read calls Resolve on TopModel again instead of caching the result. With no
            // TopModel set it yields null, so the subscribe, fill and unsubscribe methods need the
            // setter to have been called first.
            get => TopModel?.Resolve();
            // Stores the assigned model as TopModel, so a later get returns its resolved form,
            // which need not be the object that was assigned.
            set => TopModel = value;
        }

        /// <summary>Gets or sets the role.</summary>
        /// <value>The role.</value>
        public Role Role { get; set; }

        #endregion Attributes

        /// <summary>Initializes a new instance of the <see cref="VariablesAndParametersViewModelsContainer" /> class.</summary>
        /// <param name="clientDataModel">The client data model.</param>
        /// <param name="includeElevatedReferences">IF set to true, elevated references will be included in VariablesAndParameters collection.</param>
        /// <param name="monitoringService">The simulation monitoring service to which this object should be subscribed.</param>
        public VariablesAndParametersViewModelsContainer(IClientDataModel clientDataModel, bool includeElevatedReferences, IMonitoringService monitoringService)
        {
            this.clientDataModel = clientDataModel;
            this.includeElevatedReferences = includeElevatedReferences;
            this.monitoringService = monitoringService;
            // Role is copied once here. A later change of the data model's selected role is not
            // seen unless Role is assigned again.
            Role = clientDataModel.SelectedRole;
        }

        #region Public Methods

        /// <summary>
        /// Subscribes the collection changes.
        /// </summary>
        public void SubscribeCollectionChanges()
        {
            // The same handler serves all three collections and tells item kinds apart by type.
            // Calling this again without UnSubscribeCollectionChanges attaches the handler a
            // second time, so each change would be handled twice.
            CurrentModel.Variables.CollectionChanged += GridDataItemCollectionChanged;
            CurrentModel.Parameters.CollectionChanged += GridDataItemCollectionChanged;
            if (includeElevatedReferences)
            {
                CurrentModel.GetElevatedReferenceContainer().CollectionChanged += GridDataItemCollectionChanged;
            }
        }

        /// <summary>
        /// Adds the parameters and variables view models.
        /// </summary>
        public void AddParametersAndVariablesViewModels()
        {
            // Parameters are appended before variables. AddVariableAndParameter relies on this
            // order when it places a new variable after the last parameter row. Nothing is cleared
            // first, so running this on a filled collection appends a second set of parameter and
            // variable rows.
            AddParameterViewModels();
            AddVariableViewModels();
            if (includeElevatedReferences)
            {
                // References whose ReferenceObject is null are dropped, since both helpers read
                // ReferenceObject.IsFavorite. The list is built once so both passes see the same
                // set.
                var elevatedReferences = CurrentModel.GetElevatedReferenceContainer().Where(a => a.ReferenceObject != null).ToList();
                AddElevatedReferenceViewModels(elevatedReferences);
                // Headers are appended after the ungrouped reference rows, at most one per group
                // name.
                AddElevatedArraySubmodelHeaderViewModels(elevatedReferences);
            }
        }

        /// <summary>
        /// Inserts one row per variable element directly below the variable's own row and
        /// subscribes to the element collection so later element adds and removes are mirrored. The
        /// variable's row must already be present. Example: with the variable row at position 4 and
        /// elements of Index 0, 1 and 2, the new rows land at positions 5, 6 and 7.
        /// </summary>
        public void InsertAllVariableElements(IVariable variable)
        {
            variable.VariableElements.CollectionChanged += VariableElementsCollectionChanged;
            var indexToAdd = GetVariableIndexToAdd(variable);
            AssertUtilities.IsTrue(indexToAdd > -1);
            // Sorting by Index keeps the rows in element order whatever the source order. The
            // running counter, not element.Index, sets each position.
            foreach (var varElement in variable.VariableElements.OrderBy(item => item.Index))
            {
                InsertVariableElement(varElement, indexToAdd);
                indexToAdd++;
            }
        }

        /// <summary>
        /// Detaching the element-collection handler first means later element changes of this
        /// variable are ignored. Then every element row whose owner name matches the variable's
        /// name is removed and cleaned up.
        /// </summary>
        public void RemoveAllVariableElements(IVariable variable)
        {
            variable.VariableElements.CollectionChanged -= VariableElementsCollectionChanged;
            // The helper returns a list copy, so removing rows from VariablesAndParameters inside
            // this loop does not disturb the enumeration.
            foreach (var element in GetVariableElementViewModelsOfVariable(variable))
            {
                VariablesAndParameters.Remove(element);
                element.CleanUp();
            }
        }

        /// <summary>
        /// Parameter version of InsertAllVariableElements. Element rows follow the parameter's row
        /// in Index order, and the parameter's element collection is subscribed.
        /// </summary>
        public void InsertAllParameterElements(IParameter parameter)
        {
            parameter.ParameterElements.CollectionChanged += ParameterElementsCollectionChanged;
            var indexToAdd = GetParameterIndexToAdd(parameter);
            AssertUtilities.IsTrue(indexToAdd > -1);
            foreach (var paramElement in parameter.ParameterElements.OrderBy(item => item.Index))
            {
                InsertParameterElement(paramElement, indexToAdd);
                indexToAdd++;
            }
        }

        /// <summary>
        /// Detaches the element handler, then removes and cleans up each element row owned by a
        /// parameter of the same name. The list copy allows removal during the loop.
        /// </summary>
        public void RemoveAllParameterElements(IParameter parameter)
        {
            parameter.ParameterElements.CollectionChanged -= ParameterElementsCollectionChanged;
            foreach (var element in GetParameterElementViewModelsOfParameter(parameter))
            {
                VariablesAndParameters.Remove(element);
                element.CleanUp();
            }
        }

        /// <summary>
        /// Places the references of one array-submodel group directly below its header row, sorted
        /// by referenced primary key with AlphaNumericStringComparer. Each row gets its grid
        /// position as ElementSequenceId. A null header, or one not in the collection, does
        /// nothing. Example: a header at position 3 with two group members gives rows at 4 and 5,
        /// with ElementSequenceId 4 and 5.
        /// </summary>
        public void InsertElevatedArraySubmodelElements(IGridDataItem elevatedArraySubmodelVm)
        {
            if (elevatedArraySubmodelVm != null)
            {
                int index = VariablesAndParameters.IndexOf(elevatedArraySubmodelVm);
                if (index >= 0)
                {
                    // The group name is matched against the header's Name ordinally and
                    // case-sensitively, while InsertUnderArraySubmodelGroup compares ignoring
                    // case.
                    var elevatedRefs = CurrentModel.GetElevatedReferenceContainer().Where(a => !string.IsNullOrEmpty(a.ArraySubmodelGroupName)
                                                                                   && a.ArraySubmodelGroupName.Equals(elevatedArraySubmodelVm.Name, StringComparison.Ordinal)
                                                                                   ).OrderBy(a => a.ReferencedObjectPrimaryKey, new AlphaNumericStringComparer()).ToList();

                    foreach (IElevatedReference elevatedRef in elevatedRefs)
                    {
                        // Incrementing before the insert puts the first reference just after the
                        // header and each later one after the previous.
                        index++;
                        ElevatedReferenceViewModel elevatedhViewModel = new ElevatedReferenceViewModel(elevatedRef, clientDataModel)
                        {
                            ElementSequenceId = index
                        };
                        VariablesAndParameters.Insert(index, elevatedhViewModel);
                    }

                }
            }
        }
        /// <summary>
        /// Removes every elevated reference row whose group name equals the given header name
        /// exactly. The header row itself stays in place.
        /// </summary>
        public void RemoveElevatedArraySubmodelElements(string arraySubmodelHeaderName)
        {
            // ToList takes a snapshot of the matches first, because changing an
            // ObservableCollection while enumerating it throws.
            var elevatedRefVmsToRemove = VariablesAndParameters.OfType<ElevatedReferenceViewModel>().Where(a => !string.IsNullOrEmpty(a.ElevatedReference.ArraySubmodelGroupName)
                                                                                                && a.ElevatedReference.ArraySubmodelGroupName.Equals(arraySubmodelHeaderName, StringComparison.Ordinal)).ToList();
            foreach (var elevatedRefVm in elevatedRefVmsToRemove)
            {
                VariablesAndParameters.Remove(elevatedRefVm);
            }
        }

        /// <summary>
        /// Walks every parameter, variable and elevated reference now in the current model and
        /// detaches the PropertyChanged handlers that the fill and add paths attach. Removing a
        /// handler that was never attached has no effect, so objects without a row are harmless
        /// here.
        /// </summary>
        public void UnSubscribeVariableParameterChanges()
        {
            foreach (IParameter param in CurrentModel.Parameters)
            {
                param.PropertyChanged -= ParameterPropertyChanged;
            }

            foreach (IVariable variable in CurrentModel.Variables)
            {
                variable.PropertyChanged -= VariablePropertyChanged;
            }

            foreach (IElevatedReference elevatedRef in CurrentModel.GetElevatedReferenceContainer())
            {
                elevatedRef.PropertyChanged -= ElevatedReferencePropertyChanged;
            }
        }

        /// <summary>
        /// Unsubscribes the collection changes.
        /// </summary>
        public void UnSubscribeCollectionChanges()
        {
            // The elevated container is unsubscribed whether or not includeElevatedReferences is
            // set. Removing an unattached handler does nothing.
            CurrentModel.Variables.CollectionChanged -= GridDataItemCollectionChanged;
            CurrentModel.Parameters.CollectionChanged -= GridDataItemCollectionChanged;
            CurrentModel.GetElevatedReferenceContainer().CollectionChanged -= GridDataItemCollectionChanged;
        }

        /// <summary>Cleans the selected variable and parameter.</summary>
        public void CleanSelectedVariableAndParameter()
        {
            // Releases the view models' own registrations, the element rows and the
            // element-collection handlers. The rows themselves stay in VariablesAndParameters.
            VariableVmCollectionUnsubscribeEvents();
            ParameterVmCollectionUnsubscribeEvents();
            ElevatedReferenceVmCollectionUnsubscribeEvents();
            ElevatedArraySubmodelHeaderViewModelCollectionUnsubscribeEvents();
        }
        #endregion Public Methods

        #region Private Methods

        #region Parameter

        /// <summary>
        /// Returns the position just below the parameter's own row, which is found by name. The
        /// assertion requires that row to exist.
        /// </summary>
        private int GetParameterIndexToAdd(IParameter parameter)
        {
            var paramViewModel = GetParameterViewModelOfParameter(parameter);
            var indexOfParam = GetIndexOfDataItem(paramViewModel);
            AssertUtilities.IsTrue(indexOfParam > -1);
            return indexOfParam + 1;
        }

        /// <summary>
        /// Mirrors element adds and removes of a parameter's element collection. Reset, Replace and
        /// Move actions fall through and are ignored.
        /// </summary>
        private void ParameterElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IParameterElement element in e.NewItems)
                    {
                        AddParameterElement(element);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IParameterElement element in e.OldItems)
                    {
                        RemoveParameterElement(element);
                    }

                    break;
            }
        }

        private void AddParameterElement(IParameterElement element)
        {
            // Example: a parameter row at position 2 and a new element with Index 1 give 3 + 1 =
            // 4, which is after the element row with Index 0. The offset assumes the rows for
            // lower indexes are already present. If the result is past the end,
            // InsertParameterElement appends instead.
            int startIndex = GetParameterIndexToAdd(element.Owner);

            int index = element.Index + startIndex;
            InsertParameterElement(element, index);
        }

        private void RemoveParameterElement(IParameterElement parameterElement)
        {
            // Finds the row by the composed display name among the owner's element rows. If there
            // is no such row, nothing happens.
            string paramElementName = GetParameterElementName(parameterElement);
            ParameterElementViewModel paramElementVM = GetParameterElementViewModelsOfParameter(parameterElement.Owner)
                .FirstOrDefault(element => element.Name == paramElementName);
            if (paramElementVM != null)
            {
                VariablesAndParameters.Remove(paramElementVM);
            }
        }

        private ParameterViewModel GetParameterViewModelOfParameter(ISimObject parameter)
        {
            // Matches on display name alone and takes the first ParameterViewModel with that name.
            return VariablesAndParameters.OfType<ParameterViewModel>().FirstOrDefault(e => e.Name == parameter.Name);
        }

        private List<ParameterElementViewModel> GetParameterElementViewModelsOfParameter(ISimObject parameter)
        {
            // Element rows are matched by their owner's name, not the owner object. They are
            // returned as a list copy so callers can remove rows while iterating.
            return VariablesAndParameters.OfType<ParameterElementViewModel>().Where(e => e.ParameterElement.Owner.Name == parameter.Name).ToList();
        }

        /// <summary>Inserts the parameter element.</summary>
        /// <param name="parameterElement">The parameter element.</param>
        /// <param name="index">The index at which the element is inserted.</param>
        private void InsertParameterElement(IParameterElement parameterElement, int index)
        {
            // The index is handed to the view model and also used as the insert position.
            ParameterElementViewModel paramElementViewModel =
                  new ParameterElementViewModel(parameterElement, clientDataModel, monitoringService, index)
                  {
                      Name = GetParameterElementName(parameterElement)
                  };

            // Do Not Show Favorites Check.  VariablesAndParameters does not
            // have any Roles associated and Exe Mode AT is not showing Favorites filter button.

            try
            {
                // Insert throws when the index is beyond the current count. In that case the row
                // is appended at the end instead.
                VariablesAndParameters.Insert(index, paramElementViewModel);
            }
            catch (Exception)
            {
                VariablesAndParameters.Add(paramElementViewModel);
            }
        }

        /// <summary>
        /// Composes the row name from the owner name and a bracketed suffix. For a component list
        /// the suffix is the element's own Name, otherwise its zero-based Index plus one. Example:
        /// owner Flow, not a list, Index 0 gives Flow[1]. Owner Comp as a component list with
        /// element Name H2O gives Comp[H2O].
        /// </summary>
        private static string GetParameterElementName(IParameterElement parameterElement)
        {
            AssertUtilities.IsNotNull(parameterElement);
            return parameterElement.Owner.IsCompList ? string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", parameterElement.Owner.Name, "[", parameterElement.Name, "]") :
                string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", parameterElement.Owner.Name, "[", parameterElement.Index + 1, "]");
        }

        /// <summary>
        /// Appends a row for each variable that has a Sim and passes the favorites filter. The
        /// IsFavorite handler is attached even when the row is filtered out, so a later change can
        /// bring the row in. A variable with no Sim is logged and gets neither row nor handler.
        /// </summary>
        private void AddVariableViewModels()
        {
            foreach (IVariable variable in CurrentModel.Variables)
            {
                if (variable.Sim != null)
                {
                    variable.PropertyChanged += VariablePropertyChanged;
                    if (CanAddFavorite(variable.IsFavorite))
                    {
                        VariableViewModel variableViewModel =
                            new VariableViewModel(variable, clientDataModel, monitoringService, false);

                        VariablesAndParameters.Add(variableViewModel);
                    }
                }
                else
                {
                    LogUtilities.LogWarning("Variable {0} is found for populating but invalid", variable.Name);
                }
            }
        }

        /// <summary>
        /// Same rules as AddVariableViewModels, applied to the model's parameters. It runs first,
        /// so parameter rows lead the grid.
        /// </summary>
        private void AddParameterViewModels()
        {
            foreach (IParameter parameter in CurrentModel.Parameters)
            {
                if (parameter.Sim != null)
                {
                    parameter.PropertyChanged += ParameterPropertyChanged;
                    if (CanAddFavorite(parameter.IsFavorite))
                    {
                        ParameterViewModel parameterViewModel = new ParameterViewModel(parameter, clientDataModel, monitoringService);
                        VariablesAndParameters.Add(parameterViewModel);
                    }
                }
                else
                {
                    LogUtilities.LogWarning("Parameter {0} is found for populating but invalid", parameter.Name);
                }
            }
        }

        /// <summary>
        /// Only references outside any array-submodel group get their own row here. Grouped ones
        /// appear under their header through InsertElevatedArraySubmodelElements. Every reference
        /// passed in gets the ReferenceObject handler.
        /// </summary>
        private void AddElevatedReferenceViewModels(IEnumerable<IElevatedReference> elevatedReferences)
        {
            foreach (IElevatedReference elevatedRef in elevatedReferences)
            {
                elevatedRef.PropertyChanged += ElevatedReferencePropertyChanged;
                if (CanAddFavorite(elevatedRef.ReferenceObject.IsFavorite) && string.IsNullOrEmpty(elevatedRef.ArraySubmodelGroupName))
                {
                    ElevatedReferenceViewModel elevatedReferenceViewModel = new ElevatedReferenceViewModel(elevatedRef, clientDataModel);
                    VariablesAndParameters.Add(elevatedReferenceViewModel);
                }
            }
        }

        /// <summary>
        /// A header is created for the first reference of a group that passes the favorites filter,
        /// provided no header with that exact name is present. Running it again over the same
        /// references therefore adds nothing.
        /// </summary>
        private void AddElevatedArraySubmodelHeaderViewModels(IEnumerable<IElevatedReference> elevatedReferences)
        {
            foreach (IElevatedReference arraySubmodelElevatedRef in elevatedReferences
                                .Where(a => !string.IsNullOrEmpty(a.ArraySubmodelGroupName)))
            {
                var arraySubmodelHeaderVm = VariablesAndParameters.OfType<ElevatedArraySubmodelHeaderViewModel>().FirstOrDefault(a => a.Name.Equals(arraySubmodelElevatedRef.ArraySubmodelGroupName, StringComparison.Ordinal));
                if (arraySubmodelHeaderVm == null && CanAddFavorite(arraySubmodelElevatedRef.ReferenceObject.IsFavorite))
                {
                    ElevatedArraySubmodelHeaderViewModel arraySubmodelRefVm = new ElevatedArraySubmodelHeaderViewModel(arraySubmodelElevatedRef);
                    VariablesAndParameters.Add(arraySubmodelRefVm);
                }
            }
        }

        /// <summary>
        /// Routes model collection changes to the add and remove logic. Reset clears all rows at
        /// once, and Replace and Move are ignored.
        /// </summary>
        private void GridDataItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Every item is cast to ISimObject, so the subscribed collections must hold
                    // only ISimObject items.
                    foreach (ISimObject item in e.NewItems)
                    {
                        AddNewItem(item);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (ISimObject item in e.OldItems)
                    {
                        RemoveOldItem(item);
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    VariablesAndParameters.Clear();
                    break;
            }
        }

        /// <summary>
        /// Builds a row according to the item's kind and inserts it. Variables are matched on the
        /// Variable class. A null result from a builder (filtered out, or a grouped reference)
        /// makes AddVariableAndParameter add nothing.
        /// </summary>
        private void AddNewItem(ISimObject newDataItem, int insertIndex = InvalidIndex)
        {
            IGridDataItem dataItem = null;
            if (newDataItem is IParameter parameter)
            {
                dataItem = GetParameterDataItem(parameter);
            }
            else if (newDataItem is Variable variable)
            {
                dataItem = GetVariableDataItem(variable);
            }
            else if (newDataItem is IElevatedReference elevatedReference)
            {
                dataItem = GetElevatedReferenceDataItem(elevatedReference, insertIndex);
            }

            AddVariableAndParameter(dataItem, insertIndex);
        }

        /// <summary>
        /// Attaches the ReferenceObject handler and builds a row only for an ungrouped reference
        /// that passes the filter. For a grouped reference it makes sure the group's header exists,
        /// and if that header is expanded it inserts the row under it. It then returns null, so the
        /// caller adds nothing more. ReferenceObject must be non-null.
        /// </summary>
        private IGridDataItem GetElevatedReferenceDataItem(IElevatedReference elevatedReference, int insertIndex = -1)
        {
            IGridDataItem dataItem = null;
            elevatedReference.PropertyChanged += ElevatedReferencePropertyChanged;
            if (CanAddFavorite(elevatedReference.ReferenceObject.IsFavorite) && string.IsNullOrEmpty(elevatedReference.ArraySubmodelGroupName))
            {
                dataItem = new ElevatedReferenceViewModel(elevatedReference, clientDataModel);
            }

            // Rescans every reference that has a ReferenceObject so a new group gets its header.
            // The name check keeps existing headers from being added again.
            AddElevatedArraySubmodelHeaderViewModels(CurrentModel.GetElevatedReferenceContainer().Where(a => a.ReferenceObject != null));

            if (!string.IsNullOrEmpty(elevatedReference.ArraySubmodelGroupName))
            {
                InsertUnderArraySubmodelGroup(elevatedReference, insertIndex);
            }

            return dataItem;
        }

        private void InsertUnderArraySubmodelGroup(IElevatedReference elevatedReference, int insertIndex = -1)
        {
            // Acts only when a header with the same group name, compared ignoring case, is present
            // and expanded. A collapsed group's rows are added later by
            // InsertElevatedArraySubmodelElements.
            var expandedArraySubmodelhVm = VariablesAndParameters.OfType<ElevatedArraySubmodelHeaderViewModel>().FirstOrDefault(a => a.Name.Equals(elevatedReference.ArraySubmodelGroupName, StringComparison.OrdinalIgnoreCase) && a.IsExpanded);
            if (expandedArraySubmodelhVm != null)
            {
                var aSubmodelLastRefVm = VariablesAndParameters.OfType<ElevatedReferenceViewModel>().LastOrDefault(a => elevatedReference.ArraySubmodelGroupName.Equals(a.ArraySubmodelGroupName, StringComparison.OrdinalIgnoreCase));

                // Without an explicit position the row goes right after the last row of the same
                // group. Example: a last group row at 7 gives 8.
                int index = insertIndex != InvalidIndex ? insertIndex : VariablesAndParameters.IndexOf(aSubmodelLastRefVm) + 1;
                ElevatedReferenceViewModel dataItem = new ElevatedReferenceViewModel(elevatedReference, clientDataModel)
                {
                    ElementSequenceId = index
                };
                VariablesAndParameters.Insert(index, dataItem);
            }
        }

        private IGridDataItem GetVariableDataItem(IVariable variable)
        {
            IGridDataItem dataItem = null;
            // Attached before the filter, so a variable filtered out now can still be added once
            // it becomes a favorite. The method returns null when filtered.
            variable.PropertyChanged += VariablePropertyChanged;
            if (CanAddFavorite(variable.IsFavorite))
            {
                dataItem = new VariableViewModel(variable, clientDataModel, monitoringService, false);
            }

            return dataItem;
        }

        private IGridDataItem GetParameterDataItem(IParameter parameter)
        {
            IGridDataItem dataItem = null;
            // Same pattern as GetVariableDataItem. The handler is attached first, and null is
            // returned when the filter rejects the parameter.
            parameter.PropertyChanged += ParameterPropertyChanged;
            if (CanAddFavorite(parameter.IsFavorite))
            {
                dataItem = new ParameterViewModel(parameter, clientDataModel, monitoringService);
            }

            return dataItem;
        }

        /// <summary>
        /// Nothing is added for a null item or for one whose Name is already in the grid. Without
        /// an explicit position, a variable goes right after the last ParameterViewModel and every
        /// other kind goes to position 0. Example: parameter rows at 0 to 2 put a new variable at
        /// 3.
        /// </summary>
        private void AddVariableAndParameter(IGridDataItem dataItem, int insertIndex = InvalidIndex)
        {
            if (dataItem != null && CanAddDataItemToCollection(dataItem))
            {
                if (insertIndex == InvalidIndex)
                {
                    var indexToAdd = 0;
                    if (dataItem is VariableViewModel)
                    {
                        // Exact type comparison, so rows of any other type, element rows included,
                        // do not count as the last parameter.
                        var parameterViewModel = VariablesAndParameters.LastOrDefault(m => m.GetType() == typeof(ParameterViewModel));
                        indexToAdd = VariablesAndParameters.IndexOf(parameterViewModel);
                        indexToAdd++;
                    }
                    insertIndex = indexToAdd;
                }
                VariablesAndParameters.Insert(insertIndex, dataItem);
            }
        }

        private bool CanAddDataItemToCollection(IGridDataItem dataItem)
        {
            // Names act as keys across all row kinds: a new row is refused if a row of any kind
            // already has the same Name.
            return
                     VariablesAndParameters.All(m => m.Name != dataItem.Name);
        }

        private void ParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to IsFavorite. If the filter now admits the parameter it is added, and
            // the name check stops duplicates. In favorites mode a parameter that stops being a
            // favorite loses its row, and RemoveOldItem also detaches this handler from it.
            if (e.PropertyName == nameof(IParameter.IsFavorite))
            {
                IParameter parameter = (IParameter)sender;
                if (CanAddFavorite(parameter.IsFavorite))
                {
                    AddNewItem(parameter);
                }
                else if (Role.Favorites && !parameter.IsFavorite)
                {
                    RemoveOldItem(parameter);
                }
            }
        }

        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same decision as ParameterPropertyChanged, with null checks on the cast sender.
            if (e.PropertyName == nameof(IVariable.IsFavorite))
            {
                IVariable variable = (IVariable)sender;
                if (variable != null && CanAddFavorite(variable.IsFavorite))
                {
                    AddNewItem(variable);
                }
                else if (variable != null && Role.Favorites && !variable.IsFavorite)
                {
                    RemoveOldItem(variable);
                }
            }
        }

        private void ElevatedReferencePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to ReferenceObject and picks one of three outcomes. A row is added when
            // the new target exists, has no row with that key, passes the filter and is ungrouped.
            // The row is removed when the target is gone or, in favorites mode, is not a favorite.
            // Otherwise the row is rebuilt in place.
            if (e.PropertyName == nameof(IElevatedReference.ReferenceObject))
            {
                IElevatedReference elevatedReference = (IElevatedReference)sender;

                if (elevatedReference?.ReferenceObject != null && !IsElevatedReferenceExists(elevatedReference.ReferencedObjectPrimaryKey) && CanAddFavorite(elevatedReference.ReferenceObject.IsFavorite) && string.IsNullOrEmpty(elevatedReference.ArraySubmodelGroupName))
                {
                    AddNewItem(elevatedReference);
                }
                else if (elevatedReference?.ReferenceObject == null || (Role != null && Role.Favorites && !elevatedReference.ReferenceObject.IsFavorite))
                {
                    RemoveOldItem(elevatedReference);
                }
                else
                {
                    // The position is captured before removal so the rebuilt row returns to the
                    // same slot. If no row has that key the position is -1, which AddNewItem
                    // treats as no explicit position.
                    var elevatedReferenceViewModelToChange = VariablesAndParameters.OfType<ElevatedReferenceViewModel>().FirstOrDefault(m => m.ReferencedObjectPrimaryKey.Equals(elevatedReference.ReferencedObjectPrimaryKey, StringComparison.OrdinalIgnoreCase));
                    int indexToInsertPosition = GetIndexOfDataItem(elevatedReferenceViewModelToChange);
                    // Removal detaches this handler, and AddNewItem attaches it again through
                    // GetElevatedReferenceDataItem.
                    RemoveOldItem(elevatedReference);
                    AddNewItem(elevatedReference, indexToInsertPosition);
                }
            }
        }

        private bool IsElevatedReferenceExists(string referencedObjectKey)
        {
            // Primary keys are compared ignoring case.
            return VariablesAndParameters.OfType<ElevatedReferenceViewModel>().Any(m => m.ReferencedObjectPrimaryKey.Equals(referencedObjectKey, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Removes the row of a parameter, variable or elevated reference and detaches its handler.
        /// A parameter's or variable's element rows go too. For a grouped reference, the group
        /// header is then dropped once the owning model holds no reference of that group.
        /// </summary>
        private void RemoveOldItem(ISimObject oldDataItem)
        {
            var parameter = oldDataItem as IParameter;
            var variable = oldDataItem as Variable;
            var elevatedReference = oldDataItem as IElevatedReference;
            IGridDataItem dataItemToBeRemoved =
                    GetRemovedDataItem(parameter, variable, elevatedReference);
            if (dataItemToBeRemoved != null)
            {
                RemoveGridDataItemViewModel(dataItemToBeRemoved, variable, parameter);
            }

            if (!string.IsNullOrEmpty(elevatedReference?.ArraySubmodelGroupName))
            {
                RemoveElevatedArraySubmodelHeaderViewModel(elevatedReference);
            }
        }

        private void RemoveGridDataItemViewModel(
            IGridDataItem dataItemToBeRemoved,
            Variable variable,
            IParameter parameter)
        {
            // The row is cleaned up before it leaves the grid. Removing the element rows also
            // detaches the element-collection handler.
            dataItemToBeRemoved.CleanUp();
            VariablesAndParameters.Remove(dataItemToBeRemoved);
            if (variable != null)
            {
                RemoveAllVariableElements(variable);
            }

            if (parameter != null)
            {
                RemoveAllParameterElements(parameter);
            }
        }

        private void RemoveElevatedArraySubmodelHeaderViewModel(IElevatedReference elevatedReference)
        {
            // The group name must match exactly, and the header is kept while the owner's
            // container still holds any reference of that group.
            var arraySubmodelhHeader = VariablesAndParameters.OfType<ElevatedArraySubmodelHeaderViewModel>().FirstOrDefault(a => a.Name.Equals(elevatedReference.ArraySubmodelGroupName, StringComparison.Ordinal)
                                                && !IsAnyArraySubmodelElevatedReferenceElementPresent(elevatedReference));

            if (arraySubmodelhHeader != null)
            {
                arraySubmodelhHeader.CleanUp();
                VariablesAndParameters.Remove(arraySubmodelhHeader);
            }
        }

        private static bool IsAnyArraySubmodelElevatedReferenceElementPresent(IElevatedReference elevatedReference)
        {
            // Owner is cast to IModel, so a reference's owner must be a model.
            return ((IModel)elevatedReference.Owner)
                   .GetElevatedReferenceContainer()
                   .Any(a => !string.IsNullOrEmpty(a.ArraySubmodelGroupName)
                             && a.ArraySubmodelGroupName.Equals(elevatedReference.ArraySubmodelGroupName, StringComparison.Ordinal));
        }

        private List<VariableElementViewModel> GetVariableElementViewModelsOfVariable(ISimObject variable)
        {
            return VariablesAndParameters.OfType<VariableElementViewModel>().Where(e => e.VariableElement.Owner.Name == variable.Name).ToList();
        }

        private IGridDataItem GetRemovedDataItem(
            ISimObject parameter,
            ISimObject variable,
            IElevatedReference elevatedReference)
        {
            // Only the first non-null argument is used, checked in the order parameter, variable,
            // reference. Each branch detaches that kind's handler before looking up the row.
            IGridDataItem dataItemToBeRemoved = null;
            if (parameter != null)
            {
                parameter.PropertyChanged -= ParameterPropertyChanged;
                // The lookup is by Name across all rows, so a row of any kind with the same name
                // matches.
                dataItemToBeRemoved = this.GetParameterByName(parameter.Name);
            }
            else if (variable != null)
            {
                variable.PropertyChanged -= VariablePropertyChanged;
                dataItemToBeRemoved = this.GetVariableByName(variable.Name);
            }
            else if (elevatedReference != null)
            {
                elevatedReference.PropertyChanged -= ElevatedReferencePropertyChanged;
                dataItemToBeRemoved = (from m in VariablesAndParameters.OfType<ElevatedReferenceViewModel>()
                                       where m.ReferencedObjectPrimaryKey.Equals(elevatedReference.ReferencedObjectPrimaryKey, StringComparison.OrdinalIgnoreCase)
                                       select m).FirstOrDefault();
            }

            return dataItemToBeRemoved;
        }

        private IGridDataItem GetVariableByName(string variableName)
        {
            // Returns the first row of any kind whose Name equals the given name, or null.
            return (from m in VariablesAndParameters
                    where m.Name == variableName
                    select m).FirstOrDefault();
        }

        private IGridDataItem GetParameterByName(string parameterName)
        {
            return (from m in VariablesAndParameters
                    where m.Name == parameterName
                    select m).FirstOrDefault();
        }

        #endregion Parameter

        #region Variable

        private void VariableElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Elements are cast to the VariableElement class. Reset, Replace and Move are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (VariableElement element in e.NewItems)
                    {
                        AddVariableElement(element);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (VariableElement element in e.OldItems)
                    {
                        RemoveVariableElement(element);
                    }

                    break;
            }
        }

        private void RemoveVariableElement(VariableElement varElement)
        {
            string variableElementName = GetVariableElementName(varElement);
            // Looks for the row by composed display name among the owner's element rows. A missing
            // row is ignored.
            var variableElementVM = GetVariableElementViewModelsOfVariable(varElement.Owner)
                                                .FirstOrDefault(element => element.Name == variableElementName);
            if (variableElementVM != null)
            {
                VariablesAndParameters.Remove(variableElementVM);
            }
        }

        private void AddVariableElement(VariableElement element)
        {
            // Example: a variable row at 10 and an element with Index 2 give 11 + 2 = 13. Rows for
            // lower indexes are assumed to be present already.
            int startIndex = GetVariableIndexToAdd(element.Owner);

            int index = element.Index + startIndex;
            InsertVariableElement(element, index);
        }

        /// <summary>
        /// Inserts at the given position and falls back to appending when Insert throws for a
        /// position past the end.
        /// </summary>
        public void InsertVariableElement(VariableElement variableElement, int index)
        {
            VariableElementViewModel variableElementViewModel =
            new VariableElementViewModel(variableElement, clientDataModel, monitoringService, index)
            {
                Name = GetVariableElementName(variableElement)
            };

            try
            {
                // Do Not Show Favorites Check.  VariablesAndParameters does not
                // have any Roles associated and Exe Mode AT is not showing Favorites filter button.
                VariablesAndParameters.Insert(index, variableElementViewModel);
            }
            catch (Exception)
            {
                VariablesAndParameters.Add(variableElementViewModel);
            }
        }

        private static string GetVariableElementName(VariableElement varElement)
        {
            AssertUtilities.IsNotNull(varElement);
            // Same naming rule as GetParameterElementName, giving Owner[Name] for component lists
            // and Owner[Index+1] otherwise.
            return varElement.Owner.IsCompList ? string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", varElement.Owner.Name, "[", varElement.Name, "]") :
                string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", varElement.Owner.Name, "[", varElement.Index + 1, "]");
        }

        private int GetVariableIndexToAdd(IVariable variable)
        {
            // Returns the position just below the variable's row, found by name. The assertion
            // requires that row to exist.
            var variableViewModel = GetVariableViewModelOfVariable(variable);
            var indexOfVariable = GetIndexOfDataItem(variableViewModel);
            AssertUtilities.IsTrue(indexOfVariable > -1);
            return indexOfVariable + 1;
        }

        private VariableViewModel GetVariableViewModelOfVariable(IVariable variable)
        {
            return VariablesAndParameters.OfType<VariableViewModel>().FirstOrDefault(e => e.Name == variable.Name);
        }

        private int GetIndexOfDataItem(IGridDataItem gridDataItem)
        {
            // Returns -1 for a null or absent row, which equals InvalidIndex.
            return VariablesAndParameters.IndexOf(gridDataItem);
        }

        #endregion Variable

        private bool CanAddFavorite(bool isFavorite)
        {
            // Truth table: a null Role gives true, Favorites off gives true, and Favorites on
            // gives isFavorite. Only favorites mode filters anything.
            return Role == null || (Role.Favorites && isFavorite) || !Role.Favorites;
        }

        private void ParameterVmCollectionUnsubscribeEvents()
        {
            // Element rows are cleaned up first. Then each parameter row's model object loses the
            // element-collection handler, and the row drops its own registrations.
            foreach (var parameterElementViewModel in VariablesAndParameters.OfType<ParameterElementViewModel>())
            {
                parameterElementViewModel.CleanUp();
            }

            foreach (ParameterViewModel param in VariablesAndParameters.OfType<ParameterViewModel>())
            {
                param.Parameter.ParameterElements.CollectionChanged -= ParameterElementsCollectionChanged;
                param.UnregisterEvents();
            }
        }

        private void VariableVmCollectionUnsubscribeEvents()
        {
            // Variable counterpart of ParameterVmCollectionUnsubscribeEvents, in the same order.
            foreach (var variableElementViewModel in VariablesAndParameters.OfType<VariableElementViewModel>())
            {
                variableElementViewModel.CleanUp();
            }

            foreach (VariableViewModel variable in VariablesAndParameters.OfType<VariableViewModel>())
            {
                variable.Variable.VariableElements.CollectionChanged -= VariableElementsCollectionChanged;
                variable.UnregisterEvents();
            }
        }

        private void ElevatedReferenceVmCollectionUnsubscribeEvents()
        {
            // Lets each elevated reference row drop its own registrations. The rows stay in the
            // grid.
            foreach (ElevatedReferenceViewModel elevatedReference in VariablesAndParameters.OfType<ElevatedReferenceViewModel>())
            {
                elevatedReference.UnRegisterEvents();
            }
        }

        private void ElevatedArraySubmodelHeaderViewModelCollectionUnsubscribeEvents()
        {
            // Lets each header row drop its own registrations without removing it.
            foreach (ElevatedArraySubmodelHeaderViewModel arraySubmodelHeadervm in VariablesAndParameters.OfType<ElevatedArraySubmodelHeaderViewModel>())
            {
                arraySubmodelHeadervm.UnRegisterEvents();
            }
        }

        #endregion Private Methods
    }
}
