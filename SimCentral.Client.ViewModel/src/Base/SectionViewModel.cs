namespace SimCentral.Client.ViewModel.Base
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Errors;
    using Ixvoto.Utilities.ViewModel;

    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.Utilities;
    using SimCentral.Client.ViewModel.ModelEditor;

    /// <summary>
    /// Base for Section Models (Variable & Parameter)
    /// </summary>
    /// <typeparam name="T">Object in ModelCollection</typeparam>
    /// <typeparam name="TU">ViewModel for Object in T</typeparam>
    public abstract class SectionViewModel<T, TU> : IxvotoViewModelBase
        where T : ISimObject
        where TU : ModelEditorBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Reference to the data model for RequestPreferences
        /// </summary>
        protected readonly IClientDataModel ClientDataModel;

        /// <summary>
        /// True if there is a variable or parameter defect in this section. Used to label
        /// collapsed ExpanderSections (code behind)
        /// </summary>
        private bool sectionHasError;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionViewModel{T, TU}"/> class.
        /// </summary>
        /// <param name="header">Header</param>
        /// <param name="clientDataModel">Reference to the data model for RequestPreferences</param>
        /// <param name="source">Model Collection</param>
        protected SectionViewModel(string header, IClientDataModel clientDataModel, ObservableCollection<T> source)
        {
            this.SectionHeader = header;
            this.Source = source;
            this.ClientDataModel = clientDataModel;
            // The source is expected to start empty or to be filled later, because only later Add
            // events create view models; items present at construction get none.
            this.Source.CollectionChanged += this.SourceCollectionChanged;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the View Model Collection
        /// </summary>
        public ObservableRangeCollection<TU> ViewModelCollection { get; } = new ObservableRangeCollection<TU>();

        /// <summary>
        /// Gets the Model Collection
        /// </summary>
        public ObservableCollection<T> Source { get; }

        /// <summary>
        /// Gets the Section Header, ie. Variables or Parameters
        /// </summary>
        public string SectionHeader { get; }

        /// <summary>
        /// True if there is a variable or parameter defect in this section. Used to label
        /// collapsed ExpanderSections (code behind)
        /// </summary>
        public bool SectionHasError
        {
            get { return this.sectionHasError; }

            set
            {
                // ToolTip depends on SectionHasError, so it is raised only when the flag really
                // changes.
                if (this.SetProperty(ref this.sectionHasError, value))
                {
                    this.OnPropertyChanged("ToolTip");
                }
            }
        }

        /// <summary>
        /// Gets the ToolTip for ExpanderSection when the section has error(s)
        /// </summary>
        public string ToolTip => this.SectionHasError ? "Expand to see error(s)" : string.Empty;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Per-Model property changed. Converted from variable or parameter
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Property Changed Args</param>
        protected abstract void IndividualModelPropertyChanged(object sender, PropertyChangedEventArgs e);

        /// <summary>
        /// Create, initialize and return a new View Model instance of the type TU
        /// </summary>
        /// <param name="source">Source variable or parameter</param>
        /// <returns>Instance of View Model type TU</returns>
        protected abstract TU CreateViewModel(T source);

        /// <summary>
        /// Handles the CollectionChanged event of the Source control.
        /// Used when adding or removing Object, or when undoing such an action
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // GetNewItems runs lazily inside AddRange, so handlers are attached only as
                    // the range is enumerated; items that already have a view model are skipped,
                    // so repeated adds create no duplicates.
                    this.ViewModelCollection.AddRange(this.GetNewItems(e.NewItems));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Removal raises a single Reset instead of per-item events. The removed view
                    // models lose only their PropertyChanged handler here; CleanUp is not called
                    // on them.
                    this.ViewModelCollection.RemoveRange(this.GetOldItems(e.OldItems), NotifyCollectionChangedAction.Reset);
                    break;

                case NotifyCollectionChangedAction.Replace:
                // Replace and Move are ignored, so the view model list can fall out of step with
                // the source for those actions.
                case NotifyCollectionChangedAction.Move:
                    break;

                case NotifyCollectionChangedAction.Reset:
                {
                    // On Reset the old items are not in the event args, so every view model is
                    // cleaned up and the list is cleared.
                    this.CleanIndividualHandlers();
                    this.ViewModelCollection.Clear();
                    break;
                }
            }
        }

        /// <summary>
        /// Called when cleaning up viewmodel
        /// </summary>
        public override void CleanUp()
        {
            // Clean up old handler
            this.Source.CollectionChanged -= this.SourceCollectionChanged;

            // Clean up individual view model handlers
            this.CleanIndividualHandlers();

            // Handlers are detached before the base cleanup, so no source event can reach a
            // half-cleaned instance.
            base.CleanUp();
        }

        /// <summary>
        /// Cleans up event handlers for all the item in the View Model Collection
        /// </summary>
        protected void CleanIndividualHandlers()
        {
            foreach (TU viewModel in this.ViewModelCollection)
            {
                this.CleanIndividualHandler(viewModel);
            }

            // Clearing here makes the Clear that follows in the Reset branch redundant but
            // harmless.
            this.ViewModelCollection.Clear();
        }

        /// <summary>
        /// Cleans up event subscribers for a single view model
        /// Clean-up for viewmodel event handlers, etc.
        /// Implementing class should call base.CleanIndividualHandler(viewModel); as the first line
        /// </summary>
        /// <param name="viewModel">View Model Object to handle clean up for</param>
        protected virtual void CleanIndividualHandler(TU viewModel)
        {
            // Any per-type cleanup in overrides must keep this detach-then-CleanUp order by
            // calling the base first.
            viewModel.PropertyChanged -= this.IndividualModelPropertyChanged;
            viewModel.CleanUp();
        }

        /// <summary>
        /// Gets the old ViewModel items to remove from the list
        /// </summary>
        /// <param name="oldItems">The old items.</param>
        /// <returns>sequence of ViewModels for the passed in model items</returns>
        private IEnumerable<TU> GetOldItems(IList oldItems)
        {
            if (oldItems == null)
            {
                yield break;
            }

            foreach (T item in oldItems)
            {
                // Matching uses Equals on RelatedSimObject, so the lookup is linear and removes
                // only the first view model per item.
                TU viewModel = this.ViewModelCollection.FirstOrDefault(vm => Equals(item, vm.RelatedSimObject));
                if (viewModel == null)
                {
                    continue;
                }

                viewModel.PropertyChanged -= this.IndividualModelPropertyChanged;
                yield return viewModel;
            }
        }

        /// <summary>
        /// Gets the new ViewModel items to add in the list
        /// </summary>
        /// <param name="newItems">The new items.</param>
        /// <returns>Model items to be converted into View Models</returns>
        protected IEnumerable<TU> GetNewItems(IEnumerable newItems)
        {
            if (newItems == null)
            {
                yield break;
            }

            foreach (T item in newItems)
            {
                // This duplicate check only sees view models already in the collection, so two
                // equal items in one NewItems batch both get view models.
                if (this.ViewModelCollection.FirstOrDefault(vm => Equals(item, vm.RelatedSimObject)) != null)
                {
                    continue;
                }

                TU viewModel = this.CreateViewModel(item);
                viewModel.PropertyChanged += this.IndividualModelPropertyChanged;
                yield return viewModel;
            }
        }
        #endregion Methods
    }
}
