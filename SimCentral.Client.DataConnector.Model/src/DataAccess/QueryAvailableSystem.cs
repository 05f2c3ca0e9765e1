/*
 * Asks the server which historian systems a tag collection can use, and copies the answer into the
 * collection's AvailableSystems list. Query builds a "TagCollectionQuery" filter keyed by the sim
 * name and the collection's ObjectId and selects "Systems". The base class runs the query and
 * hands the reply to ProcessResult.
 */
using Ixvoto.Utilities.NotificationObjects;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataAccess;
using Ixvoto.Utilities.Utilities;
using System;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
using System.Globalization;
using SimCentral.Client.DataServices.DataModel.Abstract;

namespace SimCentral.Client.DataConnector.Model.DataAccess
{
    [Export]
    public class QueryAvailableSystem : Query<ITagCollection>
    {
        [System.ComponentModel.Composition.ImportingConstructor]
        public QueryAvailableSystem(IClientDataAccess clientDataAccess)
            : base(clientDataAccess)
        {
        }

        public Task Query(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            // The ObjectId is formatted with the invariant culture, so the id string in the filter
            // does not depend on the machine's locale settings.
            Filter filter = FilterExtensions
                .Make(collection.Sim.Name, "TagCollectionQuery", collection.ObjectId.ToString(CultureInfo.InvariantCulture));
            filter.SelectedAttributes.Add("Systems");
            return base.ExecuteQuery(dispatcherInvoke, filter, collection);
        }

        protected override void ProcessResult(ITagCollection entity, EntityParser entityParser)
        {
            // The list is cleared first, so each reply replaces the previous set, and a reply
            // without "Systems" leaves the list empty.
            entity.AvailableSystems.Clear();
            foreach(ExternalHistorianProviders item in GetSystemsArray(entityParser))
            {
                entity.AvailableSystems.Add(item);
            }
            // After the list is rebuilt, the change is signalled on "Provider" and not on
            // AvailableSystems.
            entity.OnPropertyChanged("Provider");
        }
        private static IEnumerable<ExternalHistorianProviders>
                    GetSystemsArray(EntityParser parser)
        {
            // When "Systems" is missing or cannot be read, an empty array is returned, so the
            // caller's loop adds nothing.
            if (!parser.TryGetPropertyValue(
                    "Systems",
                    out ExternalHistorianProviders[] temp))
                return Array.Empty<ExternalHistorianProviders>();
            return temp;
        }
    }    
}
