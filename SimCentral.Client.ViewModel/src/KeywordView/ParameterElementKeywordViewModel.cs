/*
 * Shows one parameter element as a single grid row. Initialize wraps the element in a
 * ParameterElementViewModel, adds it to the Parameters collection and copies the element's name.
 * CleanUp releases the base resources and empties the collection. Initialize does not clear the
 * collection first, so CleanUp is expected between two loads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.Parameters;

namespace SimCentral.Client.ViewModel.KeywordView
{
    public class ParameterElementKeywordViewModel : KeywordViewModelBase
    {
        private IParameterElement currentParameterElement;
        private readonly IClientDataModel clientDataModel;
        private readonly IMonitoringService monitoringService;
        public ObservableCollection<IGridDataItem> Parameters => parameterElementViewModels;

        /// <summary>
        /// Name of the currently selected parameter element
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Bound through Parameters. It is created once and only ever emptied, so bindings to it
        /// stay valid across loads.
        /// </summary>
        private readonly ObservableCollection<IGridDataItem> parameterElementViewModels = new ObservableCollection<IGridDataItem>();

        //Constructor
        public ParameterElementKeywordViewModel(IClientDataModel clientDataModel, IMonitoringService monitoringService)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            this.clientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
        }

        protected internal override IReadOnlyCollection<IPreferenceProcessor> GetCollection()
        {
            // Snapshot of the rows, where the cast needs each row to implement
            // IPreferenceProcessor.
            return parameterElementViewModels.Cast<IPreferenceProcessor>().ToList();
        }

        /// <summary>  
        /// Populates all resources.  
        /// </summary>  
        protected internal override void Initialize(object simObject)
        {
            // Any other object type leaves the element null, the collection untouched and Name
            // unchanged.
            currentParameterElement = simObject as IParameterElement;
            if (currentParameterElement != null)
            {
                
                ParameterElementViewModel parameterElementViewModel = new ParameterElementViewModel(currentParameterElement, clientDataModel, monitoringService, -1);
                parameterElementViewModels.Add(parameterElementViewModel);
                Name = currentParameterElement.Name;
            }
        }


        public override void CleanUp()
        {
            // Name is reset even when nothing was loaded, while the rest of the cleanup runs only
            // for a loaded element.
            Name = string.Empty;
            if (currentParameterElement != null)
            {
                base.CleanUp();
                currentParameterElement = null;
                parameterElementViewModels.Clear();
            }

        }
    }
}
