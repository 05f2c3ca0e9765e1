/*
 * Keeps a tree projection of the context node's equations. GetCollection returns a collection that
 * holds zero or one root view model. The root's children are equation view models in ascending
 * SequenceId order, and comp-list equations also get element children. After
 * SubscribeToCollection, adds, removes and resets on the node's Equations flow through
 * EquationsCollectionChanged into the insert, remove and reset steps. Insertion attaches
 * per-equation PropertyChanged and EquationElements handlers, and removal detaches them. The
 * equationIsInserted set is shared by all these paths so that an equation is not given a second
 * view model. Monitoring points are subscribed only when the node is a flowsheet or is expanded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using static Ixvoto.Utilities.Utilities.Extensions;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.SimManager
{
    /// <summary>
    /// Concrete class for Equation Provider in Sim Manager
    /// </summary>
    public class SimManagerModelEquationProvider : SimManagerModelBaseProvider
    {
        #region Fields

        /// <summary>
        /// Created by InsertRootEquationsTreeView whenever the collection is empty. It stays
        /// referenced after being removed from the collection, so ResetEquation and
        /// GetEquationViewModel can still act on it.
        /// </summary>
        private RootEquationsViewModel rootEquationsViewModel;
        private readonly ISimManagerNode<IModel> context;
        /// <summary>
        /// Its count, not the rootEquationsViewModel field, decides whether a new root is created.
        /// </summary>
        private readonly ObservableCollection<RootEquationsViewModel> simManagerRootEquationViewModels;
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Holds equations that already have a view model. Insertion skips members of this set, and
        /// every removal path takes the equation out again so it can be reinserted later.
        /// </summary>
        private readonly HashSet<IEquation> equationIsInserted = new HashSet<IEquation>();
        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context"> ModelNodeViewModel</param>
        /// <param name="monitoringService">Service used to un/subscribe IData points</param>
        public SimManagerModelEquationProvider(ISimManagerNode<IModel> context, IMonitoringService monitoringService)
        {
            // Only context is checked here; a null monitoringService would fail later, at the
            // first subscribe or unsubscribe call.
            context.ThrowIfNullArgument(nameof(context), string.Empty);
            this.context = context;
            this.monitoringService = monitoringService;
            simManagerRootEquationViewModels = new ObservableCollection<RootEquationsViewModel>();
        }
        #endregion
        #region Methods

        private void EquationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // When the node is neither a flowsheet nor expanded, added equations are not
                    // shown here. A later InsertToTreeView reads the whole Equations collection
                    // and picks up those not yet in the set.
                    if (context.Node is IFlowsheet || context.IsExpanded)
                    {
                        this.InsertEquationToTreeView(e.NewItems);
                        this.SubscribeEquationsIData(e.NewItems);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveEquationFromTreeView(e.OldItems);
                    break;

                // A reset tears down the current equation views without inserting anything new.
                case NotifyCollectionChangedAction.Reset:
                    this.ResetEquation();
                    break;
            }
        }

        private void EquationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A SequenceId change on any watched equation rebuilds the whole list: everything is
            // torn down and reinserted, so the ordered insertion places each equation by its new
            // id.
            if (e.PropertyName == nameof(ISequencible.SequenceId) && (context.Node is IFlowsheet || context.IsExpanded))
            {
                this.ResetEquation();
                this.InsertEquationToTreeView(context.Node.Equations);
                this.SubscribeEquationsIData(context.Node.Equations);
            }
        }

        private void ResetEquation()
        {
            if (this.rootEquationsViewModel == null)
            {
                return;
            }

            var equationsViewsToRemove = new List<EquationViewModel>();
            foreach (var eq in this.rootEquationsViewModel.ChildrenEquations)
            {
                // The null-conditional skips null children. Only children whose model EOType is
                // "Equation" are torn down and removed.
                if (eq?.Equation.EOType == "Equation")
                {
                    // The EquationElements handler is detached here because it is attached again
                    // on reinsertion.
                    eq.Equation.EquationElements.CollectionChanged -= this.EquationElementsCollectionChanged;
                    this.UnregisterEquationPropertyChanged(eq.Equation);
                    this.equationIsInserted.Remove(eq.Equation);
                    this.monitoringService.GenericUnsubscribeIDataPoints(eq.Equation);
                    eq.RemoveHandlers();
                    equationsViewsToRemove.Add(eq);
                }
            }

            // Removal happens in a second pass because removing from ChildrenEquations while
            // enumerating it would make the enumerator throw.
            foreach (var eq in equationsViewsToRemove)
            {
                this.rootEquationsViewModel.ChildrenEquations.Remove(eq);
            }

            // The root leaves the collection only when it has no children left, but CleanUp runs
            // on it in either case.
            if (this.rootEquationsViewModel.ChildrenEquations.Count == 0)
            {
                this.simManagerRootEquationViewModels.Remove(this.rootEquationsViewModel);
            }

            this.rootEquationsViewModel.CleanUp();
        }

        private void UnregisterEquationPropertyChanged(IEquation equation)
        {
            if (equation != null)
            {
                equation.PropertyChanged -= this.EquationPropertyChanged;
            }
        }

        private void RemoveEquationFromTreeView(IEnumerable oldItems)
        {
            // With no root in the collection nothing was ever shown, so removed equations need no
            // view work and their handlers are left as they are.
            if (this.simManagerRootEquationViewModels.Count > 0)
            {
                foreach (var equationM in oldItems.OfType<IEquation>())
                {
                    this.UnregisterEquationPropertyChanged(equationM);
                    equationM.EquationElements.CollectionChanged -= this.EquationElementsCollectionChanged;
                    // The lookup matches by Name, so the first child with the same name is the one
                    // removed.
                    var equationViewModel = this.GetEquationViewModel(equationM);
                    if (equationViewModel != null)
                    {
                        this.equationIsInserted.Remove(equationM);
                        // When collapsed and not a flowsheet, no points were subscribed, so only the
                        // view is dropped. CleanUp is also skipped in that case.
                        if (context.Node is IFlowsheet || context.IsExpanded)
                        {
                            this.monitoringService.GenericUnsubscribeIDataPoints(equationViewModel.Equation);
                            equationViewModel.CleanUp();
                        }

                        this.rootEquationsViewModel.ChildrenEquations.Remove(equationViewModel);
                    }
                }

                // Drops the root once its last child is gone.
                this.RemoveEquationsViewFromModelView();
            }
        }

        private void RemoveEquationsViewFromModelView()
        {
            // Callers reach this only when the collection holds a root, which means
            // rootEquationsViewModel is set.
            if (this.rootEquationsViewModel.ChildrenEquations.Count == 0)
            {
                this.rootEquationsViewModel.CleanUp();
                this.simManagerRootEquationViewModels.Remove(this.rootEquationsViewModel);
            }
        }

        /// <summary>
        /// Returns true when at least one equation not inserted before received a view model.
        /// </summary>
        private bool InsertEquationToTreeView(IList newItems)
        {
            var insert = false;

            // Ensure equations are inserted by sequence id order for efficiency
            // Any equations that already exist will be skipped
            foreach (var equationM in this.InsertEquationToTreeViewFullThrottle(newItems))
            {
                insert = true;
                // The equation is marked as inserted before its view model is built. The handlers
                // attached next are removed again in ResetEquation and RemoveEquationFromTreeView.
                this.equationIsInserted.Add(equationM);
                var equationViewModel = this.CreateEquationViewModel(equationM);
                this.SetEquationMPropertyChanged(equationM);
                this.SetEquationMEquationElementsCollectionChanged(equationM);
                this.InserEquationElementTreeView(equationM, equationViewModel);
            }

            return insert;
        }

        private void SetEquationMEquationElementsCollectionChanged(IEquation equationM)
        {
            equationM.EquationElements.CollectionChanged += this.EquationElementsCollectionChanged;
        }

        private void SetEquationMPropertyChanged(IEquation equationM)
        {
            equationM.PropertyChanged += this.EquationPropertyChanged;
        }

        /// <summary>
        /// Special filter to ensure equations are inserted by sequence id order for efficiency. Any equations that already exist will be skipped
        /// </summary>
        /// <param name="newItems">The new equations added to the treeview</param>
        private IEnumerable<IEquation> InsertEquationToTreeViewFullThrottle(IList newItems)
        {
            // Example: newItems with SequenceIds 5, 2 and 9, where 9 is already inserted, yields 2
            // then 5. Appending in ascending order keeps CreateEquationViewModel on its cheap
            // append path.
            var items = newItems.OfType<IEquation>().Where(e => !this.equationIsInserted.Contains(e)).OrderBy(i => i.SequenceId);
            return items;
        }

        /// <summary>
        /// Create IEquation view model inside the RootEquations.
        /// </summary>
        /// <param name="equation">IEquation model</param>
        /// <returns>IEquation view model</returns>
        public EquationViewModel CreateEquationViewModel(IEquation equation)
        {
            this.InsertRootEquationsTreeView();
            var newEquationVM = this.context.Factory.GetFromEquation(equation);
            // If the list is empty or its last SequenceId is not greater than the new one, the
            // view model is appended. Otherwise the scan stops at the first child whose id is not
            // smaller. Example: children 1, 4, 7 and new 5 give index 2, so the list becomes 1, 4,
            // 5, 7. The scan always ends because the last child's id is known to be larger.
            if (this.rootEquationsViewModel.ChildrenEquations.Count > 0 && this.rootEquationsViewModel.ChildrenEquations[this.rootEquationsViewModel.ChildrenEquations.Count - 1].SequenceId > newEquationVM.SequenceId)
            {
                var index = 0;
                while (this.rootEquationsViewModel.ChildrenEquations[index].SequenceId < newEquationVM.SequenceId)
                {
                    index++;
                }

                this.rootEquationsViewModel.ChildrenEquations.Insert(index, newEquationVM);
            }
            else
            {
                this.rootEquationsViewModel.ChildrenEquations.Add(newEquationVM);
            }

            return newEquationVM;
        }

        private void InserEquationElementTreeView(IEquation equationM, EquationViewModel equationViewModel)
        {
            // Only comp-list equations get element children, sorted by Index. Elements that arrive
            // later through EquationElementsCollectionChanged are appended at the end instead.
            if (equationM.IsCompList)
            {
                equationViewModel.EquationChildren.AddRange(
                    equationM.EquationElements.OrderBy(item => item.Index).Select(context.Factory.GetFromEquationElement));
            }
        }

        /// <summary>
        /// Insert the IEquation into the Treeview.
        /// </summary>
        public void InsertRootEquationsTreeView()
        {
            // A new root is built from the node only when the collection is empty; otherwise the
            // existing rootEquationsViewModel is reused.
            if (this.simManagerRootEquationViewModels.Count == 0)
            {
                this.rootEquationsViewModel = context.Factory.GetRootEquation(context.Node);
                this.simManagerRootEquationViewModels.Add(this.rootEquationsViewModel);
            }
        }

        private EquationViewModel GetEquationViewModel(IEquation equation)
        {
            // Returns null before any root has been created, so the element handlers then do
            // nothing.
            if (this.rootEquationsViewModel == null)
            {
                return null;
            }

            // find the equationViewModel to remove
            return this.rootEquationsViewModel.ChildrenEquations.FirstOrDefault(equationViewModel => equationViewModel != null && equation.Name == equationViewModel.Name);
        }

        private void EquationElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; other actions such as Reset or Replace are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddEquationElement(e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.RemoveEquationElement(e.OldItems);
                    break;
            }
        }

        private void AddEquationElement(IEnumerable newItems)
        {
            foreach (var equationElement in newItems)
            {
                // The element's Owner equation is looked up by name. Elements whose owner has no
                // view model are dropped.
                var equationViewModel = this.GetEquationViewModel(((IEquationElement)equationElement).Owner);
                if (equationViewModel != null)
                {
                    this.CreateEquationViewViewModel((IEquationElement)equationElement, equationViewModel);
                }
            }
        }

        private void CreateEquationViewViewModel(IEquationElement equationElement, EquationViewModel equationViewModel)
        {
            var equationElementViewModel = context.Factory.GetFromEquationElement(equationElement);
            equationViewModel.EquationChildren.Add(equationElementViewModel);
        }

        private void RemoveEquationElement(IList removedItems)
        {
            foreach (var equationElement in removedItems)
            {
                var equationViewModel = this.GetEquationViewModel(((IEquationElement)equationElement).Owner);
                if (equationViewModel != null)
                {
                    RemoveEquationElementsFromCollection(equationViewModel, (IEquationElement)equationElement);
                }
            }
        }

        private static void RemoveEquationElementsFromCollection(EquationViewModel equationViewModel, IEquationElement element)
        {
            // The element view model is found by its model's Name and cleaned up before it is
            // removed.
            var elementVM = equationViewModel.EquationChildren.FirstOrDefault(a => a.EquationElementModel.Name == element.Name);
            if (elementVM != null)
            {
                elementVM.CleanUp();
                equationViewModel.EquationChildren.Remove(elementVM);
            }
        }

        /// <summary>
        /// Set up the subscription to IEquations in the INode in context.
        /// </summary>
        public override void SubscribeToCollection()
        {
            // Calling this twice without UnsubscribeToCollection attaches the handler twice, so
            // each change would then be processed twice.
            this.context.Node.Equations.CollectionChanged += this.EquationsCollectionChanged;
        }

        /// <summary>
        /// Stop the subscription to IEquations in the INode in context.
        /// </summary>
        public override void UnsubscribeToCollection()
        {
            this.context.Node.Equations.CollectionChanged -= this.EquationsCollectionChanged;
        }

        /// <summary>
        /// Return a collection of IEquation view models.
        /// </summary>
        public override IEnumerable GetCollection()
        {
            return this.simManagerRootEquationViewModels;
        }

        /// <summary>
        /// Insert a List of IEquation into the Treeview.
        /// </summary>
        public override bool InsertToTreeView()
        {
            // InsertToTreeView adds the equations that are not yet inserted. It then subscribes
            // points for the whole collection, but only for a flowsheet or an expanded node.
            var insert = this.InsertEquationToTreeView(context.Node.Equations);
            this.SubscribeEquationsIData(context.Node.Equations);
            return insert;
        }

        /// <summary>
        /// Subscribe the equation IData.
        /// </summary>
        private void SubscribeEquationsIData(IEnumerable newItems)
        {
            if (context.Node is IFlowsheet || context.IsExpanded)
            {
                foreach (var newItem in newItems.OfType<IEquation>())
                {
                    this.monitoringService.GenericSubscribeIDataPoints(newItem);
                }
            }
        }

        /// <summary>
        /// Un subscribe the equations IData.
        /// </summary>
        public override void UnSubscribeIData()
        {
            // Unsubscribes every equation of the node whether or not it is expanded. View models
            // and handlers stay in place.
            foreach (var equation in this.context.Node.Equations)
            {
                this.monitoringService.GenericUnsubscribeIDataPoints(equation);
            }
        }
        #endregion
    }
}
