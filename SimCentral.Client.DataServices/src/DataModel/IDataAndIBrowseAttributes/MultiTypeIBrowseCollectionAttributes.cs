namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IBrowse;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using AsbContracts = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// Behaviour for processing collections that have different item types
    /// </summary>
    /// <typeparam name="T">Instance of <see cref="ISimObject"/></typeparam>
    internal abstract class MultiTypeIBrowseCollectionAttributes<T> : IBrowseCollectionAttributes<T> where T : class, ISimObject
    {
        /// <summary>
        /// Manager to handle queue length for current mote
        /// </summary>
        private readonly IBrowseItemQueueManager queueManager;

        /// <summary>
        /// Handlers for the specific type as defined by the UOM
        /// </summary>
        protected readonly IDictionary<string, IBrowseTypeAttributes<T>> TypeHandler;

        /// <summary>
        /// Creates an instance of <see cref="MultiTypeIBrowseCollectionAttributes{T}"/>
        /// </summary>
        /// <param name="queueManager">Manager to handle queue length for current mote</param>
        protected MultiTypeIBrowseCollectionAttributes(IBrowseItemQueueManager queueManager)
        {
            // The queue manager is required because EntitiesCollectionChanged always resets the
            // queue through it.
            Extensions.ThrowIfNullArgument(queueManager, "queueManager", string.Empty);
            this.queueManager = queueManager;
            // Starts empty; derived classes register handlers keyed by the ItemType string.
            this.TypeHandler = new Dictionary<string, IBrowseTypeAttributes<T>>();
        }

        /// <summary>
        /// Method for taking the messages from the browse queue and processing the new items into
        /// the different collections, based off of their item types.
        /// </summary>
        /// <param name="monitorType">Monitor triggering instance</param>
        /// <param name="parent">Class instance of this method for processing assets</param>
        /// <param name="e">Wrapper for new items</param>
        public virtual void EntitiesCollectionChanged(
            IBrowseMonitors monitorType,
            T parent,
            NotifyCollectionChangedEventArgs e)
        {
            // The finally block resets the queue length even when processing throws or the action
            // is not handled.
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        using (LogUtilities.DiagCommunication.Measure.Block(parent.Name, "NotifyCollectionChangedAction.Add"))
                        {
                            // Starting from an empty type means the first item always differs and
                            // opens its range, unless its ItemType is also empty.
                            string iterativeType = string.Empty;
                            foreach (AsbContracts.EntityInfo newItem in e.NewItems)
                            {
                                iterativeType = this.AddChildren(parent, newItem, iterativeType);
                            }

                            // Commits the range still open after the last item; without it the
                            // final run of one type would never be committed.
                            this.RangeCommit(iterativeType, parent);
                            break;
                        }

                    // Replacements go to each item's handler one by one, with no range batching.
                    case NotifyCollectionChangedAction.Replace:
                        using (LogUtilities.DiagCommunication.Measure.Block(parent.Name, "NotifyCollectionChangedAction.Replace"))
                        {
                            // There is no concept of a range move here.
                            foreach (AsbContracts.EntityInfo newItem in e.NewItems)
                            {
                                this.UpdateChildren(parent, newItem);
                            }

                            break;
                        }

                    case NotifyCollectionChangedAction.Remove:
                        using (LogUtilities.DiagCommunication.Measure.Block(parent.Name, "NotifyCollectionChangedAction.Remove"))
                        {
                            // Remove reads OldItems, whereas Add and Replace read NewItems.
                            foreach (AsbContracts.EntityInfo oldItem in e.OldItems)
                            {
                                this.RemoveChildren(parent, oldItem);
                            }

                            break;
                        }
                }
            }
            finally
            {
                // Move and Reset actions are ignored, but still reach this reset.
                this.queueManager.ResetMessageQueueLength(parent, e, monitorType);
            }
        }

        /// <summary>
        /// Adds the children directly in the correct collection, based on item type
        /// </summary>
        /// <param name="parent">Class instance of this method for processing assets</param>
        /// <param name="addedEntity">The added entity from iBrowse</param>
        /// <param name="previousType">Previous which was added for range queries</param>
        /// <returns>Current Item Type which was added</returns>
        internal string AddChildren(T parent, AsbContracts.EntityInfo addedEntity, string previousType)
        {
            // Parse the new entity information
            EntityParser entityParser = new EntityParser();
            // Each item gets its own parser, so handlers may keep the parser they receive.
            entityParser.Parse(addedEntity);

            // Gets the item type and executes the necessary the the DataObject
            string itemType = entityParser.GetPropertyValue<string>("ItemType");

            // Detect if the types are different this allows for better memory performance
            if (previousType != itemType)
            {
                // Throw up whatever is available for a range
                this.RangeCommit(previousType, parent);

                // Prepare the range for the item type
                this.RangePreAdd(itemType, parent);
            }

            // Attempting to the add item if the type has been registered
            if (this.TypeHandler.TryGetValue(itemType, out IBrowseTypeAttributes<T> browseType))
            {
                browseType.AddObject(parent, entityParser);
            }

            return itemType;
        }

        /// <summary>
        /// Updates the children directly in the correct collection, based on item type
        /// </summary>
        /// <param name="parent">Class instance of this method for processing assets</param>
        /// <param name="addedEntity">The added entity from iBrowse</param>
        internal void UpdateChildren(T parent, AsbContracts.EntityInfo addedEntity)
        {
            // Parse the new entity information
            EntityParser entityParser = new EntityParser();
            entityParser.Parse(addedEntity);

            // Gets the item type and executes the necessary the the DataObject
            string itemType = entityParser.GetPropertyValue<string>("ItemType");

            // Attempting to update the item if the type has been registered
            if (this.TypeHandler.TryGetValue(itemType, out IBrowseTypeAttributes<T> browseType))
            {
                browseType.UpdateObject(parent, entityParser);
            }
        }

        /// <summary>
        /// Removes the children directly in the correct collection, based on item type
        /// </summary>
        /// <param name="parent">Class instance of this method for processing assets</param>
        /// <param name="addedEntity">The added entity from iBrowse</param>
        internal void RemoveChildren(T parent, AsbContracts.EntityInfo addedEntity)
        {
            // Parse the new entity information
            EntityParser entityParser = new EntityParser();
            entityParser.Parse(addedEntity);

            // Gets the item type and executes the necessary the the DataObject
            string itemType = entityParser.GetPropertyValue<string>("ItemType");

            // Attempting to remove the item if the type has been registered
            if (this.TypeHandler.TryGetValue(itemType, out IBrowseTypeAttributes<T> browseType))
            {
                browseType.RemoveObject(parent, entityParser);
            }
        }

        /// <summary>
        /// Passthrough for range operations of add
        /// </summary>
        /// <param name="itemType">The item type to search for</param>
        /// <param name="commitModel">Consolidated collection of the range operations for objects</param>
        internal void RangeCommit(string itemType, T commitModel)
        {
            // Attempting to the add item if the type has been registered
            if (this.TypeHandler.TryGetValue(itemType, out IBrowseTypeAttributes<T> browseType))
            {
                // Determine if the current instance is also a range operation
                if (browseType is IBrowseTypeRangeAttributes<T> rangeObject)
                {
                    rangeObject.CommitAdd(commitModel);
                }
            }
        }

        /// <summary>
        /// Passthrough for range operations of add
        /// </summary>
        /// <param name="itemType">The item type to search for</param>
        /// <param name="commitModel">Consolidated collection of the range operations for objects</param>
        internal void RangePreAdd(string itemType, T commitModel)
        {
            // Attempting to the add item if the type has been registered
            if (this.TypeHandler.TryGetValue(itemType, out IBrowseTypeAttributes<T> browseType))
            {
                // Determine if the current instance is also a range operation
                if (browseType is IBrowseTypeRangeAttributes<T> rangeObject)
                {
                    rangeObject.PreAdd(commitModel);
                }
            }
        }
    }
}
