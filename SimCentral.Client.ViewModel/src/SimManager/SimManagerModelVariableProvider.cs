namespace SimCentral.Client.ViewModel.SimManager
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    using static Ixvoto.Utilities.Utilities.Extensions;
    using Ixvoto.Utilities.ViewModel;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The SimManagerModelVariableProvider Class.
    /// </summary>
    public class SimManagerModelVariableProvider : SimManagerModelBaseProvider
    {
        #region Instance Fields

        /// <summary>
        /// The simManagerVariableViewModels field.
        /// </summary>
        private readonly ObservableCollection<VariableViewModel> simManagerVariableViewModels;

        /// <summary>
        /// The context.
        /// </summary>
        private readonly ISimManagerNode<IModel> context;

        /// <summary>
        /// The monitoringService field.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// The _variable is inserted hash set.
        /// </summary>
        private readonly HashSet<IVariable> variableIsInserted = new HashSet<IVariable>();

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SimManagerModelVariableProvider"/> class.
        /// The SimManagerModelVariableProvider constructor.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="monitoringService">The monitoringService.</param>
        public SimManagerModelVariableProvider(ISimManagerNode<IModel> context, IMonitoringService monitoringService)
        {
            context.ThrowIfNullArgument("context");
            this.context = context;
            this.simManagerVariableViewModels = new ObservableCollection<VariableViewModel>();

            // monitoringService is not null-checked, unlike context.
            this.monitoringService = monitoringService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Process changes to the Variable Elements.
        /// </summary>
        /// <param name="sender">
        /// the sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void VariableElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddVariableElement(e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.RemoveVariableElement(e.OldItems);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Process changes to the model's variable collection.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Collection changed event.
        /// </param>
        private void VariablesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // While the simulation is loading and this node is collapsed, added variables
                    // are not inserted or subscribed. They are picked up later through
                    // InsertToTreeView, since that method reads the whole Variables collection.
                    if (this.context.Node.Sim.IsLoading && !this.context.IsExpanded)
                    {
                        return;
                    }

                    this.InsertVariableToTreeView(e.NewItems);
                    this.SubscribeVariablesIData(e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.RemoveVariableFromTreeView(e.OldItems);
                    break;

                // On Reset, NewItems is not supplied, so the list is cleared rather than diffed.
                case NotifyCollectionChangedAction.Reset:
                    this.RemoveVariables();
                    break;
            }
        }

        /// <summary>
        /// Adds Variables to the Treeview.
        /// </summary>
        /// <param name="newItems">
        /// The items added to the collection.
        /// </param>
        /// <returns>
        /// true if variable is added, false otherwise.
        /// </returns>
        private bool InsertVariableToTreeView(IList newItems)
        {
            // The flag stays false when newItems is empty or every item was already inserted.
            bool flag = false;
            // The variableIsInserted set stops a variable from getting a second view model and a
            // second set of event handlers. This matters when InsertVariableToTreeView runs both
            // from the collection event and from a full rebuild.
            var filteredItems = newItems.OfType<Variable>().Where(v => !this.variableIsInserted.Contains(v));
            //variables should be sorted otherwise the order of trend variables will be messed up
            foreach (Variable item in filteredItems.OrderBy(item => item.SequenceId))
            {
                flag = true;
                this.variableIsInserted.Add(item);

                item.PropertyChanged += this.VariablePropertyChanged;
                item.VariableElements.CollectionChanged += this.VariableElementsCollectionChanged;
                this.CreateAndAddVariableViewModel(item);
            }
            
            return flag;
        }

        /// <summary>
        /// Creates VariableViewModel from variable and inserts into collection.
        /// </summary>
        /// <param name="variable">The variable.</param>
        private void CreateAndAddVariableViewModel(Variable variable)
        {
            var varViewModel = this.context.Factory.GetFromVariable(variable);
            this.simManagerVariableViewModels.Add(varViewModel);
            // Scalar variables have no element children, so only array variables get
            // VariableChildren filled.
            if (!variable.IsScalar)
            {
                this.InsertVariableElement(varViewModel, variable);
            }
        }

        /// <summary>
        /// Inserts Variable element to the treeview.
        /// </summary>
        /// <param name="variableViewModel">
        /// The variable view model.
        /// </param>
        /// <param name="variable">
        /// The variable.
        /// </param>
        private void InsertVariableElement(VariableViewModel variableViewModel, IVariable variable)
        {
            // Array children are ordered by their owner's SequenceId. The Select call uses the
            // factory method group directly to build each element view model.
            variableViewModel.VariableChildren.AddRange(
                variable.VariableElements.OrderBy(item => item.Owner.SequenceId)
                    .Select(this.context.Factory.GetFromVariableElement));
        }

        /// <summary>
        /// This event handler fires when Variable property is changed.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">arguments passed.</param>
        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to SequenceId means the order is no longer valid. The whole list is torn
            // down and rebuilt sorted, but only while expanded; a collapsed node is rebuilt when
            // it is next inserted.
            if (e.PropertyName == "SequenceId" && this.context.IsExpanded)
            {
                // RemoveVariables clears variableIsInserted, so the re-insert that follows creates
                // fresh view models for every variable instead of skipping them.
                this.RemoveVariables();
                this.InsertVariableToTreeView(this.context.Node.Variables);

                // New view models need their I/Browse monitor set up again, because the rebuild
                // discarded the old ones.
                this.SubscribeVariableForIBrowse();
                this.SubscribeVariablesIData(this.context.Node.Variables);
            }
        }

        /// <summary>
        /// This method subscribes variables to I/Browse.
        /// </summary>
        private void SubscribeVariableForIBrowse()
        {
            foreach (var variableViewModel in this.simManagerVariableViewModels)
            {
                variableViewModel.SetupIBrowseMonitor();
            }
        }

        /// <summary>
        /// This method gets variable view model with the relevant variable object.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>The variable view model.</returns>
        private VariableViewModel GetVariableViewModel(ISimObject variable)
        {
            // A view model is matched by variable name, not by reference. Variables or elements
            // with the same name as an existing variable resolve to the first view model found.
            return this.simManagerVariableViewModels.FirstOrDefault(variableViewModel => variableViewModel != null && variable.Name == variableViewModel.Name);
        }

        /// <summary>
        /// Removes variable element from the treeview.
        /// </summary>
        /// <param name="removedItems">
        /// Removed items.
        /// </param>
        private void RemoveVariableElement(IList removedItems)
        {
            foreach (IVariableElement element in removedItems)
            {
                VariableViewModel variableViewModel = this.GetVariableViewModel(element.Owner);
                if (variableViewModel != null)
                {
                    this.RemoveVariableElementViewModelsFromCollection(variableViewModel, element);
                }
            }
        }

        /// <summary>
        /// This method removes variable element from view model list and tree view collection.
        /// </summary>
        /// <param name="variableViewModel">The variable view model.</param>
        /// <param name="element">The variable element.</param>
        private void RemoveVariableElementViewModelsFromCollection(VariableViewModel variableViewModel, IVariableElement element)
        {
            var children = variableViewModel.VariableChildren.FirstOrDefault(a => a.VariableElementModel.Name == element.Name);
            if (children != null)
            {
                // Data points are only subscribed while the node is expanded, so they are only
                // unsubscribed under the same condition. This keeps subscribe and unsubscribe
                // calls balanced.
                if (this.context.IsExpanded)
                {
                    this.monitoringService.GenericUnsubscribeIDataPoints(element);
                }

                children.CleanUp();
                variableViewModel.VariableChildren.Remove(children);
            }
        }

        /// <summary>
        /// Adds new variable element to the treeview.
        /// </summary>
        /// <param name="newItems">The items added.</param>
        private void AddVariableElement(IEnumerable newItems)
        {
            foreach (VariableElement element in newItems)
            {
                VariableViewModel variableViewModel = this.GetVariableViewModel(element.Owner);
                if (variableViewModel != null)
                {
                    this.CreateVariableElementViewModel(element, variableViewModel);
                    // A new element is subscribed only when the node is expanded. A collapsed node
                    // subscribes its elements later through SubscribeVariablesIData.
                    if (this.context.IsExpanded)
                    {
                        this.monitoringService.GenericSubscribeIDataPoints(element);
                    }
                }
            }
        }

        /// <summary>
        /// This method creates variable element view model from a variable element model and inserts into the variable view model object.
        /// </summary>
        /// <param name="variableElement">The variable element.</param>
        /// <param name="variableViewModel">The variable view model.</param>
        private void CreateVariableElementViewModel(VariableElement variableElement, VariableViewModel variableViewModel)
        {
            VariableElementViewModel variableElementViewModel = this.context.Factory.GetFromVariableElement(variableElement);
            try
            {
                // Inserting at the element's Index keeps children in array order when elements
                // arrive one at a time. If the index is past the end of the list, or Insert throws
                // for any other reason, the element is appended instead, so an element is never
                // dropped.
                variableViewModel.VariableChildren.Insert(variableElement.Index, variableElementViewModel);
            }
            catch (System.Exception)
            {
                variableViewModel.VariableChildren.Add(variableElementViewModel);
            }
        }

        /// <summary>
        /// Removes variables from the collection.
        /// </summary>
        /// <param name="removedItems">
        /// Removed items.
        /// </param>
        private void RemoveVariableFromTreeView(IList removedItems)
        {
            // The removed items are copied into a list first, so the loop is not affected by later
            // changes to the event's collection.
            IList<IVariable> variables = removedItems.OfType<IVariable>().ToList();

            foreach (IVariable variable in variables)
            {
                // Handlers are detached before the view model lookup, so a variable with no
                // matching view model still stops raising events to this provider.
                this.UnsubscribeVariableEvents(variable);
                VariableViewModel variableViewModel = this.GetVariableViewModel(variable);
                if (variableViewModel != null)
                {
                    this.variableIsInserted.Remove(variable);
                    // This unsubscribes the variable itself only. Its elements' data points are
                    // not released here.
                    if (this.context.Node is IFlowsheet || this.context.IsExpanded)
                    {
                        this.monitoringService.GenericUnsubscribeIDataPoints(variable);
                    }

                    variableViewModel.CleanUp();
                    this.simManagerVariableViewModels.Remove(variableViewModel);
                    // Only the first removed variable that still has a view model is handled. Once
                    // it is removed the method returns, and any further items in the same event
                    // are not processed beyond having their event handlers detached.
                    return;
                }
            }
        }

        /// <summary>
        /// Removes all the variables from collection.
        /// </summary>
        private void RemoveVariables()
        {
            // Removals are collected into a separate list first and applied after the loop,
            // because removing from simManagerVariableViewModels while enumerating it would throw.
            int count = this.simManagerVariableViewModels.Count;
            var removeViewMoldels = new List<VariableViewModel>(count);
            foreach (VariableViewModel variableViewModel in this.simManagerVariableViewModels)
            {
                // Only view models whose EOType is exactly "Variable" are removed. Any other
                // entries stay in the collection.
                if (variableViewModel != null && variableViewModel.VariableModel.EOType == "Variable")
                {
                    this.UnsubscribeVariableEvents(variableViewModel.Variable);
                    variableViewModel.PropertyChanged -= this.VariablePropertyChanged;

                    this.variableIsInserted.Remove(variableViewModel.Variable);
                    // Unlike the per-item removal path, this unsubscribes whether or not the node
                    // is expanded, and it also unsubscribes every element of an array variable.
                    this.monitoringService.GenericUnsubscribeIDataPoints(variableViewModel.Variable);
                    if (!variableViewModel.Variable.IsScalar)
                    {
                        foreach (VariableElement element in variableViewModel.Variable.VariableElements)
                        {
                            this.monitoringService.GenericUnsubscribeIDataPoints(element);
                        }
                    }

                    variableViewModel.CleanUp();
                    removeViewMoldels.Add(variableViewModel);
                }
            }

            foreach (var removeViewModel in removeViewMoldels)
            {
                this.simManagerVariableViewModels.Remove(removeViewModel);
            }
        }

        /// <summary>
        /// Un-subscribe the variable events.
        /// </summary>
        /// <param name="variable">The variable.</param>
        private void UnsubscribeVariableEvents(IVariable variable)
        {
            variable.PropertyChanged -= this.VariablePropertyChanged;
            variable.VariableElements.CollectionChanged -= this.VariableElementsCollectionChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The subscribe to collection.
        /// </summary>
        public override void SubscribeToCollection()
        {
            this.context.Node.Variables.CollectionChanged += this.VariablesCollectionChanged;
        }

        /// <summary>
        /// The unsubscribe to collection.
        /// </summary>
        public override void UnsubscribeToCollection()
        {
            this.context.Node.Variables.CollectionChanged -= this.VariablesCollectionChanged;
            // Only the element handlers are detached here. Each variable's PropertyChanged handler
            // stays attached until the variable is removed.
            foreach (IVariable variable in this.context.Node.Variables)
            {
                variable.VariableElements.CollectionChanged -= this.VariableElementsCollectionChanged;
            }
        }

        /// <summary>
        /// The get collection.
        /// </summary>
        /// <returns>
        /// The IEnumerable.
        /// </returns>
        public override IEnumerable GetCollection()
        {
            return this.simManagerVariableViewModels;
        }

        /// <summary>
        /// Inserts variables and variable elements into the treeview.
        /// </summary>
        /// <returns>
        /// true if variable added, false otherwise.
        /// </returns>
        public override bool InsertToTreeView()
        {
            // The result reports whether at least one new variable was added. Variables that were
            // already inserted are skipped and do not count.
            var flag = this.InsertVariableToTreeView(this.context.Node.Variables);
            this.SubscribeVariablesIData(this.context.Node.Variables);
            return flag;
        }

        /// <summary>
        /// The process preference changed.
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        public override void ProcessPreferenceChanged(PreferencesChangedEventArguments args)
        {
            foreach (var vm in this.simManagerVariableViewModels)
            {
                vm.ProcessPreferenceChanged(args);
            }
        }

        /// <summary>
        /// Subscribes Variables and VariableElements for IData.
        /// </summary>
        /// <param name="newItems">
        /// The variables inserted.
        /// </param>
        private void SubscribeVariablesIData(IEnumerable newItems)
        {
            // For Flowsheet Model we need to subscribe regardless of the Expanded or not.
            if (this.context.Node is IFlowsheet || this.context.IsExpanded)
            {
                foreach (var variable in newItems.OfType<IVariable>())
                {
                    this.monitoringService.GenericSubscribeIDataPoints(variable);
                    // Elements are subscribed for every variable, scalar or not. For a scalar
                    // variable this is simply an empty loop.
                    foreach (VariableElement element in variable.VariableElements)
                    {
                        this.monitoringService.GenericSubscribeIDataPoints(element);
                    }
                }
            }
        }

        /// <summary>
        /// This method unsubscribes IData.
        /// </summary>
        public override void UnSubscribeIData()
        {
            foreach (var variable in this.context.Node.Variables)
            {
                foreach (VariableElement element in variable.VariableElements)
                {
                    this.monitoringService.GenericUnsubscribeIDataPoints(element);
                }

                this.monitoringService.GenericUnsubscribeIDataPoints(variable);
            }
        }

        #endregion
    }
}
