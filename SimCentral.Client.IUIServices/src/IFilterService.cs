/*
 * Exposes seven maps from name to flag that hold the current filter state, one map per kind of
 * item, and raises change notification through INotifyPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixvoto.Utilities.NotificationObjects;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Interface provides properties members relevant to the current filter state.
    /// </summary>
    public interface IFilterService : INotificationObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Getter-only, but a Dictionary can still be edited in place and raises no change events
        /// of its own.
        /// </summary>
        Dictionary<string, bool> ModelFilter { get; }
        Dictionary<string, bool> ConnectionFilter { get; }
        Dictionary<string, bool> PlotFilter { get; }
        Dictionary<string, bool> EquationFilter { get; }
        Dictionary<string, bool> ParameterFilter { get; }
        Dictionary<string, bool> VariableFilter { get; }
        Dictionary<string, bool> PartialFilter { get; }
    }
}
