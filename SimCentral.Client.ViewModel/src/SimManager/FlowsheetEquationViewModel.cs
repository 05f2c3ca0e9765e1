/*
 * Adds flowsheet display controls to the equation view model: it can show or hide the name and
 * formula, toggle the equation's activity per simulation mode, and publish show or collapse
 * messages for the flowsheet view. Show, hide and mode changes are sent as update requests through
 * the owning flowsheet. Property changes first pass through the base handler, and then through a
 * per-type method map, so members marked with DependsOn can react to model changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.EventAggregation;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;
using DelegateCommand = Ixvoto.Utilities.ViewModel.DelegateCommand;

namespace SimCentral.Client.ViewModel.SimManager
{
    public class FlowsheetEquationViewModel : EquationViewModel
    {

        /// <summary>
        /// Built once per type in the static constructor and shared by all instances.
        /// EquationPropertyChanged passes each change to MappedMethodInvoke together with this map.
        /// </summary>
        private static readonly Dictionary<string, List<System.Reflection.MethodInfo>> MethodsMapping;

        private readonly IFlowsheetEquation flowsheetEquation;
        private readonly IMessageBus flowsheetEqnsEvent;

        static FlowsheetEquationViewModel()
        {
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<FlowsheetEquationViewModel>();
        }

        public FlowsheetEquationViewModel(IMonitoringService monitoringService, IFlowsheetEquation flowsheetEquation, IMessageBus flowsheetEqnsEvent) :
          base(monitoringService, flowsheetEquation)
        {
            this.flowsheetEqnsEvent = flowsheetEqnsEvent;
            this.flowsheetEquation = flowsheetEquation;

            // The commands take typed parameters: a bool for the show and hide toggles, and the
            // clicked menu item for SetMode.
            ShowHideNameCommand = new DelegateCommand<bool>(ShowHideName);
            ShowHideFormulaCommand = new DelegateCommand<bool>(ShowHideFormula);
            SetModeCommand = new DelegateCommand<MenuItem>(SetMode);
        }

        public bool IsNameHidden => this.flowsheetEquation.IsNameHidden;

        public bool IsFormulaHidden => this.flowsheetEquation.IsFormulaHidden;

        public ICommand ShowHideNameCommand { get; }

        public ICommand ShowHideFormulaCommand { get; }

        public ICommand SetModeCommand { get; }

        [DependsOn("IsActiveInProcessMode")]
        public bool IsActiveInProcessMode => flowsheetEquation.IsActiveInProcessMode;

        [DependsOn("IsActiveInDynamicsMode")]
        public bool IsActiveInDynamicsMode => flowsheetEquation.IsActiveInDynamicsMode;

        [DependsOn("IsActiveInFluidFlowMode")]
        public bool IsActiveInFluidFlowMode => flowsheetEquation.IsActiveInFluidFlowMode;

        public void ShowHideName(bool parameter)
        {
            var propertyToBeChanged = "IsNameHidden";
            // True is sent as "Y" and false as an empty string. The same value goes to the
            // adjustment query and to the update request.
            var valueForNameField = parameter ? "Y" : string.Empty;

            // The model works out the position adjustments for the name field. The owner must be
            // an IFlowsheet, or the cast throws InvalidCastException.
            var callbackActionParameters = this.flowsheetEquation.GetAdjustmentsForNameField(valueForNameField);
            ((IFlowsheet)(this.flowsheetEquation.Owner)).UpdatePlaceableObjectConfiguration(
                new List<IPlaceable> { this.flowsheetEquation },
                new List<double[]> { callbackActionParameters },
                propertyToBeChanged,
                valueForNameField);
        }

        public void ShowHideFormula(bool parameter)
        {
            var propertyToBeChanged = "IsFormulaHidden";
            var valueForNameField = parameter ? "Y" : string.Empty;

            // Works the same way as ShowHideName, but uses the formula field's adjustments and the
            // IsFormulaHidden property.
            var callbackActionParameters = this.flowsheetEquation.GetAdjustmentsForFormulaField(valueForNameField);
            ((IFlowsheet)(this.flowsheetEquation.Owner)).UpdatePlaceableObjectConfiguration(
                new List<IPlaceable> { this.flowsheetEquation },
                new List<double[]> { callbackActionParameters },
                propertyToBeChanged,
                valueForNameField);
        }

        public void SetMode(MenuItem menuItem)
        {
            // Spaces are stripped from the menu header so it can be parsed as a SimulationMode
            // name, for example "Fluid Flow" becomes "FluidFlow".
            var header = menuItem.Header.ToString().Replace(" ", string.Empty);
            // The requested state is the opposite of the item's current check state.
            var isChecked = !menuItem.IsChecked;
            var owner = (IFlowsheet)(this.flowsheetEquation.Owner);
            var selectedMode = Marshaler.ConvertStringToEnum<SimulationMode>(header);
            // The mode is turned into a model property name through
            // FlowsheetEquation.ModeToPropertyMapping, and an update is requested for this
            // equation only.
            owner.RequestServerUpdateForSelectedObjects(new List<ISimObject>() { this.flowsheetEquation }, SimCentral.Client.DataServices.DataModel.FlowsheetEquation.ModeToPropertyMapping[selectedMode], isChecked);
        }

        /// <summary>
        /// Marked as depending on IsHidden, so it is linked through the method map to that
        /// property's changes.
        /// </summary>
        [DependsOn("IsHidden")]
        public void ShowHideProperties()
        {
            // A hidden equation is collapsed. Otherwise only the header is shown when the name is
            // hidden, and both name and formula are shown when it is not. The message identifies
            // the equation by its SimName and Name.
            if (this.flowsheetEquation.IsHidden)
            {
                this.flowsheetEqnsEvent.Publish(new FlowsheetEquationMessage(this.flowsheetEquation.SimName, this.flowsheetEquation.Name, FlowsheetEquationAction.Collapse));
            }
            else
            {
                var action = this.flowsheetEquation.IsNameHidden
                    ? FlowsheetEquationAction.ShowHeader
                    : FlowsheetEquationAction.ShowNameAndFormula;

                this.flowsheetEqnsEvent.Publish(new FlowsheetEquationMessage(this.flowsheetEquation.SimName, this.flowsheetEquation.Name, action));
            }
        }


        protected override void EquationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first, so Name, the comp-list monitoring and the re-raised
            // notification are current before any mapped method runs.
            base.EquationPropertyChanged(sender, e);

            MappedMethodInvoke(MethodsMapping, e);
        }
    }
}
