/*
 * Keeps one editor context per simulation, created on the first request and stored as a simulation
 * extension; the context records which tag collection is active. It starts on the first collection
 * and stays on it until that collection is removed or the list is reset without it. Then it moves
 * to the first remaining collection, or to null if none are left.
 */
namespace SimCentral.Client.DataConnector.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.DataConnector.Model.Model;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Provides access to the TagCollectionEditorContext of a simulation.
    /// </summary>
    public static class TagCollectionContextHelper
    {
        public static ITagCollectionEditorContext GetTagCollectionEditorContext(this ISimulation simulation)
        {
            // Looks for an existing context first, so repeated calls for one simulation share a
            // single active collection.
            var context = simulation.GetExtension<ITagCollectionEditorContext>();
            if (context == null)
            {
                context = new TagCollectionEditorContext(simulation.GetSimulationTagCollections());
                // Attaching the new context makes the lookup above find it on later calls.
                simulation.AddExtension(context);
            }

            return context;
        }
    }

    /// <summary>
    /// Provides access to the active tag collection and Tag Collection Editor.
    /// </summary>
    public class TagCollectionEditorContext : NotificationObject, ITagCollectionEditorContext
    {
        private ITagCollection activeTagCollection;

        public TagCollectionEditorContext(ISimulationTagCollections context)
        {
            // Null when the simulation has no collections yet.
            this.ActiveTagCollection = context.TagCollections.FirstOrDefault();

            // Hooked for the context's lifetime, so the active collection follows changes to the
            // list.
            context.TagCollections.CollectionChanged += this.TagCollectionsChanged;
        }

        private void TagCollectionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The event source must be an IList of ITagCollection, or this cast throws.
            var tagCollections = (IList<ITagCollection>)sender;
            // Only these two cases move the selection. Example: with [A, B] and A active, removing
            // A makes B active, while adding C or removing B leaves A active.
            if ((e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(this.activeTagCollection)) ||
                (e.Action == NotifyCollectionChangedAction.Reset && !tagCollections.Contains(this.activeTagCollection)))
            {
                this.ActiveTagCollection = tagCollections.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets or sets the active Tag Collection.
        /// </summary>
        public ITagCollection ActiveTagCollection
        {
            get
            {
                return this.activeTagCollection;
            }

            set
            {
                // Assigned through NotificationObject's SetProperty rather than the field
                // directly.
                this.SetProperty(ref this.activeTagCollection, value);
            }
        }
    }
}
