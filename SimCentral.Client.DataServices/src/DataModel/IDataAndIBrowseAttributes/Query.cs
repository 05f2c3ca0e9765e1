namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
    using SimCentral.Client.Utilities;

    /// <summary>
    /// Handles Iterative Queries for items into a collection
    /// </summary>
    /// <typeparam name="T">The <see cref="ISimObject"/> being acted upon</typeparam>
    public abstract class Query<T> where T : ISimObject
    {
        /// <summary>
        /// Instance of Client Data Access
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;

        /// <summary>
        /// Creates a new instance of <see cref="Query{T}"/>
        /// </summary>
        /// <param name="clientDataAccess">Instance of the Client Data Access</param>
        protected Query(IClientDataAccess clientDataAccess)
        {
            // The client is checked here so a query never fails later while building its monitor.
            Extensions.ThrowIfNullArgument(clientDataAccess, "clientDataAccess", string.Empty);
            this.clientDataAccess = clientDataAccess;
        }

        /// <summary>
        /// Executes a Get for the requested entity
        /// </summary>
        /// <param name="dispatcher">Utility for UI thread dispatching</param>
        /// <param name="filter">Filter being used</param>
        /// <param name="entity">Entity context for the request</param>
        protected async Task ExecuteQuery(IDispatcherInvoke dispatcher, Filter filter, T entity)
        {
            // The result is awaited without ConfigureAwait, so parsing runs on the captured
            // context, and the handling step is then dispatched explicitly.
            IReadOnlyCollection<EntityInfo> entityInfos = await this.QueryServer(filter);
            this.ParseResult(entity, dispatcher, entityInfos);
        }

        /// <summary>
        /// Perform server operation for Browse request
        /// </summary>
        /// <param name="filter">Filter being used to request browse</param>
        /// <returns>Returns the collection of matching results</returns>
        private async Task<IReadOnlyCollection<EntityInfo>> QueryServer(Filter filter)
        {
            // A fresh identifier per call keeps each one-off browse separate, and disposal ends it
            // after the single result.
            using (Monitor monitor = new Monitor(this.clientDataAccess.IBrowseClient, filter, Guid.NewGuid(), null)
            {
                BrowseWaitTime = 1000
            })
            {
                return await monitor.BrowseAsync();
            }
        }

        /// <summary>
        /// Parsing iterator for the browse request
        /// </summary>
        /// <param name="collection">instance of the collection of <see cref="T"/>></param>
        /// <param name="dispatcher">Utility for UI thread dispatching</param>
        /// <param name="entities">Collection of results from Browse query</param>
        private void ParseResult(T collection, IDispatcherInvoke dispatcher, IReadOnlyCollection<EntityInfo> entities)
        {
            // A null result is treated like an empty one and nothing is dispatched.
            IEnumerator<EntityInfo> entityInfoCollection = entities?.GetEnumerator();
            // Only the first result is parsed; any further entries are ignored.
            if (entityInfoCollection != null && entityInfoCollection.MoveNext())
            {
                EntityParser entityParser = new EntityParser();
                entityParser.Parse(entityInfoCollection.Current);
                // Parsing happens on the calling thread, and only ProcessResult is marshalled to
                // the UI thread.
                dispatcher.Execute(() => { this.ProcessResult(collection, entityParser); });
            }
        }

        /// <summary>
        /// Process the incoming result from the browse query
        /// </summary>
        /// <param name="entity">instance of the entity <see cref="T"/>></param>
        /// <param name="entityParser">An EntityParser to access properties</param>
        protected abstract void ProcessResult(T entity, EntityParser entityParser);
    }
}
