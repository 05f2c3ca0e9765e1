/*
 * Keeps diagram nodes in step with graphical objects that live inside containers, watching three
 * levels: the container collection, each container's object collection, and each object's
 * owning-flowsheet id. Added objects that pass FilterCollection become nodes through the
 * subclass's CreateNode and go to the context's AddNodes; removed or moved-away objects go to
 * RemoveNodes. With must set the context first. RegisterCollectionChangedEvents then attaches the
 * handlers and loads existing containers, and UnRegisterCollectionChangedEvents detaches them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using SimCentral.Client.DataServices.Interfaces;

using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
    public abstract class MonitoringReferenceCollection<T> : IMonitoringCollection
        where T : class, IGraphicalContainer
    {
        protected IServerMonitoringContext ServerMonitoringContext;

        public IMonitoringCollection With(IServerMonitoringContext context)
        {
            ServerMonitoringContext = context;
            return this;
        }

        /// <summary>
        /// Always false: these collections do not track connectors.
        /// </summary>
        public bool IsMonitoringConnectors()
        {
            return false;
        }

        public virtual void RegisterCollectionChangedEvents()
        {
            // After subscribing, existing containers are loaded through the same path as newly
            // added ones.
            GetRelatedCollection().CollectionChanged += SubmodelCollectionChanged;
            PrePopulateGraphicalObjects();
        }

        internal void SubmodelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Replace, Move and Reset are ignored, so containers
            // that arrive or leave that way are not mirrored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddSubmodel(e.NewItems.OfType<T>());
                    break;
                
                case NotifyCollectionChangedAction.Remove:
                    RemoveSubmodel(e.OldItems.OfType<T>());
                    break;
            }
        }

        private void RemoveSubmodel(IEnumerable<T> graphicalContainers)
        {
            // SelectMany is deferred, so the handler removal inside the lambda runs only as
            // RemoveNodes enumerates the result. The graphical objects themselves, not nodes, are
            // passed for removal, after the same filter that is used when adding.
            ServerMonitoringContext.RemoveNodes(graphicalContainers.SelectMany(
                graphicalContainer =>
                {
                    graphicalContainer.GraphicalObjects.CollectionChanged -=
                        GraphicalObjectCollectionChanged;
                    UnmonitorForMoveBetweenFlowsheet(graphicalContainer.GraphicalObjects);
                    return graphicalContainer.GraphicalObjects.Where(FilterCollection);
                }));
        }

        private void AddSubmodel(IEnumerable<T> graphicalContainers)
        {
            ServerMonitoringContext.AddNodes(graphicalContainers.SelectMany(
                graphicalContainer =>
                {
                    graphicalContainer.GraphicalObjects.CollectionChanged +=
                        GraphicalObjectCollectionChanged;
                    // Every object in the container is watched for flowsheet moves, including
                    // objects the filter excludes, so an object moved in later can still gain a
                    // node.
                    MonitorForMoveBetweenFlowsheet(graphicalContainer.GraphicalObjects);
                    return graphicalContainer.GraphicalObjects.Where(FilterCollection)
                                             .Select(CreateNode);
                }));
        }

        internal void GraphicalObjectCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                        // Cast throws InvalidCastException if an added item is not an
                        // IGraphicalObject.
                        var addItems = e.NewItems.Cast<IGraphicalObject>();
                        // All added objects are watched, even unrelated ones, for the same reason
                        // as when a whole container is added.
                        MonitorForMoveBetweenFlowsheet(addItems);
                        ServerMonitoringContext.AddNodes(addItems.Where(FilterCollection).Select((CreateNode)));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    var removeItems = e.OldItems.Cast<IGraphicalObject>();
                    UnmonitorForMoveBetweenFlowsheet(removeItems);
                    ServerMonitoringContext.RemoveNodes(
                        removeItems.Where(FilterCollection));
                    break;
            }
        }

        private void MonitorForMoveBetweenFlowsheet(IEnumerable<IGraphicalObject> graphicalObjects)
        {
            foreach (var graphicalObject in graphicalObjects)
            {
                graphicalObject.PropertyChanged += MoveBetweenFlowsheetIfRequired;
            }
        }

        private void UnmonitorForMoveBetweenFlowsheet(IEnumerable<IGraphicalObject> graphicalObjects)
        {
            foreach (var graphicalObject in graphicalObjects)
            {
                graphicalObject.PropertyChanged -= MoveBetweenFlowsheetIfRequired;
            }
        }

        private void MoveBetweenFlowsheetIfRequired(object sender, PropertyChangedEventArgs e)
        {
            IGraphicalObject graphicalObject = (IGraphicalObject)sender;
            // Only a change of owning flowsheet re-runs the filter. An object moved into the
            // context's flowsheet passes FilterCollection and gets a new node, while an object
            // moved out is removed. Other property changes are ignored.
            if (e.PropertyName == nameof(IGraphicalObject.OwnerFlowsheetId))
            {
                if (FilterCollection(graphicalObject))
                {
                    ServerMonitoringContext.AddNodes(new[] { CreateNode(graphicalObject) });
                }
                else
                {
                    ServerMonitoringContext.RemoveNodes(new[] { graphicalObject });
                }
            }
        }

        private void PrePopulateGraphicalObjects()
        {
            AddSubmodel(GetRelatedCollection());
        }

        /// <summary>
        /// The container-level handler and the handlers on every existing container and its
        /// objects are removed here.
        /// </summary>
        public virtual void UnRegisterCollectionChangedEvents()
        {
            // GetRelatedCollection must return the same collection instance on each call.
            // Otherwise the handler removed here would not be the one attached at registration.
            GetRelatedCollection().CollectionChanged -= SubmodelCollectionChanged;
            foreach (var graphicalContainer in GetRelatedCollection())
            {
                graphicalContainer.GraphicalObjects.CollectionChanged -=
                    GraphicalObjectCollectionChanged;
                UnmonitorForMoveBetweenFlowsheet(graphicalContainer.GraphicalObjects);
            }
        }

        /// <summary>
        /// Receives a plain graphical object; subclasses cast it to the type their view model
        /// needs.
        /// </summary>
        protected abstract INode CreateNode(IGraphicalObject instance);

        /// <summary>
        /// The default relation test delegates to the context and drives the add, remove and move
        /// decisions alike.
        /// </summary>
        protected virtual bool FilterCollection(IGraphicalObject instance)
        {
            return ServerMonitoringContext.AreRelated(instance);
        }

        public abstract DataServices.DataModel.SimObjectCollection<T> GetRelatedCollection();
    }
}
