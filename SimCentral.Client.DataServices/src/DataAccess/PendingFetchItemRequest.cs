/*
 * Collects sim objects and primary keys waiting to be fetched, adding under a lock; GetAllRequests
 * moves the whole batch into a new instance and empties this one.
 */
namespace SimCentral.Client.DataServices.DataAccess
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Interfaces;
    using SimCentral.Client.DataServices.DataModel;

    public class PendingFetchItemRequest
    {
        private readonly object myLock = new object();

        private readonly List<ISimObject> simObjects = new List<ISimObject>();
        private readonly List<PrimaryKey> primaryKeys = new List<PrimaryKey>();

        public void Add(ISimObject simObject)
        {
            lock (myLock)
            {
                simObjects.Add(simObject);
            }
        }

        public void Add(PrimaryKey primaryKey)
        {
            lock (myLock)
            {
                primaryKeys.Add(primaryKey);
            }
        }

        /// <summary>
        /// True when either list holds an entry, so a batch drained by GetAllRequests reports false
        /// until the next Add.
        /// </summary>
        public bool HasPendingItems => simObjects.Count > 0 || primaryKeys.Count > 0;

        public ReadOnlyCollection<ISimObject> SimObjects => simObjects.AsReadOnly();

        public ReadOnlyCollection<PrimaryKey> PrimaryKeys => primaryKeys.AsReadOnly();

        /// <summary>
        /// Copy and clear run inside one lock, so an Add from another thread lands in either the
        /// returned batch or the next one, never lost.
        /// </summary>
        public PendingFetchItemRequest GetAllRequests()
        {
            lock (myLock)
            {
                var pendingRequest = new PendingFetchItemRequest();
                pendingRequest.simObjects.AddRange(simObjects);
                pendingRequest.primaryKeys.AddRange(primaryKeys);

                simObjects.Clear();
                primaryKeys.Clear();

                return pendingRequest;
            }
        }
    }
}
