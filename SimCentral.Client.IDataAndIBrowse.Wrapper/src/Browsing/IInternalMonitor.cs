/*
 * Extends IMonitor with the wrapper's internal members: browsing, applying a filter under a new
 * id, start and stop, and the entity collection.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Threading;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{
    /// <summary>
    /// Defines the members of an IBrowse monitor used inside the wrapper.
    /// </summary>
    public interface IInternalMonitor : IMonitor, INotifyPropertyChanged, IDisposable
    {
        Task<EntityCollection> BrowseAsync();

        void ApplyFilter(Filter.Filter registerFilter, Guid newFilterId);

        EntityCollection Entities { get; }

        void Start(string name, Dispatcher currentDispatcher = null);

        void Stop();

        /// <summary>
        /// Has a setter because MonitorCollectionManager raises it for each raised batch and lowers
        /// it in CrudCollectionProcessed.
        /// </summary>
        int EntitiesCount { get; set; }
    }
}
