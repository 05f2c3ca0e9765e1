/*
 * Creates and caches one unit-of-measure cell per table variable, keyed by object id, and keeps
 * them in step with the active simulation's current UoM slate. When the slate name changes, it
 * moves slate monitoring from the old slate to the new one. When the client data model reports
 * OpenUomSlate, it refreshes every cached cell and raises UomChanged so subscribers re-read their
 * values. GetUnitForDataType answers only from cached cells, so a data type resolves to a unit
 * only after a cell for it exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixvoto.Utilities.ViewModel.Async;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.SimEditor.Table.ViewModel
{
    public class UomController : IUomController
    {
        private readonly ITableViewModel tableViewModel;
        private IClientDataModel clientDataModel;
        private ISimulation simulation;
        private IMonitoringService monitoringService;
        private readonly Dictionary<long, IUomCellViewModel> viewModels;
        private IUomSlate currentSlate;


        public UomController(ITableViewModel tableViewModel, IClientDataModel clientDataModel,
            IMonitoringService monitoringService)
        {
            tableViewModel.ThrowIfNullArgument(nameof(tableViewModel));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            monitoringService.ThrowIfNullArgument(nameof(monitoringService));

            this.tableViewModel = tableViewModel;
            this.clientDataModel = clientDataModel;
            // ActiveSimulation is read once; the controller listens to this simulation for its
            // whole lifetime.
            simulation = clientDataModel.ActiveSimulation;
            this.monitoringService = monitoringService;

            viewModels = new Dictionary<long, IUomCellViewModel>();
            
            // The slate is set before any subscription; currentSlate is still null here, so the
            // unregister step inside does nothing.
            UpdateCurrentSlate();
            simulation.PropertyChanged += SimulationPropertyChanged;
            this.clientDataModel.PropertyChanged += ClientDataModelPropertyChanged;
            
        }

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OpenUomSlate")
            {
                Refresh();
                OnUomChanged();
            }
        }

        public event EventHandler UomChanged;

        private void OnUomChanged()
        {
            UomChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSlateName")
            {
                var old = currentSlate;
                // Reference comparison; cells are refreshed and UomChanged raised here only when
                // the new current slate is null, which makes the cells fall back to internal
                // units.
                if (old != simulation.GetCurrentSlate())
                {
                    UpdateCurrentSlate();
                    if (currentSlate == null)
                    {
                        Refresh();
                        OnUomChanged();
                    }
                }
            }
        }

        private void UpdateCurrentSlate()
        {
            // The old slate must be unsubscribed before its reference is replaced, otherwise it
            // could no longer be reached to stop monitoring.
            UnregisterSlateEvents();
            currentSlate = simulation.GetCurrentSlate();
            RegisterSlateEvents();
        }

        private void RegisterSlateEvents()
        {
            if (currentSlate != null)
            {
                monitoringService.SetupMonitorForUomSlate(currentSlate);
            }
        }

        private void UnregisterSlateEvents()
        {
            if (currentSlate != null)
            {
                monitoringService.UnsubscribeForUomSlate(currentSlate);
            }
        }

        public string GetUnitForDataType(string dataType)
        {
            // Case-insensitive match in dictionary enumeration order: for a cell with DataType
            // "Pressure" and Unit "kPa", asking for "pressure" returns "kPa", and a type with no
            // cell returns "-".
            foreach (KeyValuePair<long, IUomCellViewModel> pair in viewModels)
            {
                if (pair.Value.DataType.Equals(dataType, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value.Unit;
                }
            }

            return "-";
        }

        public IUomCellViewModel GetViewModelForUom(ITableVariableParameter variable)
        {
            if (!Contains(variable.ObjectId))
            {
                // A new cell takes the slate current at this moment; later slate changes reach it
                // through Refresh.
                viewModels[variable.ObjectId] = new UomCellViewModel(tableViewModel, variable, clientDataModel, currentSlate);
            }
            return viewModels[variable.ObjectId];
        }

        internal bool Contains(long objectId)
        {
            return viewModels.ContainsKey(objectId);
        }

        private void Refresh()
        {
            foreach (IUomCellViewModel cellViewModel in viewModels.Values)
            {
                cellViewModel.RefreshCell(currentSlate);
            }
        }

        public void Dispose()
        {
            simulation.PropertyChanged -= SimulationPropertyChanged;
            clientDataModel.PropertyChanged -= ClientDataModelPropertyChanged;
            UnregisterSlateEvents();
            // Clear only drops the cached cells; it does not call their Dispose.
            viewModels.Clear();

            monitoringService = null;
            simulation = null;
            clientDataModel = null;
        }
    }
}
