/*
 * Declares the historian queries for a tag collection: six operations that ITagCollection also
 * offers under the same names, here taking the collection to work on as an explicit argument
 * alongside the dispatcher.
 */
using Ixvoto.Utilities.Logging;
using SimCentral.Client.DataConnector.Model.DataAccess;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.Utilities;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITagCollectionQueries
    {

        Task CheckTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection);

        Task GetSystems(IDispatcherInvoke dispatcherInvoke, ITagCollection collection);

        Task GetTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection);

        Task ReadTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection);

        /// <summary>
        /// contains carries the search text, as it does in ITagCollection.SearchTags.
        /// </summary>
        Task SearchTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection, string contains);

        /// <summary>
        /// Returns a Task, unlike ITagCollection.WriteTags, which returns void.
        /// </summary>
        Task WriteTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection);
    }
}
