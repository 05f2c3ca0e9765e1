/*
 * Holds one scalar variable for the keyword view and exposes it as a single
 * VariableViewModelKeyWordView row in Variables, which GetCollection passes on for preference
 * changes. Name copies the variable's name and is updated when the variable raises a Name change;
 * all its property changes are re-raised here. CleanUp clears the name, detaches the handler,
 * forgets the variable and empties the rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Variables;

namespace SimCentral.Client.ViewModel.KeywordView
{
    public class VariableKeywordViewModel : KeywordViewModelBase
    {
        private Variable currentVariable;
        private readonly IClientDataModel clientDataModel;
        private readonly IMonitoringService monitoringService;

        public Variable Variable => this.currentVariable;

        public string Name { get; set; }

        private readonly ObservableCollection<IGridDataItem> variableViewModels =
            new ObservableCollection<IGridDataItem>();

        public ObservableCollection<IGridDataItem> Variables => this.variableViewModels;

        public VariableKeywordViewModel(IClientDataModel clientDataModel, IMonitoringService monitoringService)
        {
            clientDataModel.ThrowIfNullArgument(nameof (clientDataModel), "");
            this.clientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
        }

        protected internal override IReadOnlyCollection<IPreferenceProcessor> GetCollection() =>
            this.variableViewModels.Cast<IPreferenceProcessor>().ToList<IPreferenceProcessor>();

        protected internal override void Initialize(object simObject)
        {
            this.currentVariable = simObject as Variable;

            // Non-scalar variables get no row and no handler, but currentVariable is already
            // assigned, so Variable still returns them and CleanUp still runs its steps.
            if (this.currentVariable == null || !this.currentVariable.IsScalar)
                return;
            var variableViewModel = new VariableViewModelKeyWordView(this.currentVariable, this.clientDataModel, this.monitoringService);
            this.variableViewModels.Add(variableViewModel);
            Name = this.currentVariable.Name;
            Variable.PropertyChanged += VariablePropertyChanged;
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
            // Returns early when no variable is held, so a second call does nothing.
            if (this.currentVariable == null)
                return;
            Name = string.Empty;
            this.currentVariable.PropertyChanged -= VariablePropertyChanged;
            this.currentVariable = null;
            this.variableViewModels.Clear();
            // The base cleanup runs last here, after the rows are cleared.
            base.CleanUp();
        }
    }
}
