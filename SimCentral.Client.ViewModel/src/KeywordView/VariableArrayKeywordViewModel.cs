/*
 * Holds a single non-scalar (array) variable for the keyword view. Initialize starts generic
 * monitoring, wraps the variable in a VariableViewModel exposed as SelectedVariable, copies its
 * name and listens for its property changes. The handler keeps Name current and re-raises every
 * change on this view model. CleanUp undoes the subscriptions and monitoring, and GetCollection
 * hands preference changes to the single wrapped variable.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Variables;

namespace SimCentral.Client.ViewModel.KeywordView
{
    public class VariableArrayKeywordViewModel : KeywordViewModelBase
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IMonitoringService monitoringService;

        public object SelectedItem { get; set; }

        public VariableViewModel SelectedVariable { get; set; }

        public string Name { get; set; }

        public Variable CurrentVariable { get; private set; }

        public VariableArrayKeywordViewModel(IClientDataModel clientDataModel, IMonitoringService monitoringService)
        {
            clientDataModel.ThrowIfNullArgument(nameof (clientDataModel), "");
            this.clientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
        }

        /// <summary>
        /// Null when nothing is selected; otherwise a one-item array holding the selected variable.
        /// </summary>
        protected internal override IReadOnlyCollection<IPreferenceProcessor> GetCollection() =>
            this.SelectedVariable == null
                ? null
                : (IReadOnlyCollection<IPreferenceProcessor>) new IPreferenceProcessor[]{this.SelectedVariable};

        protected internal override void Initialize(object simObject)
        {
            this.CurrentVariable = simObject as Variable;

            // Scalar variables get no row here; CurrentVariable stays set to the scalar, but
            // SelectedVariable is never assigned.
            if (this.CurrentVariable == null || this.CurrentVariable.IsScalar)
                return;
            monitoringService.GenericSetupMonitorForObject(CurrentVariable);
            var variableViewModel = new VariableViewModel(CurrentVariable, this.clientDataModel, this.monitoringService);
            this.SelectedVariable =variableViewModel;
            Name =CurrentVariable.
                Name;
            // The handler is attached through the view model's Variable; CleanUp detaches it both
            // there and on CurrentVariable.
            variableViewModel.Variable.PropertyChanged +=VariablePropertyChanged;
        }

        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is Variable variable && e.PropertyName.Equals(nameof (Name), StringComparison.Ordinal))
                this.Name = variable.Name;
            // Every change, not only a rename, is re-raised with the same arguments.
            OnPropertyChanged(e);
        }

        public override void CleanUp()
        {
            // Returns without doing anything unless Initialize fully ran; after a scalar was
            // passed in, SelectedVariable is null, so this returns and CurrentVariable keeps the
            // scalar.
            if (this.CurrentVariable == null || this.SelectedVariable == null)
                return;
            base.CleanUp();
            Name = string.Empty;
            // Change events are unsubscribed only while the variable still belongs to a
            // simulation.
            if (this.SelectedVariable.Variable.Sim != null)
                this.SelectedVariable.UnSubscribeChangeEvents();
            SelectedVariable.Variable.PropertyChanged -= VariablePropertyChanged;
            this.SelectedVariable = null;
            CurrentVariable.PropertyChanged -= VariablePropertyChanged;
            monitoringService.GenericUnsubscribeMonitorForObject(CurrentVariable);
            this.CurrentVariable = null;
        }
    }
}
