/*
 * Backs the simulation-template list by exposing the data model's template collection and its
 * default template. Its commands toggle the model's ActivateSimulationTemplate flag, set the
 * default template, or create a simulation from a template. All of this state lives in
 * ClientDataModel. The view model itself holds only the commands, which the constructor builds
 * once through InitializeCommands.
 */
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.SimulationTemplates
{
   public class SimulationTemplateViewModel : DataModelViewModelBase
   {
      #region CONSTRUCTORS
      public SimulationTemplateViewModel(IClientDataModel clientDataModel) : base(clientDataModel)
      {
         InitializeCommands();
      }
      #endregion

      #region COMMANDS

      public ICommand ActivateSimulationTemplateCommand { get; private set; }
      public ICommand DeactivateSimulationTemplateCommand { get; private set; }
      public ICommand CreateSimulationCommand { get; private set; }
      public ICommand SetDefaultSimulationTemplateCommand { get; private set; }

      public SimulationTemplate DefaultSimulationTemplate
      {
         get
         {
            return ClientDataModel.DefaultSimulationTemplate;
         }
         set
         {
            // Comparing against the model's current value skips a redundant write and notification
            // when the same template is assigned again.
            if (DefaultSimulationTemplate != value)
            {
               ClientDataModel.DefaultSimulationTemplate = value;
               // The helper asserts that the value is non-null, so assigning null trips that
               // assertion after the model has already been written.
               ExecuteSetSelectedSimulationTemplate(value);
               OnPropertyChanged(nameof(DefaultSimulationTemplate));
            }
         }
      }

      public ObservableCollection<SimulationTemplate> SimulationTemplates
      {
         get
         {
            // Returns the model's own collection, so additions and removals made there reach bound
            // views through its collection-change events.
            return ClientDataModel.SimulationTemplates.Templates;
         }
      }

      #endregion

      #region PRIVATE METHODS
      private void InitializeCommands()
      {
         // Enabled only for a non-null template. Unlike the property setter, this path writes the
         // model without raising a DefaultSimulationTemplate change notification from this view
         // model.
         SetDefaultSimulationTemplateCommand = new DelegateCommand<SimulationTemplate>(ExecuteSetSelectedSimulationTemplate, CanExecuteSetSelectedSimulationTemplate);

         ActivateSimulationTemplateCommand = new DelegateCommand(ExecuteActivateSimulationTemplate, CanExecuteActivateSimulationTemplate);

         // Deactivate shares the always-true check, so both toggles stay enabled whatever the
         // flag's current state.
         DeactivateSimulationTemplateCommand = new DelegateCommand(ExecuteDeactivateSimulationTemplate, CanExecuteActivateSimulationTemplate);

         CreateSimulationCommand = new DelegateCommand<SimulationTemplate>(ExecuteCreateSimulation);
      }

      private void ExecuteDeactivateSimulationTemplate(object parameter)
      {
         ClientDataModel.ActivateSimulationTemplate = false;
      }

      private void ExecuteCreateSimulation(SimulationTemplate template)
      {
         // The activation flag is cleared before the simulation is created. A null template passes
         // a null id through the conditional access.
         ClientDataModel.ActivateSimulationTemplate = false;

         SimulationUtilities.CreateSimulation(ClientDataModel, template?.Id);
      }

      private static bool CanExecuteActivateSimulationTemplate(object parameter)
      {
         return true;
      }

      private void ExecuteActivateSimulationTemplate(object parameter)
      {
         ClientDataModel.ActivateSimulationTemplate = true;
      }

      private void ExecuteSetSelectedSimulationTemplate(SimulationTemplate selectedSimulationTemplate)
      {
         AssertUtilities.IsNotNull(selectedSimulationTemplate);
         ClientDataModel.DefaultSimulationTemplate = selectedSimulationTemplate;
      }

      public static bool CanExecuteSetSelectedSimulationTemplate(object parameter)
      {
         return parameter != null;
      }
      #endregion
   }
}
