/*
 * Tracks two choices within one simulation's collection of optimization sets: the set shown as
 * active, and the set selected for optimizing. It keeps both pointing at a member of that
 * collection as the collection changes. The constructor makes the first set active and subscribes
 * to collection changes. The handler moves a selection to the first remaining set when its set is
 * removed, or is missing after a reset. Both properties raise change notifications through
 * SetProperty.
 */
namespace SimCentral.Client.ViewModel.OptimizationSet
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;

    using static SimCentral.Client.DataServices.DataModel.OptimizationSet;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Helpers;

    /// <summary>
    /// OptimizationSetEditorContext.
    /// </summary>
    public class OptimizationSetEditorContext : NotificationObject, IOptimizationSetEditorContext
    {
        /// <summary>
        /// The active optimization set.
        /// </summary>
        private IOptimizationSet activeOptimizationSet;

        /// <summary>
        /// The optimization set for optimizing.
        /// </summary>
        private IOptimizationSet selectedOptimizationSetForOptimizing;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptimizationSetEditorContext"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public OptimizationSetEditorContext(ISimulationOptimizationSets context)
        {
            // On an empty collection this leaves the active set null. The run selection is not set
            // here and stays null until sets are added.
            this.ActiveOptimizationSet = context.OptimizationSets.FirstOrDefault();
            context.OptimizationSets.CollectionChanged += this.OptimizationSetsChanged;
        }

        /// <summary>
        /// Optimizations the sets changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OptimizationSetsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender is the collection that raised the event, so the new first item comes from
            // its current contents.
            var parentContext = (IList<IOptimizationSet>?)sender;
            // A reset carries no old items, so membership in the collection is checked instead.
            if ((e.Action == NotifyCollectionChangedAction.Remove && e.OldItems!.Contains(this.activeOptimizationSet)) ||
                (e.Action == NotifyCollectionChangedAction.Reset && !parentContext!.Contains(this.activeOptimizationSet)))
            {
                // This becomes null if the collection is now empty.
                this.ActiveOptimizationSet = parentContext!.FirstOrDefault();
            }

            if ((e.Action == NotifyCollectionChangedAction.Remove && e.OldItems!.Contains(this.selectedOptimizationSetForOptimizing)) ||
                (e.Action == NotifyCollectionChangedAction.Reset && !parentContext!.Contains(this.selectedOptimizationSetForOptimizing)))
            {
                this.SelectedOptimizationSetForOptimizing = parentContext!.FirstOrDefault();
            }

            // This fills an empty run selection with the collection's first set, not the added
            // one. For example, with [A], no selection, and B added, the selection becomes A.
            if (e.Action == NotifyCollectionChangedAction.Add && this.selectedOptimizationSetForOptimizing == null)
            {
                this.SelectedOptimizationSetForOptimizing = parentContext!.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the optimization set.
        /// </summary>
        public IOptimizationSet ActiveOptimizationSet
        {
            get
            {
                return this.activeOptimizationSet;
            }

            set
            {
                this.SetProperty(ref this.activeOptimizationSet, value);
            }
        }

        /// <summary>
        /// Gets the optimization set for run.
        /// </summary>
        public IOptimizationSet SelectedOptimizationSetForOptimizing
        {
            get
            {
                return this.selectedOptimizationSetForOptimizing;
            }

            set
            {
                this.SetProperty(ref this.selectedOptimizationSetForOptimizing, value);
            }
        }

        /// <summary>
        /// Updates the optimization set selected for optimizing.
        /// </summary>
        /// <param name="optimizationSet">The optimizationSet.</param>
        public void UpdateSelectedOptimizationSetForOptimizing(IOptimizationSet optimizationSet)
        {
            // A null argument throws rather than clearing the selection.
            optimizationSet.ThrowIfNullArgument(nameof(optimizationSet));
            var existingOptimizationSet = this.SelectedOptimizationSetForOptimizing;
            // A set that is starting or running keeps the selection. For example, if A is Running,
            // a request for B is ignored until A leaves those states. Passing the already selected
            // set does nothing.
            if (existingOptimizationSet != optimizationSet &&
                (existingOptimizationSet == null ||
                 (existingOptimizationSet.RunState != OptimizationSetRunState.Starting &&
                  existingOptimizationSet.RunState != OptimizationSetRunState.Running)))
            {
                this.SelectedOptimizationSetForOptimizing = optimizationSet;
            }
        }
    }
}
