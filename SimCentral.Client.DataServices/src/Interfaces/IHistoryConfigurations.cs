/*
 * Contract for a collection of history configurations with change notification and a
 * snapshot-variables option, settable directly or through an asynchronous update that returns a
 * boolean.
 */
using System.ComponentModel;
using System.Threading.Tasks;

using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Explicit values fix each member's underlying integer, so reordering members keeps their
    /// numbers unchanged.
    /// </summary>
    public enum HistorySnapshotVariablesOption
    {
        DoNothing = 0,
        AutoAdd = 1,
        AutoUpdateConfig = 2
    }

    /// <summary>
    /// Interface class for HistoryConfigurations
    /// </summary>
    public interface IHistoryConfigurations : INotifyPropertyChanged
    {
        SimObjectCollection<HistoryConfiguration> Configurations { get; }

        HistorySnapshotVariablesOption HistorySnapshotVariablesOption { get; set; }

        Task<bool> UpdateHistorySnapshotVariablesOption(HistorySnapshotVariablesOption value);
    }
}
