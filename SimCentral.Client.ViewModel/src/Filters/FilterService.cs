using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.ViewModel.Filters
{
    /// <summary>
    /// The current filter state shared by the simulation manager's nodes: the filter tree writes
    /// each element's state by name into the dictionary of its scope, the search box writes the
    /// partial-name term, and each writer announces the dictionary it changed by name.
    /// </summary>
    [Export(typeof(IFilterService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FilterService : NotificationObject, IFilterService
    {
        public Dictionary<string, bool> ModelFilter { get; } = new Dictionary<string, bool>();
        public Dictionary<string, bool> ConnectionFilter { get; } = new Dictionary<string, bool>();
        public Dictionary<string, bool> PlotFilter { get; } = new Dictionary<string, bool>();
        public Dictionary<string, bool> EquationFilter { get; } = new Dictionary<string, bool>();
        public Dictionary<string, bool> ParameterFilter { get; } = new Dictionary<string, bool>();
        public Dictionary<string, bool> VariableFilter { get; } = new Dictionary<string, bool>();
        public Dictionary<string, bool> PartialFilter { get; } = new Dictionary<string, bool>();
    }
}
