/*
 * Holds one variable element for the keyword view and exposes it as a single
 * VariableElementViewModel row in VariableElements. GetCollection passes that row on for
 * preference changes. Name is taken from the row view model and refreshed when the element is
 * renamed, and every property change of the element is re-raised here. CleanUp clears the name,
 * detaches the handler, empties the rows and forgets the element.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Variables;

namespace SimCentral.Client.ViewModel.KeywordView
{
    public class VariableElementKeywordViewModel : KeywordViewModelBase
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IMonitoringService monitoringService;
        private VariableElement currentVariableElement;
        private readonly ObservableCollection<IGridDataItem> variableElementViewModel = new ObservableCollection<IGridDataItem>();

        public VariableElementKeywordViewModel(
            IClientDataModel clientDataModel,
            IMonitoringService monitoringService)
        {
            clientDataModel.ThrowIfNullArgument(nameof (clientDataModel), "");
            this.clientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
        }

        public ObservableCollection<IGridDataItem> VariableElements => this.variableElementViewModel;

        public VariableElement VariableElement => this.currentVariableElement;

        public string Name { get; set; }

        protected internal override IReadOnlyCollection<IPreferenceProcessor> GetCollection() =>
            this.variableElementViewModel.Cast<IPreferenceProcessor>().ToList<IPreferenceProcessor>();

        protected internal override void Initialize(object simObject)
        {
            this.currentVariableElement = simObject as VariableElement;

            if (currentVariableElement == null)
                return;
            var variableElementViewModel = new VariableElementViewModel(this.currentVariableElement,
                this.clientDataModel, this.monitoringService);
            // CleanUp empties the collection, so Initialize following CleanUp leaves exactly one
            // row.
            this.variableElementViewModel.Add(variableElementViewModel);
            // Name comes from the view model rather than the element itself; the rename handler
            // reads it the same way.
            Name = variableElementViewModel.Name;
            VariableElement.PropertyChanged +=VariableElementPropertyChanged;
        }

        public override void CleanUp()
        {
            // Returns early when no element is held, so a second call does nothing.
            if (this.currentVariableElement == null)
                return;
            this.Name = string.Empty;
            base.CleanUp();
            VariableElement.PropertyChanged -= VariableElementPropertyChanged;
            this.variableElementViewModel.Clear();
            this.currentVariableElement = null;
        }

        private void VariableElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is VariableElement variableElement && e.PropertyName.Equals(nameof (Name), StringComparison.Ordinal))
            {
                // A temporary view model is built only to read the new name and is not added to
                // VariableElements.
                var variableElementViewModel = new VariableElementViewModel
                    (variableElement, this.clientDataModel, this.monitoringService);
                Name = variableElementViewModel.Name;
            }
            // Every change, not only a rename, is re-raised with the same arguments.
            OnPropertyChanged(e);
        }
    }
}
