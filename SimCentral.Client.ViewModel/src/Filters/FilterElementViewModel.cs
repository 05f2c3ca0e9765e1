using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Filters;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.ViewModel.Filters
{
    /// <summary>
    /// One node of the simulation manager's filter tree (a root such as "Models", a library, a
    /// model or a child such as "Flowsheet"). Its check state is three-way: a node with children
    /// is on when all are on, off when all are off, and null when mixed; setting it on or off sets
    /// all children. Once the node belongs to a shown filter root (Owner), each change of state is
    /// published by Name into the filter service's dictionary of the node's scope.
    /// </summary>
    public class FilterElementViewModel : IxvotoViewModelBase
    {
        private readonly IFilterService filterService;
        private bool? isApplied;
        private bool updatingFromChildren;

        /// <summary>
        /// Node for a filter definition's element; name, scope, key and state come from the element.
        /// </summary>
        public FilterElementViewModel(FilterElement filterEntity, IClientDataModel clientDataModel, IFilterService filterService)
            : this(clientDataModel, filterService)
        {
            Name = filterEntity.Name;
            Key = filterEntity.PrimaryKey;
            Scope = filterEntity.Scope;
            isApplied = filterEntity.IsApplied;
        }

        /// <summary>
        /// Empty node; callers set its name, key, scope and owner.
        /// </summary>
        public FilterElementViewModel(IClientDataModel clientDataModel, IFilterService filterService)
        {
            this.filterService = filterService;
            FilterElementViewModels = new ObservableCollection<FilterElementViewModel>();
        }

        public string Name { get; set; }

        /// <summary>
        /// Key the state is saved under ("*" for a root, the model's key for a model).
        /// </summary>
        public string Key { get; set; }

        public Filter.FilterScope Scope { get; set; }

        /// <summary>
        /// The filter root the node is shown under; null until the tree is shown.
        /// </summary>
        public FilterRoot Owner { get; set; }

        public FilterElementViewModel Parent { get; set; }

        public ObservableCollection<FilterElementViewModel> FilterElementViewModels { get; protected set; }

        public bool? IsApplied
        {
            get => isApplied;
            set
            {
                if (isApplied == value) return;
                isApplied = value;
                OnPropertyChanged(nameof(IsApplied));
                if (value.HasValue && !updatingFromChildren)
                {
                    foreach (var child in FilterElementViewModels)
                    {
                        child.IsApplied = value;
                    }
                }

                Parent?.UpdateFromChildren();
                if (Owner != null)
                {
                    RefreshFilter();
                }
            }
        }

        /// <summary>
        /// Links the children to this node, down the whole tree.
        /// </summary>
        public void Initialize()
        {
            foreach (var child in FilterElementViewModels)
            {
                child.Parent = this;
                child.Initialize();
            }
        }

        /// <summary>
        /// Gives all nodes below this one this node's scope and publishes their states under it.
        /// </summary>
        public void RefreshScope()
        {
            foreach (var child in FilterElementViewModels)
            {
                child.Scope = Scope;
                child.RefreshFilter();
                child.RefreshScope();
            }
        }

        /// <summary>
        /// Writes this node's state (a mixed state counts as on) into its scope's dictionary under
        /// its name and tells the views bound to that dictionary.
        /// </summary>
        public void RefreshFilter()
        {
            var dictionaryName = GetFilterName(Scope);
            if (dictionaryName == null || string.IsNullOrEmpty(Name))
            {
                return;
            }

            GetFilter(dictionaryName)[Name] = IsApplied ?? true;
            filterService.OnPropertyChanged(dictionaryName);
        }

        private void UpdateFromChildren()
        {
            var states = FilterElementViewModels.Select(f => f.IsApplied).Distinct().ToList();
            updatingFromChildren = true;
            IsApplied = states.Count == 1 ? states[0] : null;
            updatingFromChildren = false;
        }

        private static string GetFilterName(Filter.FilterScope scope)
        {
            switch (scope)
            {
                case Filter.FilterScope.Model:
                case Filter.FilterScope.Library:
                    return nameof(IFilterService.ModelFilter);
                case Filter.FilterScope.Connection:
                    return nameof(IFilterService.ConnectionFilter);
                case Filter.FilterScope.Parameter:
                    return nameof(IFilterService.ParameterFilter);
                case Filter.FilterScope.Variable:
                    return nameof(IFilterService.VariableFilter);
                case Filter.FilterScope.Equation:
                    return nameof(IFilterService.EquationFilter);
                case Filter.FilterScope.Trend:
                    return nameof(IFilterService.PlotFilter);
                default:
                    return null;
            }
        }

        private Dictionary<string, bool> GetFilter(string dictionaryName)
        {
            switch (dictionaryName)
            {
                case nameof(IFilterService.ModelFilter): return filterService.ModelFilter;
                case nameof(IFilterService.ConnectionFilter): return filterService.ConnectionFilter;
                case nameof(IFilterService.ParameterFilter): return filterService.ParameterFilter;
                case nameof(IFilterService.VariableFilter): return filterService.VariableFilter;
                case nameof(IFilterService.EquationFilter): return filterService.EquationFilter;
                default: return filterService.PlotFilter;
            }
        }
    }
}
