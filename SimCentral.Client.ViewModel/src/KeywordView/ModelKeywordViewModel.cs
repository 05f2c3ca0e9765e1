/*
 * Shows a model's variables and parameters as grid rows and keeps them in step with the model, the
 * selected role and that role's favorites. Building rows, selection and row subscriptions are
 * handled by a VariablesAndParametersViewModelsContainer, and this class wires events around it.
 * Initialize loads a model and attaches handlers. A change of selected role, or of the role's
 * Favorites, runs RefreshKeyword, which detaches everything and calls Initialize again with the
 * same model. CleanUp detaches the same handlers and empties the rows, so no handler stays
 * attached when the view model is reused.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.Parameters;
using SimCentral.Client.ViewModel.Variables;

namespace SimCentral.Client.ViewModel.KeywordView
{
    public class ModelKeywordViewModel : KeywordViewModelBase,IVariableAndParameterGridViewModel
    {
        /// <summary>
        /// Holds the current model, the role and the rows, and every grid command below is passed
        /// straight to it.
        /// </summary>
        private readonly VariablesAndParametersViewModelsContainer state;
        private readonly IClientDataModel clientDataModel;

        //Constructor
        public ModelKeywordViewModel(IClientDataModel clientDataModel, IMonitoringService monitoringService)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            state = new VariablesAndParametersViewModelsContainer(clientDataModel, false, monitoringService);

            this.clientDataModel = clientDataModel;
        }


        /// <summary>
        /// Name of the currently selected model
        /// </summary>
        public string Name { get; set; }


        public IModel CurrentModel => state.CurrentModel;

        public ObservableCollection<IGridDataItem> VariablesAndParameters => state.VariablesAndParameters;

        public object SelectedItem { get; set; }
        
        //Called by insert variable element command
        public void InsertAllVariableElements(IVariable variable)
        {
            state.InsertAllVariableElements(variable);
        }

        //Called by remove variable element command
        public void RemoveAllVariableElements(IVariable variable)
        {
            state.RemoveAllVariableElements(variable);
        }


        //called by  insert parameter command
        public void InsertAllParameterElements(IParameter parameter)
        {
            state.InsertAllParameterElements(parameter);
        }

        //called by remove parameter command
        public void RemoveAllParameterElements(IParameter parameter)
        {
            state.RemoveAllParameterElements(parameter);
        }

        /// <summary>
        /// Elevated array submodel rows are not offered in this view, so both of these operations
        /// throw NotSupportedException.
        /// </summary>
        public void InsertElevatedArraySubmodelElements(IGridDataItem gridDataItem)
        {
            throw new NotSupportedException();
        }

        public void RemoveElevatedArraySubmodelElements(string arraySubmodelHeaderName)
        {
            throw new NotSupportedException();
        }

        protected internal override IReadOnlyCollection<IPreferenceProcessor> GetCollection()
        {
            // Every row must implement IPreferenceProcessor, or Cast throws InvalidCastException
            // at the first row that does not. The returned list is a snapshot, so later row
            // changes do not appear in it.
            return state.VariablesAndParameters.Cast<IPreferenceProcessor>().ToList();
        }

        /// <summary>  
        /// Populates all resources.  
        /// </summary>  
        protected internal override void Initialize(object simObject)
        {
            // A null or non-IModel argument leaves CurrentModel null, so nothing is loaded or
            // subscribed and a later CleanUp does nothing.
            state.CurrentModel = simObject as IModel;
            if (state.CurrentModel != null)
            {
                // Handlers are attached only when a model is present, which lets RefreshKeyword
                // and UnSubscribeCollectionChanges assume CurrentModel is not null.
                AttachEventsForFavorites();

                Name = CurrentModel.Name;

                state.AddParametersAndVariablesViewModels();

                if (state.CurrentModel != null)
                {
                    state.SubscribeCollectionChanges();
                    CurrentModel.PropertyChanged += ModelPropertyChanged;

                }
            }

        }

        private void AttachEventsForFavorites()
        {
            RegisterRoleEvent();
            clientDataModel.PropertyChanged += ResetSelectedRoleEvents;
        }

        /// <summary>
        /// On a role switch RefreshKeyword detaches the old role's handler before attaching the new
        /// role's; otherwise favorites changes on the previous role would still trigger refreshes.
        /// </summary>
        private void ResetSelectedRoleEvents(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(clientDataModel.SelectedRole))
            {
                RefreshKeyword();
            }
        }

        private void RegisterRoleEvent()
        {
            state.Role = clientDataModel.SelectedRole;
            // With no selected role, only the data-model handler is attached, and favorites
            // changes go unseen until the role changes.
            if (state.Role != null)
            {
                state.Role.PropertyChanged += RolePropertyChanged;
            }
        }

        private void RolePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(state.Role.Favorites))
            {
                RefreshKeyword();
            }
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every model change is forwarded as this view model's own change, before Name is
            // updated.
            OnPropertyChanged(e);
            if (!(sender is IModel simObject))
            {
                return;
            }

            if (e.PropertyName.Equals(nameof(Name),StringComparison.Ordinal))
            {
                // Name is copied after the forwarded event, so it is raised a second time and
                // listeners can read the new value.
                Name = simObject.Name;
                OnPropertyChanged(nameof(Name));
            }

        }


        /// <summary>
        /// The model is captured first because Initialize reassigns CurrentModel from its argument.
        /// The role, data-model, model and row handlers are removed before Initialize attaches them again,
        /// so each refresh keeps a single subscription.
        /// </summary>
        private void RefreshKeyword()
        {
            var currentModel = CurrentModel;
            FavoritesCleanUp();
            state.CleanSelectedVariableAndParameter();
            state.UnSubscribeVariableParameterChanges();
            UnSubscribeCollectionChanges();
            VariablesAndParameters.Clear();
            Initialize(currentModel);
        }



        public override void CleanUp()
        {
            // This guard keeps a second CleanUp, or one after an Initialize with no model, from
            // reaching UnSubscribeCollectionChanges with a null model.
            if (CurrentModel != null)
            {

                Name = string.Empty;
                FavoritesCleanUp();
                state.CleanSelectedVariableAndParameter();
                state.UnSubscribeVariableParameterChanges();
                UnSubscribeCollectionChanges();
                VariablesAndParameters.Clear();
                state.CurrentModel = null;
                SelectedItem = null;
            }

        }

        private void UnSubscribeCollectionChanges()
        {
           
            // Assumes CurrentModel is not null, and both callers run only with a model loaded.
            CurrentModel.PropertyChanged -= ModelPropertyChanged;
            
            state.UnSubscribeCollectionChanges();
            
        }
        private void FavoritesCleanUp()
        {
            if (state.Role != null)
            {
                state.Role.PropertyChanged -= RolePropertyChanged;
            }

            // The data-model handler is also removed here, so AttachEventsForFavorites can add it
            // again on the next Initialize without doubling it.
            clientDataModel.PropertyChanged -= ResetSelectedRoleEvents;
            // Role is cleared so that RegisterRoleEvent reads the newly selected role.
            state.Role = null;
        }
    }
}
