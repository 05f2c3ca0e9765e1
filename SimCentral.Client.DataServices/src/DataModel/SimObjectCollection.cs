using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.ModelVisitors;
using Newtonsoft.Json;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// This provides the functionality to properly add and remove objects from a
    /// SimulationObjectCollection.
    /// </summary>
    public class SimObjectCollection<T> : ObservableRangeCollection<T>, ISimObjectCollection where T : class, ISimObject
    {
        /// <summary>
        /// Handlers attached through AddCollectionChangedHandlers are kept here so
        /// ClearAllCollectionChangedHandlers can detach exactly those; handlers subscribed directly
        /// to CollectionChanged are not tracked and stay attached.
        /// </summary>
        private readonly List<NotifyCollectionChangedEventHandler> collectionChanged = new List<NotifyCollectionChangedEventHandler>();

        /// <summary>
        /// Ask to delete a SimObject.
        /// </summary>
        /// <param name="simObject">SimObject to delete.</param>
        /// <returns>Async Task indicating status of request delete.</returns>
        public Task<bool> RequestDeleteItem(ISimObject simObject)
        {
            // The cast throws InvalidCastException if simObject is not a T; a null simObject
            // passes the cast and returns false unless the collection holds a null.
            if (!Contains((T)simObject))
            {
                return Task.FromResult(false);
            }
            // Only objects already in this collection are forwarded to their own delete request;
            // anything else completes at once with false and nothing is sent.
            return simObject.RequestDelete();
        }

        /// <summary>
        /// Add a collection changed handler for this collection.
        /// </summary>
        /// <param name="handler"></param>
        public void AddCollectionChangedHandlers(NotifyCollectionChangedEventHandler handler)
        {
            collectionChanged.Add(handler);
            CollectionChanged += handler;
        }

        /// <summary>
        /// Clear all collection changed handlers for this collection.
        /// </summary>
        public void ClearAllCollectionChangedHandlers()
        {
            // Each tracked handler is unsubscribed once per time it was added, so a handler added
            // twice is fully removed.
            foreach (var handler in collectionChanged)
            {
                CollectionChanged -= handler;
            }
            collectionChanged.Clear();
        }

        /// <summary>
        /// Does the collection have a SimObject with the specified Id.
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public bool HaveSimObject(long objectId)
        {
            return GetSimObject(objectId) != null;
        }

        /// <summary>
        /// Gets a SimObject from the collection with the specified Id.
        /// </summary>
        /// <param name="objectId">of the object to retrieve</param>
        /// <returns></returns>
        public T GetSimObject(long objectId)
        {
            // Linear search returning the first match; with duplicate ids the later entries are
            // never found, and an absent id yields null.
            return this.FirstOrDefault(x => x.ObjectId == objectId);
        }

        public bool HaveSimObject(string name)
        {
            return GetSimObject(name) != null;
        }

        /// <summary>
        /// NOTE: This is NOT case-sensitive!
        /// </summary>
        /// <param name="name">simulation source item</param>
        /// <returns>DataItem</returns>
        /// <summary>
        /// The object of the given name (GetSimObject), null when there is none.
        /// </summary>
        public T this[string name] => this.GetSimObject(name);

        public virtual T GetSimObject(string name)
        {
            // Ordinal, case-insensitive match, so "Feed" and "FEED" find the same object; the
            // first match wins when names differ only by case.
            return this.FirstOrDefault(x => String.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)); 
        }

        public ISimObject FindByName(string name)
        {
            return GetSimObject(name);
        }

        /// <summary>
        /// Update primary keys.  This is used when the primary key is not known
        /// when the objects are created but after the model is initialized and 
        /// communications with the EngineStateManager is established.
        /// </summary>
        public void UpdatePrimaryKeys()
        {
            foreach (var element in this)
            {
                element.UpdatePrimaryKey();
            }
        }

        public void ProcessUnitOfWorkDirtyItems(Messages.ItemMsg item)
        {
            // The id is tried first and the name only as a fallback, so a message whose id is
            // unknown here can still reach an object matched by name.
            var element = GetSimObject(item.ObjectId);
            if (element == null)
            {
                element = GetSimObject(item.Name);
            }

            // Messages for objects not in this collection are silently ignored.
            element?.ProcessDirtyItemMsg(item);
        }

        public void ProcessRemovedItems(Messages.ItemMsg item)
        {
            var element = GetSimObject(item.ObjectId);
            if (element == null)
            {
                element = GetSimObject(item.Name);
            }

            // Clear out the unit of work traces of the removed element.
            if (element != null)
            {
                // The element leaves the collection before its unit of work traces are released,
                // so a CollectionChanged handler runs while those traces still exist.
                Remove(element);
                if(element is Model model)
                {
                    // A model releases its own and its children's unit of work through the visitor
                    // instead of the two direct release calls below.
                    var visitor = new ReleaseUnitOfWorkVisitor();
                    model.VisitModelChildren(visitor);

                    // To avoid interacting with the RTN for every flowsheet variable of the model,
                    // we are going to manually account for it.
                    if (model.PrimaryKeyInfo.InSimulationNamespace)
                    {
                        model.RemoveFlowsheetVariablesOnModelDelete(model.PrimaryKey);
                    }
                }
                else
                {
                    // Both the primary key info and the element itself are released, as the two
                    // release calls cover separate entries.
                    ServerFactory.ClientDataAccess.ReleaseUnitOfWork(element.PrimaryKeyInfo);
                    ServerFactory.ClientDataAccess.ReleaseUnitOfWork(element);
                }
            }              
        }

        public void Visit(IModelChildVisitor visitor)
        {                        
            // Iterates over a copy so a visitor that adds or removes items from this collection
            // does not invalidate the enumeration.
            var children = new List<T>();
            children.AddRange(this);
            foreach (var child in children)
            {
                visitor.Visit(child);
            }
        }

        public void CleanReferences()
        {
            foreach (var element in this)
            {
                element.CleanReferences();
            }
        }
    }
}
