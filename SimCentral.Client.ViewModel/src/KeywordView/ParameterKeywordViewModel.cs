/*
 * Shows one parameter as a single grid row and, for non-scalar parameters, keeps a server monitor
 * on its set values while the parameter is shown. Initialize sets up the monitor, wraps the
 * parameter in a ParameterViewModel and copies its name. CleanUp removes the monitor and the row.
 * Both methods use the same IsScalar test on the same parameter, so the monitor set up for a
 * parameter is released for that same parameter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixvoto.Utilities.IBrowse;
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
    public class ParameterKeywordViewModel : KeywordViewModelBase
    {
        private IParameter currentParameter;
        private readonly IClientDataModel clientDataModel;
        private readonly IMonitoringService monitoringService;
        public ObservableCollection<IGridDataItem> Parameters => parameterViewModels;

        public ParameterViewModel SelectedParameter
        {
            get
            {
                // Returns the first row, which is the one Initialize adds, or null before any load
                // and after CleanUp.
                if (parameterViewModels.Any())
                {
                    // The cast holds because Initialize only adds ParameterViewModel rows.
                    return (ParameterViewModel) parameterViewModels[0];
                }
                return null;
            }
        }

        public object SelectedItem { get; set; }
        /// <summary>
        /// Name of the currently selected parameter
        /// </summary>
        public string Name { get; set; }

        private readonly ObservableCollection<IGridDataItem> parameterViewModels = new ObservableCollection<IGridDataItem>();

        //Constructor
        public ParameterKeywordViewModel(IClientDataModel clientDataModel, IMonitoringService monitoringService)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            this.clientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
        }

        protected internal override IReadOnlyCollection<IPreferenceProcessor> GetCollection()
        {
            // Snapshot of the rows, cast to IPreferenceProcessor for the base class.
            return parameterViewModels.Cast<IPreferenceProcessor>().ToList();
        }

        /// <summary>  
        /// Populates all resources.  
        /// </summary>  
        protected internal override void Initialize(object simObject)
        {
            // Arguments that are not an IParameter add no monitor and no row, and leave Name as it
            // was.
            currentParameter = simObject as IParameter;
            if (currentParameter != null)
            {
                // Scalar parameters get no ParameterSetValues monitor. Non-scalar ones are
                // monitored before their row is built.
                if (!currentParameter.IsScalar)
                {
                    monitoringService.GenericSetupMonitorForObject(currentParameter,
                        IBrowseMonitors.ParameterSetValues);
                    
                }
                ParameterViewModel parameterViewModel = new ParameterViewModel(currentParameter, clientDataModel, monitoringService);
                parameterViewModels.Add(parameterViewModel);
                Name = currentParameter.Name;
            }
        }


        public override void CleanUp()
        {
            Name = string.Empty;
            if (currentParameter != null)
            {
                base.CleanUp();
                // currentParameter is still set at this point, so the unsubscribe matches the
                // monitor from Initialize. It is cleared only afterwards.
                if (!currentParameter.IsScalar)
                {
                    monitoringService.GenericUnsubscribeMonitorForObject(currentParameter,
                        IBrowseMonitors.ParameterSetValues);
                    
                }
                currentParameter = null;
                parameterViewModels.Clear();
            }

        }

    }
}
