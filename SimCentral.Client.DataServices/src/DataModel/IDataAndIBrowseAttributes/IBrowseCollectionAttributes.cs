/*
 * Declares a contravariant handler for collection-change notifications on an entity, tagged with
 * the monitor type that raised them.
 */
using System.Collections.Specialized;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IBrowseCollectionAttributes<in T>
    {
        void EntitiesCollectionChanged(Ixvoto.Utilities.IBrowse.IBrowseMonitors monitorType, T entity, NotifyCollectionChangedEventArgs e);
    }
}
