/*
 * Keeps a flat, SequenceId-ordered list of parameter view models for the context node, and
 * non-scalar parameters get element children. It follows the same insert, remove and reset flow as
 * the equation provider, but with differences. A SequenceId change triggers a rebuild only while
 * the node is expanded. Adds are skipped while the sim is loading and the node is collapsed.
 * Element points are subscribed and unsubscribed depending on IsExpanded alone. Elements added
 * later are placed at their Index. The parameterIsInserted set is shared by insertion and every
 * removal path so that no parameter is shown twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using static Ixvoto.Utilities.Utilities.Extensions;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.SimManager
{
    /// <summary>
    /// Concrete class for Parameter Provider in Sim Manager
    /// </summary>
    public class SimManagerModelParameterProvider : SimManagerModelBaseProvider
    {
        #region Fields
        /// <summary>
        /// These are the top-level items returned by GetCollection; they are not nested under a
        /// root.
        /// </summary>
        private readonly ObservableCollection<ParameterViewModel> simManagerParameterViewModels;
        private readonly ISimManagerNode<IModel> context;
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Holds parameters that already have a view model. Inserts filter against it, and every
        /// removal path takes the parameter out again.
        /// </summary>
        private readonly HashSet<IParameter> parameterIsInserted = new HashSet<IParameter>();
        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context"> ModelNodeViewModel</param>
        /// <param name="monitoringService">Service used to un/subscribe IData points</param>
        public SimManagerModelParameterProvider(ISimManagerNode<IModel> context, IMonitoringService monitoringService)
        {
            context.ThrowIfNullArgument(nameof(context), string.Empty);
            this.context = context;
            this.monitoringService = monitoringService;
            simManagerParameterViewModels = new ObservableCollection<ParameterViewModel>();
        }
        #endregion
        #region Methods

        /// <summary>
        /// Only items whose parameter EOType is "Parameter" are torn down: handlers are detached,
        /// the parameter leaves the set, its points are unsubscribed and its view model is cleaned
        /// up. Null items are skipped.
        /// </summary>
        private void ResetParameters()
        {
            var parametersViewsToRemove = new List<ParameterViewModel>();
            foreach (var item in this.simManagerParameterViewModels)
            {
                if (item?.Parameter.EOType == "Parameter")
                {
                    this.UnsubscribeParameterEvents(item.Parameter);
                    item.Parameter.PropertyChanged -= this.ParameterPropertyChanged;
                    this.parameterIsInserted.Remove(item.Parameter);
                    this.monitoringService.GenericUnsubscribeIDataPoints(item.Parameter);
                    item.CleanUp();
                    parametersViewsToRemove.Add(item);
                }
            }

            // Removal happens in a second pass so that the collection being enumerated above is
            // not modified during enumeration.
            foreach (var item in parametersViewsToRemove)
            {
                this.simManagerParameterViewModels.Remove(item);
            }
        }

        private void RemoveParameterFromTreeView(IList removedItems)
        {
            // Handlers are detached for every removed parameter, even one that has no view model.
            foreach (var itemToRemove in removedItems.OfType<IParameter>())
            {
                this.UnsubscribeParameterEvents(itemToRemove);
                var viewModel = this.GetParameterViewModel(itemToRemove);
                if (viewModel != null)
                {
                    this.parameterIsInserted.Remove(itemToRemove);
                    // Points were only subscribed for flowsheets or while expanded, so
                    // unsubscribing and CleanUp happen only then.
                    if (context.Node is IFlowsheet || context.IsExpanded)
                    {
                        this.monitoringService.GenericUnsubscribeIDataPoints(itemToRemove);
                        viewModel.CleanUp();
                    }

                    this.simManagerParameterViewModels.Remove(viewModel);
                }
            }
        }

        private void UnsubscribeParameterEvents(IParameter parameter)
        {
            parameter.PropertyChanged -= this.ParameterPropertyChanged;
            parameter.ParameterElements.CollectionChanged -= this.ParameterElementsCollectionChanged;
        }

        private bool InsertParameterToTreeView(IList newItems)
        {
            var insert = false;
            // Parameters already in the set are skipped and the rest are taken in ascending
            // SequenceId order. Example: ids 3, 1 and 2, with 2 already inserted, yield 1 then 3.
            foreach (var parameter in newItems.OfType<IParameter>().Where(p => !parameterIsInserted.Contains(p)).OrderBy(item => item.SequenceId))
            {
                insert = true;
                parameterIsInserted.Add(parameter);
                parameter.PropertyChanged += this.ParameterPropertyChanged;
                parameter.ParameterElements.CollectionChanged += this.ParameterElementsCollectionChanged;
                this.CreateAndAddParameterViewModel(parameter);
            }

            return insert;
        }

        /// <summary>
        /// Insert the parmeter view model into the sim manager tree. A Parmeter With sequnce id order.
        /// </summary>
        /// <param name="parameter">The parameter to insert into tree</param>
        private void CreateAndAddParameterViewModel(IParameter parameter)
        {
            var parameterViewModel = this.context.Factory.GetFromParameter(parameter);
            // The view model is appended unless the last item has a larger SequenceId. In that
            // case the scan stops at the first item whose id is not smaller. Example: ids 10, 20,
            // 30 and a new 20 give index 1, so the new item goes before the existing 20.
            if (this.simManagerParameterViewModels.Count > 0 && this.simManagerParameterViewModels[this.simManagerParameterViewModels.Count - 1].SequenceId > parameterViewModel.SequenceId)
            {
                var index = 0;
                while (this.simManagerParameterViewModels[index].SequenceId < parameterViewModel.SequenceId)
                {
                    index++;
                }

                this.simManagerParameterViewModels.Insert(index, parameterViewModel);
            }
            else
            {
                this.simManagerParameterViewModels.Add(parameterViewModel);
            }

            if (!parameter.IsScalar)
            {
                this.InsertParameterElement(parameterViewModel, parameter);
            }
        }

        private void InsertParameterElement(ParameterViewModel parameterViewModel, IParameter parameter)
        {
            // Element view models are ordered by the SequenceId of each element's Owner.
            parameterViewModel.ParameterChildren.AddRange(
                parameter.ParameterElements
                    .OrderBy(a => a.Owner.SequenceId)
                    .Select(this.context.Factory.GetFromParameterElement));
        }

        private void ParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unlike the equation provider, this rebuild happens only while the node is expanded;
            // being a flowsheet alone is not enough.
            if (e.PropertyName == nameof(ISequencible.SequenceId) && context.IsExpanded)
            {
                this.ResetParameters();
                this.InsertParameterToTreeView(context.Node.Parameters);
                this.SubscribeParametersIData(context.Node.Parameters);
            }
        }

        private void ParametersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Skipped parameters are not added to the set, so a later InsertToTreeView
                    // still inserts them.
                    if (this.context.Node.Sim.IsLoading && !this.context.IsExpanded)
                    {
                        return;
                    }

                    this.InsertParameterToTreeView(e.NewItems);
                    // Points are subscribed for all of the node's parameters and their elements,
                    // not just the new items.
                    this.SubscribeParametersIData(context.Node.Parameters);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveParameterFromTreeView(e.OldItems);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    this.ResetParameters();
                    break;
            }
        }

        private ParameterViewModel GetParameterViewModel(ISimObject parameter)
        {
            // Takes an ISimObject so that an element's Owner can be passed in. The first view
            // model with the same Name wins.
            return this.simManagerParameterViewModels.FirstOrDefault(a => a != null && parameter.Name == a.Name);
        }

        private void ParameterElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddParameterElement(e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.RemoveParameterElement(e.OldItems);
                    break;
            }
        }

        private void AddParameterElement(IEnumerable newItems)
        {
            foreach (IParameterElement parameterElement in newItems)
            {
                var parameterViewModel = this.GetParameterViewModel(parameterElement.Owner);
                if (parameterViewModel != null)
                {
                    this.CreateParameterViewViewModel(parameterElement, parameterViewModel);
                    // Element points here depend only on IsExpanded; the flowsheet case used in
                    // SubscribeParametersIData is not checked.
                    if (context.IsExpanded)
                    {
                        this.monitoringService.GenericSubscribeIDataPoints(parameterElement);
                    }
                }
            }
        }

        private void CreateParameterViewViewModel(IParameterElement parameterElement, ParameterViewModel parameterViewModel)
        {
            var parameterElementViewModel = context.Factory.GetFromParameterElement(parameterElement);
            // The element view model is inserted at the element's own Index. If that insert throws
            // for any reason, it is appended at the end instead.
            try
            {
                parameterViewModel.ParameterChildren.Insert(parameterElement.Index, parameterElementViewModel);
            }
            catch (Exception)
            {
                parameterViewModel.ParameterChildren.Add(parameterElementViewModel);
            }
        }

        private void RemoveParameterElement(IEnumerable removedItems)
        {
            foreach (IParameterElement parameterElement in removedItems)
            {
                var parameterViewModel = this.GetParameterViewModel(parameterElement.Owner);
                if (parameterViewModel != null)
                {
                    this.RemoveParameterElementViewModelsFromCollection(parameterViewModel, parameterElement);
                }
            }
        }

        private void RemoveParameterElementViewModelsFromCollection(ParameterViewModel parameterViewModel, IParameterElement element)
        {
            // The element view model is matched by Name. Its points are unsubscribed only when the
            // node is expanded, which mirrors AddParameterElement.
            var elementVM = parameterViewModel.ParameterChildren.FirstOrDefault(a => a.ParameterElementModel.Name == element.Name);
            if (elementVM != null)
            {
                if (context.IsExpanded)
                {
                    this.monitoringService.GenericUnsubscribeIDataPoints(element);
                }

                elementVM.CleanUp();
                parameterViewModel.ParameterChildren.Remove(elementVM);
            }
        }

        /// <summary>
        /// Set up the subscription to IParameters in the INode in context.
        /// </summary>
        public override void SubscribeToCollection()
        {
            // Each call attaches another handler, so calls should be paired with
            // UnsubscribeToCollection.
            this.context.Node.Parameters.CollectionChanged += this.ParametersCollectionChanged;
        }

        /// <summary>
        /// Stop the subscription to IParameters in the INode in context.
        /// </summary>
        public override void UnsubscribeToCollection()
        {
            this.context.Node.Parameters.CollectionChanged -= this.ParametersCollectionChanged;
        }

        /// <summary>
        /// Return a Collection on IParameters  view models.
        /// </summary>
        public override IEnumerable GetCollection()
        {
            return this.simManagerParameterViewModels;
        }

        /// <summary>
        /// Insert a List of IParameters into the Treeview.
        /// </summary>
        public override bool InsertToTreeView()
        {
            // Inserts the parameters not yet shown and returns true if any were added. It then
            // subscribes points for all parameters, but only for a flowsheet or an expanded node.
            var insert = this.InsertParameterToTreeView(context.Node.Parameters);
            this.SubscribeParametersIData(context.Node.Parameters);
            return insert;
        }

        /// <summary>
        /// Process the preference changed messages
        /// </summary>
        /// <param name="args">Preferences changed param</param>
        public override void ProcessPreferenceChanged(PreferencesChangedEventArguments args)
        {
            // Only the top-level parameter view models receive the preference change.
            foreach (var item in this.simManagerParameterViewModels)
            {
                item.ProcessPreferenceChanged(args);
            }
        }

        /// <summary>
        /// Subscribe the parameters IData value.
        /// </summary>
        private void SubscribeParametersIData(IEnumerable newItems)
        {
            // Each parameter is subscribed first, then each of its elements.
            if (context.Node is IFlowsheet || context.IsExpanded)
            {
                foreach (var newItem in newItems.OfType<IParameter>())
                {
                    this.monitoringService.GenericSubscribeIDataPoints(newItem);
                    foreach (var parameterElement in newItem.ParameterElements)
                    {
                        this.monitoringService.GenericSubscribeIDataPoints(parameterElement);
                    }
                }
            }
        }

        /// <summary>
        /// Un subscribe the parameters IData.
        /// </summary>
        public override void UnSubscribeIData()
        {
            // Elements are unsubscribed before their parameter, for every parameter of the node
            // whether or not it is expanded. View models and handlers stay in place.
            foreach (var parameter in this.context.Node.Parameters)
            {
                foreach (var parameterElement in parameter.ParameterElements)
                {
                    this.monitoringService.GenericUnsubscribeIDataPoints(parameterElement);
                }

                this.monitoringService.GenericUnsubscribeIDataPoints(parameter);
            }
        }
        #endregion
    }
}
