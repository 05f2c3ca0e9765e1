/*
 * Base for browse-monitor collections of a single entity type. It turns collection-change
 * notifications into per-entity add, update and remove calls. Each changed EntityInfo is parsed
 * into its own EntityParser and handed to the subclass. Adds are bracketed by the PreAdd and
 * CommitAdd hooks. Base handling runs afterwards, even if a subclass call throws.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using Interfaces;
    using Ixvoto.Utilities.IBrowse;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using System.Collections.Specialized;

    public abstract class SingleTypeIBrowseCollectionAttributes<T> : IBrowseMonitorCollectionBase<T>, IBrowseCollectionAttributes<T>, IBrowseTypeRangeAttributes<T>, IBrowseTypeAttributes<T> where T : class, ISimObject
    {
        protected SingleTypeIBrowseCollectionAttributes(IBrowseItemQueueManager queueManager) : base(queueManager)
        {
        }

        public override void EntitiesCollectionChanged(IBrowseMonitors monitorType, T parent, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Only Add, Replace and Remove are dispatched; other actions, such as Move or
                // Reset, go straight to the base call.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // Each batch is timed under the parent's name and the action.
                        using (var timer = LogUtilities.DiagCommunication.Measure.Block($"{parent.Name}", "NotifyCollectionChangedAction.Add"))
                        {
                            // PreAdd runs once before the batch and CommitAdd once after it, so a
                            // subclass can group its work. If AddObject throws, CommitAdd is
                            // skipped but the finally block still runs.
                            this.PreAdd(parent);
                            foreach (EntityInfo entityInfo in e.NewItems)
                            {
                                var entityParser = new EntityParser();
                                entityParser.Parse(entityInfo);
                                this.AddObject(parent, entityParser);

                            }
                            this.CommitAdd(parent);
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        using (var timer = LogUtilities.DiagCommunication.Measure.Block($"{parent.Name}", "NotifyCollectionChangedAction.Replace"))
                        {
                            // Replace reads only NewItems; the replaced entities in OldItems are
                            // not looked at.
                            foreach (EntityInfo entityInfo in e.NewItems)
                            {
                                var entityParser = new EntityParser();
                                entityParser.Parse(entityInfo);

                                this.UpdateObject(parent, entityParser);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        using (var timer = LogUtilities.DiagCommunication.Measure.Block($"{parent.Name}", "NotifyCollectionChangedAction.Remove"))
                        {
                            // Removal parses the old entities, since NewItems is empty for a
                            // remove.
                            foreach (EntityInfo entityInfo in e.OldItems)
                            {
                                var entityParser = new EntityParser();
                                entityParser.Parse(entityInfo);

                                this.RemoveObject(parent, entityParser);
                            }
                        }
                        break;
                }
            }
            finally
            {
                // Runs on every path, including exceptions from the subclass calls above.
                base.EntitiesCollectionChanged(monitorType, parent, e);
            }
        }

        public abstract void AddObject(T parent, EntityParser entityParser);

        /// <summary>
        /// PreAdd and CommitAdd do nothing by default; subclasses override them only when they need
        /// batch setup or commit.
        /// </summary>
        public virtual void PreAdd(T parent)
        {
        }

        public virtual void CommitAdd(T parent)
        {
        }

        public abstract void UpdateObject(T parent, EntityParser entityParser);

        public abstract void RemoveObject(T parent, EntityParser entityParser);
    }
}
